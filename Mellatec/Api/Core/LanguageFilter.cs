/*
 * Normalizes a language code to one of "EN", "CN" or "TH", falling back to "EN" for empty or
 * unknown values.
 */
using System.Collections.Generic;

namespace Mellatec.Api.Core
{
    public class LanguageFilter
    {
        private static List<string> _availableLanguages = new List<string> { "EN", "CN", "TH" };

        /// <summary>
        /// 验证语言参数
        /// </summary>
        public static string RequireLanguage(string language)
        {
            // Contains compares exactly, so "cn" also falls back to "EN".
            if (string.IsNullOrEmpty(language) || !_availableLanguages.Contains(language))
                return "EN";
            return language;
        }
    }
}
