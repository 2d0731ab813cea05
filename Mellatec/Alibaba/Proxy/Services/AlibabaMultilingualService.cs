/*
 * Maps results from the 1688 multilingual product API into the shop's GoodsSearchItem and
 * GoodsListItem models, with credentials looked up for the AliIntl scope on every call. Each
 * public method builds a new MultilingualProductUtils for the requested language and copies the
 * returned objects field by field, tagging list items with mall id 15. The product detail call
 * combines the multilingual record with a second product lookup run in parallel, then derives
 * ladder prices and SKU groupings from it. Image search first downloads a URL as base64, checking
 * that every hop's host resolves only to public addresses, then exchanges that data for an image
 * id used by the image-search listing.
 */
using System.Collections.Generic;
using System.Linq;
using Mellatec.Api.Domain.Items;
using Mellatec.Server.Services.Contracts;
using com.alibaba.fenxiao.crossborder.param;
using Mellatec.Alibaba.Proxy.Service;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using Mellatec.Api.Enums;
using System.Threading.Tasks;
using System;
using Mellatec.Alibaba.Proxy;
using Mellatec.Utilities.Helpers;

namespace Mellatec.Alibaba.Proxy.Services
{
    public class AlibabaMultilingualService : IAlibabaMultilingualService
    {
        /// <summary>
        /// Returns null when the multilingual lookup yields nothing or when any step throws;
        /// exceptions are logged, not rethrown, so callers only ever see null for a failure.
        /// </summary>
        public GoodsSearchItem GetProductDetials(long productId, string language)
        {
            try
            {
                var tasks = new List<Task>();
                // Both result locals are captured by the tasks below and read only after the wait,
                // and each is written by exactly one task.
                com.alibaba.fenxiao.crossborder.param.ProductSearchQueryProductDetailModelProductDetailModel mproduct = null;
                com.alibaba.product.param.AlibabaProductProductInfo aliproduct = null;
                var account = OpenAccountUtils.GetAccountForScope(ScopeType.AliIntl);
                var utils = new MultilingualProductUtils(account.AppKey, account.AppSecret, language);
                // The lambdas contain no await, so each runs synchronously on a pool thread; the
                // two fetches overlap instead of running one after the other.
                tasks.Add(Task.Run(async () =>
                {
                    mproduct = utils.GetProductDetials(account.Token, productId);
                }));
                // This second lookup pushes the id and then fetches the product info; its result
                // is used only as a fallback category name.
                tasks.Add(Task.Run(async () =>
                {
                    var o = new ProductsUtils("your-product-api-key");
                    o.PushProducts("galrenex", new long[] { productId });
                    aliproduct = o.GetProduct("galrenex", productId);
                }));
                // ContinueWith with an empty body completes normally even if a task faulted, so
                // Wait does not throw here; a failed detail fetch just leaves mproduct null and
                // the method returns null on the next line.
                Task.WhenAll(tasks.ToArray()).ContinueWith(t => { }).Wait();
                if (mproduct == null) return null;
                // Prefers the multilingual record's category name and falls back to the second
                // lookup, whose result is null if that task failed.
                var catename = string.IsNullOrEmpty(mproduct.getCategoryName()) ? aliproduct?.getCategoryName() : mproduct.getCategoryName();
                var skus = mproduct.getProductSkuInfos();
                var atts = mproduct.getProductAttribute();
                var sales = mproduct.getProductSaleInfo();
                var unit = sales.getUnitInfo();
                // GoodsName and ProductNameEN both take the translated subject, while
                // ProductNameCN keeps the source subject. IsShelves is true for any status other
                // than "published", and a missing minimum order quantity defaults to 1.
                GoodsSearchItem item = new GoodsSearchItem
                {
                    OutID = productId.ToString(),
                    GoodsName = mproduct.getSubjectTrans(),
                    ProductNameCN = mproduct.getSubject(),
                    ProductNameEN = mproduct.getSubjectTrans(),
                    CategoryId = mproduct.getCategoryId() ?? 0,
                    IsShelves = mproduct.getStatus() != "published",
                    DeclaredInfo = new DeclaredInfo
                    {
                        CategoryName = catename,
                    },
                    MallId = "15",
                    BatchNumber = mproduct.getBatchNumber(),
                    MallName = "1688",
                    ProUnit = new Api.Domain.Items.Unit()
                    {
                        UnitName = unit.getTransUnit(),
                        EnName = unit.getTransUnit(),
                        CnName = unit.getUnit()
                    },
                    MinQuantity = mproduct.getMinOrderQuantity() ?? 1,
                    ShopName = mproduct.getSellerOpenId(),
                    Url = $"https://detail.1688.com/offer/{productId}.html",
                    Description = mproduct.getDescription()
                };
                // A single price range becomes the plain price and several become ladder tiers
                // with a range string; an empty list leaves RmbPrice null.
                var prices = sales.getPriceRangeList();
                string rmb = null;
                if (prices.Length == 1)
                {
                    rmb = prices[0].getPrice();
                }
                else if (prices.Length > 1)
                {
                    var ladders = new List<LadderPrice>();
                    foreach (var price in prices)
                    {
                        var p = DataTypeHelper.GetDecimal(price.getPrice());
                        // A tier without a start quantity makes .Value throw, which the outer
                        // catch turns into a null result.
                        ladders.Add(new LadderPrice
                        {
                            StartQuantity = price.getStartQuantity().Value,
                            RmbPrice = p
                        });
                    }
                    // Walking the tiers from the highest start quantity down, each tier ends one
                    // below the start of the next higher tier, and the top tier has no end.
                    // Example: starts 1, 10 and 50 give 50 open-ended, 10 ending at 49 and 1
                    // ending at 9.
                    var temp = ladders.OrderByDescending(x => x.StartQuantity).ToList();
                    int? m = null;
                    temp.ForEach(x =>
                     {
                         if (m != null) x.EndQuantity = m;
                         m = x.StartQuantity - 1;
                     });
                    item.LadderPrices = temp.OrderBy(p => p.StartQuantity).ToList();
                    // After the ascending sort, Last is the highest-quantity tier and First the
                    // lowest. With 6 at 1 piece and 4.5 at 50 pieces, the string is "4.5-6".
                    rmb = $"{item.LadderPrices.Last().RmbPrice}-{item.LadderPrices.First().RmbPrice}";
                }
                item.RmbPrice = rmb;
                var imgs = mproduct.getProductImage();
                item.Imgs = imgs.getImages().ToList();
                // First throws when the image list is empty, which also ends in a null result
                // through the catch.
                item.MasterImg = item.Imgs.First();
                // Without SKU data, SkuMap and Skus stay unset.
                if (skus != null)
                {
                    var skumap = new List<GoodsSku>();
                    var skuitems = new List<GoodsSkuItem>();
                    foreach (var sku in skus)
                    {
                        // SKUs with no stock on sale, or zero stock, are dropped entirely, so
                        // their attribute values never reach the Skus grouping either.
                        if (sku.getAmountOnSale() != null && sku.getAmountOnSale() > 0)
                        {
                            // The SKU price falls back to the consign price when the price string
                            // is empty.
                            GoodsSku sk = new GoodsSku
                            {
                                OutSkuId = sku.getSpecId(),
                                RmbPrice = string.IsNullOrEmpty(sku.getPrice()) ? sku.getConsignPrice() : sku.getPrice(),
                                StockQty = sku.getAmountOnSale().Value
                            };
                            // The SKU image is the first attribute image that is not empty, or
                            // null when no attribute has one.
                            sk.ImgUrl = sku.getSkuAttributes().Where(x => !string.IsNullOrEmpty(x.getSkuImageUrl())).FirstOrDefault()?.getSkuImageUrl();
                            skumap.Add(sk);
                            var skuatts = sku.getSkuAttributes();
                            // Titles join attribute values with semicolons in attribute order, so
                            // a translated "Red;XL" becomes the English title and the joined
                            // source values become the Chinese one.
                            sk.EnTitle = sk.Title = string.Join(";", skuatts.Select(p => p.getValueTrans()));
                            sk.CnTitle = sk.Value = string.Join(";", skuatts.Select(p => p.getValue()));
                            // i restarts for every SKU and advances only when an attribute id is
                            // seen for the first time, giving that new attribute its Index.
                            int i = 0;
                            foreach (var skuitem in skuatts)
                            {

                                // Attributes are grouped across all stocked SKUs by attribute id,
                                // and the values within an attribute are de-duplicated by their
                                // source value. The first SKU carrying a value therefore sets that
                                // value's image and translation.
                                var attitem = skuitems.FirstOrDefault(p => p.Id == skuitem.getAttributeId().ToString());
                                if (attitem == null)
                                {
                                    i++;
                                    attitem = new GoodsSkuItem
                                    {
                                        Id = skuitem.getAttributeId().ToString(),
                                        Name = skuitem.getAttributeName(),
                                        AttributeEnName = skuitem.getAttributeNameTrans(),
                                        AttributeName = skuitem.getAttributeNameTrans(),
                                        Index = i
                                    };
                                    skuitems.Add(attitem);
                                }
                                var value = skuitem.getValue();
                                if (!attitem.Values.Exists(p=>p.Name==value))
                                {
                                    attitem.Values.Add(new SkuItemValue
                                    {
                                        Name = skuitem.getValue(),
                                        AttributeValueEnName = skuitem.getValueTrans(),
                                        AttributeValueName = skuitem.getValueTrans(),
                                        ImgUrl = skuitem.getSkuImageUrl(),
                                        Value = skuitem.getValue()
                                    });
                                }
                            }
                        }
                       
                    }
                    item.SkuMap = skumap;
                    item.Skus = skuitems;
                }
                return item;
            }
            catch (System.Exception ex)
            {
                // The message and exception are logged before null is returned.
                Trace.ServerSide.Instance.Error(ex.Message, ex);
                return null;
            }
        }

