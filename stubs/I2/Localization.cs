// Stand-in for I2 Localization (I2.Loc): terms read from Resources/I2Languages.json; a term with no text shows as the term itself.
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace I2.Loc
{
    public static class LocalizationManager
    {
        static Dictionary<string, string> terms;
        /// <summary>
        /// Changing this changes no text: GetTranslation reads one table whatever the language,
        /// where I2 resolves each term in the current language.
        /// </summary>
        public static string CurrentLanguage = "English";
        public static bool IsRight2Left { get { return false; } }

        static Dictionary<string, string> Terms
        {
            get
            {
                if (terms == null)
                {
                    TextAsset asset = Resources.Load<TextAsset>("I2Languages");
                    terms = asset != null ? JsonConvert.DeserializeObject<Dictionary<string, string>>(asset.text) : null;
                    terms = terms ?? new Dictionary<string, string>();
                }
                return terms;
            }
        }

        public static string GetTranslation(string term)
        {
            string text;
            return term != null && Terms.TryGetValue(term, out text) ? text : term;
        }

        public static bool CanApplyRTLFix(string term) { return IsRight2Left; }
        public static string FixRTL(string text, int maxLineLength, bool ignoreNumbers) { return text; }
    }

    public static class ScriptLocalization
    {
        public static string Get(string term, bool fixForRTL = true, int maxLineLengthForRTL = 0) { return LocalizationManager.GetTranslation(term); }
    }

    [Serializable]
    public class TermData
    {
        public string Term;
        public string[] Languages;
    }
}
