/*
 * Maps two-letter language codes to .NET culture names, falling back to en-US.
 */
using System.Collections.Generic;

namespace Mellatec.MultiLanguage
{
    public static class XmlResourceReader
    {
        /// <summary>
        /// 语言代码与区域名称
        /// </summary>
        internal static readonly Dictionary<string, string> Cultures = new Dictionary<string, string>
        {
            { "CN", "zh-CN" }, { "EN", "en-US" }, { "TH", "th-TH" }, { "KH", "km-KH" }, { "VN", "vi-VN" }, { "ID", "id-ID" }
        };

        /// <summary>
        /// 语言代码对应的区域名称，未知语言取 en-US
        /// </summary>
        public static string GetAvailableCulture(string language)
        {
            // The lookup ignores case through ToUpper, so "vn" gives vi-VN, while null or an
            // unlisted code such as "FR" gives en-US.
            return language != null && Cultures.TryGetValue(language.ToUpper(), out var culture) ? culture : "en-US";
        }
    }
}
