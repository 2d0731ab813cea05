/*
 * Defines the payloads for creating or previewing a purchase order and the replies that come back.
 * The input carries lines, a receiver address and a site token. The preview reply splits lines
 * into orderable orders and lines that cannot be bought. The order reply adds status, packages and
 * tracking. An auth token type and a per-item domestic freight preview belong to the same
 * exchange.
 */
using System;
using System.Collections.Generic;

namespace Mellatec.Api.JalneNoDtos
{
    /// <summary>
    /// 创建（预览）采购单的输入
    /// </summary>
    public class CreatePurchaseOrderInput
    {
        public string OrderId { get; set; }
        public string Currency { get; set; }
        /// <summary>
        /// The input amounts are double, while PreviewAuditOrderItem uses decimal, so converting
        /// between them can round.
        /// </summary>
        public double PlannedAmount { get; set; }
        public string Remark { get; set; }
        /// <summary>
        /// 站点编号（数字）
        /// </summary>
        public string Token { get; set; }
        public ReceiverAddressInput Address { get; set; }
        /// <summary>
        /// Starts empty, so lines can be added directly.
        /// </summary>
        public List<CreatePurchaseOrderLineInput> Lines { get; set; } = new List<CreatePurchaseOrderLineInput>();
    }

    public class CreatePurchaseOrderLineInput
    {
        public string ProductId { get; set; }
        public string SkuId { get; set; }
        public string Title { get; set; }
        /// <summary>
        /// Qty is long and non-null on input, but nullable on every reply line.
        /// </summary>
        public long Qty { get; set; }
        public double Price { get; set; }
        /// <summary>
        /// Free text channel name with no enum behind it.
        /// </summary>
        public string ChannelType { get; set; }
        public string ProductUrl { get; set; }
    }

    /// <summary>
    /// 收货地址
    /// </summary>
    public class ReceiverAddressInput
    {
        public string Receiver { get; set; }
        public string Telephone { get; set; }
        public string Country { get; set; }
        public string ProvinceName { get; set; }
        public string CityName { get; set; }
        public string DistrictName { get; set; }
        public string Address { get; set; }
        public string Zipcode { get; set; }
    }

    /// <summary>
    /// 淘宝全球授权令牌
    /// </summary>
    public class AuthTokenDto
    {
        public string AccessToken { get; set; }
        public string RefreshToken { get; set; }
        /// <summary>
        /// Expiry values are strings, so callers must parse them before comparing them with a time.
        /// </summary>
        public string ExpiresIn { get; set; }
        public string RefreshExpiresIn { get; set; }
        public string AccountId { get; set; }
        public string Account { get; set; }
        public string AccountPlatform { get; set; }
    }

    /// <summary>
    /// 审核预览：各商品的国内运费
    /// </summary>
    public class PreviewAuditOrderDto
    {
        /// <summary>
        /// Not initialized, so FeeItems is null unless the reply fills it.
        /// </summary>
        public List<PreviewAuditOrderItem> FeeItems { get; set; }
    }

    public class PreviewAuditOrderItem
    {
        /// <summary>
        /// Each fee entry is keyed by item id, and its currency is given per entry.
        /// </summary>
        public long ItemId { get; set; }
        /// <summary>
        /// 运费（元）
        /// </summary>
        public decimal PostFee { get; set; }
        public string ItemResource { get; set; }
        public string Currency { get; set; }
    }

    /// <summary>
    /// 采购单
    /// </summary>
    public class PurchaseOrderDto
    {
        /// <summary>
        /// Nullable, so a failed creation can come back with no id and with Message and Code set.
        /// </summary>
        public long? PurchaseOrderId { get; set; }
        public double? ActualAmount { get; set; }
        public double? DomesticShippingFee { get; set; }
        public string Status { get; set; }
        public List<PurchaseOrderLineDto> Lines { get; set; }
        /// <summary>
        /// Lines and Packages are not initialized and may be null.
        /// </summary>
        public List<PurchaseOrderPackageDto> Packages { get; set; }
        public string Message { get; set; }
        public string Code { get; set; }
    }

    public class PurchaseOrderLineDto
    {
        public string OriginalOrderId { get; set; }
        public string ProductId { get; set; }
        public string SkuId { get; set; }
        public string Title { get; set; }
        public long? Qty { get; set; }
        public double? Price { get; set; }
        public string StatusText { get; set; }
    }

    public class PurchaseOrderPackageDto
    {
        public string Company { get; set; }
        public string TrackingNumber { get; set; }
        /// <summary>
        /// DateTimeOffset keeps the offset sent with the package time.
        /// </summary>
        public DateTimeOffset? CreatedTime { get; set; }
        public string Status { get; set; }
    }

    /// <summary>
    /// 采购单预览：可下的单与不可采购的行
    /// </summary>
    public class PreviewPurchaseOrderDto
    {
        public string Message { get; set; }
        /// <summary>
        /// Orders holds the lines that can be bought, grouped into orders; UnavailableLines holds
        /// those that cannot, each with an error message.
        /// </summary>
        public List<PurchasePreviewOrderDto> Orders { get; set; }
        public List<PurchasePreviewUnavailableOrderLineDto> UnavailableLines { get; set; }
    }

    public class PurchasePreviewOrderDto
    {
        public string Currency { get; set; }
        /// <summary>
        /// The preview amounts are nullable at both order and line level, so totals must cope with
        /// a null.
        /// </summary>
        public double? DomesticShippingFee { get; set; }
        public double? EstimateAmount { get; set; }
        public List<PurchasePreviewOrderLineDto> Lines { get; set; }
    }

    public class PurchasePreviewOrderLineDto
    {
        public string ProductId { get; set; }
        public string SkuId { get; set; }
        public string Title { get; set; }
        public long? Qty { get; set; }
        public double? Price { get; set; }
        public double? DomesticShippingFee { get; set; }
        public double? EstimateAmount { get; set; }
    }

    public class PurchasePreviewUnavailableOrderLineDto
    {
        public string ProductId { get; set; }
        /// <summary>
        /// Reason the product could not be placed in an order.
        /// </summary>
        public string ErrorMessage { get; set; }
    }
}