        /// <summary>
        /// Maps the sort enum to a JSON sort object on price or monthly sales; any other value,
        /// including Default, sends an empty string. Each returned offer becomes a list item priced
        /// from its price info.
        /// </summary>
        public List<GoodsListItem> GetProductForSellerId(string sellerOpenId, string keyword, int pageIndex, int pageSize, string language, GoodsListSortType sort = GoodsListSortType.Default)
        {
            var account = OpenAccountUtils.GetAccountForScope(ScopeType.AliIntl);
            var productUtils = new MultilingualProductUtils(account.AppKey, account.AppSecret, language);
            string sortstr = "";
            switch (sort)
            {
                case GoodsListSortType.PriceAsc:
                    sortstr = "{\"price\":\"asc\"}";
                    break;
                case GoodsListSortType.PriceDesc:
                    sortstr = "{\"price\":\"desc\"}";
                    break;
                case GoodsListSortType.Asc:
                    sortstr = "{\"monthSold\":\"asc\"}";
                    break;
                case GoodsListSortType.Desc:
                    sortstr = "{\"monthSold\":\"desc\"}";
                    break;
            }
            var products = productUtils.GetProductForSellerId(account.Token, sellerOpenId, keyword, pageIndex, pageSize, sortstr);
            var items = new List<GoodsListItem>();
            foreach (var item in products.getData())
            {
                items.Add(new GoodsListItem
                {
                    ImgUrl = item.getImageUrl(),
                    GoodsName = item.getSubjectTrans(),
                    ProductEnName = item.getSubjectTrans(),
                    ProductCnNmae = item.getSubject(),
                    OutId = item.getOfferId().ToString(),
                    RMBPrice = item.getPriceInfo().getPrice(),
                    MallId = 15,
                    IsSelf = false
                });
            }
            return items;
        }

