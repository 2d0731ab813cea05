/*
 * Builds a TaoBaoItem, and partly a Product, from one product page's HTML, which the constructor
 * parses once into an HtmlAgilityPack document. Reading Item runs the steps in a fixed order: shop
 * info, then product info, then option groups, then the per-option price map. Each of the two
 * blacklist checks returns the partly filled item early. The Product getter runs no extraction, so
 * it only holds what an earlier Item read wrote into _product. Prices are read as RMB text and
 * converted at the end with the configured currency, language and country.
 */
using HtmlAgilityPack;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using Mellatec.Api.Domain;
using Mellatec.Api.Enums;
using Mellatec.Utilities.Helpers;
using Mellatec.WebCrawler.Service.Model;
using System.Linq;

namespace Mellatec.WebCrawler.Service.ProductWebCrawler
{
    public class DangDangWebCrawlerService
    {
        /// <summary>
        /// The raw HTML is kept alongside the parsed document because the option-price JSON is
        /// pulled out of script text by regex, while element lookups use the document.
        /// </summary>
        private string _html;
        private string _productUrl;
        private int _websiteId;
        private Product _product;
        private TaoBaoItem _item;
        private HtmlDocument document = new HtmlDocument();
        /// <summary>
        /// Lazily captures the text inside the braces of the prdJson script variable, up to the
        /// first "};". GetSkuMap reads group 1.
        /// </summary>
        private readonly string _reg_sku = "var prdJson = {([\\s\\S]*?)};";

        #region 按多语言，多国家，货币抓取

        /// <summary>
        /// These defaults apply to the two-argument constructor. They only feed LinkConst.GetPrice
        /// and the product-name blacklist check.
        /// </summary>
        private string _language = "CN";
        private string _currencyCode = "RMB";
        private string _country = "CN";

        /// <summary>
        /// This form leaves _websiteId at 0, and that 0 is what the name blacklist check receives.
        /// </summary>
        public DangDangWebCrawlerService(string html, string productUrl)
        {
            _product = new Product();
            _item = new TaoBaoItem();

            _html = html;
            _productUrl = productUrl;
            document.LoadHtml(html);
        }

