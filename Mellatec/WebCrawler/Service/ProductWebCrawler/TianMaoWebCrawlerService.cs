/*
 * Parses a Tmall product page that the caller has already downloaded into two models: a Product,
 * read through the Product property, and a TaoBaoItem, read through the Item property. Both
 * constructors load the HTML into one shared HtmlDocument. The private Get* steps read DOM nodes
 * by id or XPath, and they pull script values out of the raw text with regexes, writing into the
 * shared _product and _item fields. Prices start from the page's default price, then come from the
 * embedded skuMap JSON, and are overridden by promotion prices fetched from a second URL found in
 * the page; the description is also fetched over HTTP. Reading a getter twice reruns every step
 * against the same objects.
 */
using HtmlAgilityPack;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Mellatec.Api.Domain;
using Mellatec.Api.Enums;
using Mellatec.Utilities.Helpers;

namespace Mellatec.WebCrawler.Service.ProductWebCrawler
{
    public class TianMaoWebCrawlerService
    {
        /// <summary>
        /// Parsed once in the constructor and read by every DOM step, while _html keeps the raw
        /// text for the regex-based lookups.
        /// </summary>
        private HtmlDocument document = new HtmlDocument();
        private string _html;
        private string _productUrl;
        private int _websiteId;
        /// <summary>
        /// _product and _item are filled by separate getters, but shared steps such as
        /// GetProductInfo and GetShopInfo write both at once.
        /// </summary>
        private Product _product;
        private TaoBaoItem _item;

        /// <summary>
        /// Captures the quoted default price string; GetDefPrice uses only the first match.
        /// </summary>
        private readonly string _reg_def_price = "\"defaultItemPrice\":\"([\\s\\S]*?)\"";
        /// <summary>
        /// Captures the number after categoryId in an inline script, for example 50010926 from "{
        /// categoryId:50010926, mU:'' }".
        /// </summary>
        private readonly string _reg_catId = "categoryId:([\\s\\S]*?),";

        /// <summary>
        /// var l,url='//mdskip.taobao.com/core/initItemDetail.htm?isUseInventoryCenter=false&isApparel=true&cartEnable=true&service3C=false&isPurchaseMallPage=false&isRegionLevel=true&offlineShop=false&sellerPreview=false&cachedTimestamp=1308745293143&areaId=410100&cnId=88&sb=false&tmallBuySupport=true&itemId=19618005605&showShopProm=false&isForbidBuyItem=false&ref=http%3A%2F%2Fhz.taobao.com%2Fsearch%2Fsearch.htm%3Fnavigator%3Dall%26_input_charset%3Dutf-8%26json%3Doff%26cat%3D50100310%26filter%3Dreserve_price%5B100-110%5D%3Ballow_undercarriage%3A0%3Bnewly%3A1%26q%3D%25BF%25E3%25D7%25D3','t=1308745293150',n,s=(-1!=t.indexOf('?'))?'&':'?';l=t+s+'callback='+url,d=doc
        /// </summary>
        private readonly string _reg_price_url = "var l,url='([\\s\\S]*?)',";

        /// <summary>
        /// 天猫超市链接
        /// </summary>
        private readonly string _reg_cs_price_url = "\"initApi\":\"([\\s\\S]*?)\",";

        //"priceInfo":{"1627207:3232483673":{"price":"2499.00","promotionList":[{"price":"1249.50","type":"促销价"}]}},"queryProm
        private readonly string _reg_price_json = "\"priceInfo\":([\\s\\S]*?)},\"queryProm";


        /// <summary>
        /// 上传或更新的货品的SKU对照表，提供数字到文字的对应关系，还包括价格和库存等信息 
        /// </summary>
        private readonly string _reg_skumap = "\"skuMap\":([\\s\\S]*?)}([\\s]*?)}";

        /// <summary>
        /// 获取商品描述地址
        /// </summary>
        private readonly string _reg_desc_url = "{\"descUrl\":\"([\\s\\S]*?)\",";

