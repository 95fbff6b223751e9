// Stand-in for the localization service (SmartLocalization): reads the game's language files from
// src/Resources/Localization, one per language named by its code, with "Key=Value" lines.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

namespace SmartLocalization
{
    public class SmartCultureInfo
    {
        public string languageCode;
        public string nativeName;

        internal SmartCultureInfo(string code)
        {
            languageCode = code;
            string name = CultureInfo.GetCultureInfo(code).NativeName;
            nativeName = char.ToUpper(name[0]) + name.Substring(1);
        }
    }

    public class LanguageManager
    {
        const string Folder = "Localization", DefaultLanguage = "en";
        static LanguageManager instance;
        Dictionary<string, string> texts = new Dictionary<string, string>();

        public static LanguageManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new LanguageManager();
                    instance.ChangeLanguage(DefaultLanguage);
                }
                return instance;
            }
        }

        internal static void Reset() { instance = null; }

        /// <summary>The manager is no scene object here, so it outlives every scene anyway.</summary>
        public static void SetDontDestroyOnLoad() { }

        public SmartCultureInfo CurrentlyLoadedCulture { get; private set; }

        public List<SmartCultureInfo> GetSupportedLanguages()
        {
            return Resources.LoadAll<TextAsset>(Folder).Select(t => new SmartCultureInfo(t.name)).ToList();
        }

        /// <summary>The system's language when a file holds it, else English.</summary>
        public SmartCultureInfo GetSupportedSystemLanguage()
        {
            string code = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
            return GetSupportedLanguages().FirstOrDefault(c => c.languageCode == code)
                ?? GetSupportedLanguages().First(c => c.languageCode == DefaultLanguage);
        }

        public void ChangeLanguage(SmartCultureInfo culture) { ChangeLanguage(culture.languageCode); }

        public void ChangeLanguage(string languageCode)
        {
            TextAsset file = Resources.Load<TextAsset>(Folder + "/" + languageCode);
            if (file == null) return;
            texts = file.text.Split('\n').Select(l => l.TrimEnd('\r')).Where(l => l.Contains('='))
                .ToDictionary(l => l.Substring(0, l.IndexOf('=')), l => l.Substring(l.IndexOf('=') + 1));
            CurrentlyLoadedCulture = new SmartCultureInfo(languageCode);
        }

        public string GetTextValue(string key)
        {
            string value;
            return texts.TryGetValue(key, out value) ? value : null;
        }
    }
}
