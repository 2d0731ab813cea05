/*
 * Types for reading purchase-order lines: enums for sales channel, order status, refund status and
 * return state, plus PurchaseOrderLineDto, which bundles one line's amounts, identifiers,
 * timestamps and statuses. Properties marked NullValueHandling.Ignore are left out of output when
 * null and skipped when the input holds null. The other nullable fields are written as explicit
 * nulls.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace Dorbetix.Services.DORNEVELDomain
{
    /// <summary>
    /// Values are pinned explicitly, so members can be reordered without changing the numbers
    /// Newtonsoft writes for them by default.
    /// </summary>
    public enum ChannelType
    {
        Alibaba = 0,
        Jd = 1,
        SelfOwned = 2,
        Taobao = 3,
        Tmall = 4,
        Yiwugou = 5
    }

    public enum PurchaseOrderStatus
    {
        /// <summary>
        /// No explicit values, so the numbers follow declaration order: Canceled is 0 and Sent is
        /// 6. Inserting a member shifts every later value.
        /// </summary>
        Canceled, Completed, InTransit, Paid, Paying, Pending, Sent
    }

    public enum PurchaseRefundStatus
    {
        /// <summary>
        /// Also numbered implicitly: Canceled 0, Completed 1, Pending 2, Rejected 3, Sent 4.
        /// </summary>
        Canceled, Completed, Pending, Rejected, Sent
    }

    public enum RefundReturnType
    {
        NotReceived = 0,
        NotShipped = 1,
        Received = 2,
        ReturnReceived = 3,
        Returned = 4,
        Shipped = 5
    }

    public class PurchaseOrderLineDto
    {
        /// <summary>
        /// Several amount fields are nullable doubles without Ignore, so a missing amount is
        /// written as null rather than 0.
        /// </summary>
        [JsonProperty("actualAmount")]
        public double? ActualAmount { get; set; }

        /// <summary>
        /// Serialized as its number, for example Tmall as 4, since no string enum converter is
        /// attached. ChannelTypeText is a separate string that nothing here keeps in step with it.
        /// </summary>
        [JsonProperty("channelType", NullValueHandling = NullValueHandling.Ignore)]
        public ChannelType? ChannelType { get; set; }

        [JsonProperty("channelTypeText")]
        public string ChannelTypeText { get; set; }

        [JsonProperty("createdTime", NullValueHandling = NullValueHandling.Ignore)]
        public DateTimeOffset? CreatedTime { get; set; }

        [JsonProperty("currency")]
        public string Currency { get; set; }

        [JsonProperty("domesticShippingFee")]
        public double? DomesticShippingFee { get; set; }

        [JsonProperty("estimateAmount")]
        public double? EstimateAmount { get; set; }

        [JsonProperty("lineId", NullValueHandling = NullValueHandling.Ignore)]
        public long? LineId { get; set; }

        [JsonProperty("originalOrderId")]
        public string OriginalOrderId { get; set; }

        [JsonProperty("originalSubOrderId")]
        public string OriginalSubOrderId { get; set; }

        [JsonProperty("paidAmount")]
        public double? PaidAmount { get; set; }

        [JsonProperty("plannedAmount", NullValueHandling = NullValueHandling.Ignore)]
        public double? PlannedAmount { get; set; }

        [JsonProperty("price", NullValueHandling = NullValueHandling.Ignore)]
        public double? Price { get; set; }

        [JsonProperty("productId")]
        public string ProductId { get; set; }

        [JsonProperty("purchaseOrderId", NullValueHandling = NullValueHandling.Ignore)]
        public long? PurchaseOrderId { get; set; }

        [JsonProperty("qty", NullValueHandling = NullValueHandling.Ignore)]
        public long? Qty { get; set; }

        [JsonProperty("referenceImageUrl")]
        public string ReferenceImageUrl { get; set; }

        [JsonProperty("referenceUrl")]
        public string ReferenceUrl { get; set; }

        /// <summary>
        /// RefundStatus and ReturnStatus use different enums, PurchaseRefundStatus and
        /// RefundReturnType, so their numeric values are not comparable.
        /// </summary>
        [JsonProperty("refundStatus", NullValueHandling = NullValueHandling.Ignore)]
        public PurchaseRefundStatus? RefundStatus { get; set; }

        [JsonProperty("refundStatusText")]
        public string RefundStatusText { get; set; }

        [JsonProperty("remark")]
        public string Remark { get; set; }

        [JsonProperty("returnStatus", NullValueHandling = NullValueHandling.Ignore)]
        public RefundReturnType? ReturnStatus { get; set; }

        [JsonProperty("returnStatusText")]
        public string ReturnStatusText { get; set; }

        [JsonProperty("skuId")]
        public string SkuId { get; set; }

        [JsonProperty("specifications")]
        public List<string> Specifications { get; set; }

        [JsonProperty("status", NullValueHandling = NullValueHandling.Ignore)]
        public PurchaseOrderStatus? Status { get; set; }

        [JsonProperty("statusText")]
        public string StatusText { get; set; }

        [JsonProperty("title")]
        public string Title { get; set; }

        [JsonProperty("updatedTime", NullValueHandling = NullValueHandling.Ignore)]
        public DateTimeOffset? UpdatedTime { get; set; }
    }
}