        /// <summary>
        /// Uses the same sort mapping and item mapping as the seller query, but searches by keyword
        /// across all offers.
        /// </summary>
        public List<GoodsListItem> GetProductList(string keyword, int pageIndex, int pageSize, GoodsListSortType sort, string language)
        {
            var account = OpenAccountUtils.GetAccountForScope(ScopeType.AliIntl);
            var productUtils = new MultilingualProductUtils(account.AppKey, account.AppSecret, language);
            string sortstr = "";
            switch (sort)
            {
                case GoodsListSortType.PriceAsc:
                    sortstr = "{\"price\":\"asc\"}";
                    break;
                case GoodsListSortType.PriceDesc:
                    sortstr = "{\"price\":\"desc\"}";
                    break;
                case GoodsListSortType.Asc:
                    sortstr = "{\"monthSold\":\"asc\"}";
                    break;
                case GoodsListSortType.Desc:
                    sortstr = "{\"monthSold\":\"desc\"}";
                    break;
            }
            var products = productUtils.GetProductList(account.Token, keyword, pageIndex, pageSize, sortstr);
            var items = new List<GoodsListItem>();
            foreach (var item in products.getData())
            {
                items.Add(new GoodsListItem
                {
                    ImgUrl = item.getImageUrl(),
                    GoodsName = item.getSubjectTrans(),
                    ProductEnName = item.getSubjectTrans(),
                    ProductCnNmae = item.getSubject(),
                    OutId = item.getOfferId().ToString(),
                    RMBPrice = item.getPriceInfo().getPrice(),
                    MallId = 15,
                    IsSelf = false
                });
            }
            return items;
        }

