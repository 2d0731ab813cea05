/*
 * Turns one product page into a TaoBaoItem through the Item getter, or into a Product through the
 * Product getter. Both getters read the same parsed document and raw HTML, and both make HTTP
 * requests. Item runs shop info, product info, option groups, the option price map and images, and
 * returns early when the shop name or product name is still null or a blacklist flag is set.
 * Product runs its own chain, adding the description download and the property list, and never
 * checks the blacklist flags. Prices never come from the page: GetPreferentialPrice requests each
 * sku id from a remote price service and throws on failure.
 */
using HtmlAgilityPack;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Mellatec.Api.Domain;
using Mellatec.Api.Enums;
using Mellatec.Utilities.Helpers;

namespace Mellatec.WebCrawler.Service.ProductWebCrawler
{
    public class JDWebCrawlerService
    {
        private string _html;
        private string _productUrl;
        private int _websiteId;
        private Product _product;
        private TaoBaoItem _item;

        private HtmlDocument document = new HtmlDocument();
        private string _reg_skumap = @"colorSize:([\s\S]*?)],";
        /// <summary>
        /// Captures the single-quoted value after shopId: in the page script; GetShopInfo walks
        /// every match.
        /// </summary>
        private string _reg_shopId = @"shopId:'([\s\S]*?)',";
        /// <summary>
        /// Captures the single-quoted desc: value, which is the address GetProductDetail downloads.
        /// </summary>
        private string _reg_desc_url = @"desc: '([\s\S]*?)'";

        #region 按多语言，多国家，货币抓取

        private string _language = "CN";
        private string _currencyCode = "RMB";
        private string _country = "CN";

        /// <summary>
        /// The two-argument form leaves _websiteId at 0 and keeps the CN/RMB defaults, which only
        /// affect the LinkConst.GetPrice conversions.
        /// </summary>
        public JDWebCrawlerService(string html, string productUrl)
        {
            _product = new Product();
            _item = new TaoBaoItem();

            _html = html;
            _productUrl = productUrl;
            document.LoadHtml(html);
        }

        public JDWebCrawlerService(string html, string productUrl, string language, string currencyCode,
            string country, int websiteId)
        {
            _product = new Product();
            _item = new TaoBaoItem();

            _html = html;
            _productUrl = productUrl;
            _language = language;
            _currencyCode = currencyCode;
            _country = country;
            _websiteId = websiteId;
            document.LoadHtml(html);
        }

        /// <summary>
        /// Each read reruns every step, including the HTTP requests. GetProductSku must run after
        /// GetProductInfo because it matches colorSize records against _product.OutId.
        /// </summary>
        public Product Product
        {
            get
            {
                GetProductInfo();
                GetProductImages();
                GetProductDetail();
                GetProductPropertys();
                GetShopInfo();
                GetProductSku();
                _product.Currency = "RMB";
                return _product;
            }
        }

        public TaoBaoItem Item
        {
            get
            {
                _item.ProductSource = ProductSourceEnums.JD;
                _item.PurchasingSiteId = 1;
                _item.Currency = "RMB";
                // Shop info comes first so that a page with no recognisable shop name, or a
                // blacklisted shop, returns before any product parsing or price requests.
                GetShopInfo();
                if (_item.ShopName == null)
                {
                    return _item;
                }
                if (_item.IsBlacklist)
                {
                    return _item;
                }
                GetProductInfo();
                if (_item.ProductName == null)
                {
                    return _item;
                }
                if (_item.IsNameBlacklist)
                {
                    return _item;
                }

                // GetItemSku must come before GetItemSkuMapJson, because the map step only builds
                // per-variant prices when TaoBaoSkuList is non-empty.
                GetItemSku();
                GetItemSkuMapJson();
                GetProductImages();
                return _item;
            }
        }

