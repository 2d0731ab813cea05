/*
 * Maps JSON for an inbound callback message and for purchase-order preview and purchase-order
 * results onto plain classes read with Newtonsoft.Json. The callback envelope carries a module, a
 * type, a business time and a data block with a site, a numeric purchase order id and a string
 * order id. The two result types derive from BaseDto<T>, which adds message and code fields and a
 * static FromJson that deserializes straight into the derived type. Properties marked
 * NullValueHandling.Ignore are left out of written JSON when null. When reading, a JSON null for
 * them is skipped, so the property keeps its default.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace Dorbetix.Services.DORNEVELDomain
{
    /// <summary>
    /// Generic base for result DTOs. Each subclass passes itself as T, so FromJson returns the
    /// subclass: PurchaseOrderDto.FromJson(json) gives a PurchaseOrderDto, with Message and Code
    /// filled from the same JSON object.
    /// </summary>
    public class BaseDto<T> where T : class
    {
        [JsonProperty("message")]
        public string Message { get; set; }

        [JsonProperty("code")]
        public string Code { get; set; }

        /// <summary>
        /// Calls JsonConvert with no settings argument, unlike Serialize.ToJson, which passes
        /// Converter.Settings. A JSON literal null yields null, and malformed JSON throws from
        /// Newtonsoft because nothing here catches it.
        /// </summary>
        public static T FromJson(string json) => JsonConvert.DeserializeObject<T>(json);
    }

    public class DORNEVELMsgCallbackInput
    {
        [JsonProperty("module")]
        public string Module { get; set; }

        [JsonProperty("type")]
        public string Type { get; set; }

        /// <summary>
        /// Non-nullable, so a payload without businessTime leaves DateTime.MinValue, and a JSON
        /// null here makes deserialization fail.
        /// </summary>
        [JsonProperty("businessTime")]
        public DateTime BusinessTime { get; set; }

        [JsonProperty("data")]
        public DataInput Data { get; set; }
    }

    public class DataInput
    {
        /// <summary>
        /// SiteId is int here while PurchaseOrderDto.SiteId is long?; an absent siteId or
        /// purchaseOrderId reads as 0 rather than null.
        /// </summary>
        [JsonProperty("siteId")]
        public int SiteId { get; set; }

        [JsonProperty("purchaseOrderId")]
        public long PurchaseOrderId { get; set; }

        /// <summary>
        /// The data block carries both a numeric purchase order id and this string order id, and
        /// each is read independently.
        /// </summary>
        [JsonProperty("orderId")]
        public string OrderId { get; set; }
    }

    public class PreviewPurchaseOrderDto : BaseDto<PreviewPurchaseOrderDto>
    {
        /// <summary>
        /// Orders holds grouped lines with their totals, while UnavailableLines holds flat lines
        /// that each have an error code and message. Either list stays null, not empty, when its
        /// key is absent.
        /// </summary>
        [JsonProperty("orders")]
        public List<PurchasePreviewOrderDto> Orders { get; set; }

        [JsonProperty("unavailableLines")]
        public List<PurchasePreviewUnavailableOrderLineDto> UnavailableLines { get; set; }
    }

    public class PurchasePreviewOrderDto
    {
        [JsonProperty("currency")]
        public string Currency { get; set; }

        /// <summary>
        /// Marked Ignore, so a null fee is omitted when written. The same field on
        /// PurchasePreviewOrderLineDto lacks the flag and is written as null.
        /// </summary>
        [JsonProperty("domesticShippingFee", NullValueHandling = NullValueHandling.Ignore)]
        public double? DomesticShippingFee { get; set; }

        [JsonProperty("estimateAmount", NullValueHandling = NullValueHandling.Ignore)]
        public double? EstimateAmount { get; set; }

        [JsonProperty("lines")]
        public List<PurchasePreviewOrderLineDto> Lines { get; set; }
    }

    /// <summary>
    /// Same line shape as PurchasePreviewUnavailableOrderLineDto, except that it carries
    /// domesticShippingFee and estimateAmount where that type has errorCode and errorMessage.
    /// </summary>
    public class PurchasePreviewOrderLineDto
    {
        [JsonProperty("channelTypeText")]
        public string ChannelTypeText { get; set; }

        [JsonProperty("currency")]
        public string Currency { get; set; }

        [JsonProperty("domesticShippingFee")]
        public double? DomesticShippingFee { get; set; }

        [JsonProperty("estimateAmount", NullValueHandling = NullValueHandling.Ignore)]
        public double? EstimateAmount { get; set; }

        [JsonProperty("price", NullValueHandling = NullValueHandling.Ignore)]
        public double? Price { get; set; }

        [JsonProperty("productId")]
        public string ProductId { get; set; }

        /// <summary>
        /// Quantities are long? and prices double?, so a missing value reads as null and can be
        /// told apart from zero.
        /// </summary>
        [JsonProperty("qty", NullValueHandling = NullValueHandling.Ignore)]
        public long? Qty { get; set; }

        [JsonProperty("referenceImageUrl")]
        public string ReferenceImageUrl { get; set; }

        [JsonProperty("referenceUrl")]
        public string ReferenceUrl { get; set; }

        [JsonProperty("skuId")]
        public string SkuId { get; set; }

        [JsonProperty("specifications")]
        public List<string> Specifications { get; set; }

        [JsonProperty("title")]
        public string Title { get; set; }
    }

    public class PurchasePreviewUnavailableOrderLineDto
    {
        [JsonProperty("channelTypeText")]
        public string ChannelTypeText { get; set; }

        [JsonProperty("currency")]
        public string Currency { get; set; }

        /// <summary>
        /// ErrorCode is a nullable number and ErrorMessage free text; both stay null when the
        /// payload omits them.
        /// </summary>
        [JsonProperty("errorCode")]
        public long? ErrorCode { get; set; }

        [JsonProperty("errorMessage")]
        public string ErrorMessage { get; set; }

        [JsonProperty("price", NullValueHandling = NullValueHandling.Ignore)]
        public double? Price { get; set; }

        [JsonProperty("productId")]
        public string ProductId { get; set; }

        [JsonProperty("qty", NullValueHandling = NullValueHandling.Ignore)]
        public long? Qty { get; set; }

        [JsonProperty("referenceImageUrl")]
        public string ReferenceImageUrl { get; set; }

        [JsonProperty("referenceUrl")]
        public string ReferenceUrl { get; set; }

        [JsonProperty("skuId")]
        public string SkuId { get; set; }

        [JsonProperty("specifications")]
        public List<string> Specifications { get; set; }

        [JsonProperty("title")]
        public string Title { get; set; }
    }

    /// <summary>
    /// Like PreviewPurchaseOrderDto, this gets Message, Code and FromJson from BaseDto&lt;T&gt;, so
    /// PurchaseOrderDto.FromJson(json) returns this type.
    /// </summary>
    public class PurchaseOrderDto : BaseDto<PurchaseOrderDto>
    {
        /// <summary>
        /// The four amounts (actual, estimate, paid, planned) are separate double? fields. No
        /// relation between them is computed or enforced here.
        /// </summary>
        [JsonProperty("actualAmount")]
        public double? ActualAmount { get; set; }

        [JsonProperty("address", NullValueHandling = NullValueHandling.Ignore)]
        public PurchaseOrderAddressDto Address { get; set; }

        [JsonProperty("companyId", NullValueHandling = NullValueHandling.Ignore)]
        public long? CompanyId { get; set; }

        [JsonProperty("createdTime", NullValueHandling = NullValueHandling.Ignore)]
        public DateTimeOffset? CreatedTime { get; set; }

        [JsonProperty("currency")]
        public string Currency { get; set; }

        [JsonProperty("domesticShippingFee")]
        public double? DomesticShippingFee { get; set; }

        [JsonProperty("estimateAmount")]
        public double? EstimateAmount { get; set; }

        [JsonProperty("lines")]
        public List<PurchaseOrderLineDto> Lines { get; set; }

        [JsonProperty("orderId")]
        public string OrderId { get; set; }

        [JsonProperty("packages")]
        public List<PurchaseOrderPackageDto> Packages { get; set; }

        [JsonProperty("paidAmount")]
        public double? PaidAmount { get; set; }

        [JsonProperty("plannedAmount", NullValueHandling = NullValueHandling.Ignore)]
        public double? PlannedAmount { get; set; }

        [JsonProperty("purchaseOrderId", NullValueHandling = NullValueHandling.Ignore)]
        public long? PurchaseOrderId { get; set; }

        [JsonProperty("remark")]
        public string Remark { get; set; }

        [JsonProperty("siteId", NullValueHandling = NullValueHandling.Ignore)]
        public long? SiteId { get; set; }

        /// <summary>
        /// Status is read into the PurchaseOrderStatus enum under FromJson's default settings;
        /// StatusText is a separate string and is not derived from it.
        /// </summary>
        [JsonProperty("status", NullValueHandling = NullValueHandling.Ignore)]
        public PurchaseOrderStatus? Status { get; set; }

        [JsonProperty("statusText")]
        public string StatusText { get; set; }

        [JsonProperty("updatedTime", NullValueHandling = NullValueHandling.Ignore)]
        public DateTimeOffset? UpdatedTime { get; set; }
    }

    /// <summary>
    /// Four numbered subdivision levels each pair an id with a name by suffix, e.g. SubdivisionId2
    /// with SubdivisionName2, and every level is optional.
    /// </summary>
    public class PurchaseOrderAddressDto
    {
        [JsonProperty("addressLine1")]
        public string AddressLine1 { get; set; }

        [JsonProperty("addressLine2")]
        public string AddressLine2 { get; set; }

        [JsonProperty("addressLine3")]
        public string AddressLine3 { get; set; }

        [JsonProperty("country")]
        public string Country { get; set; }

        [JsonProperty("createdTime", NullValueHandling = NullValueHandling.Ignore)]
        public DateTimeOffset? CreatedTime { get; set; }

        [JsonProperty("purchaseOrderId", NullValueHandling = NullValueHandling.Ignore)]
        public long? PurchaseOrderId { get; set; }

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

        [JsonProperty("updatedTime", NullValueHandling = NullValueHandling.Ignore)]
        public DateTimeOffset? UpdatedTime { get; set; }

        /// <summary>
        /// Zipcode is a string, so leading zeros and letters survive deserialization.
        /// </summary>
        [JsonProperty("zipcode")]
        public string Zipcode { get; set; }
    }
}
