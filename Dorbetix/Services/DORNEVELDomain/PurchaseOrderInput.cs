/*
 * Request bodies for creating a purchase order and for sending a remark, mapped to camelCase JSON
 * names through Newtonsoft attributes. PurchaseOrderInput nests one address and a list of lines.
 * Its ToJson, like the one on RemarkInput, serializes with default settings, so unset reference
 * properties are written as null rather than left out.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Dorbetix.Services.DORNEVELDomain
{
    public class PurchaseOrderInput
    {
        /// <summary>
        /// Starting Lines as an empty list lets callers add lines straight away, and makes an order
        /// built without lines serialize as "lines": [] instead of null.
        /// </summary>
        public PurchaseOrderInput()
        {
            Lines = new List<PurchaseOrderLineInput>();
        }

        [JsonProperty("address")]
        public PurchaseOrderAddressInput Address { get; set; }

        [JsonProperty("currency")]
        public string Currency { get; set; }

        [JsonProperty("lines")]
        public List<PurchaseOrderLineInput> Lines { get; set; }

        [JsonProperty("orderId")]
        public string OrderId { get; set; }

        /// <summary>
        /// PlannedAmount and SiteId are non-nullable, so they are always written; if never set they
        /// go out as 0.
        /// </summary>
        [JsonProperty("plannedAmount")]
        public double PlannedAmount { get; set; }

        [JsonProperty("remark")]
        public string Remark { get; set; }

        [JsonProperty("siteId")]
        public long SiteId { get; set; }

        /// <summary>
        /// Serializes the whole object graph, including the nested address and lines; no settings
        /// are passed, so a null Address or Remark appears as null.
        /// </summary>
        public string ToJson()
        {
            return JsonConvert.SerializeObject(this);
        }
    }

    public class PurchaseOrderAddressInput
    {
        [JsonProperty("addressLine1")]
        public string AddressLine1 { get; set; }

        [JsonProperty("addressLine2")]
        public string AddressLine2 { get; set; }

        [JsonProperty("addressLine3")]
        public string AddressLine3 { get; set; }

        [JsonProperty("country")]
        public string Country { get; set; }

        [JsonProperty("receiver")]
        public string Receiver { get; set; }

        [JsonProperty("subdivisionId1")]
        public long? SubdivisionId1 { get; set; }

        [JsonProperty("subdivisionId2")]
        public long? SubdivisionId2 { get; set; }

        [JsonProperty("subdivisionId3")]
        public long? SubdivisionId3 { get; set; }

        [JsonProperty("subdivisionId4")]
        public long? SubdivisionId4 { get; set; }

        [JsonProperty("subdivisionName1")]
        public string SubdivisionName1 { get; set; }

        [JsonProperty("subdivisionName2")]
        public string SubdivisionName2 { get; set; }

        [JsonProperty("subdivisionName3")]
        public string SubdivisionName3 { get; set; }

        [JsonProperty("subdivisionName4")]
        public string SubdivisionName4 { get; set; }

        [JsonProperty("telephone")]
        public string Telephone { get; set; }

        [JsonProperty("zipcode")]
        public string Zipcode { get; set; }
    }

    public class PurchaseOrderLineInput
    {
        /// <summary>
        /// Kept as a plain string, so nothing here checks it against the ChannelType enum that
        /// PurchaseOrderLineDto uses.
        /// </summary>
        [JsonProperty("channelType")]
        public string ChannelType { get; set; }

        [JsonProperty("price")]
        public double Price { get; set; }

        [JsonProperty("productId")]
        public string ProductId { get; set; }

        [JsonProperty("productUrl")]
        public string ProductUrl { get; set; }

        [JsonProperty("qty")]
        public long Qty { get; set; }

        [JsonProperty("skuId")]
        public string SkuId { get; set; }

        /// <summary>
        /// Not initialized, so unless a caller sets it this serializes as null rather than an empty
        /// list.
        /// </summary>
        [JsonProperty("specifications")]
        public List<string> Specifications { get; set; }

        [JsonProperty("title")]
        public string Title { get; set; }
    }

    public class RemarkInput
    {
        [JsonProperty("remark")]
        public string Remark { get; set; }

        /// <summary>
        /// With Remark unset this produces {"remark":null}.
        /// </summary>
        public string ToJson()
        {
            return JsonConvert.SerializeObject(this);
        }
    }
}