        /// <summary>
        /// Does nothing when the spec-n1 image is missing, which leaves ProductName null and makes
        /// Item stop. The image URL prefers data-origin over src and is empty when neither
        /// attribute exists.
        /// </summary>
        private void GetProductInfo()
        {
            var img = document.DocumentNode.SelectSingleNode("//*[@id='spec-n1']/img");
            if (img == null)
            {
                return;
            }
            _item.ProductName = _product.ProductName = img.Attributes["alt"].Value;
            var overClass = document.DocumentNode.SelectSingleNode("//*[@class='itemover-tip']");
            // An itemover-tip element whose text contains the marker only sets IsShelves;
            // extraction continues normally.
            if (overClass != null && overClass.InnerText.IndexOf("下柜") > -1)
            {
                _item.IsShelves = true;
            }
            string imgUrl = string.Empty;
            if (img.Attributes["data-origin"] != null)
            {
                imgUrl = img.Attributes["data-origin"].Value;
            }
            else if (img.Attributes["src"] != null)
            {
                imgUrl = img.Attributes["src"].Value;
            }
            _item.Background = _product.ImageUrl = imgUrl;
            _item.CategoryId = "0";
            _product.CategoryId = 0;
            // The id is the part of the product URL between the "com/" and ".htm" markers, as
            // returned by SubStringHelper.GetSubMidStr.
            _item.ProductId = _product.OutId = SubStringHelper.GetSubMidStr(_productUrl, "com/", ".htm");
            _item.ProductUrl = _product.OutUrl = _productUrl;

            _product.Weight = 0.5M;
            _product.MallId = 3;
            _item.MallId = 3;
        }

