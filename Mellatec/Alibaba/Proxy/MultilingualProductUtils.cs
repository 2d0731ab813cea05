/*
 * Searches and reads cross-border products in one fixed language. Every public method wraps its
 * arguments, with country set to that language, into a single named parameter, and reads the
 * reply's result.result into the target type. A new gateway is built on each call from the stored
 * app key and secret plus the token passed in, so one instance can serve many tokens.
 */
using System.Collections.Generic;
using com.alibaba.fenxiao.crossborder.param;

namespace Mellatec.Alibaba.Proxy
{
    /// <summary>
    /// 1688 跨境多语言商品：详情、关键词、卖家、相似推荐、以图搜商品、上传图片（country 为语言）
    /// </summary>
    public class MultilingualProductUtils
    {
        private const string Namespace = "com.alibaba.fenxiao.crossborder";
        private readonly string _appKey;
        private readonly string _appSecret;
        private readonly string _language;

        public MultilingualProductUtils(string appKey, string appSecret, string language)
        {
            _appKey = appKey;
            _appSecret = appSecret;
            _language = language;
        }

        /// <summary>
        /// The dictionary has one entry, for example offerQueryParam mapped to the query object.
        /// Because that value is not a string, the gateway sends it as one compact JSON form field.
        /// </summary>
        private T Call<T>(string token, string apiName, string param, object value) =>
            new AlibabaGateway(token, _appKey, _appSecret).Call(Namespace, apiName, new Dictionary<string, object> { [param] = value })["result"]["result"].ToObject<T>();

        public ProductSearchQueryProductDetailModelProductDetailModel GetProductDetials(string token, long offerId) =>
            Call<ProductSearchQueryProductDetailModelProductDetailModel>(token, "product.search.queryProductDetail", "offerDetailParam", new { offerId, country = _language });

        /// <summary>
        /// pageIndex is sent as beginPage, and a null sort is dropped from the nested JSON only if
        /// the serializer omits nulls; otherwise it is sent as null.
        /// </summary>
        public ProductSearchPageModel GetProductList(string token, string keyword, int pageIndex, int pageSize, string sort) =>
            Call<ProductSearchPageModel>(token, "product.search.keywordQuery", "offerQueryParam", new { keyword, beginPage = pageIndex, pageSize, country = _language, sort });

        public ProductSearchPageModel GetProductForSellerId(string token, string sellerOpenId, string keyword, int pageIndex, int pageSize, string sort) =>
            Call<ProductSearchPageModel>(token, "product.search.querySellerOfferList", "offerQueryParam", new { sellerOpenId, keyword, beginPage = pageIndex, pageSize, country = _language, sort });

        public ProductSearchPageModel GetProductForImage(string token, string imageId, int pageIndex, int pageSize) =>
            Call<ProductSearchPageModel>(token, "product.search.imageQuery", "offerQueryParam", new { imageId, beginPage = pageIndex, pageSize, country = _language });

        /// <summary>
        /// Recommendations come back as a plain list under result.result, not as a page model.
        /// </summary>
        public IEnumerable<ProductSearchItemModel> GetRecommendForOfferId(string token, long offerId, int pageIndex, int pageSize) =>
            Call<List<ProductSearchItemModel>>(token, "product.search.offerRecommend", "recommendOfferParam", new { offerId, beginPage = pageIndex, pageSize, country = _language });

        /// <summary>
        /// Returns the string found under result.result after the base64 image is sent.
        /// </summary>
        public string GetImageId(string token, string imageBase64) => Call<string>(token, "product.image.upload", "uploadImageParam", new { imageBase64 });
    }
}