        #region 构造函数
        /// <summary>
        /// 构造函数，对当前类进行初始化工作
        /// </summary>
        /// <param name="html">待处理的HTML文本</param>
        /// <param name="productUrl">商品url</param>
        public TianMaoWebCrawlerService(string html, string productUrl)
        {
            _product = new Product();
            _item = new TaoBaoItem();
            _html = html;
            _productUrl = productUrl;
            document.LoadHtml(html);
        }

        //默认为简体中文（zh-cn）、人民币（CNY）、中国（HK）
        private string _language = "CN";
        /// <summary>
        /// These defaults stay in place when the two-argument constructor is used; _country feeds
        /// the title blacklist check.
        /// </summary>
        private string _currencyCode = "RMB";
        private string _country = "CN";

        /// <summary>
        /// 构造函数，对当前类进行初始化工作
        /// </summary>
        /// <param name="html">待处理的HTML文本</param>
        /// <param name="websiteId"> 宝贝网站Id</param>
        /// <param name="productUrl">商品Url</param>
        /// <param name="language">语言</param>
        /// <param name="currencyCode">货币码</param>
        /// <param name="country">国家</param>
        public TianMaoWebCrawlerService(string html, string productUrl, string language, string currencyCode, string country, int websiteId)
        {
            _product = new Product();
            _item = new TaoBaoItem();
            _html = html;
            _productUrl = productUrl;
            _language = language;
            _currencyCode = currencyCode;
            _country = country;
            // _websiteId is set only by this constructor, so the two-argument one leaves it at 0
            // for the blacklist check.
            _websiteId = websiteId;
            document.LoadHtml(html);
        }
        #endregion

        /// <summary>
        /// 获取待处理的商品
        /// </summary>
        public Product Product
        {
            get
            {
                // Either element marks a page that was redirected to sign-in instead of the item
                // page, so parsing stops with an exception before any field is touched.
                HtmlNode item = document.GetElementbyId("J_Quick2Static");
                HtmlNode login = document.GetElementbyId("J_loginIframe");
                if (item != null || login != null)
                {
                    throw new Exception("该页面已跳转到了登录页，无法抓取。");
                }

                // Order matters: GetProductInfo seeds LowestSalePrice from the default price, and
                // GetProductSku later replaces it with the cheapest SKU price. This getter does
                // not check IsNameBlacklist, so the later steps still run after a blacklisted
                // title.
                GetProductInfo();

                GetProductImages();

                GetProductDetail();

                GetProductPropertys();

                GetShopInfo();

                GetProductSku();

                // Currency is set to the fixed RMB code whatever currency code was passed to the
                // constructor.
                _product.Currency = "RMB";
                return _product;
            }
        }

        /// <summary>
        /// 返回商品的宝贝详情
        /// </summary>
        /// <returns></returns>
        public TaoBaoItem Item
        {
            get
            {
                // Item fills only the TaoBaoItem and returns early at several gates, leaving later
                // fields unset: off-shelf pages, pages without the shop element, blacklisted shops
                // and blacklisted titles.
                _item.ProductSource = ProductSourceEnums.TMALL2;
                _item.PurchasingSiteId = 1;
                _item.Currency = "RMB";

                if (IsShelves())
                {
                    _item.IsShelves = true;
                    return _item;
                }

                GetShopInfo();

                // ShopId is null only when the LineZing element is absent; ProductName is cleared
                // as well, so both fields show that no item data was read.
                if (_item.ShopId == null)
                {
                    _item.ProductName = null;

                    return _item;
                }
                if (_item.IsBlacklist) return _item;

                GetProductInfo();

                GetProductImages();

                // GetProductInfo returns early on a blacklisted title, but GetProductImages has
                // already filled the image list before this check.
                if (_item.IsNameBlacklist) return _item;

                // GetItemSku groups the sale-property values from the DOM; GetItemSkuMapJson then
                // pairs the skuMap JSON with promotion prices and overwrites Price and RmbPrice.
                _item.TaoBaoSkuList = GetItemSku();

                GetItemSkuMapJson();

                return _item;
            }
        }

