/*
 * Single-item query: num_iid, a fixed cache=no and lang become parameters, and the constructor
 * sets the GET method and item route.
 */
using System;

namespace OneBoundCrawler.Request
{
    public class AlibabaItemGetRequest : BaseRequest
    {
        public long num_iid { get; set; }
        public String cache => "no";
        public String lang { get; set; }

        public AlibabaItemGetRequest()
        {
            HttpMethodValue = OneBoundCrawler.HttpClient.HttpMethod.GET;
            ApiRoute = "alibaba/item_get";
        }
    }
}
