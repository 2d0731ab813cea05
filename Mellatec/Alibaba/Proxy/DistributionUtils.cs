/*
 * Thin wrappers over the gateway for distribution products, affiliate offers and landing-page
 * tokens. Each method builds an anonymous parameter object, calls one API and converts a fixed
 * path in the reply into SDK models. A reply missing that path throws when it is indexed.
 * FXProductsUtils and AliP4PUtils each keep one gateway built from a token and the configured app.
 * ActivityUtils builds a gateway without a token on every call.
 */
using System.Collections.Generic;
using com.alibaba.fenxiao.param;
using com.alibaba.p4p.param;

namespace Mellatec.Alibaba.Proxy
{
    /// <summary>
    /// 1688 分销：关键词与精选货源（JXHY）商品
    /// </summary>
    public class FXProductsUtils
    {
        private readonly AlibabaGateway _gateway;

        public FXProductsUtils(string token)
        {
            _gateway = new AlibabaGateway(token);
        }

        /// <summary>
        /// pageIndex is sent as pageNo unchanged, so callers must pass the numbering the API
        /// expects.
        /// </summary>
        public List<JxhyProductGetPageListQueryResult> GetProductList(string keyword, int pageIndex, int pageSize) =>
            _gateway.Call("com.alibaba.fenxiao", "alibaba.fenxiao.productList.get", new { keyword, pageNo = pageIndex, pageSize })["result"]["resultList"].ToObject<List<JxhyProductGetPageListQueryResult>>();

        /// <summary>
        /// A null cid leaves categoryId out of the form, because Call skips null values.
        /// </summary>
        public List<JxhyProductGetPageListQueryResult> GetJXHYProductList(string keyword, int pageIndex, int pageSize, long? cid = null) =>
            _gateway.Call("com.alibaba.fenxiao", "alibaba.fenxiao.jxhy.productList.get", new { keyword, pageNo = pageIndex, pageSize, categoryId = cid })["result"]["resultList"].ToObject<List<JxhyProductGetPageListQueryResult>>();
    }

    /// <summary>
    /// 1688 CPS 联盟（返利）商品与推广链接
    /// </summary>
    public class AliP4PUtils
    {
        private readonly AlibabaGateway _gateway;

        public AliP4PUtils(string token)
        {
            _gateway = new AlibabaGateway(token);
        }

        /// <summary>
        /// In this reply the offers sit under result.result. A null sort is not sent.
        /// </summary>
        public List<AlibabaCpsOpenOfferDTO> GetProducts(int pageIndex, int pageSize, string keyword, long? cid, string sort = null) =>
            _gateway.Call("com.alibaba.p4p", "alibaba.cps.op.searchCybOffers", new { pageNo = pageIndex, pageSize, keyword, categoryId = cid, sort })["result"]["result"].ToObject<List<AlibabaCpsOpenOfferDTO>>();

        public string GetPromotionUrl(long mediaId, long mediaZoneId, long offerId) =>
            (string)_gateway.Call("com.alibaba.p4p", "alibaba.cps.op.getPromotionUrl", new { mediaId, mediaZoneId, offerId })["result"]["url"];
    }

    /// <summary>
    /// 1688 活动落地页：用户的访问令牌
    /// </summary>
    public class ActivityUtils
    {
        /// <summary>
        /// No access token is sent. The user token travels only as a parameter.
        /// </summary>
        public ComAlibabaCbuLandingpageAccessInfoModelLpAuthTokenModel GetErp1688ActivityAuthToken(string userToken) =>
            new AlibabaGateway(null).Call("com.alibaba.cbu", "alibaba.landingpage.accessInfo.getAuthToken", new { userToken })["result"].ToObject<ComAlibabaCbuLandingpageAccessInfoModelLpAuthTokenModel>();
    }
}
