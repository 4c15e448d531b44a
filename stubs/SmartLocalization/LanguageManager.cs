// Stand-in for SmartLocalization's LanguageManager: texts of one language read from Resources "Localization/<code>" as key=value lines.
using System.Collections.Generic;
using UnityEngine;

namespace SmartLocalization
{
    public class LanguageManager
    {
        public const string DefaultLanguage = "en";
        static LanguageManager _instance;

        readonly Dictionary<string, string> _texts = new Dictionary<string, string>();

        LanguageManager() { ChangeLanguage(DefaultLanguage); }

        public static LanguageManager Instance => _instance ?? (_instance = new LanguageManager());

        /// <summary>The text for a key, or null when the loaded language has none.</summary>
        public string GetTextValue(string key) => key != null && _texts.TryGetValue(key, out var value) ? value : null;

        /// <summary>Host side: loads another language; a missing file leaves no texts.</summary>
        public void ChangeLanguage(string languageCode)
        {
            _texts.Clear();
            var asset = Resources.Load<TextAsset>("Localization/" + languageCode);
            if (asset == null) return;
            foreach (var rawLine in asset.text.Split('\n'))
            {
                var line = rawLine.TrimEnd('\r');
                int eq = line.IndexOf('=');
                if (line.TrimStart().StartsWith("#") || eq <= 0) continue;
                _texts[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Replace("\\n", "\n");
            }
        }
    }
}
