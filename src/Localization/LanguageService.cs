namespace Localization {
    /// <summary>
    /// Gives the texts of the chosen language.
    /// </summary>
    public class LanguageService : IxsaLin.Singleton<LanguageService> {
        public LanguageInfo Language;

        public string GetLocalizeString(string key) {
            return Language == null ? key : Language.GetString(key);
        }
    }
}
