/*
 * Defines the classes that Newtonsoft.Json fills from an open API's JSON replies. The replies
 * cover auth tokens, batch shipping fees, creating, paying and querying purchase orders, logistics
 * tracking, image upload and image search, and item details. Each top-level response class wraps
 * its payload under a "data" or "result" key, and the nested classes follow the JSON nesting level
 * by level. The types are plain property bags with no behaviour, shared state or required call
 * order. Most scalar values, including amounts, counts and flags, are bound as strings, so callers
 * must parse them before comparing or doing arithmetic.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace JalneNo.Services
{
    /// <summary>
    /// 授权 Token 响应
    /// </summary>
    public class AuthTokenResponse
    {
        /// <summary>
        /// Each property binds only the JSON key named in its attribute. If the key is absent,
        /// deserialization leaves the property at its default, which is null for every string here.
        /// </summary>
        [JsonProperty("access_token")]
        public string AccessToken { get; set; }

        [JsonProperty("refresh_token")]
        public string RefreshToken { get; set; }

        [JsonProperty("account_id")]
        public string AccountId { get; set; }

        [JsonProperty("code")]
        public string Code { get; set; }

        [JsonProperty("user_id")]
        public string UserId { get; set; }

        [JsonProperty("account_platform")]
        public string AccountPlatform { get; set; }

        /// <summary>
        /// Both lifetimes are held as text, not numbers. An expiry therefore has to be parsed
        /// before it can be used, e.g. "86400" must become the integer 86400 before it is added to
        /// a timestamp.
        /// </summary>
        [JsonProperty("refresh_expires_in")]
        public string RefreshExpiresIn { get; set; }

        [JsonProperty("expires_in")]
        public string ExpiresIn { get; set; }

        [JsonProperty("request_id")]
        public string RequestId { get; set; }

        [JsonProperty("seller_id")]
        public string SellerId { get; set; }

        [JsonProperty("account")]
        public string Account { get; set; }

        [JsonProperty("short_code")]
        public string ShortCode { get; set; }

        /// <summary>
        /// Error and token fields share one class, so a reply that carries only error keys still
        /// deserializes without throwing. Telling success from failure is left to whoever reads
        /// ErrorCode and AccessToken.
        /// </summary>
        [JsonProperty("error_code")]
        public string ErrorCode { get; set; }
    }

    /// <summary>
    /// 批量获取商品运费响应
    /// </summary>
    public class BatchGetProductLogisticPriceResponse
    {
        /// <summary>
        /// A missing "data" key leaves this list null rather than empty, so null-check it before
        /// iterating. Each entry carries its own MpId, so results can be matched to products by id
        /// instead of by position.
        /// </summary>
        [JsonProperty("data")]
        public List<ShippingFeeData> Data { get; set; }
    }

    /// <summary>
    /// Freight result for one item in a batch. Each entry has its own success flag and error
    /// fields, so a single batch can mix priced and failed items.
    /// </summary>
    public class ShippingFeeData
    {
        [JsonProperty("mp_id")]
        public string MpId { get; set; }

        /// <summary>
        /// The fee is a string and only means something together with Currency. Parse it, for
        /// instance with the invariant culture, before adding fees from several entries.
        /// </summary>
        [JsonProperty("post_fee")]
        public string PostFee { get; set; }

        [JsonProperty("error_msg")]
        public string ErrorMsg { get; set; }

        /// <summary>
        /// The flag is bound as text rather than bool, so a check on it is a string comparison, not
        /// a boolean test.
        /// </summary>
        [JsonProperty("success")]
        public string Success { get; set; }

        [JsonProperty("currency")]
        public string Currency { get; set; }

        [JsonProperty("error_code")]
        public string ErrorCode { get; set; }
    }

    /// <summary>
    /// 批量支付采购单响应
    /// </summary>
    public class BatchPayPurchaseOrderResponse
    {
        /// <summary>
        /// These error fields describe the batch call as a whole, while per-order failures sit
        /// inside Data. A caller needs to check both levels.
        /// </summary>
        [JsonProperty("error_message")]
        public string ErrorMessage { get; set; }

        [JsonProperty("error_code")]
        public string ErrorCode { get; set; }

        [JsonProperty("data")]
        public PaymentData Data { get; set; }
    }

    /// <summary>
    /// Sorts order ids by payment outcome. Failed orders appear as bare ids in
    /// PayFailurePurchaseOrderIds and as PayFailedResult records in PayFailedResults; a caller that
    /// needs the failure reason reads the records.
    /// </summary>
    public class PaymentData
    {
        [JsonProperty("will_pay_purchase_order_ids")]
        public List<string> WillPayPurchaseOrderIds { get; set; }

        [JsonProperty("pay_failed_results")]
        public List<PayFailedResult> PayFailedResults { get; set; }
        
        [JsonProperty("pay_failure_purchase_order_ids")]
        public List<string> PayFailurePurchaseOrderIds { get; set; }
    }

    public class PayFailedResult
    {
        /// <summary>
        /// This class binds camelCase keys, unlike the snake_case used elsewhere, so these
        /// attribute strings must stay exactly as they are. GspOrderId is a long: an absent key
        /// leaves it at 0, while a JSON null makes Newtonsoft throw.
        /// </summary>
        [JsonProperty("gspOrderId")]
        public long GspOrderId { get; set; }

        [JsonProperty("errorMessage")]
        public string ErrorMessage { get; set; }

        [JsonProperty("errorCode")]
        public string ErrorCode { get; set; }

        /// <summary>
        /// "class" is a C# keyword, so the property is named Class and only the attribute carries
        /// the JSON key.
        /// </summary>
        [JsonProperty("class")]
        public string Class { get; set; }
    }

    /// <summary>
    /// 创建采购单响应
    /// </summary>
    public class CreatePurchaseOrderResponse
    {
        /// <summary>
        /// The success and error fields of order creation live inside OrderData, not on this
        /// wrapper. A null Data means there is nothing to check.
        /// </summary>
        [JsonProperty("data")]
        public OrderData Data { get; set; }
    }

    public class OrderData
    {
        [JsonProperty("error_message")]
        public string ErrorMessage { get; set; }

        [JsonProperty("payment_url")]
        public string PaymentUrl { get; set; }

        [JsonProperty("success")]
        public string Success { get; set; }

        /// <summary>
        /// The same "outer_purchase_id" key appears on PurchaseOrder in the query response.
        /// </summary>
        [JsonProperty("outer_purchase_id")]
        public string OuterPurchaseId { get; set; }

        [JsonProperty("error_code")]
        public string ErrorCode { get; set; }

        /// <summary>
        /// This is a list, so one create call can return several purchase orders, each with its own
        /// lines and estimate.
        /// </summary>
        [JsonProperty("order_list")]
        public List<OrderInfo> OrderList { get; set; }
    }

    public class OrderInfo
    {
        [JsonProperty("supplier_nick")]
        public string SupplierNick { get; set; }

        [JsonProperty("source_market")]
        public string SourceMarket { get; set; }

        /// <summary>
        /// PurchaseId is a long here but a string on PurchaseOrder, so comparing ids across the
        /// create and query responses needs a conversion. A JSON null in this field throws during
        /// deserialization.
        /// </summary>
        [JsonProperty("purchase_id")]
        public long PurchaseId { get; set; }

        [JsonProperty("order_line_list")]
        public List<OrderLine> OrderLineList { get; set; }

        /// <summary>
        /// The estimate amount and its currency are separate strings. Parse the amount before
        /// summing it, and only add it to amounts in the same currency.
        /// </summary>
        [JsonProperty("estimate_amount")]
        public string EstimateAmount { get; set; }

        [JsonProperty("estimate_currency")]
        public string EstimateCurrency { get; set; }
    }

    public class OrderLine
    {
        [JsonProperty("quantity")]
        public string Quantity { get; set; }

        [JsonProperty("order_line_no")]
        public string OrderLineNo { get; set; }

        [JsonProperty("supplier_nick")]
        public string SupplierNick { get; set; }

        [JsonProperty("item_id")]
        public string ItemId { get; set; }

        [JsonProperty("estimate_amount")]
        public string EstimateAmount { get; set; }

        [JsonProperty("sku_id")]
        public string SkuId { get; set; }

        [JsonProperty("estimate_currency")]
        public string EstimateCurrency { get; set; }

        /// <summary>
        /// The same key with the same string type appears on SubPurchaseOrder, so a created line
        /// can be compared with a queried sub-order by plain string equality.
        /// </summary>
        [JsonProperty("sub_purchase_order_id")]
        public string SubPurchaseOrderId { get; set; }
    }

    /// <summary>
    /// 获取采购单物流详情响应
    /// </summary>
    public class LogisticsDetailResponse
    {
        /// <summary>
        /// This reply nests under "result" instead of "data", so the payload sits one level deeper,
        /// at Result.Data.
        /// </summary>
        [JsonProperty("result")]
        public LogisticsResult Result { get; set; }
    }

    /// <summary>
    /// Holds both an outer and an inner error message next to the success flag. FailItems is bound
    /// as a single string, so a JSON array under "fail_items" would make deserialization throw.
    /// </summary>
    public class LogisticsResult
    {
        [JsonProperty("inner_error_msg")]
        public string InnerErrorMsg { get; set; }

        [JsonProperty("error_msg")]
        public string ErrorMsg { get; set; }

        [JsonProperty("data")]
        public LogisticsData Data { get; set; }

        [JsonProperty("success")]
        public string Success { get; set; }

        [JsonProperty("fail_items")]
        public string FailItems { get; set; }

        [JsonProperty("error_code")]
        public string ErrorCode { get; set; }
    }

    public class LogisticsData
    {
        [JsonProperty("purchase_order_outer_id")]
        public string PurchaseOrderOuterId { get; set; }

        /// <summary>
        /// This is a list, so one purchase order can carry several shipments, each with its own
        /// MailNo, partner list and trace history.
        /// </summary>
        [JsonProperty("pnm_logistics_details")]
        public List<LogisticsDetail> PnmLogisticsDetails { get; set; }
    }

    public class LogisticsDetail
    {
        [JsonProperty("receiver")]
        public ReceiverInfo Receiver { get; set; }
        
        [JsonProperty("goods_number")]
        public string GoodsNumber { get; set; }
        
        [JsonProperty("logistics_goods")]
        public List<LogisticsGoods> LogisticsGoods { get; set; }
        
        /// <summary>
        /// The property is a list even though its name is singular. Iterate it, or take the first
        /// entry after checking it is non-empty.
        /// </summary>
        [JsonProperty("logistics_partner")]
        public List<LogisticsPartner> LogisticsPartner { get; set; }
        
        [JsonProperty("mail_no")]
        public string MailNo { get; set; }
        
        [JsonProperty("logistics_status")]
        public string LogisticsStatus { get; set; }
        
        [JsonProperty("logistics_desc")]
        public string LogisticsDesc { get; set; }
        
        /// <summary>
        /// Traces keep the order in which the payload lists them. Time is a string, so sorting them
        /// by time needs parsing first.
        /// </summary>
        [JsonProperty("logistics_traces")]
        public List<LogisticsTrace> LogisticsTraces { get; set; }
    }

    /// <summary>
    /// Shared by LogisticsDetail and PurchaseOrder, so any change here alters how both replies
    /// bind. It holds personal name, phone and address data.
    /// </summary>
    public class ReceiverInfo
    {
        [JsonProperty("address")]
        public string Address { get; set; }
        
        [JsonProperty("province")]
        public string Province { get; set; }
        
        [JsonProperty("city")]
        public string City { get; set; }
        
        [JsonProperty("phone")]
        public string Phone { get; set; }
        
        [JsonProperty("district")]
        public string District { get; set; }
        
        [JsonProperty("name")]
        public string Name { get; set; }
        
        [JsonProperty("zip_code")]
        public string ZipCode { get; set; }
    }

    public class LogisticsGoods
    {
        [JsonProperty("quantity")]
        public string Quantity { get; set; }
        
        [JsonProperty("image_url")]
        public string ImageUrl { get; set; }
        
        [JsonProperty("property")]
        public string Property { get; set; }
        
        [JsonProperty("title")]
        public string Title { get; set; }
    }

    public class LogisticsPartner
    {
        [JsonProperty("company_contact")]
        public string CompanyContact { get; set; }
        
        [JsonProperty("company")]
        public string Company { get; set; }
        
        [JsonProperty("company_image_url")]
        public string CompanyImageUrl { get; set; }
    }

    public class LogisticsTrace
    {
        [JsonProperty("next_city")]
        public string NextCity { get; set; }
        
        [JsonProperty("status_desc")]
        public string StatusDesc { get; set; }
        
        [JsonProperty("province")]
        public string Province { get; set; }
        
        [JsonProperty("city")]
        public string City { get; set; }
        
        [JsonProperty("district")]
        public string District { get; set; }
        
        /// <summary>
        /// Binding matches the attribute's key text exactly as written. Renaming the C# property is
        /// harmless, but editing the string stops this field from binding.
        /// </summary>
        [JsonProperty("standerd_desc")]
        public string StanderdDesc { get; set; }
        
        [JsonProperty("action")]
        public string Action { get; set; }
        
        [JsonProperty("next_node_name")]
        public string NextNodeName { get; set; }
        
        [JsonProperty("time")]
        public string Time { get; set; }
        
        [JsonProperty("facility_name")]
        public string FacilityName { get; set; }
        
        [JsonProperty("status")]
        public string Status { get; set; }
    }

    /// <summary>
    /// 采购单查询响应
    /// </summary>
    public class PurchaseOrderResponse
    {
        [JsonProperty("data")]
        public PurchaseOrderData Data { get; set; }
    }

    public class PurchaseOrderData
    {
        /// <summary>
        /// A missing key leaves this list null, not empty.
        /// </summary>
        [JsonProperty("purchase_orders")]
        public List<PurchaseOrder> PurchaseOrders { get; set; }
        
        /// <summary>
        /// The paging values are all strings. To know whether more pages exist, parse them first,
        /// e.g. a total of "45" with a page size of "20" needs three pages.
        /// </summary>
        [JsonProperty("results_total")]
        public string ResultsTotal { get; set; }
        
        [JsonProperty("page_no")]
        public string PageNo { get; set; }
        
        [JsonProperty("page_size")]
        public string PageSize { get; set; }
    }

    public class PurchaseOrder
    {
        [JsonProperty("created_time")]
        public string CreatedTime { get; set; }
        
        /// <summary>
        /// Each sub-order carries its own status, amounts, errors and logistics, so an order's
        /// overall Status may not reflect every line.
        /// </summary>
        [JsonProperty("sub_purchase_orders")]
        public List<SubPurchaseOrder> SubPurchaseOrders { get; set; }
        
        [JsonProperty("distributor_nick")]
        public string DistributorNick { get; set; }
        
        [JsonProperty("receiver")]
        public ReceiverInfo Receiver { get; set; }
        
        [JsonProperty("seller_order_number")]
        public string SellerOrderNumber { get; set; }
        
        [JsonProperty("source_market")]
        public string SourceMarket { get; set; }
        
        [JsonProperty("modify_time")]
        public string ModifyTime { get; set; }
        
        [JsonProperty("pay_amount")]
        public string PayAmount { get; set; }
        
        /// <summary>
        /// This is a string here but a long on OrderInfo, which binds the same key in the create
        /// reply.
        /// </summary>
        [JsonProperty("purchase_id")]
        public string PurchaseId { get; set; }
        
        [JsonProperty("purchase_currency")]
        public string PurchaseCurrency { get; set; }
        
        /// <summary>
        /// PayAmount, PurchaseAmount, ProductAmount, DomesticPostFee and this field are all
        /// strings, with separate purchase and pay currencies. Any sum must parse each value and
        /// respect which currency it is in.
        /// </summary>
        [JsonProperty("hongbao_deduction_amount")]
        public string HongbaoDeductionAmount { get; set; }
        
        [JsonProperty("pay_currency")]
        public string PayCurrency { get; set; }
        
        [JsonProperty("pay_time")]
        public string PayTime { get; set; }
        
        [JsonProperty("supplier_nick")]
        public string SupplierNick { get; set; }
        
        [JsonProperty("purchase_amount")]
        public string PurchaseAmount { get; set; }
        
        [JsonProperty("domestic_post_fee")]
        public string DomesticPostFee { get; set; }
        
        [JsonProperty("outer_purchase_id")]
        public string OuterPurchaseId { get; set; }
        
        [JsonProperty("order_source")]
        public string OrderSource { get; set; }
        
        [JsonProperty("sub_user_id")]
        public string SubUserId { get; set; }
        
        /// <summary>
        /// The close deadline for unpaid orders is raw text and must be parsed before it is
        /// compared with a clock.
        /// </summary>
        [JsonProperty("next_close_time_without_payment")]
        public string NextCloseTimeWithoutPayment { get; set; }
        
        [JsonProperty("order_remark")]
        public string OrderRemark { get; set; }
        
        [JsonProperty("status")]
        public string Status { get; set; }
        
        [JsonProperty("product_amount")]
        public string ProductAmount { get; set; }
    }

    /// <summary>
    /// Logistics data appears in three places: the flat LogisticNumber, LogisticCompanyName and
    /// RtsTime fields, the LogisticOrders list and the InternationalLogisticOrders list. Readers
    /// must check which ones are populated.
    /// </summary>
    public class SubPurchaseOrder
    {
        [JsonProperty("logistic_number")]
        public string LogisticNumber { get; set; }
        
        [JsonProperty("title")]
        public string Title { get; set; }
        
        [JsonProperty("hongbao_deduction_amount")]
        public string HongbaoDeductionAmount { get; set; }
        
        [JsonProperty("close_time_without_payment")]
        public string CloseTimeWithoutPayment { get; set; }
        
        [JsonProperty("pay_currency")]
        public string PayCurrency { get; set; }
        
        [JsonProperty("can_confirm_receipt")]
        public string CanConfirmReceipt { get; set; }
        
        [JsonProperty("logistic_company_name")]
        public string LogisticCompanyName { get; set; }
        
        /// <summary>
        /// The sub-order carries its own error pair plus a detail code, so one failed line does not
        /// surface on the parent PurchaseOrder.
        /// </summary>
        [JsonProperty("detail_error_code")]
        public string DetailErrorCode { get; set; }
        
        [JsonProperty("rts_time")]
        public string RtsTime { get; set; }
        
        [JsonProperty("sub_purchase_order_id")]
        public string SubPurchaseOrderId { get; set; }
        
        /// <summary>
        /// Each service order has its own status, error fields and Price object, separate from the
        /// sub-order's amounts.
        /// </summary>
        [JsonProperty("supply_chain_service_orders")]
        public List<SupplyChainServiceOrder> SupplyChainServiceOrders { get; set; }
        
        [JsonProperty("product_amount")]
        public string ProductAmount { get; set; }
        
        [JsonProperty("error_message")]
        public string ErrorMessage { get; set; }
        
        [JsonProperty("alipay_pay_order_no")]
        public string AlipayPayOrderNo { get; set; }
        
        [JsonProperty("quantity")]
        public string Quantity { get; set; }
        
        [JsonProperty("item_id")]
        public string ItemId { get; set; }
        
        [JsonProperty("sku_info")]
        public string SkuInfo { get; set; }
        
        [JsonProperty("pay_amount")]
        public string PayAmount { get; set; }
        
        [JsonProperty("purchase_currency")]
        public string PurchaseCurrency { get; set; }
        
        /// <summary>
        /// Held as a single string; any structure inside it must be parsed by the caller.
        /// </summary>
        [JsonProperty("option_fields")]
        public string OptionFields { get; set; }
        
        [JsonProperty("sku_id")]
        public string SkuId { get; set; }
        
        [JsonProperty("international_logistic_orders")]
        public List<InternationalLogisticOrder> InternationalLogisticOrders { get; set; }
        
        [JsonProperty("logistic_orders")]
        public List<LogisticOrder> LogisticOrders { get; set; }
        
        [JsonProperty("purchase_order_line_outer_id")]
        public string PurchaseOrderLineOuterId { get; set; }
        
        [JsonProperty("pay_time")]
        public string PayTime { get; set; }
        
        [JsonProperty("item_commission_rate")]
        public string ItemCommissionRate { get; set; }
        
        [JsonProperty("order_remark_v2")]
        public string OrderRemarkV2 { get; set; }
        
        [JsonProperty("purchase_amount")]
        public string PurchaseAmount { get; set; }
        
        [JsonProperty("domestic_post_fee")]
        public string DomesticPostFee { get; set; }
        
        [JsonProperty("purchase_order_outer_id")]
        public string PurchaseOrderOuterId { get; set; }
        
        [JsonProperty("error_code")]
        public string ErrorCode { get; set; }
        
        [JsonProperty("close_reason")]
        public string CloseReason { get; set; }
        
        [JsonProperty("status")]
        public string Status { get; set; }
    }

    /// <summary>
    /// Has the same three fields as LogisticOrder but is a distinct type, so entries from the two
    /// lists can't share one typed list without mapping.
    /// </summary>
    public class InternationalLogisticOrder
    {
        [JsonProperty("logistic_company_name")]
        public string LogisticCompanyName { get; set; }
        
        [JsonProperty("logistic_number")]
        public string LogisticNumber { get; set; }
        
        [JsonProperty("rts_time")]
        public string RtsTime { get; set; }
    }

    public class LogisticOrder
    {
        [JsonProperty("logistic_company_name")]
        public string LogisticCompanyName { get; set; }
        
        [JsonProperty("logistic_number")]
        public string LogisticNumber { get; set; }
        
        [JsonProperty("rts_time")]
        public string RtsTime { get; set; }
    }

    public class SupplyChainServiceOrder
    {
        [JsonProperty("error_message")]
        public string ErrorMessage { get; set; }
        
        /// <summary>
        /// The property is spelled ServiceCategory, but binding follows the key text in the
        /// attribute, which must match the payload exactly.
        /// </summary>
        [JsonProperty("service_catrgory")]
        public string ServiceCategory { get; set; }
        
        [JsonProperty("service_name")]
        public string ServiceName { get; set; }
        
        /// <summary>
        /// Price is an object here, unlike the plain-string prices on items, so read Price.Amount
        /// together with Price.Currency after a null check.
        /// </summary>
        [JsonProperty("price")]
        public PriceInfo Price { get; set; }
        
        [JsonProperty("service_id")]
        public string ServiceId { get; set; }
        
        [JsonProperty("detail_error_message")]
        public string DetailErrorMessage { get; set; }
        
        [JsonProperty("error_code")]
        public string ErrorCode { get; set; }
        
        [JsonProperty("detail_error_code")]
        public string DetailErrorCode { get; set; }
        
        [JsonProperty("order_id")]
        public string OrderId { get; set; }
        
        [JsonProperty("status")]
        public string Status { get; set; }
    }

    public class PriceInfo
    {
        [JsonProperty("amount")]
        public string Amount { get; set; }
        
        [JsonProperty("currency")]
        public string Currency { get; set; }
    }

    /// <summary>
    /// 图片上传响应
    /// </summary>
    public class ImageUploadResponse
    {
        /// <summary>
        /// An upload reply holds only an image id under "data"; a missing key leaves Data null.
        /// </summary>
        [JsonProperty("data")]
        public ImageData Data { get; set; }
    }

    public class ImageData
    {
        [JsonProperty("image_id")]
        public string ImageId { get; set; }
    }

    /// <summary>
    /// 图片搜索响应
    /// </summary>
    public class ImgSearchResponse
    {
        /// <summary>
        /// Search results are a plain list, and this class has no paging or total fields.
        /// </summary>
        [JsonProperty("data")]
        public List<ProductInfo> Data { get; set; }
    }

    public class ProductInfo
    {
        /// <summary>
        /// Search results bind the base MultiLanguageInfo, while item detail uses
        /// DetailMultiLanguageInfo, which adds SKU and property lists.
        /// </summary>
        [JsonProperty("multi_language_info")]
        public MultiLanguageInfo MultiLanguageInfo { get; set; }
        
        [JsonProperty("main_image_url")]
        public string MainImageUrl { get; set; }
        
        [JsonProperty("item_id")]
        public string ItemId { get; set; }
        
        /// <summary>
        /// Price and Inventory are strings and must be parsed before any comparison or sort.
        /// </summary>
        [JsonProperty("price")]
        public string Price { get; set; }
        
        [JsonProperty("inventory")]
        public string Inventory { get; set; }
        
        [JsonProperty("shop_name")]
        public string ShopName { get; set; }
        
        [JsonProperty("title")]
        public string Title { get; set; }
        
        [JsonProperty("tags")]
        public List<string> Tags { get; set; }
    }

    /// <summary>
    /// 商品详情响应
    /// </summary>
    public class ItemDetailResponse
    {
        [JsonProperty("data")]
        public ItemDetailData Data { get; set; }
    }

    public class ItemDetailData
    {
        /// <summary>
        /// The derived DetailMultiLanguageInfo is bound here, so both the inherited members and the
        /// added lists are filled from this key.
        /// </summary>
        [JsonProperty("multi_language_info")]
        public DetailMultiLanguageInfo MultiLanguageInfo { get; set; }
        
        [JsonProperty("item_id")]
        public string ItemId { get; set; }
        
        [JsonProperty("description")]
        public string Description { get; set; }
        
        [JsonProperty("pic_urls")]
        public List<string> PicUrls { get; set; }
        
        [JsonProperty("title")]
        public string Title { get; set; }
        
        [JsonProperty("shop_name")]
        public string ShopName { get; set; }
        
        [JsonProperty("property_image_list")]
        public List<PropertyImage> PropertyImageList { get; set; }
        
        [JsonProperty("promotion_price")]
        public string PromotionPrice { get; set; }
        
        [JsonProperty("tags")]
        public List<string> Tags { get; set; }
        
        [JsonProperty("shop_id")]
        public string ShopId { get; set; }
        
        [JsonProperty("price")]
        public string Price { get; set; }
        
        /// <summary>
        /// Each Sku has its own Price, PromotionPrice and Quantity, apart from the item-level Price
        /// and PromotionPrice. Which one applies depends on the SKU chosen.
        /// </summary>
        [JsonProperty("sku_list")]
        public List<Sku> SkuList { get; set; }
        
        [JsonProperty("item_resource")]
        public string ItemResource { get; set; }
        
        /// <summary>
        /// "properties" appears here at item level and again inside MultiLanguageInfo. The two bind
        /// independently, each from its own nesting level.
        /// </summary>
        [JsonProperty("properties")]
        public List<Property> Properties { get; set; }
    }

    /// <summary>
    /// Newtonsoft fills inherited properties as well, so one JSON object supplies both the base
    /// members and the two lists declared here.
    /// </summary>
    public class DetailMultiLanguageInfo : MultiLanguageInfo
    {
        [JsonProperty("sku_properties")]
        public List<SkuProperty> SkuProperties { get; set; }
        
        [JsonProperty("properties")]
        public List<Property> Properties { get; set; }
    }

    public class SkuProperty
    {
        /// <summary>
        /// The same key appears on Sku in SkuList, so per-SKU properties are joined to SKUs by
        /// string equality on SkuId.
        /// </summary>
        [JsonProperty("sku_id")]
        public string SkuId { get; set; }
        
        [JsonProperty("properties")]
        public List<Property> Properties { get; set; }
    }

    public class PropertyImage
    {
        [JsonProperty("image_url")]
        public string ImageUrl { get; set; }
        
        /// <summary>
        /// Bound as a single string, unlike the List&lt;Property&gt; used under the same key
        /// elsewhere. A JSON array here would make deserialization throw.
        /// </summary>
        [JsonProperty("properties")]
        public string Properties { get; set; }
    }

    public class Sku
    {
        [JsonProperty("quantity")]
        public string Quantity { get; set; }
        
        [JsonProperty("price")]
        public string Price { get; set; }
        
        [JsonProperty("sku_id")]
        public string SkuId { get; set; }
        
        /// <summary>
        /// PicUrl is per SKU and stays null when the key is absent.
        /// </summary>
        [JsonProperty("pic_url")]
        public string PicUrl { get; set; }
        
        [JsonProperty("promotion_price")]
        public string PromotionPrice { get; set; }
        
        [JsonProperty("properties")]
        public List<Property> Properties { get; set; }
    }
}
