/*
 * Keyword search query: q, page and lang become parameters, and the constructor sets the GET
 * method and search route.
 */
using System;

namespace OneBoundCrawler.Request
{
    public class AlibabaItemSearchRequest : BaseRequest
    {
        public String q { get; set; }
        public int page { get; set; }
        public String lang { get; set; }
        public AlibabaItemSearchRequest()
        {
            HttpMethodValue = OneBoundCrawler.HttpClient.HttpMethod.GET;
            ApiRoute = "alibaba/item_search";
        }
    }
}
