/*
 * Describes the GET item search request on the /taobao/traffic/item/search route. Its keyword,
 * paging, sort and language fields are left out of the JSON form when null.
 */
using Newtonsoft.Json;
using System.Net.Http;
using Dorbetix.Services.DORNEVELDomain;

namespace Dorbetix.Services.Model
{
    public class TaobaoGetListRequest : BaseRequest
    {
        [JsonProperty("keyword", NullValueHandling = NullValueHandling.Ignore)]
        public string Keyword { get; set; }

        /// <summary>
        /// PageNo and PageSize are double? here, while TaobaoGetListData reads pageNo and pageSize
        /// back as long.
        /// </summary>
        [JsonProperty("page_no", NullValueHandling = NullValueHandling.Ignore)]
        public double? PageNo { get; set; }

        [JsonProperty("page_size", NullValueHandling = NullValueHandling.Ignore)]
        public double? PageSize { get; set; }

        [JsonProperty("sort", NullValueHandling = NullValueHandling.Ignore)]
        public string Sort { get; set; }

        [JsonProperty("language", NullValueHandling = NullValueHandling.Ignore)]
        public string Language { get; set; }

        public TaobaoGetListRequest()
        {
            this.ApiRoute = "/taobao/traffic/item/search";
            this.Method = HttpMethod.Get;
        }
    }
}