        /// <summary>
        /// 获取商品信息
        /// </summary>
        private void GetProductInfo()
        {
            //商品名称
            HtmlNode node = document.GetElementbyId("J_ImgBooth");
            // The J_ImgBooth node must exist: its src is the main image and its alt is the product
            // title.
            string imgUrl = node.Attributes["src"].Value;
            _item.ProductName = _product.ProductName = node.Attributes["alt"].Value;

            //如果标题是黑名单中的值，则不抓取商品。
            if (LinkConst.ProductBlacklist(_item.ProductName, _websiteId, _country))
            {
                // A blacklisted title stops the step here, leaving image, id, price, category and
                // credibility unset.
                _item.IsNameBlacklist = true;
                return;
            }

            // Protocol-relative URLs such as "//img/x.jpg" get an "https:" prefix; absolute ones
            // are kept as they are.
            _item.Background =_product.ImageUrl= imgUrl.IndexOf("//") == 0 ? "https:" + imgUrl : imgUrl;
            //商品Id
            _item.ProductId = _product.OutId = document.GetElementbyId("LineZing").Attributes["itemid"].Value;
            //商品Url
            _item.ProductUrl = _product.OutUrl = _productUrl;
            //重量
            _product.Weight = 0.5M;
            //商城ID
            _product.MallId = 2;
            _item.MallId = 2;
            //商品原价
            decimal price = GetDefPrice();
            // The default price seeds both models; Price and RmbPrice are the same string until
            // GetItemSkuMapJson replaces them.
            _product.LowestSalePrice= price;
            _item.Price =price.ToString();
            _item.RmbPrice = price.ToString();

            //类目 <script type="text/javascript">var _search = { categoryId:50010926, mU:'' }</script>
            var matchs = LinkConst.ObtainTheMatchingString(_reg_catId, _html);
            // Without a categoryId match the category keeps its default; a non-numeric capture
            // makes Convert.ToInt32 throw.
            if (matchs.Count > 0)
            {
                _product.CategoryId = Convert.ToInt32(matchs[0].Groups[1].Value);
                _item.CategoryId = matchs[0].Groups[1].Value;
            }

            //可信度
            _item.Credibility = GetCredibility();
        }

        /// <summary>
        /// 获取商品默认价格
        /// </summary>
        /// <returns></returns>
        public decimal GetDefPrice()
        {
            // Returns on the first match, so later defaultItemPrice values are ignored;
            // Convert.ToDecimal parses with the current culture.
            foreach (Match match in LinkConst.ObtainTheMatchingString(_reg_def_price, _html))
            {
                string price = match.Groups[1].Value;

                // A range such as "99.00 - 199.00" splits into "99.00 " and " 199.00"; element 1
                // trimmed gives 199.00, so the upper bound is used.
                if (price.IndexOf("-") != -1)
                {
                    price = price.Split('-')[1].Trim();
                }

                return Convert.ToDecimal(price);
            }

            // Reached only when the page has no defaultItemPrice value.
            return Decimal.Zero;
        }

        /// <summary>
        /// 获取商店信息
        /// </summary>
        private void GetShopInfo()
        {
            // The shop id comes from the LineZing element's shopid attribute, and the shop name
            // from the hidden seller_nickname input.
            HtmlNode node = document.GetElementbyId("LineZing");

            if (node == null)
            {
                // A missing element is the signal Item uses to stop, so no exception is raised
                // here.
                _item.ShopId = null;
                return;
            }
            string shopId = node.Attributes["shopid"].Value;
            // A non-numeric shopid makes Convert.ToInt32 throw.
            _product.ShopId = Convert.ToInt32(shopId);
            _item.ShopId = shopId;

            _item.ShopName = _product.ShopName = document.DocumentNode.SelectSingleNode("//*/input[@name='seller_nickname']").Attributes["value"].Value;
        }

