/*
 * The singleton Engine loads the UI translation table once, on first use. Lookups go by source
 * text and then language, and fall back to the source text.
 */
using System.Collections.Generic;
using System.IO;
using System.Web;
using Newtonsoft.Json;

namespace Mellatec.Portal.Utils
{
    /// <summary>
    /// 网站界面文字的翻译：站点的 App_Data/Translations.json（中文原文 → 语言 → 译文）；没有译文时为原文
    /// </summary>
    public class Translator
    {
        public static Translator Engine { get; } = new Translator();

        private readonly Dictionary<string, Dictionary<string, string>> _texts;

        private Translator()
        {
            // If there is no application path or no file, the table stays empty and every key
            // comes back unchanged. The file is read only once, so later edits take effect only in
            // a new app domain.
            var file = HttpRuntime.AppDomainAppPath == null ? null : Path.Combine(HttpRuntime.AppDomainAppPath, "App_Data", "Translations.json");
            _texts = file != null && File.Exists(file)
                ? JsonConvert.DeserializeObject<Dictionary<string, Dictionary<string, string>>>(File.ReadAllText(file))
                : new Dictionary<string, Dictionary<string, string>>();
        }

        public string GetText(string key, string language)
        {
            return key != null && language != null && _texts.TryGetValue(key, out var texts) && texts.TryGetValue(language, out var text) ? text : key;
        }
    }
}