        public DangDangWebCrawlerService(string html, string productUrl, string language, string currencyCode,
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

        public Product Product
        {
            get
            {
                _product.Currency = "RMB";
                return _product;
            }
        }

        /// <summary>
        /// Each read reruns every step against the same _item, so option groups are appended to
        /// TaoBaoSkuList again on a second read.
        /// </summary>
        public TaoBaoItem Item
        {
            get
            {
                _item.ProductSource = ProductSourceEnums.DangDang;
                _item.PurchasingSiteId = 1;
                _item.Currency = "RMB";

                // Shop info comes first so that a blacklisted shop returns with only the constants
                // and shop fields set, before any product or price parsing.
                GetShopInfo();
                if (_item.IsBlacklist)
                {
                    return _item;
                }

                GetProductInfo();
                if (_item.IsNameBlacklist)
                {
                    return _item;
                }
                GetItemSku();
                GetItemSkuMapJson();

                return _item;
            }
        }

        /// <summary>
        /// Name and image come from the largePic image's alt and wsrc attributes, and the id comes
        /// from stock_span's prd_id. These elements and attributes are required; if any is missing,
        /// .Value throws NullReferenceException.
        /// </summary>
        private void GetProductInfo()
        {
            var img = document.GetElementbyId("largePic");
            _item.ProductName = _product.ProductName = img.Attributes["alt"].Value;
            if (LinkConst.ProductBlacklist(_item.ProductName, _websiteId, _country))
            {
                _item.IsNameBlacklist = true;
                return;
            }
            _item.Background = _product.ImageUrl = img.Attributes["wsrc"].Value;
            _item.ProductId = _product.OutId = document.GetElementbyId("stock_span").Attributes["prd_id"].Value;
            _item.ProductUrl = _product.OutUrl = _productUrl;
            _product.Weight = 0.5M;
            _product.MallId = 13;
            _item.MallId = 13;

            // Falls back from promo_price to salePriceTag. Within the element it prefers the prpr
            // attribute, then ddsp, then the trimmed text. For example, an element with only
            // ddsp="59.00" yields "59.00". If neither element exists, Price and LowestSalePrice
            // are not assigned here.
            var nowMallPrice = document.GetElementbyId("promo_price");
            string nowMallPriceStr = string.Empty;
            if (nowMallPrice == null)
            {
                nowMallPrice = document.GetElementbyId("salePriceTag");
            }
            if (nowMallPrice != null)
            {
                if (nowMallPrice.Attributes["prpr"] != null)
                {
                    nowMallPriceStr = nowMallPrice.Attributes["prpr"].Value;
                }
                else if (nowMallPrice.Attributes["ddsp"] != null)
                {
                    nowMallPriceStr = nowMallPrice.Attributes["ddsp"].Value;
                }
                else
                {
                    nowMallPriceStr = nowMallPrice.InnerText.Trim();
                }
                // Convert.ToDecimal throws FormatException when the text is not a plain number,
                // for example when it includes a currency sign.
                _product.LowestSalePrice = Convert.ToDecimal(nowMallPriceStr);
                // Price holds the raw RMB text for now; GetItemSkuMapJson later copies it into
                // RmbPrice and replaces it with the converted value.
                _item.Price = nowMallPriceStr;
            }

            _product.CategoryId = 0;
            _item.CategoryId = "0";

        }

        /// <summary>
        /// 抓取店铺信息
        /// </summary>
        private void GetShopInfo()
        {
            // The name defaults to "" when shop_inner_div is absent, but the ?. only guards that
            // block, so a present block without the h1/p/a link throws. The shop id has no
            // fallback: stock_span must carry shop_id, and Convert.ToInt32 needs it to be numeric.
            string shopName = "";
            string shopId = "0";

            var shopNameNode = document.GetElementbyId("shop_inner_div");
            shopName = shopNameNode?.SelectSingleNode("h1[@class='legend']/p/a").InnerText ?? shopName;
            shopId = document.GetElementbyId("stock_span").Attributes["shop_id"].Value;

            _item.ShopName = _product.ShopName = shopName;
            _item.ShopId = shopId;
            _product.ShopId = Convert.ToInt32(shopId);

            // A null list leaves IsBlacklist unchanged. List.Contains compares exact,
            // case-sensitive strings against the shop name.
            List<string> blacklist = LinkConst.GetBlacklist("DANGDANG");
            if (blacklist != null)
            {
                bool isContains = blacklist.Contains(_item.ShopName);
                _item.IsBlacklist = isContains;
            }
        }

        /// <summary>
        /// 抓取当当网商品规格信息
        /// </summary>
        private void GetProductSku()
        {
        }

        /// <summary>
        /// Adds at most two groups, color and then size, and skips any whose wrapper element is
        /// absent. This call order sets the order of TaoBaoSkuList.
        /// </summary>
        private void GetItemSku()
        {
            var colorNode = document.GetElementbyId("color_wrap");
            TaoBaoSku colorSku = GetSku(colorNode, "color");
            if (colorSku != null)
            {
                _item.TaoBaoSkuList.Add(colorSku);
            }
            var sizeNode = document.GetElementbyId("size_wrap");
            TaoBaoSku sizeSku = GetSku(sizeNode, "size");
            if (sizeSku != null)
            {
                _item.TaoBaoSkuList.Add(sizeSku);
            }
        }

        /// <summary>
        /// 获取规格
        /// </summary>
        /// <param name="htmlNode"></param>
        /// <param name="vlaue"></param>
        /// <returns></returns>
        private TaoBaoSku GetSku(HtmlNode htmlNode, string vlaue)
        {
            // Expects the wrapper's first child div to hold the group label and its second to hold
            // ul/li entries. The vlaue argument becomes every entry's Value, so each entry carries
            // its group key ("color" or "size") rather than an id.
            if (htmlNode != null)
            {
                var sku = new TaoBaoSku();
                sku.Name = htmlNode.SelectSingleNode("div[1]").InnerText.Trim();
                var items = htmlNode.SelectNodes("div[2]/ul/li");
                foreach (var item in items ?? Enumerable.Empty<HtmlNode>())
                {
                    var styleAttribute = item.Attributes["style"];
                    // An entry is kept unless its inline style contains the exact substring
                    // display:none. The match is literal, so "display: none" with a space is kept.
                    if (styleAttribute == null || styleAttribute.Value.IndexOf("display:none") == -1)
                    {
                        var skus = new Skus();
                        var a = item.SelectSingleNode("a");
                        var img = a.SelectSingleNode("img");
                        // Each kept li must contain an a with a title. An img inside that link,
                        // when present, supplies the swatch URL.
                        skus.Name = a.Attributes["title"].Value;
                        skus.Value = vlaue;
                        if (img != null)
                        {
                            skus.BackgroundUrl = img.Attributes["src"].Value;
                        }
                        sku.Skus.Add(skus);
                    }
                }
                return sku;
            }
            else
            {
                return null;
            }
        }

        private void GetItemSkuMapJson()
        {
            List<DangDangJson> list = GetSkuMap();
            if (list != null)
            {
                // Builds a one-element list only to fix the anonymous element type, then removes
                // that element so the list starts empty.
                var priceList = Enumerable.Range(1, 1).Select(
            d => new { SkuId = "", Price = "", Color = "", Size = "", RmbPrice = "" }).ToList();

                priceList.RemoveAt(0);//去除默认初始化的数据

                foreach (var item in list)
                {
                    string skuId = item.itemid;
                    string price = string.Empty;
                    // A record's proid_price wins over salePrice. RmbPrice is overwritten on every
                    // pass, so after the loop it holds the last record's raw price.
                    if (item.proid_price != null)
                    {
                        price = item.proid_price;
                    }
                    else
                    {
                        price = item.salePrice;
                    }
                    _item.RmbPrice = price;
                    price = LinkConst.GetPrice(price, _currencyCode, _language, _country, "RMB").ToString();
                    var bItem =
                        new { SkuId = skuId, Price = price, Color = item.color, Size = item.size, RmbPrice = _item.RmbPrice };
                    priceList.Add(bItem);
                }
                // SkuMap becomes a JSON array of {SkuId, Price, Color, Size, RmbPrice}, with Price
                // converted and RmbPrice raw.
                _item.SkuMap = JsonConvert.SerializeObject(priceList);
            }
            // Runs whether or not a map was found. The page price from GetProductInfo becomes
            // RmbPrice, replacing the last record's value from the loop, and Price becomes its
            // converted value.
            _item.RmbPrice = _item.Price;
            _item.Price = LinkConst.GetPrice(_item.Price, _currencyCode, _language, _country, "RMB").ToString();
        }

        /// <summary>
        /// Returns null when the pattern is absent or its body is blank. Otherwise it deletes every
        /// space and CRLF, so spaces inside color or size values are lost too, and it removes the
        /// "prd": key. It then parses what remains as a list of DangDangJson; malformed text throws
        /// from JsonConvert.
        /// </summary>
        private List<DangDangJson> GetSkuMap()
        {
            var mc = LinkConst.ObtainTheMatchingString(_reg_sku, _html);
            if (mc != null && mc.Count > 0)
            {
                var skuStr = mc[0].Groups[1].Value.Trim();
                if (!string.IsNullOrEmpty(skuStr))
                {
                    skuStr = skuStr.Replace(" ", "").Replace("\r\n", "").Replace("\"prd\":", "");
                    return JsonConvert.DeserializeObject<List<DangDangJson>>(skuStr);
                }
            }
            return null;
        }

        JObject GetPreferentialPrice()
        {
            return null;
        }
        #endregion
    }
}
