namespace Localization {
    /// <summary>
    /// Saved in PlayerPrefs "Language" as its integer value.
    /// </summary>
    public enum LanguageEnum {
        English,
        Chinese
    }
}
