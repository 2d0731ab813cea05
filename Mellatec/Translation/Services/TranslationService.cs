/*
 * Translates Chinese text with a GET request to the configured endpoint and returns the "text"
 * field of the JSON reply.
 */
using System;
using System.Configuration;
using System.Net;
using Mellatec.Server.Services.Contracts;
using Mellatec.Trace;
using Newtonsoft.Json.Linq;

namespace Mellatec.Translation.Services
{
    /// <summary>
    /// 翻译服务：调用翻译接口（AppSettings TranslateApiUrl、TranslateApiKey）
    /// </summary>
    public class TranslationService : ITranslateService
    {
        /// <summary>
        /// 中文翻译为指定语言，接口报错时返回 null，留待下次翻译
        /// </summary>
        public string Fetch(string text, string language)
        {
            // The key and the text are URL-escaped; the base URL and language are inserted as
            // given. A missing key is sent as an empty value.
            var url = string.Format("{0}?key={1}&from=zh&to={2}&q={3}", ConfigurationManager.AppSettings["TranslateApiUrl"],
                Uri.EscapeDataString(ConfigurationManager.AppSettings["TranslateApiKey"] ?? ""), language, Uri.EscapeDataString(text));
            // Only WebException is turned into a logged null. A reply that is not JSON makes
            // JObject.Parse throw to the caller, and JSON without "text" gives null.
            try
            {
                using (var client = new WebClient { Encoding = System.Text.Encoding.UTF8 })
                {
                    return (string)JObject.Parse(client.DownloadString(url))["text"];
                }
            }
            catch (WebException ex)
            {
                ServerSide.Instance.Info(string.Format("翻译失败：{0} -> {1}", text, language), ex.Message);
                return null;
            }
        }
    }
}
