using UnityEngine;

namespace IxsaLin {
    /// <summary>
    /// A MonoBehaviour made on first use on its own object, kept across scenes.
    /// </summary>
    public class DDOLSingleton<T> : MonoBehaviour where T : DDOLSingleton<T> {
        static T _instance;

        public static T Instance {
            get {
                if (_instance == null) {
                    GameObject go = new GameObject(typeof(T).Name);
                    DontDestroyOnLoad(go);
                    _instance = go.AddComponent<T>();
                }
                return _instance;
            }
        }
    }
}
