/*
 * Item query that sends num_iid as text; the constructor sets the GET method and its own route.
 */
using System;

namespace OneBoundCrawler.Request
{
    public class PinduoduoItemGetRequest : BaseRequest
    {
        public String     num_iid { get; set; }
        public PinduoduoItemGetRequest()
        {
            HttpMethodValue = OneBoundCrawler.HttpClient.HttpMethod.GET;
            ApiRoute = "pinduoduo/item_get";
        }
        
    }
}
