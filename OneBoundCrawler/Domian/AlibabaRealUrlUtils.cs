/*
 * Resolves a link or shared text into item details. The input is sent as the word parameter, and
 * on a "200" state the fields of the item node are merged onto the response.
 */
using System;
using Newtonsoft.Json;
using OneBoundCrawler.HttpClient;
using OneBoundCrawler.Request;
using OneBoundCrawler.Response;

namespace OneBoundCrawler.Domian
{
    public class AlibabaRealUrlUtils
    {
        /// <summary>
        /// When the call fails, the response carries only StateCode and Error_Msg.
        /// </summary>
        public AlibabaRealUrlResponse GetRealUrl(String url)
        {
            AlibabaRealUrlRequest t = new AlibabaRealUrlRequest()
            {
                word = url
            };
            var url1 = HttpClientConfig.MontageUrl(t);
            var Tjson = HttpClientRespose.Execute(url1, t.HttpMethodValue);
            var result = HttpClientRespose.GetResult<AlibabaRealUrlResponse>(Tjson);
            if (result.StateCode == "200")
            {
                JsonConvert.PopulateObject(Tjson["item"].ToString(), result);
            }

            return result;
        }
    }
}