        /// <summary>
        /// 抓取店铺信息
        /// </summary>
        private void GetShopInfo()
        {
            // Tries a chain of page locations in turn and takes the first that exists: the seller
            // link, the brand logo's title, the seller em, a shopName div, a fixed detail path,
            // the contact dropdown link's title, the sku-name div and finally any name link. The
            // title-based branches throw when the matched node lacks a title attribute.
            var shopNameNode = document.DocumentNode.SelectSingleNode("//*[@id='extInfo']/div[@class='seller-infor']/a[@class='name']");
            if (shopNameNode != null)
            {
                _item.ShopName = _product.ShopName = shopNameNode.InnerText.Trim();
            }
            else
            {
                shopNameNode = document.DocumentNode.SelectSingleNode("//*/div[@class='brand-logo']/a/img");
                if (shopNameNode != null)
                {
                    _item.ShopName = _product.ShopName = shopNameNode.Attributes["title"].Value;
                }
                else
                {
                    shopNameNode = document.DocumentNode.SelectSingleNode("//*[@id='extInfo']/div[@class='seller-infor']/em");
                    if (shopNameNode != null)
                    {
                        _item.ShopName = _product.ShopName = shopNameNode.InnerText.Trim();
                    }
                    else
                    {
                        shopNameNode = document.DocumentNode.SelectSingleNode("//div[@class='shopName']");
                        if (shopNameNode != null)
                        {
                            _item.ShopName = _product.ShopName = shopNameNode.InnerText.Trim();
                        }
                        else
                        {
                            shopNameNode = document.DocumentNode.SelectSingleNode("//*[@id='detail']/div[2]/div[1]/div[1]/ul[2]/li[3]/a");
                            if (shopNameNode != null)
                            {
                                _item.ShopName = _product.ShopName = shopNameNode.InnerText.Trim();
                            }
                            else
                            {
                                shopNameNode = document.DocumentNode.SelectSingleNode("//*[@id='crumb-wrap']/div[@class='w']/div[@class='contact fr clearfix']/div[@class='J-hove-wrap EDropdown fr']/div[@class='item']/div[@class='name']/a");
                                if (shopNameNode != null)
                                {
                                    _item.ShopName = _product.ShopName = shopNameNode.Attributes["title"].Value;
                                }
                                else
                                {
                                    shopNameNode = document.DocumentNode.SelectSingleNode("//div[@class='sku-name']");
                                    if (shopNameNode != null)
                                    {
                                        _item.ShopName = _product.ShopName = shopNameNode.InnerText.Trim();
                                    }
                                    else
                                    {
                                        shopNameNode = document.DocumentNode.SelectSingleNode("//div[@class='name']/a");
                                        if (shopNameNode == null)
                                        {
                                            // The return also skips the shop id and blacklist
                                            // steps, and ShopName stays null, so Item stops at its
                                            // first check.
                                            _item.ProductName = null;
                                            //这个店铺商品不是下柜就是404了
                                            return;
                                        }
                                        _item.ShopName = _product.ShopName = shopNameNode.InnerText.Trim();
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Assigns ids match by match, and the first empty match stops the scan, so the last
            // non-empty id before it wins. Each assigned id must parse as an int for
            // Product.ShopId.
            foreach (Match m in LinkConst.ObtainTheMatchingString(_reg_shopId, _html))
            {
                string itemShopId = m.Groups[1].Value.Trim();

                if (string.IsNullOrEmpty(itemShopId))
                {
                    break;
                }
                else
                {
                    _item.ShopId = itemShopId;
                    _product.ShopId = Convert.ToInt32(_item.ShopId);
                }
            }
            // A null list leaves IsBlacklist unchanged, and the match is an exact, case-sensitive
            // comparison of the shop name.
            List<string> blacklist = LinkConst.GetBlacklist("JD");
            if (blacklist != null)
            {
                bool isContains = blacklist.Contains(_item.ShopName);
                _item.IsBlacklist = isContains;
            }
        }

        /// <summary>
        /// 获取京东商品规格
        /// </summary>
        private void GetProductSku()
        {
            // Adds one ProductSku, only for the colorSize record whose SkuId equals the page's own
            // id, and ignores the other variants. SingleOrDefault throws if two records share that
            // id. The price comes from a live request, and stock is always 0.
            var list = GetSkuMap();
            if (list != null)
            {
                JDSkuMap item = list.SingleOrDefault(d => d.SkuId == _product.OutId);
                if (item == null)
                {
                    return;
                }
                _product.HasSKU = true;
                ProductSku sku = new ProductSku();
                sku.OutSkuId = _product.OutId;
                item.Price = GetPreferentialPrice(item.SkuId);
                sku.SalePrice = Convert.ToDecimal(item.Price);
                sku.Stock = 0;
                _product.Skus.Add(sku);
            }
        }

        private void GetSkuItem(JDSkuMap jdSku, string value, ProductSku sku)
        {

        }

        private void GetItemSku()
        {
            // Creates one TaoBaoSku per p-choose block under choose-attrs. When there are no
            // blocks, GetItemSkuMapJson takes its single-price branch.
            var htmlNodes = document.DocumentNode.SelectNodes("//*[@id='choose-attrs']/div[@class='li p-choose']");
            if (htmlNodes == null)
            {
                return;
            }


            foreach (HtmlNode htmlNode in htmlNodes)
            {
                _item.TaoBaoSkuList.Add(GetSkuNew(htmlNode));
            }

        }

        /// <summary>
        /// The block's data-type becomes the group name, which GetItemSkuMapJson later matches
        /// against JDSkuMap property names. Each div/div child must carry data-sku and data-value
        /// attributes and contain an a, otherwise it throws. The data-value is used as both the
        /// entry's Name and its Value.
        /// </summary>
        private TaoBaoSku GetSkuNew(HtmlAgilityPack.HtmlNode htmlNode)
        {
            var sku = new TaoBaoSku();
            var vlaue = htmlNode.Attributes["data-type"].Value;
            var htmlNodeCollection = htmlNode.SelectNodes("div/div");

            sku.Name = vlaue;
            foreach (var item in htmlNodeCollection)
            {
                var dataSku = item.Attributes["data-sku"].Value;
                var skus = new Skus();
                var a = item.SelectSingleNode("a");
                skus.Value = skus.Name = item.Attributes["data-value"].Value;
                var img = a.SelectSingleNode("img");
                if (img != null && img.Attributes["src"] != null)
                {
                    skus.BackgroundUrl = img.Attributes["src"].Value;
                }
                sku.Skus.Add(skus);
            }
            return sku;
        }

        /// <summary>
        /// 获取京东商品规格
        /// </summary>
        /// <param name="htmlNode"></param>
        /// <param name="vlaue"></param>
        /// <returns></returns>
        private TaoBaoSku GetSku(HtmlAgilityPack.HtmlNode htmlNode, string vlaue)
        {
            if (htmlNode != null)
            {
                var sku = new TaoBaoSku();
                var name = htmlNode.SelectSingleNode("div[1]").InnerText.Trim();
                if (name.LastIndexOf("：") != -1 || name.LastIndexOf(":") != -1)
                {
                    name = name.Substring(0, name.Length - 1);
                }
                sku.Name = name;
                var items = htmlNode.SelectSingleNode("div[2]").SelectNodes("div[@class='item']");
                foreach (var item in items)
                {
                    var skus = new Skus();
                    var a = item.SelectSingleNode("a");
                    skus.Name = a.Attributes["title"].Value;
                    skus.Value = vlaue;
                    sku.Skus.Add(skus);
                }
                return sku;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// 获取京东商品规格MAP,以JSON保存到数据库
        /// </summary>
        private void GetItemSkuMapJson()
        {
            List<TaoBaoSkuMap> skuMap = new List<TaoBaoSkuMap>();
            List<JDSkuMap> list = GetSkuMap();
            // The per-variant path needs both a colorSize list and at least one option group;
            // otherwise only the page's own sku is priced.
            if (list != null && _item.TaoBaoSkuList.Count > 0)
            {
                foreach (var item in list)
                {
                    Type type = item.GetType();
                    var value = "";

                    // For each group in page order, finds the JDSkuMap property whose name equals
                    // the group name and appends its value plus ";". A group with no matching
                    // property adds nothing, and a null value adds only ";". For example, values
                    // null and "L" give ";L;", which Trim(';') turns into "L".
                    foreach (TaoBaoSku taoBaoSku in _item.TaoBaoSkuList)
                    {
                        var properties = type.GetProperties();
                        foreach (var propertyInfo in properties)
                        {
                            var propertyName = propertyInfo.Name;
                            var propertyVlaue = propertyInfo.GetValue(item, null);
                            if (propertyName == taoBaoSku.Name)
                            {
                                value = value + (propertyVlaue != null ? propertyVlaue.ToString() : null) + ";";
                                break;
                            }
                        }
                    }
                    TaoBaoSkuMap taoBaoSkuMap = new TaoBaoSkuMap();
                    // Makes one price request per variant, in list order. Any failed request
                    // throws, so the whole Item read fails.
                    var realPrice = GetPreferentialPrice(item.SkuId);
                    // The raw price goes into the map entry and RMBPrice, while Price holds the
                    // converted value.
                    taoBaoSkuMap.Price = item.RMBPrice = realPrice;
                    item.Price = LinkConst.GetPrice(realPrice, _currencyCode, _language, _country, "RMB");
                    taoBaoSkuMap.OutSkuId = item.SkuId;
                    taoBaoSkuMap.SkuValue = value.Trim(';');
                    skuMap.Add(taoBaoSkuMap);
                }
                // Item-level prices come from the first variant in the list, not from the page's
                // own sku.
                _item.RmbPrice = list[0].RMBPrice;
                _item.Price = list[0].Price;
                // SkuMap serializes the JDSkuMap list itself, including the RMBPrice and Price
                // values just filled in.
                _item.SkuMap = JsonConvert.SerializeObject(list);
            }
            else
            {
                // Single-price branch: the sku id comes from the collect button's data-id, or
                // failing that from the URL's LocalPath with the leading slash and ".html"
                // removed. For example, "/100012.html" gives "100012".
                var editCollect = document.GetElementbyId("choose-btn-coll");
                var skuId = string.Empty;
                if (editCollect != null)
                {
                    skuId = editCollect.Attributes["data-id"].Value;
                }
                else
                {
                    skuId = LinkConst.GetUrlParameter(_productUrl)["LocalPath"].TrimStart('/').Replace(".html", "");
                }
                var price = GetPreferentialPrice(skuId);
                _item.RmbPrice = price;
                _item.Price = LinkConst.GetPrice(price, _currencyCode, _language, _country, "RMB");
            }
        }

        private List<JDSkuMap> GetSkuMap()
        {
            // Cuts the text between "var pageConfig =" and the first "};", then re-adds the
            // closing brace to form a JSON object, and reads product.colorSize from it. Returns
            // null when colorSize is missing or empty; a pageConfig without a product key throws
            // NullReferenceException.
            var skuStr = SubStringHelper.GetSubMidStr(_html, "var pageConfig =", "};") + "}";
            var skuObj = JsonConvert.DeserializeObject(skuStr) as JObject;
            if (skuObj["product"]["colorSize"] == null || skuObj["product"]["colorSize"].Count() == 0)
            {
                return null;
            }
            return JsonConvert.DeserializeObject<List<JDSkuMap>>(skuObj["product"]["colorSize"].ToString());
        }

        /// <summary>
        /// Requests prices for a single sku id, strips the JSONP callback wrapper and the array
        /// brackets so that one JSON object remains, and returns its p field as a string. It never
        /// returns null. A non-OK status or a missing p ends in the exception below, which carries
        /// the status code and body; malformed JSON throws from the parser instead.
        /// </summary>
        private string GetPreferentialPrice(string skuId)
        {
            var url =
                string.Format(
                    "http://pm.3.cn/prices/pcpmgets?callback=jQuery5557659&skuids={0}&origin=2&source=1&area=1_72_2799_0&_=1465868308262",
                    skuId);
            var hh = new HttpHelper();
            var item = new HttpItem() { URL = url, ResultType = ResultType.String };
            var result = hh.GetHtml(item);
            var html = result.Html;
            if (result.StatusCode == System.Net.HttpStatusCode.OK)
            {
                var priceText = html.Replace("jQuery5557659([", "")
                    .Replace("]);", "");
                var priceObj = JsonConvert.DeserializeObject(priceText) as JObject;
                if (priceObj != null && priceObj["p"] != null)
                {
                    return priceObj["p"].Value<string>();
                }
            }
            throw new System.Exception("api抓取京东商品失败原因：访问京东价格接口失败，没有获取到价格则表示该商品没有抓取成功。HTTP状态码：" + result.StatusCode + ".HTML：" + html);
        }

        #region NEW

        /// <summary>
        /// Resets both image lists on every call, so Item and Product each start from a fresh list.
        /// Thumbnails come from spec-list/ul/li, or failing that spec-items/ul/li. Each li's img
        /// data-url is a relative path that is appended to the fixed imgDir prefix, and an li
        /// without it throws.
        /// </summary>
        private void GetProductImages()
        {
            _item.Imgs = new List<string>();
            _product.ItemImgs = new List<ItemImg>();
            string imgDir = "http://img13.360buyimg.com/n1/";
            var imgs = document.DocumentNode.SelectNodes("//*[@id='spec-list']/ul/li");
            if (imgs == null)
            {
                imgs = document.DocumentNode.SelectNodes("//*[@id='spec-list']/div[@class='spec-items']/ul/li");
            }
            if (imgs == null)
            {
                return;
            }
            foreach (var img in imgs)
            {
                var im = img.SelectSingleNode("img").Attributes["data-url"].Value;
                var ima = imgDir + im;
                _product.ItemImgs.Add(new ItemImg() { Url = ima });
                _item.Imgs.Add(ima);
            }
        }

        /// <summary>
        /// Downloads the desc address and turns the callback response into HTML. It drops the
        /// opening showdesc wrapper, cuts at the last comma to remove the trailing fields, renames
        /// data-lazyload to src so images carry a src, and strips escaped newlines and every
        /// backslash. A non-OK response leaves Description unset, and a body with no comma makes
        /// Substring throw.
        /// </summary>
        private void GetProductDetail()
        {
            var mc = LinkConst.ObtainTheMatchingString(_reg_desc_url, _html);
            if (mc != null && mc.Count > 0)
            {
                var descUrl = mc[0].Groups[1].Value;
                var hh = new HttpHelper();
                var item = new HttpItem() { URL = descUrl, ResultType = ResultType.String };
                var result = hh.GetHtml(item);
                var html = string.Empty;
                if (result.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    html = result.Html;
                    html = html.Replace("showdesc({\"content\":\"", "");
                    html = html.Substring(0, html.LastIndexOf(","));
                    html = html.Replace("data-lazyload", "src").Replace(@"\n", "").Replace(@"\", "");
                    _product.Description = html;
                }
            }
        }

        /// <summary>
        /// Each li under parameter2 becomes one property: the name is the text before the first
        /// full-width colon, or the whole text if there is none, and the value and alias come from
        /// the li's title attribute, which must exist.
        /// </summary>
        private void GetProductPropertys()
        {
            var propertysNode = document.DocumentNode.SelectNodes("//*[@id='parameter2']/li");
            foreach (var item in propertysNode ?? Enumerable.Empty<HtmlNode>())
            {
                string[] valueStr = item.InnerText.Split('：');
                var property = new Attributes();
                property.AttributeName = valueStr[0];
                var propertyValue = new AttributesValue();
                propertyValue.AliasName = propertyValue.ValueStr = item.Attributes["title"].Value;
                _product.Propertys.Add(property, propertyValue);
            }
        }
        #endregion
        #endregion
    }
}
