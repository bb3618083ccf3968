namespace IxsaLin {
    /// <summary>
    /// A plain class with one instance, made on first use.
    /// </summary>
    public class Singleton<T> where T : class, new() {
        static T _instance;

        public static T Instance {
            get {
                if (_instance == null) {
                    _instance = new T();
                }
                return _instance;
            }
        }
    }
}