        /// <summary>
        /// 获取商品的Sku
        /// </summary>
        private void GetProductSku()
        {
            // First builds a list of every sale-property value keyed by its data-value, in the
            // same form as the parts of a skuMap key such as 1627207:3232483673. The SKUs built
            // below are resolved against this list.
            List<ProductSkuItem> tms_sku_items = new List<ProductSkuItem>();
            HtmlNodeCollection dlNodes = document.DocumentNode.SelectNodes("//*/div[@class='tb-sku']/dl");
            if (dlNodes != null && dlNodes.Count > 0)
            {
                foreach (HtmlNode dlNode in dlNodes)
                {
                    // Only dl blocks whose class starts with "tb-prop tm-sale-prop" hold
                    // selectable sale properties; IndexOf == 0 is a prefix test.
                    if (dlNode.Attributes["class"].Value.IndexOf("tb-prop tm-sale-prop") == 0)
                    {
                        foreach (HtmlNode liNode in dlNode.SelectNodes("dd/ul/li"))
                        {
                            ProductSkuItem tms_sku_item = new ProductSkuItem();
                            // Each value carries its property name from the dl's dt, so a SKU can
                            // later be described as "name:value;".
                            tms_sku_item.AttributeName = dlNode.SelectSingleNode("dt").InnerText.Trim();
                            HtmlNode node = liNode.SelectSingleNode("a");
                            tms_sku_item.ValueName = node.InnerText.Trim();
                            tms_sku_item.TempValue = liNode.Attributes["data-value"].Value;
                            HtmlAttribute attribute = node.Attributes["style"];
                            if (attribute != null)
                            {
                                string imgUrl = attribute.Value;
                                int start = imgUrl.IndexOf("https:");
                                string httpaz = "";
                                if (start == -1)
                                {
                                    start = imgUrl.IndexOf("//");
                                    httpaz = "https:";
                                }

                                int end = imgUrl.LastIndexOf(")");
                                if (end > 0)
                                {
                                    imgUrl = httpaz + imgUrl.Substring(start, end - start);
                                }
                                tms_sku_item.ImageUrl = imgUrl;
                            }
                            tms_sku_items.Add(tms_sku_item);
                        }
                    }
                }
            }

            // GetSkuMap returns null when the page has no skuMap, and that marks the product as
            // having no SKUs.
            var rms = GetSkuMap();

            if (rms != null)
            {
                _product.HasSKU = true;
                List<JToken> list = rms["skuMap"].ToList();
                // Promotion prices cost one extra HTTP request per call and are looked up per
                // skuId inside the loop.
                JObject priceJson = GetPreferentialPrice();
                foreach (var item in list)
                {
                    // ToString on a JProperty yields text like ";1627207:3232483673;": {... inside
                    // quotes, so Substring from index 1 up to the first quote-colon recovers the
                    // raw key ";1627207:3232483673;".
                    string key = item.ToString();
                    key = key.Substring(1, key.IndexOf("\":") - 1);
                    string skuId = rms["skuMap"][key]["skuId"].ToString();
                    string rmb = string.Empty;
                    // A promotion price for this skuId, when present, wins over the skuMap price;
                    // only the first promotionList entry is used.
                    if (priceJson != null && priceJson["skuMap"][skuId]?["promotionList"] != null)
                    {
                        rmb = priceJson["skuMap"][skuId]["promotionList"][0]["price"].ToString();
                    }
                    else
                    {
                        rmb = rms["skuMap"][key]["price"].ToString();
                    }


                    ProductSku tms_sku = new ProductSku();
                    tms_sku.OutSkuId = skuId;
                    tms_sku.SalePrice = Convert.ToDecimal(rmb.Trim());
                    tms_sku.Stock = Convert.ToInt32(rms["skuMap"][key]["stock"].ToString().Trim());

                    //;1627244:3232483800;
                    string[] skus = key.Split(';');
                    // The key splits into an empty string, each part, and another empty string.
                    // Empty parts are skipped and each part is matched to one sale-property value.
                    // SingleOrDefault throws if two values share a data-value, and parts with no
                    // match are left out of SkuItems and the SKU text.
                    for (int i = 0; i < skus.Length; i++)
                    {
                        string sku = skus[i];
                        if (!string.IsNullOrEmpty(sku))
                        {
                            var tms_sku_item = tms_sku_items.SingleOrDefault(d => d.TempValue == sku);
                            if (tms_sku_item != null)
                            {
                                tms_sku.SkuItems.Add(tms_sku_item);

                                tms_sku.SKU += tms_sku_item.AttributeName + ":" + tms_sku_item.ValueName + ";";
                            }
                        }
                    }

                    // The first SKU replaces the default price unconditionally, and later ones
                    // only if they are cheaper: SKU prices 299 then 249 leave LowestSalePrice at
                    // 249 even when the default was 199.
                    if (_product.Skus.Count == 0 || tms_sku.SalePrice < _product.LowestSalePrice) _product.LowestSalePrice = tms_sku.SalePrice;
                    _product.Skus.Add(tms_sku);
                }
            }
            else
            {
                _product.HasSKU = false;
            }
        }

