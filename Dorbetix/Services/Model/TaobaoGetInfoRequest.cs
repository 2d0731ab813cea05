/*
 * Describes the GET request for one item's details on the /taobao/traffic/item/get route; item_id
 * and language are dropped from its JSON form when null.
 */
using Newtonsoft.Json;
using System.Net.Http;

namespace Dorbetix.Services.Model
{
    public class TaobaoGetInfoRequest : BaseRequest
    {
        [JsonProperty("item_id", NullValueHandling = NullValueHandling.Ignore)]
        public string ItemId { get; set; }

        [JsonProperty("language", NullValueHandling = NullValueHandling.Ignore)]
        public string Language { get; set; }

        public TaobaoGetInfoRequest()
        {
            this.ApiRoute = "/taobao/traffic/item/get";
            this.Method = HttpMethod.Get;
        }
    }
}
