/*
 * Models the batch shipping-fee call. The request sets its own route and POST method in the
 * constructor, so the client sends item_ids and address_info as a JSON body. The reply maps to a
 * list of per-item fees under data.
 */
using System.Collections.Generic;
using System.Net.Http;
using Newtonsoft.Json;

namespace Dorbetix.Services.Model
{
    /// <summary>
    /// DAJI 批量查询商品寄到某地址的国内运费
    /// </summary>
    public class BatchShippingFeeRequest : BaseRequest
    {
        [JsonProperty("item_ids")]
        public long[] ItemIds { get; set; }

        [JsonProperty("address_info")]
        public AddressInfo AddressInfo { get; set; }

        /// <summary>
        /// Route and method are set here because the client reads them from the request object.
        /// Both are excluded from the serialized body.
        /// </summary>
        public BatchShippingFeeRequest()
        {
            this.ApiRoute = "/taobao/traffic/item/logisticPrice/batchGet";
            this.Method = HttpMethod.Post;
        }
    }

    public class AddressInfo
    {
        [JsonProperty("country")]
        public string Country { get; set; }

        [JsonProperty("state")]
        public string State { get; set; }

        [JsonProperty("city")]
        public string City { get; set; }

        [JsonProperty("district")]
        public string District { get; set; }
    }

    public class BatchShippingFeeResponse : BaseReponse<List<ItemShippingFee>>
    {
    }

    public class ItemShippingFee
    {
        [JsonProperty("itemId")]
        public long ItemId { get; set; }

        /// <summary>
        /// 运费（分）
        /// </summary>
        [JsonProperty("postFee")]
        public long PostFee { get; set; }

        [JsonProperty("itemResource")]
        public string ItemResource { get; set; }

        [JsonProperty("currency")]
        public string Currency { get; set; }
    }
}