        /// <summary>
        /// Walks the same DOM as GetProductSku but groups the result: one TaoBaoSku per
        /// sale-property dl, holding one Skus entry per list item. Items without a data-value are
        /// skipped, yet their property group is still added.
        /// </summary>
        public List<TaoBaoSku> GetItemSku()
        {
            var itemSkus = new List<TaoBaoSku>();

            HtmlNodeCollection dlNodes = document.DocumentNode.SelectNodes("//*/div[@class='tb-sku']/dl");

            if (dlNodes != null && dlNodes.Count > 0)
            {
                foreach (HtmlNode dlNode in dlNodes)
                {
                    if (dlNode.Attributes["class"].Value.IndexOf("tb-prop tm-sale-prop") == 0)
                    {
                        TaoBaoSku itemSku = new TaoBaoSku();
                        itemSku.Name = dlNode.SelectSingleNode("dt").InnerText.Trim();
                        foreach (HtmlNode liNode in dlNode.SelectNodes("dd/ul/li"))
                        {
                            Skus sku = new Skus();
                            HtmlNode node = liNode.SelectSingleNode("a");
                            sku.Name = node.InnerText.Trim();
                            if (liNode.Attributes["data-value"] != null)
                            {
                                sku.Value = liNode.Attributes["data-value"].Value;
                                HtmlAttribute attribute = node.Attributes["style"];
                                if (attribute != null)
                                {
                                    string imgUrl = attribute.Value;
                                    int start = imgUrl.IndexOf("https:");
                                    string httpaz = "";
                                    if (start == -1)
                                    {
                                        start = imgUrl.IndexOf("//");
                                        httpaz = "https:";
                                    }

                                    int end = imgUrl.LastIndexOf(")");
                                    if (end > 0)
                                    {
                                        imgUrl = httpaz + imgUrl.Substring(start, end - start);
                                    }
                                    // Strips a two-digit thumbnail suffix, so "a.jpg_40x40q90.jpg"
                                    // becomes "a.jpg"; sizes with other digit counts are not
                                    // matched.
                                    Regex BackImgUrlReg = new Regex("_(([0-9][0-9]x[0-9][0-9])|([0-9][0-9]x[0-9][0-9]q[0-9][0-9])).jpg");
                                    imgUrl = BackImgUrlReg.Replace(imgUrl, "");
                                    sku.BackgroundUrl = imgUrl;
                                }
                                itemSku.Skus.Add(sku);
                            }

                        }
                        itemSkus.Add(itemSku);
                    }
                }
            }

            return itemSkus;
        }

