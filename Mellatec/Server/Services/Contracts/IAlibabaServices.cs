/*
 * Service contracts for the 1688 open platform, split into four interfaces: product, translation,
 * order, logistics and payment calls; CPS distribution listings and promotion links; pushing
 * warehouse events back per order; and multilingual search and detail. Calls are keyed either by a
 * token string or by a long account id.
 */
using System;
using System.Collections.Generic;
using com.alibaba.fenxiao.param;
using com.alibaba.logistics.param;
using com.alibaba.p4p.param;
using com.alibaba.product.param;
using com.alibaba.trade.param;
using Mellatec.Api.Domain.Alibaba;
using Mellatec.Api.Domain.Items;
using Mellatec.Api.Enums;
using NetOceanSDKLib;
using NetOceanSDKLib.Domain;

namespace Mellatec.Server.Services.Contracts
{
    /// <summary>
    /// 1688 开放平台：商品、订单、物流、分销
    /// </summary>
    public interface IAlibabaService
    {
        /// <summary>
        /// The second overload adds a string customerid, and both report one bool for the whole
        /// list of product ids.
        /// </summary>
        bool PushProduct(string token, List<long> productIds);
        bool PushProduct(string token, string customerid, List<long> productIds);
        string RefreshToken(long accountid);
        AlibabaProductProductInfo GetProduct(string token, long productId);
        AlibabaProductProductInfo GetProduct(string token, string customerid, long productId);
        /// <summary>
        /// Here customerid is a long, unlike the string customerid in the PushProduct and
        /// GetProduct overloads.
        /// </summary>
        List<AlibabaCbuOverseasModelsProcurementOverseasProcureOffer> GetProductsList(string token, long customerid, string key);
        List<LinkProductResult> ImageSearch(int pageIndex, string imgurl);
        string Translate(string token, string txt, string sourceLanguage, string targetLanguage);
        /// <summary>
        /// Order calls from here through GetLogisticsInfo take a long account id rather than a
        /// token. The exceptions are PreviewOrderForAudit and the two token-based CreateAliOrder
        /// overloads.
        /// </summary>
        bool CancelOrder(long accountid, long orderId);
        PreviewOrCreateOrderResult PreviewOrder(long accountid, PreviewOrCreateOrderParam param);
        PreviewOrCreateOrderResult PreviewOrderForAudit(PreviewOrCreateOrderParam param);
        /// <summary>
        /// This overload takes the same parameter type and returns the same result type as
        /// PreviewOrder. The two overloads below build an order from an address and a cargo list,
        /// and each returns a different type.
        /// </summary>
        PreviewOrCreateOrderResult CreateAliOrder(long accountid, PreviewOrCreateOrderParam param);
        AlibabaTradeCreateCrossOrderModel CreateAliOrder(string token, AlibabaTradeFastAddress address, List<AlibabaTradeFastCargo> cargos, string remark);
        AlibabaTradeCrossResult CreateAliOrder(string token, string customerid, AlibabaTradeFastAddress address, List<AlibabaTradeFastCargo> cargos, string remark);
        AlibabaOpenplatformTradeModelTradeInfo GetAliOrder(long accountid, long orderId);
        List<AlibabaLogisticsOpenPlatformLogisticsOrder> GetLogisticsInfo(long accountid, long orderId);
        string GetPayUrl(string token, List<long> orderIds);
        string GetCategoryName(string token, long cateId);
        ComAlibabaCbuLandingpageAccessInfoModelLpAuthTokenModel GetErp1688ActivityUserToken(string userToken);
        string GetSameProductsUrl(string imgurl);
        /// <summary>
        /// Both list methods return GoodsListItem, the item type also used by the multilingual
        /// services, and cid may be null in MergeProductList.
        /// </summary>
        List<GoodsListItem> GetFXPorductList(AlibabaEnums.FXQueryType queryType, string keyword, int pageIndex, int pageSize);
        List<GoodsListItem> MergeProductList(string keyword, int pageIndex, int pageSize, long? cid);
    }

    /// <summary>
    /// 1688 分销（CPS 联盟）
    /// </summary>
    public interface IAlibabaDistributionService
    {
        /// <summary>
        /// Sort is a plain string here, whereas the multilingual services use GoodsListSortType.
        /// </summary>
        List<AlibabaCpsOpenOfferDTO> GetProductsList(string token, int pageindex, int pagesize, string key, long? cid, string sort);
        string GetPromotionUrl(string token, long outid);
    }

    /// <summary>
    /// 把跨境仓的物流事件同步到 1688
    /// </summary>
    public interface IAlibabaSyncLogisticsService
    {
        /// <summary>
        /// Every Sync method takes the order id, an array of customer ids, an event type enum and a
        /// time, and returns a bool. Here the package weight and size arguments and rejectReason
        /// are nullable.
        /// </summary>
        bool SyncPackageAccept(long orderid, string[] customerids, WMS_PACKAGE_ACCEPT_TYPE type, DateTime time, string facilityName, string courierName, string shipmentId, float? weight, float? length, float? width, float? height, int? rejectReason);
        bool SyncProblem(long orderid, string[] customerids, DateTime time, WMS_PROBLEM_RECEIVE_TYPE type);
        bool SyncQC(long orderid, string[] customerids, WMS_QC_TYPE type, DateTime time, long[] offerids, PartlyFailedReason[] failedlist, int failedreason);
        bool SyncSgin(long orderid, string[] customerids, WMS_SIGN_UP_TYPE type, DateTime time, long crossborderPkgId, long deliveryShipmentId, string signupCity, long[] offerids, PartlyFailedReason[] failedlist);
        /// <summary>
        /// These three ship events share one shape and differ only in the final name argument.
        /// </summary>
        bool SyncWmsFacility(long orderid, string[] customerids, WMS_SHIP_TYPE type, DateTime time, long crossborderShipmentId, long crossborderPkgId, string crossborderLPName);
        bool SyncWmsFCShip(long orderid, string[] customerids, WMS_SHIP_TYPE type, DateTime time, long crossborderShipmentId, long crossborderPkgId, string fcName);
        bool SyncWmsWarehouse(long orderid, string[] customerids, WMS_SHIP_TYPE type, DateTime time, long crossborderShipmentId, long crossborderPkgId, string warehouseName);
    }

    /// <summary>
    /// 1688 跨境多语言商品
    /// </summary>
    public interface IAlibabaMultilingualService
    {
        GoodsSearchItem GetProductDetials(long productId, string language);
        /// <summary>
        /// sort defaults to GoodsListSortType.Default here, but it must be passed to
        /// GetProductList.
        /// </summary>
        List<GoodsListItem> GetProductForSellerId(string sellerOpenId, string keyword, int pageIndex, int pageSize, string language, GoodsListSortType sort = GoodsListSortType.Default);
        List<GoodsListItem> GetProductList(string keyword, int pageIndex, int pageSize, GoodsListSortType sort, string language);
        List<GoodsListItem> GetRecommendForOfferId(long productId, int pageIndex, int pageSize, string language);
        List<GoodsListItem> GetGoodsListItemForImage(string imageId, int pageIndex, int pageSize, string language);
        /// <summary>
        /// Both image methods return a string id, which is the form in which
        /// GetGoodsListItemForImage takes its image.
        /// </summary>
        string GetImageIdForUrl(string imageUrl);
        string GetImageIdForBase64(string imageBase);
    }
}
