/*
 * Tracking record for a package tied to a purchase order, holding carrier, tracking number, status
 * and timestamps.
 */
using Newtonsoft.Json;
using System;

namespace Dorbetix.Services.DORNEVELDomain
{
    public enum PackageStatus
    {
        /// <summary>
        /// Numbered implicitly in declaration order: Accepted 0 through Pending 4.
        /// </summary>
        Accepted, Arrived, Delivering, InTransit, Pending
    }

    public class PurchaseOrderPackageDto
    {
        [JsonProperty("carrierId", NullValueHandling = NullValueHandling.Ignore)]
        public long? CarrierId { get; set; }

        [JsonProperty("carrierName")]
        public string CarrierName { get; set; }

        [JsonProperty("createdTime", NullValueHandling = NullValueHandling.Ignore)]
        public DateTimeOffset? CreatedTime { get; set; }

        /// <summary>
        /// Unlike PurchaseOrderId, LineId has no NullValueHandling.Ignore. A package with no line
        /// is therefore written with "lineId": null, while a null order id is left out.
        /// </summary>
        [JsonProperty("lineId")]
        public long? LineId { get; set; }

        [JsonProperty("purchaseOrderId", NullValueHandling = NullValueHandling.Ignore)]
        public long? PurchaseOrderId { get; set; }

        [JsonProperty("status", NullValueHandling = NullValueHandling.Ignore)]
        public PackageStatus? Status { get; set; }

        [JsonProperty("statusText")]
        public string StatusText { get; set; }

        [JsonProperty("trackingNumber")]
        public string TrackingNumber { get; set; }

        [JsonProperty("updatedTime", NullValueHandling = NullValueHandling.Ignore)]
        public DateTimeOffset? UpdatedTime { get; set; }
    }
}