        /// <summary>
        /// 获取SkuMaps
        /// </summary>
        private void GetItemSkuMapJson()
        {
            // The "def" promotion price is applied first. Each SKU in the loop then overwrites
            // RmbPrice and Price, so after the loop both hold the last SKU's price, and the def
            // price survives only when the page has no skuMap.
            var rms = GetSkuMap();
            var priceJson = GetPreferentialPrice();

            if (priceJson != null && priceJson.Count > 0 && priceJson["skuMap"]["def"] != null && priceJson["skuMap"]["def"]["promotionList"] != null)
            {
                string rmb = priceJson["skuMap"]["def"]["promotionList"][0]["price"].ToString();
                _item.RmbPrice = rmb;
            }


            if (rms != null)
            {
                List<TaoBaoSkuMap> list=new List<TaoBaoSkuMap>();

                StringBuilder priceList = new StringBuilder();
                // Builds the JSON text by hand as
                // {"skuMap":{"<key>":{"skuId":...,"RMBPrice":...,"price":...},...}}; the comma
                // after the last entry is removed before the closing braces are added.
                priceList.Append("{\"skuMap\":{");
                List<JToken> _list = rms["skuMap"].ToList();
                foreach (var item in _list)
                {
                    string key = item.ToString();
                    key = key.Substring(1, key.IndexOf("\":") - 1);
                    string skuId = rms["skuMap"][key]["skuId"].ToString();
                    string rmb = string.Empty;
                    if (priceJson != null && priceJson.Count > 0 && priceJson["skuMap"][skuId]?["promotionList"] != null)
                    {
                        rmb = priceJson["skuMap"][skuId]["promotionList"][0]["price"].ToString();
                    }
                    else
                    {
                        rmb = rms["skuMap"][key]["price"].ToString();
                    }
                    string price = rmb;

                    _item.RmbPrice = rmb;

                    // RMBPrice and price always carry the same value here.
                    var ms = new { skuId = skuId, RMBPrice = rmb, price = price };

                    priceList.AppendFormat("\"{0}\":", key);
                    priceList.Append(JsonConvert.SerializeObject(ms) + ",");
                    _item.Price = rmb;
                    // SkuValue is the key with its outer semicolons trimmed, for example
                    // "1627207:3232483673".
                    list.Add(new TaoBaoSkuMap() { OutSkuId = ms.skuId, SkuValue = key.TrimStart(';').TrimEnd(';'), Price = ms.RMBPrice });
                }
                priceList = priceList.Remove(priceList.Length - 1, 1);
                priceList.Append("}}");
                _item.SkuMap = priceList.ToString();
                _item.SkuMaps = list;
            }
        }

        /// <summary>
        /// 获取天猫Json，Sku与Rmb价格映射关系Json  S;XL	3234917210	298.00	298.00[RMB价格]
        /// </summary>
        /// <returns>天猫JSon</returns>
        public JObject GetSkuMap()
        {
            // Rebuilds the skuMap object from the page script without the HTML parser. The lazy
            // pattern stops at the first '}' followed by optional whitespace and another '}',
            // where the last entry and the skuMap object close together. The whole match is
            // wrapped in braces, spaces and CRLFs are removed, and double quotes become single
            // quotes, which Json.NET still reads.
            var matchs = LinkConst.ObtainTheMatchingString(_reg_skumap, _html);

            if (matchs != null && matchs.Count > 0)
            {
                string str = matchs[0].Groups[0].Value;
                str = "{" + str + "}";
                str = str.Replace(" ", "").Replace("\r\n", "").Replace("\"", "'");
                return (JObject)JsonConvert.DeserializeObject(str);
            }

            return null;
        }

