/*
 * Product calls through one gateway built from a token and the configured app: pushing products,
 * reading details, keyword and image search, translation and category names. The overloads that
 * take customerId call the overseas variants of the push, detail and search APIs. Each method
 * reads a fixed part of the reply, so a reply without it throws when indexed or cast.
 */
using System.Collections.Generic;
using com.alibaba.fenxiao.param;
using com.alibaba.product.param;

namespace Mellatec.Alibaba.Proxy
{
    /// <summary>
    /// 1688 商品：推送关注、详情、关键词、类目、翻译、以图搜商品
    /// </summary>
    public class ProductsUtils
    {
        private readonly AlibabaGateway _gateway;

        public ProductsUtils(string token)
        {
            _gateway = new AlibabaGateway(token);
        }

        /// <summary>
        /// 推送（关注）商品，之后才能取其详情
        /// </summary>
        public bool PushProducts(long[] productIds) => (bool)_gateway.Call("com.alibaba.product", "alibaba.cross.syncProductListPushed", new { productIdList = productIds })["result"]["success"];

        /// <summary>
        /// Here the success flag sits under result, so a reply without result throws.
        /// </summary>
        public bool PushProducts(string customerId, long[] productIds) =>
            (bool)_gateway.Call("com.alibaba.product", "alibaba.cbu.overseas.syncProductListPushed", new { customerId, productIdList = productIds })["result"]["success"];

        /// <summary>
        /// Details are read from productInfo at the top of the reply, not from result.
        /// </summary>
        public AlibabaProductProductInfo GetProduct(long productId) => _gateway.Call("com.alibaba.product", "alibaba.cross.productInfo", new { productId })["productInfo"].ToObject<AlibabaProductProductInfo>();

        public AlibabaProductProductInfo GetProduct(string customerId, long productId) =>
            _gateway.Call("com.alibaba.product", "alibaba.cbu.overseas.productInfo", new { customerId, productId })["productInfo"].ToObject<AlibabaProductProductInfo>();

        public List<AlibabaCbuOverseasModelsProcurementOverseasProcureOffer> GetProductsForKey(string customerId, string key) =>
            _gateway.Call("com.alibaba.product", "alibaba.cbu.overseas.searchOffer", new { customerId, keyword = key })["result"].ToObject<List<AlibabaCbuOverseasModelsProcurementOverseasProcureOffer>>();

        /// <summary>
        /// imgUrl is sent as imageUrl and pageIndex as page.
        /// </summary>
        public List<LinkProductResult> GetProductsForLinkplus(string imgUrl, int pageIndex) =>
            _gateway.Call("com.alibaba.linkplus", "alibaba.linkplus.imageSearch", new { imageUrl = imgUrl, page = pageIndex })["result"].ToObject<List<LinkProductResult>>();

        public string GetSameProductsUrl(string imgUrl) => (string)_gateway.Call("com.alibaba.linkplus", "alibaba.linkplus.sameProductUrl", new { imageUrl = imgUrl })["result"];

        /// <summary>
        /// src and tgt are passed through as the API's language codes, and the translated text is
        /// read from result.
        /// </summary>
        public string Translate(string txt, string src, string tgt) =>
            (string)_gateway.Call("com.alibaba.translate", "alibaba.cross.translate", new { sourceText = txt, sourceLanguage = src, targetLanguage = tgt })["result"];

        /// <summary>
        /// Only the first entry of categoryInfo is used, so an empty or missing array throws.
        /// </summary>
        public string GetCategoryNameForId(long categoryId) => (string)_gateway.Call("com.alibaba.product", "alibaba.category.get", new { categoryID = categoryId })["categoryInfo"][0]["name"];
    }
}