        /// <summary>
        /// The utility returns the recommended offers directly instead of a wrapper read through
        /// getData, and no sort is applied.
        /// </summary>
        public List<GoodsListItem> GetRecommendForOfferId(long productId, int pageIndex, int pageSize, string language)
        {
            var account = OpenAccountUtils.GetAccountForScope(ScopeType.AliIntl);
            var productUtils = new MultilingualProductUtils(account.AppKey, account.AppSecret, language);
            var products = productUtils.GetRecommendForOfferId(account.Token, productId, pageIndex, pageSize);
            var items = new List<GoodsListItem>();
            foreach (var item in products)
            {
                items.Add(new GoodsListItem
                {
                    ImgUrl = item.getImageUrl(),
                    GoodsName = item.getSubjectTrans(),
                    ProductEnName = item.getSubjectTrans(),
                    ProductCnNmae = item.getSubject(),
                    OutId = item.getOfferId().ToString(),
                    RMBPrice = item.getPriceInfo().getPrice(),
                    MallId = 15,
                    IsSelf = false
                });
            }
            return items;
        }

        /// <summary>
        /// Chains the download to base64 with the upload that returns an image id; download and
        /// host-check failures surface as exceptions.
        /// </summary>
        public string GetImageIdForUrl(string imageUrl)
        {
            var imageBase = GetImageAsBase64(imageUrl);
           return GetImageIdForBase64(imageBase);
        }

        /// <summary>
        /// Redirects are followed by hand, with auto-redirect off, so that EnsurePublicHost checks
        /// every hop before it is requested. A 3xx with a Location header moves on to the new URI,
        /// with a relative location resolved against the current one. Once the count reaches the
        /// handler's MaxAutomaticRedirections, the redirect response goes to
        /// EnsureSuccessStatusCode, which throws for it as for any status outside 2xx.
        /// </summary>
        private string GetImageAsBase64(string imageUrl)
        {
            using (var handler = new HttpClientHandler { AllowAutoRedirect = false })
            using (HttpClient httpClient = new HttpClient(handler))
            {
                var uri = new Uri(imageUrl);
                for (int redirects = 0; ; redirects++)
                {
                    EnsurePublicHost(uri);
                    // .Result blocks the calling thread until the response arrives.
                    using (var response = httpClient.GetAsync(uri).Result)
                    {
                        var status = (int)response.StatusCode;
                        var location = response.Headers.Location;
                        if (status >= 300 && status < 400 && location != null && redirects < handler.MaxAutomaticRedirections)
                        {
                            uri = location.IsAbsoluteUri ? location : new Uri(uri, location);
                            continue;
                        }
                        response.EnsureSuccessStatusCode();
                        byte[] imageBytes = response.Content.ReadAsByteArrayAsync().Result;
                        return Convert.ToBase64String(imageBytes);
                    }
                }
            }
        }

