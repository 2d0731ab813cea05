// 翻译接口的替身：按 data/translation.json 的词汇表把中文短语译为所要的语言；没有 key、未知短语或语言时返回错误。
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Linq;
using Newtonsoft.Json;

namespace Mellatec.Stubs
{
    public class TranslationHost
    {
        private readonly Dictionary<string, Dictionary<string, string>> _glossary;

        public TranslationHost(string glossaryPath)
        {
            _glossary = JsonConvert.DeserializeObject<Dictionary<string, Dictionary<string, string>>>(File.ReadAllText(glossaryPath));
        }

        /// <summary>
        /// GET /translate?key=..&amp;from=zh&amp;to=EN&amp;q=中文 → {"text": "..."}
        /// </summary>
        public Tuple<int, string> Answer(HttpListenerRequest request)
        {
            var query = request.Url.Query.TrimStart('?').Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries).Select(p => p.Split(new[] { '=' }, 2))
                .ToDictionary(p => p[0], p => p.Length > 1 ? Uri.UnescapeDataString(p[1].Replace('+', ' ')) : "");
            if (!query.TryGetValue("key", out var key) || key == "")
                return Tuple.Create(401, JsonConvert.SerializeObject(new { error = "missing key" }));
            if (query.TryGetValue("q", out var phrase) && query.TryGetValue("to", out var language) && _glossary.TryGetValue(phrase, out var translations) && translations.TryGetValue(language.ToUpper(), out var text))
                return Tuple.Create(200, JsonConvert.SerializeObject(new { text }));
            return Tuple.Create(404, JsonConvert.SerializeObject(new { error = "unknown phrase or language" }));
        }
    }
}