        /// <summary>
        /// With no argument, the promotion text is fetched through GetPreferentialJson. The
        /// priceInfo capture ends just before the "},"queryProm" boundary, so it lacks the brace
        /// that closes priceInfo; appending "}}" closes both it and the new skuMap wrapper. An
        /// empty or whitespace capture returns null.
        /// </summary>
        public JObject GetPreferentialPrice(string priceJson = null)
        {

            if (string.IsNullOrEmpty(priceJson))
            {
                priceJson = GetPreferentialJson();
            }
            var matchs = LinkConst.ObtainTheMatchingString(_reg_price_json, priceJson);
            if (matchs != null && matchs.Count > 0)
            {
                string str = matchs[0].Groups[1].Value;
                if (string.IsNullOrWhiteSpace(str)) return null;
                priceJson = "{\"skuMap\":" + str + "}}";

                return (JObject)JsonConvert.DeserializeObject(priceJson);
            }

            return null;
        }



        /// <summary>
        /// 获取商品的优惠列表
        /// </summary>
        /// <returns></returns>
        public string GetPreferentialJson(string _cookie = "")
        {
            // Tmall supermarket URLs, as classified by LinkConst.CheckUrl, expose the price
            // endpoint as initApi; other pages embed it in a script's url='...'. The captured
            // address has no scheme, so "https:" is prepended.
            MatchCollection matchs = null;
            if (LinkConst.CheckUrl(_productUrl) == ItemUrl.天猫超市)//天猫超市
            {
                matchs = matchs = LinkConst.ObtainTheMatchingString(_reg_cs_price_url, _html);
            }
            else
            {
                matchs = LinkConst.ObtainTheMatchingString(_reg_price_url, _html);
            }
            if (matchs != null && matchs.Count > 0)
            {
                string json = "https:" + matchs[0].Groups[1].Value;
                HttpHelper helper = new HttpHelper();

                // The request sends the product URL as Referer together with the optional cookie,
                // and follows redirects.
                HttpItem item = new HttpItem()
                {
                    Host = "mdskip.taobao.com",
                    URL = json,
                    Cookie = _cookie,
                    Referer = _productUrl,
                    ResultType = ResultType.String,
                    Allowautoredirect = true,
                };

                HttpResult result = helper.GetHtml(item);

                // A non-OK status, or no endpoint match in the page, returns null.
                if (result.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    var setPrice = result.Html;


                    // A body that mentions the security-check domain is logged and treated as
                    // having no promotion data.
                    if (setPrice.Contains("sec.taobao.com"))
                    {
                        Mellatec.Trace.ServerSide.Instance.Info("淘API获取优惠价失败", "返回登陆页:" + setPrice + "。类：TianMaoWebCrawlerService，指定行：625", LinkConst.PageID);
                        return null;
                    }
                    // Spaces, CRLFs and tabs are stripped so the priceInfo regex can match the
                    // "},"queryProm" boundary with no gaps.
                    setPrice = setPrice.Replace(" ", "").Replace("\r\n", "").Replace("\t", "");

                    return setPrice;
                }
            }

            return null;
        }

        /// <summary>
        /// 获取商品的图片和图片集
        /// </summary>
        private void GetProductImages()
        {
            // Both image lists are rebuilt on each call; the J_UlThumb list and each item's a/img
            // node must exist.
            _product.ItemImgs = new List<ItemImg>();

            //"http://img02.taobaocdn.com/bao/uploaded/i2/16161698176726017/T1n2gbXaRbXXXXXXXX_!!0-item_pic.jpg_60x60q90.jpg"

            _item.Imgs = new List<string>();
            foreach (var node in document.GetElementbyId("J_UlThumb").SelectNodes("li"))
            {
                string img = node.SelectSingleNode("a/img").Attributes["src"].Value;

                if (img.IndexOf("//") == 0)
                {
                    img = "https:" + img;
                }

                // Requests a larger image by text replacement, so "..._60x60q90.jpg" becomes
                // "..._480x480q90.jpg"; other sizes are left unchanged.
                img = img.Replace("60x60","480x480");

                _product.ItemImgs.Add(new ItemImg() { Url = img });
                _item.Imgs.Add(img);
            }
        }