        /// <summary>
        /// Only http and https are accepted, and every address the host resolves to must pass
        /// IsPublicAddress; a single non-public address rejects the whole URL with
        /// ArgumentException.
        /// </summary>
        private static void EnsurePublicHost(Uri uri)
        {
            if (uri.Scheme != Uri.UriSchemeHttp && uri.Scheme != Uri.UriSchemeHttps)
                throw new ArgumentException("Image URL must use http or https.", nameof(uri));
            foreach (var address in Dns.GetHostAddresses(uri.DnsSafeHost))
            {
                if (!IsPublicAddress(address))
                    throw new ArgumentException("Image URL does not resolve to a public address.", nameof(uri));
            }
        }

        private static bool IsPublicAddress(IPAddress address)
        {
            if (address.IsIPv4MappedToIPv6) address = address.MapToIPv4();
            if (IPAddress.IsLoopback(address)) return false;
            var b = address.GetAddressBytes();
            if (address.AddressFamily == AddressFamily.InterNetworkV6)
            {
                return !(address.IsIPv6LinkLocal || address.IsIPv6SiteLocal || address.IsIPv6Multicast
                    || address.Equals(IPAddress.IPv6Any) || (b[0] & 0xFE) == 0xFC);
            }
            return !(b[0] == 0 || b[0] == 10 || b[0] == 127 || b[0] >= 224
                || (b[0] == 169 && b[1] == 254)
                || (b[0] == 172 && b[1] >= 16 && b[1] <= 31)
                || (b[0] == 192 && b[1] == 168)
                || (b[0] == 100 && b[1] >= 64 && b[1] <= 127));
        }

        /// <summary>
        /// The language is fixed to "en" whatever the caller uses, and the result is the id that
        /// GetGoodsListItemForImage takes.
        /// </summary>
        public string GetImageIdForBase64(string imageBase)
        {
            var account = OpenAccountUtils.GetAccountForScope(ScopeType.AliIntl);
            var productUtils = new MultilingualProductUtils(account.AppKey, account.AppSecret, "en");
            return productUtils.GetImageId(account.Token, imageBase);
        }

        /// <summary>
        /// Unlike the other listings, a null data list here yields an empty result instead of being
        /// iterated.
        /// </summary>
        public List<GoodsListItem> GetGoodsListItemForImage(string imageId, int pageIndex, int pageSize, string language)
        {
            var account = OpenAccountUtils.GetAccountForScope(ScopeType.AliIntl);
            var productUtils = new MultilingualProductUtils(account.AppKey, account.AppSecret, language);
            var products = productUtils.GetProductForImage(account.Token, imageId, pageIndex, pageSize);
            var items = new List<GoodsListItem>();
            if(products.getData()!=null)
            foreach (var item in products.getData())
            {
                items.Add(new GoodsListItem
                {
                    GoodsName = item.getSubjectTrans(),
                    ProductCnNmae = item.getSubject(),
                    ProductEnName = item.getSubjectTrans(),
                    ImgUrl = item.getImageUrl(),
                    OutId = item.getOfferId().ToString(),
                    RMBPrice = item.getPriceInfo().getPrice(),
                    MallId = 15,
                    IsSelf = false
                });
            }
            return items;
        }
    }
}
