/*
 * Builds the full request URL for a request object from the configured endpoint and credentials.
 */
using System;

namespace OneBoundCrawler.HttpClient
{
    public class HttpClientConfig
    {
        /// <summary>
        /// Each setting is read once from the application config, and the literal after ?? is used
        /// when it is absent.
        /// </summary>
        private static readonly String Url = System.Configuration.ConfigurationManager.AppSettings["OneBoundApiUrl"] ?? "https://api-gw.onebound.cn/";
        private static readonly String Key = System.Configuration.ConfigurationManager.AppSettings["OneBoundKey"] ?? "YOUR_API_KEY";
        private static readonly String Secret = System.Configuration.ConfigurationManager.AppSettings["OneBoundSecret"] ?? "YOUR_API_SECRET";

        public static String MontageUrl<TUrl>(TUrl t) where TUrl : BaseRequest
        {
            // Only public instance properties declared on TUrl itself become query parameters, so
            // BaseRequest's members are left out. Each value is URL-escaped and every pair ends
            // with '&', e.g. route/?key=K&secret=S&num_iid=123&cache=no&lang=en&.
            String Rst = Url + t.ApiRoute + "/?key=" + Key + "&secret=" + Secret + "&";
            Type type = typeof(TUrl);
            foreach (var p in type.GetProperties(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.DeclaredOnly))
            {
                if (p != null)
                {
                    Rst += p.Name + "=" + Uri.EscapeDataString(Convert.ToString(p.GetValue(t))) + "&";
                }
            }
            return Rst;

        }
    }
}
