using System;

namespace OneBoundCrawler.HttpClient
{
    public class HttpClientConfig
    {
        private const String Url = "https://api-gw.onebound.cn/";
        private static readonly String Key = "YOUR_API_KEY";
        private static readonly String Secret = "YOUR_API_SECRET";

        public static String MontageUrl<TUrl>(TUrl t) where TUrl : BaseRequest
        {
            String Rst = Url + t.ApiRoute + "/?key=" + Key + "&secret=" + Secret + "&";
            Type type = typeof(TUrl);
            foreach (var p in type.GetProperties(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.DeclaredOnly))
            {
                if (p != null)
                {
                    Rst += p.Name + "=" + p.GetValue(t) + "&";
                }
            }
            return Rst;

        }
    }
}
