using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

namespace Localization {
    /// <summary>
    /// One language's string table, loaded from the data file "Localization/" + the language.
    /// </summary>
    public class LanguageInfo {
        Dictionary<string, string> table;

        public LanguageInfo(LanguageEnum language) {
            TextAsset asset = Resources.Load<TextAsset>("Localization/" + language);
            table = JsonSerializer.Deserialize<Dictionary<string, string>>(asset.text);
        }

        /// <summary>
        /// The key itself when the table lacks it.
        /// </summary>
        public string GetString(string key) {
            string value;
            return table.TryGetValue(key, out value) ? value : key;
        }
    }
}