        /// <summary>
        /// 获取商品描述
        /// </summary>
        private void GetProductDetail()
        {
            //""descUrl":"//hws.m.taobao.com/cache/wdesc/5.0/?id=37623389552&type=0&data-spm=wdesc","" descUrl
            MatchCollection matchs = LinkConst.ObtainTheMatchingString(_reg_desc_url, _html);

            // With no descUrl in the page, Description is left unset.
            if (matchs != null && matchs.Count > 0)
            {
                string desc_url = matchs[0].Groups[1].Value;
                HttpHelper helper = new HttpHelper();

                HttpItem item = new HttpItem()
                {
                    URL = "https:" + desc_url,
                    ResultType = ResultType.String
                };

                var result = helper.GetHtml(item);
                // A failed request yields an empty description rather than an exception.
                string html = result.StatusCode == System.Net.HttpStatusCode.OK ? result.Html : "";

                html = html.Replace("var desc='", "");

                // After the "var desc='" prefix is removed, the last three characters of the
                // script text are cut; Math.Max keeps the length at zero for bodies shorter than
                // three characters.
                html = html.Substring(0, Math.Max(0, html.Length - 3));

                _product.Description = html;
            }
        }

        /// <summary>
        /// 获取商品属性列表
        /// </summary>
        private void GetProductPropertys()
        {
            // Pages without the attribute list are skipped. For each li, the text before the first
            // ':' becomes the name, while the value is read from the li's title attribute rather
            // than from its text.
            HtmlNode ul = document.GetElementbyId("J_AttrUL");
            if (ul == null) return;
            foreach (HtmlNode li in ul.SelectNodes("li"))
            {
                string[] pps = li.InnerText.Split(':');
                var av=new Api.Domain.Attributes();
                av.AttributeName = pps[0];
                var a = new AttributesValue();
                a.AliasName = a.ValueStr = li.Attributes["title"].Value;
                _product.Propertys.Add(av,a );
            }
        }

        /// <summary>
        /// 判断当前商品是否下架
        /// </summary>
        /// <returns></returns>
        public bool IsShelves()
        {
            // An item counts as off-shelf only when this element exists and its text contains the
            // fixed off-shelf marker; a missing element means it is treated as on sale.
            var node = document.GetElementbyId("J_Sold-out-recommend");
            if (node != null && node.InnerText.IndexOf("已下架") > -1)
            {
                return true;
            }
            return false;
        }

        public bool IsItemPage()
        {
            // Checks only for the main image node, the same node GetProductInfo requires.
            var node = document.GetElementbyId("J_ImgBooth");
            if (node == null) return false;
            return true;
        }

        private bool GetCredibility()
        {
            try
            {
                // Each shopdsr-item has a title and a score. The three recognised titles fill
                // desc, serv and post, and unknown titles are ignored.
                HtmlNodeCollection nodes = document.DocumentNode.SelectNodes("//*/div[@class='shopdsr-item']");

                if (nodes == null)
                {
                    return false;
                }
                float desc = 0;
                float serv = 0;
                float post = 0;
                foreach (HtmlNode node in nodes)
                {
                    string title = node.SelectSingleNode("div[@class='shopdsr-title']").InnerText.Replace(" ", "");
                    string score = node.SelectSingleNode("*/span").InnerText.Trim();

                    if (title == "描述")
                    {
                        desc = float.Parse(score);
                    }
                    else if (title == "服务")
                    {
                        serv = float.Parse(score);
                    }
                    else if (title == "物流")
                    {
                        post = float.Parse(score);
                    }
                }

                //店铺动态分数低于阀值算不可信
                if (desc >= 4.7f && serv >= 4.8f && post >= 4.8f)
                {
                    // True only when all three pass: 4.7, 4.8, 4.8 gives true, while 4.9, 4.9, 4.7
                    // fails on post. A score that is missing stays 0 and fails.
                    return true;
                }
            }
            catch { }
            // Any parse or lookup exception above also ends here, so malformed ratings count as
            // not credible.
            return false;
        }
    }
}
