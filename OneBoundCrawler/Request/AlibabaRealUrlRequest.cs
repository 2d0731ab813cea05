/*
 * Link-resolving query that sends word plus a fixed cache=no, with the GET method and route set by
 * the constructor.
 */
using System;

namespace OneBoundCrawler.Request
{
    public class AlibabaRealUrlRequest:BaseRequest
    {
        public string cache => "no";

        public String word { get; set; }
        public AlibabaRealUrlRequest()
        {
            HttpMethodValue = OneBoundCrawler.HttpClient.HttpMethod.GET;
            ApiRoute = "1688/item_password";
        }
    }
}
