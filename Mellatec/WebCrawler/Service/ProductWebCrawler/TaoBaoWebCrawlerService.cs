/*
 * Turns one already-downloaded Taobao item page into either a Product or a TaoBaoItem, reading it
 * through HtmlAgilityPack, regular expressions and substring cuts of the raw text. The constructor
 * parses the HTML once into the shared document, and the Product and Item getters then run a chain
 * of Get* methods that each fill parts of the shared _product and _item objects. SKU prices
 * combine a skuMap embedded in the page with promotion JSON fetched over HTTP from a URL found in
 * the page, and the description is fetched the same way. The Item path returns a partly filled
 * item early when the page shows the item delisted, a blacklist flag is set, or no title exists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using HtmlAgilityPack;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Mellatec.Api.Domain;
using Mellatec.Api.Enums;
using Mellatec.Utilities.Helpers;

namespace Mellatec.WebCrawler.Service.ProductWebCrawler
{

    /// <summary>
    /// 淘宝网页爬虫业务类
    /// </summary>
    public class TaoBaoWebCrawlerService
    {
        /// <summary>
        /// Parsed once in the constructor; DOM lookups go through this tree, while _html is kept as
        /// raw text for the regex and substring searches that look inside script blocks.
        /// </summary>
        HtmlAgilityPack.HtmlDocument document = new HtmlAgilityPack.HtmlDocument();
        private string _html;
        private string _productUrl;
        /// <summary>
        /// _product and _item are filled in place by the Get* methods and are not reset by the
        /// getters, so reading a getter again runs the chain again against the same objects.
        /// </summary>
        private Mellatec.Api.Domain.Product _product;
        private Mellatec.Api.Domain.TaoBaoItem _item;
        /// <summary>
        /// Lazily matches from "skuMap": up to the first closing brace followed only by whitespace
        /// and another closing brace; GetSkuMap wraps the whole match in braces to make it
        /// parseable.
        /// </summary>
        private string _reg_skumap = "\"skuMap\":([\\s\\S]*?)}([\\s]*?)}"; //sku匹配正则表达式
        /// <summary>
        /// Group 1 captures the quoted protocol-relative URL after var b, which GetPreferentialJson
        /// requests for promotion prices.
        /// </summary>
        private string _reg_price_url = "{}var b = \"([\\s\\S]*?)\",";
        private string _reg_price_json = "g_config.PromoData={([\\s\\S]*?)};";
        /// <summary>
        /// Defaults kept by the two-argument constructor; _websiteId and _country are passed to the
        /// product name blacklist check in GetProductInfo.
        /// </summary>
        private int _websiteId = 0;
        private string _language = "CN";
        private string _currencyCode = "RMB";
        private string _country = "CN";

        /// <summary>
        /// 
        /// </summary>
        /// <param name="html">商品详情页</param>
        /// <param name="productUrl">商品uRL</param>
        public TaoBaoWebCrawlerService(string html, string productUrl)
        {
            // LoadHtml must run before any getter, because all DOM lookups in the class query
            // document.
            _product = new Mellatec.Api.Domain.Product();
            _item = new Mellatec.Api.Domain.TaoBaoItem();
            _html = html;
            _productUrl = productUrl;
            document.LoadHtml(html);
        }

        /// <summary>
        /// Same setup as the two-argument constructor, but overrides the default language, currency
        /// code, country and website id.
        /// </summary>
        public TaoBaoWebCrawlerService(string html, string productUrl, string language, string currencyCode, string country, int websiteId)
        {
            _product = new Mellatec.Api.Domain.Product();
            _item = new Mellatec.Api.Domain.TaoBaoItem();
            _html = html;
            _productUrl = productUrl;
            _language = language;
            _currencyCode = currencyCode;
            _country = country;
            _websiteId = websiteId;
            document.LoadHtml(html);
        }

        /// <summary>
        /// 获取商品信息对象
        /// </summary>
        public Mellatec.Api.Domain.Product Product
        {
            get
            {
                ///判断是否跳转到登录页面
                if (document.GetElementbyId("J_Quick2Static") != null)
                {
                    // J_Quick2Static marks a login redirect page; throwing here stops the chain
                    // before the lookups, several of which dereference nodes without null checks
                    // and would fail on such a page.
                    throw new Exception("该页面已跳转到了登录页，无法抓取。");
                }

                // GetProductInfo sets LowestSalePrice from the page's default price, and
                // GetProductSku later replaces it with the promotion default price when one
                // exists, so this order decides which price wins. GetProductDetail and
                // GetProductSku each issue HTTP requests.
                GetProductInfo();//获取商品基础信息
                GetProductImages();//获取商品图片
                GetProductDetail();//获取商品详情
                GetProductPropertys();//获取商品属性
                GetShopInfo();//获取商品信息
                GetProductSku();//获取SKU

                _product.Currency = "RMB";
                return _product;
            }
        }

        /// <summary>
        /// 获取抓取对象
        /// </summary>
        public Mellatec.Api.Domain.TaoBaoItem Item
        {
            get
            {
                #region 设置固定值
                // Fixed values are set before any early return, so even a delisted or blacklisted
                // result carries its source, site id and currency.
                _item.ProductSource = ProductSourceEnums.TaoBao;
                _item.PurchasingSiteId = (int)ProductSourceEnums.TaoBao;
                _item.Currency = "RMB";
                #endregion

                #region 判断是否存在以及检测黑名单、NG词
                //判断商品是否已下架
                if (IsShelves())
                {
                    // A delisted item is returned with only the fixed values and the IsShelves
                    // flag set.
                    _item.IsShelves = true;
                    return _item;
                }
                ///店铺黑名单
                GetShopInfo();
                // Shop name and id are filled before this check, so a blacklisted result still
                // names its shop.
                if (_item.IsBlacklist)
                {
                    return _item;
                }
                ///获取商品信息
                GetProductInfo();
                // A null ProductName means GetProductInfo found no J_Title node, so nothing
                // further is read from the page.
                if (_item == null || _item.ProductName == null)
                {
                    return _item;
                }
                ///图片
                GetProductImages();
                ///淘宝商品品牌黑名单
                if (_item.IsNameBlacklist)
                {
                    // GetProductInfo sets IsNameBlacklist and returns before reading image, ids,
                    // price and credibility; images are still loaded before this check.
                    return _item;
                }
                #endregion


                #region 获取SKU和价格
                // GetItemSku lists each attribute with its values from the DOM, while
                // GetItemSkuMapJson merges the page skuMap with promotion prices into SkuMap and
                // SkuMaps and can overwrite Price and RmbPrice.
                _item.TaoBaoSkuList = this.GetItemSku();//sku重组方式二 
                this.GetItemSkuMapJson();//sku 重组方式一
                #endregion

                return _item;
            }
        }

        /// <summary>
        /// 获取商品基础信息
        /// </summary>
        private void GetProductInfo()
        {
            HtmlNode titleNode = document.GetElementbyId("J_Title");
            if (titleNode == null)
            {
                _item.ProductName = null;
                return;
            }
            // The title text sits in the h3 under J_Title and is stored before the blacklist
            // check, so a blacklisted item keeps its name.
            _item.ProductName = _product.ProductName = titleNode.SelectSingleNode("h3").InnerText.Trim();
            // When the name check returns true, only ProductName and IsNameBlacklist are set;
            // image, category, ids, price and credibility stay unset.
            if (LinkConst.ProductBlacklist(_item.ProductName, _websiteId, _country))
            {
                _item.IsNameBlacklist = true;
                return;
            }
            var imgs = document.GetElementbyId("J_ImgBooth");
            // The main image is taken from data-src when present, else from src; a value starting
            // with // gets https: prefixed.
            var imgNode = imgs.Attributes["data-src"];
            if (imgNode == null)
            {
                imgNode = imgs.Attributes["src"];
            }
            var mainImages = imgNode.Value;
            _item.Background = _product.ImageUrl = mainImages.IndexOf("//") == 0 ? "https:" + mainImages : mainImages;

            // Category and item id come from data attributes on J_Pine, or on
            // J_Pinus_Enterprise_Module when J_Pine is absent.
            HtmlNode itemsNode = document.GetElementbyId("J_Pine");
            if (itemsNode == null)
            {
                itemsNode = document.GetElementbyId("J_Pinus_Enterprise_Module");
            }
            // CategoryId stays "0" on _item when no data-catid exists, and _product.CategoryId is
            // only set when it does; Convert.ToInt64 throws on a non-numeric category id.
            _item.CategoryId = "0";
            if (itemsNode != null)
            {
                if (itemsNode.Attributes["data-catid"] != null)
                {
                    var catId = itemsNode.Attributes["data-catid"].Value;
                    _item.CategoryId = catId;
                    _product.CategoryId = Convert.ToInt64(catId);
                }
                _item.ProductId = _product.OutId = itemsNode.Attributes["data-itemid"].Value;
            }
            else
            {
                Dictionary<string, string> queryDic = LinkConst.GetUrlParameter(_productUrl);
                // Without either container the id comes from the id query parameter of the product
                // URL; the Dictionary indexer throws KeyNotFoundException when that parameter is
                // missing.
                _item.ProductId = _product.OutId = queryDic["id"];
            }
            _item.ProductUrl = _product.OutUrl = _productUrl;

            _product.Weight = (decimal)0.5;//物理重量 默认0.5
            _product.MallId = 1; //淘宝ID
            _item.MallId = 1;  //淘宝ID
            ///商品价格
            var price = GetDefPrice();
            _product.LowestSalePrice = price;
            // Both string prices hold the decimal's ToString text, and GetItemSkuMapJson may later
            // overwrite them with the promotion default price.
            _item.RmbPrice = _item.Price = price.ToString();

            _item.Credibility = GetCredibility();
        }

        /// <summary>
        /// 获取默认价格
        /// </summary>
        /// <returns></returns>
        public decimal GetDefPrice()
        {
            // The null-conditional makes a missing J_StrPrice end in the same 0 result as a
            // missing em.tb-rmb-num node.
            var priceNode = document.GetElementbyId("J_StrPrice")?.SelectSingleNode("em[@class='tb-rmb-num']");
            if (priceNode == null)
            {
                Mellatec.Trace.ServerSide.Instance.Info("淘API获取商品默认价格失败。", "获取价格节点失败。类：TaoBaoWebCrawlerService，指定行：249", LinkConst.PageID);
                return 0;
            }
            string priceStr = priceNode.InnerText.Trim();
            if (string.IsNullOrEmpty(priceStr))
            {
                Mellatec.Trace.ServerSide.Instance.Info("淘API获取商品默认价格失败。", "淘API获取商品默认价格失败。类：TaoBaoWebCrawlerService，指定行：255", LinkConst.PageID);
                return 0;
            }
            // For a range such as "12.00 - 35.50" the part after the dash is taken, giving 35.50;
            // with more dashes the second part is still taken.
            if (priceStr.IndexOf("-") != -1)
            {
                priceStr = priceStr.Split('-')[1].Trim();
            }
            // Convert.ToDecimal parses with the current culture and throws on text that is not a
            // plain number.
            return Convert.ToDecimal(priceStr);
        }


        /// <summary>
        /// 获取商品店铺信息
        /// </summary>
        private void GetShopInfo()
        {
            // Defaults used when neither the shop name nor the shop id can be found.
            string shopName = "";
            string shopId = "0";

            // The XPath compares the whole class attribute, so a div whose class has more than
            // tb-shop-name does not match.
            HtmlAgilityPack.HtmlNode shopInfoNode = document.DocumentNode.SelectSingleNode("//*/div[@class='tb-shop-name']");
            if (shopInfoNode != null)
            {
                shopName = shopInfoNode.InnerText.Trim();
            }
            else
            {
                // Fallback cut of the raw HTML at sellerNick. If the cut reads
                // :"shopA",sellerId:"9 the trim leaves shopA",sellerId:"9, and because sellerId is
                // still present the text is cut at the first remaining double quote, leaving
                // shopA.
                string sellerNick = Mellatec.Utilities.Helpers.SubStringHelper.GetSubMidStr(_html, "sellerNick", "',");
                sellerNick = sellerNick.Trim().TrimStart(':', ' ', '\'', '"');
                if (sellerNick.IndexOf("sellerId") != -1)
                {
                    sellerNick = sellerNick.Remove(sellerNick.IndexOf("\""));
                }
                shopName = sellerNick;
            }
            // Shop id comes from the shopid attribute of LineZing, else from the shopId=...;
            // segment of the microscope-data meta content, else stays "0".
            var shopNode = document.GetElementbyId("LineZing");
            if (shopNode == null)
            {
                shopNode = document.DocumentNode.SelectSingleNode("//*/meta[@name='microscope-data']");
                if (shopNode != null)
                {
                    var attrValue = shopNode.Attributes["content"].Value;
                    var value = "";
                    SubStringHelper.GetSubMidStr(attrValue, "shopId=", ";", ref value);
                    shopId = value == "" ? "0" : value;
                }
            }
            else
            {
                shopId = shopNode.Attributes["shopid"].Value;
            }
            _item.ShopName = _product.ShopName = shopName;
            _item.ShopId = shopId;
            // Convert.ToInt32 throws when the shop id text is not numeric or does not fit an
            // Int32.
            _product.ShopId = Convert.ToInt32(_item.ShopId);
        }

        /// <summary>
        /// 获取SKU
        /// </summary>
        private void GetProductSku()
        {
            // First pass: collects every value of every attribute into one flat list, keeping each
            // li's data-value in TempValue so skuMap keys can be matched back to names.
            List<ProductSkuItem> list = new List<ProductSkuItem>();   //SKU集合
            ///设置ProductSkuItem
            var skuAttrDls = document.DocumentNode.SelectNodes("//*/div[@class='tb-skin']/dl");
            if (skuAttrDls != null && skuAttrDls.Count > 0)
            {
                foreach (var dlNode in skuAttrDls)
                {
                    // Only dl elements with a class attribute are inspected, and IndexOf == 0
                    // means the class must begin with J_Prop, e.g. "J_Prop tb-prop".
                    if (dlNode.Attributes.SingleOrDefault(d => d.Name.ToLower() == "class") == null)
                        continue;
                    var attrDivId = dlNode.Attributes["class"].Value;
                    if (attrDivId.IndexOf("J_Prop") == 0)
                    {
                        var valueNodes = dlNode.SelectNodes("dd/ul/li");
                        // SelectNodes returns null when a dl has no dd/ul/li, and the foreach then
                        // throws.
                        foreach (var valueNode in valueNodes)
                        {

                            ProductSkuItem skuItem = new ProductSkuItem();
                            #region SKU内容填充 
                            skuItem.AttributeName = dlNode.SelectSingleNode("dt").InnerText.Trim();

                            var spanNode = valueNode.SelectSingleNode("a");
                            skuItem.ValueName = spanNode.InnerText.Trim();
                            skuItem.TempValue = valueNode.Attributes["data-value"].Value;
                            var styleAttr = spanNode.Attributes["style"];
                            if (styleAttr != null)
                            {
                                string style = styleAttr.Value;
                                int startIndex = style.IndexOf("https:");
                                string str = "";
                                if (startIndex == -1)
                                {
                                    startIndex = style.IndexOf("//");
                                    str = "https:";
                                }
                                int lastIndex = style.LastIndexOf(")");
                                if (lastIndex > 0)
                                {
                                    style = str + style.Substring(startIndex, lastIndex - startIndex);

                                }

                                skuItem.ImageUrl = style;
                            }
                            #endregion

                            list.Add(skuItem);
                        }
                    }
                }
            }


            #region 获取SKU
            ///当前SKU，默认值空串 --sku名称:sku值;sku名称2:sku值2;
            ///设置product SKU
            var skuMapJObject = this.GetSkuMap();
            if (skuMapJObject != null && skuMapJObject.Count > 0)
            {
                _product.HasSKU = true;

                var skuOs = skuMapJObject["skuMap"].ToList();

                #region 最低价格  
                // The first promotion "def" entry replaces the page price as LowestSalePrice; for
                // "10.00-25.00" the last part, 25.00, is used.
                var preferentialPrice = GetPreferentialPrice();
                if (preferentialPrice != null && preferentialPrice["def"]?[0]["price"] != null)
                {
                    string defValue = preferentialPrice["def"][0]["price"].ToString();
                    if (defValue.Contains("-"))
                    {
                        defValue = defValue.Split(new[] { '-' }, StringSplitOptions.RemoveEmptyEntries).ToList().Last();
                    }
                    _product.LowestSalePrice = Convert.ToDecimal(defValue);
                }
                #endregion 

                foreach (var jo in skuOs)
                {
                    // JProperty.ToString yields text like ";1:2;3:4;": {...}, so the cut from
                    // index 1 to just before the first ": gives the key ;1:2;3:4;.
                    var key = jo.ToString();
                    key = key.Substring(1, key.IndexOf("\":") - 1);

                    #region 获取SKU价格
                    ///获取优惠价
                    string skuPrice = string.Empty;
                    ///如果优惠价存在先取优惠价，优惠价不存在则取基础价格
                    if (preferentialPrice != null && preferentialPrice.Count > 0 &&
                        preferentialPrice["def"].Count() > 0 && preferentialPrice["def"][0]["price"] != null &&
                        preferentialPrice[key] != null && preferentialPrice[key].Count() > 0)
                    {
                        skuPrice = preferentialPrice[key][0]["price"].ToString();
                    }
                    else
                    {
                        skuPrice = skuMapJObject["skuMap"][key]["price"].ToString();
                    }
                    #endregion

                    #region 获取SKU库存
                    var skuId = skuMapJObject["skuMap"][key]["skuId"].ToString();
                    #endregion
                    ProductSku productSku = new ProductSku();
                    productSku.OutSkuId = skuId;
                    ///skuId
                    productSku.SalePrice = Convert.ToDecimal(skuPrice.Trim());
                    // Stock is parsed with Convert.ToInt32, which throws on non-numeric text.
                    productSku.Stock = Convert.ToInt32(skuMapJObject["skuMap"][key]["stock"].ToString().Trim());
                    // A key ";1:2;3:4;" splits into "", "1:2", "3:4", ""; the empty parts are
                    // skipped, each other part is matched by TempValue and appended as e.g.
                    // "Color:Red;". SingleOrDefault throws if two list entries share a data-value.
                    string[] tmpStr = key.Split(';');
                    for (var i = 0; i < tmpStr.Length; i++)
                    {
                        var str = tmpStr[i];
                        if (!string.IsNullOrEmpty(str))
                        {
                            var sku = list.SingleOrDefault(d => d.TempValue == str);
                            if (sku != null)
                            {
                                productSku.SkuItems.Add(sku);
                                productSku.SKU += sku.AttributeName + ":" + sku.ValueName + ";";
                            }
                        }

                    }
                    _product.Skus.Add(productSku);
                }


            }
            else
            {
                // No skuMap in the page leaves the product without SKUs.
                _product.HasSKU = false;
            }
            #endregion
        }

        /// <summary>
        /// 淘API获取商品SKU信息
        /// </summary>
        /// <returns></returns>
        public List<TaoBaoSku> GetItemSku()
        {
            try
            {
                // Builds one TaoBaoSku per J_Prop dl with its values nested, unlike the flat list
                // in GetProductSku; any failure is rethrown with the original exception as inner
                // exception.
                List<TaoBaoSku> taoBaoSkuList = new List<TaoBaoSku>();
                var skuAttrDls = document.DocumentNode.SelectNodes("//*/div[@class='tb-skin']/dl");
                if (skuAttrDls != null && skuAttrDls.Count > 0)
                {
                    foreach (var dlNode in skuAttrDls)
                    {
                        if (dlNode.Attributes.SingleOrDefault(d => d.Name.ToLower() == "class") == null)
                            continue;
                        var attrDivId = dlNode.Attributes["class"].Value;
                        if (attrDivId.IndexOf("J_Prop") == 0)
                        {
                            TaoBaoSku taoBaoSku = new TaoBaoSku();
                            taoBaoSku.Name = dlNode.SelectSingleNode("dt").InnerText.Trim();

                            var valueNodes = dlNode.SelectNodes("dd/ul/li");
                            foreach (var valueNode in valueNodes)
                            {
                                Skus skus = new Skus();
                                var spanNode = valueNode.SelectSingleNode("a");
                                skus.Name = spanNode.InnerText.Trim();
                                skus.Value = valueNode.Attributes["data-value"].Value;
                                var styleAttr = spanNode.Attributes["style"];
                                if (styleAttr != null)
                                {
                                    string style = styleAttr.Value;
                                    int startIndex = style.IndexOf("https:");
                                    string str = "";
                                    if (startIndex == -1)
                                    {
                                        startIndex = style.IndexOf("//");
                                        str = "https:";
                                    }
                                    int lastIndex = style.LastIndexOf(")");
                                    if (lastIndex > 0)
                                    {
                                        style = str + style.Substring(startIndex, lastIndex - startIndex);
                                    }
                                    // Strips a thumbnail suffix with two-digit sizes, so
                                    // "a.jpg_40x40q90.jpg" becomes "a.jpg"; a suffix such as
                                    // _400x400.jpg does not match and stays.
                                    Regex reg = new Regex(@"_(([0-9][0-9]x[0-9][0-9])|([0-9][0-9]x[0-9][0-9]q[0-9][0-9])).jpg");
                                    style = reg.Replace(style, "");
                                    skus.BackgroundUrl = style;
                                }

                                taoBaoSku.Skus.Add(skus);
                            }

                            taoBaoSkuList.Add(taoBaoSku);
                        }
                    }
                }
                return taoBaoSkuList;
            }
            catch (Exception ex)
            {
                throw new Exception("淘API获取商品SKU信息失败，错误信息：" + ex.Message, ex);
            }
        }

        /// <summary>
        /// 淘API重新组合SKUMap与SKU匹配方式-预留
        /// </summary>
        private void GetItemSkuMapJson()
        {
            List<TaoBaoSkuMap> taoBaoSkuMapList = new List<TaoBaoSkuMap>();
            // Each call to GetPreferentialPrice here issues its own HTTP request, separate from
            // the one in GetProductSku.
            var skuMapJObject = this.GetSkuMap(); //SKUMap
            var priceJObject = GetPreferentialPrice();
            // The promotion default price overwrites the page price as text, so a range such as
            // "10.00-25.00" is kept whole, unlike GetProductSku, which takes the last part.
            if (priceJObject != null && priceJObject.Count > 0 && priceJObject["def"].Count() > 0 && priceJObject["def"][0]["price"] != null)
            {
                var skuMapValue = priceJObject["def"][0]["price"].ToString();
                _item.RmbPrice = skuMapValue;
                _item.Price = skuMapValue; //此处覆盖加载更详情价格
            }
            if (skuMapJObject != null && skuMapJObject["skuMap"] != null)
            {
                // The JSON is assembled by hand as {"skuMap":{"key":{skuId, RMBPrice,
                // sellPrice},...}}, with a comma after each entry.
                var skuMapValue = new StringBuilder();
                skuMapValue.Append("{\"skuMap\":{");
                var skuMaps = skuMapJObject["skuMap"].ToList();
                foreach (var jo in skuMaps)
                {
                    var key = jo.ToString();
                    key = key.Substring(1, key.IndexOf("\":") - 1);
                    skuMapValue.AppendFormat("\"{0}\":", key);
                    string skuCurrentPrice = string.Empty;

                    // Unlike GetProductSku, a per-key promotion price is used here even when "def"
                    // has no price.
                    if (priceJObject != null && priceJObject.Count > 0 &&
                        priceJObject[key] != null && priceJObject[key].Count() > 0 && priceJObject[key][0]["price"] != null)
                    {
                        skuCurrentPrice = priceJObject[key][0]["price"].ToString();
                    }
                    else //优惠价不存在则取基础价格
                    {
                        skuCurrentPrice = skuMapJObject["skuMap"][key]["price"].ToString();
                    }

                    var sellPrice = skuCurrentPrice;
                    // sellPrice is always the same value as RMBPrice.
                    var skuPriceObject = new
                    {
                        skuId = skuMapJObject["skuMap"][key]["skuId"].ToString(),
                        RMBPrice = skuCurrentPrice,
                        sellPrice = sellPrice
                    };

                    skuMapValue.Append(Newtonsoft.Json.JsonConvert.SerializeObject(skuPriceObject) + ",");

                    ///数组参数设置
                    taoBaoSkuMapList.Add(new TaoBaoSkuMap()
                    {
                        OutSkuId = skuPriceObject.skuId,
                        SkuValue = key.TrimStart(';').TrimEnd(';'),
                        Price = skuPriceObject.RMBPrice
                    });
                }
                // Removes the comma after the last entry before the closing braces are added.
                skuMapValue = skuMapValue.Remove(skuMapValue.Length - 1, 1);
                skuMapValue.Append("}}");
                _item.SkuMap = skuMapValue.ToString();
                _item.SkuMaps = taoBaoSkuMapList;
            }
        }


        /// <summary>
        /// 获取SKUMAP值
        /// </summary>
        /// <returns></returns>
        public JObject GetSkuMap()
        {
            // First source: the skuMap fragment in a script block, matched by _reg_skumap.
            MatchCollection mc = LinkConst.ObtainTheMatchingString(_reg_skumap, _html);
            string str;
            if (mc != null && mc.Count > 0)
            {
                str = mc[0].Groups[0].Value;
                str = "{" + str + "}";
                // All spaces and CRLFs are removed, including those inside values, and double
                // quotes become single quotes, which Json.NET accepts when parsing.
                str = str.Replace(" ", "").Replace("\r\n", "").Replace("\"", "'");
                var jss = JsonConvert.DeserializeObject(str);
                return (JObject)jss;
            }
            else
            {
                // Second source: the object passed to Hub.config.set('sku', ...); its valItemInfo
                // part is returned, and callers then read its skuMap property.
                string str2 = SubStringHelper.GetSubMidStr(_html, "Hub.config.set('sku',", ");");
                if (!string.IsNullOrEmpty(str2))
                {
                    str2 = str2.Replace(" ", "").Replace("\r\n", "");
                    var jss = JsonConvert.DeserializeObject(str2);
                    return (JObject)((JObject)jss)["valItemInfo"];
                }
            }
            // Null when neither source exists; callers treat that as a product without SKUs.
            return null;
        }

        /// <summary>
        /// 获取优惠价格
        /// </summary>
        /// <param name="priceJson"></param>
        /// <returns></returns>
        public JObject GetPreferentialPrice(string priceJson = null)
        {
            // A caller may pass JSON it already holds; otherwise a new request is made through
            // GetPreferentialJson.
            if (string.IsNullOrEmpty(priceJson))
            {
                priceJson = GetPreferentialJson();
            }
            if (string.IsNullOrEmpty(priceJson))
            {
                return null;
            }
            // A response pointing at the security-check host means a login redirect, so it is
            // logged and treated as no promotion data.
            if (priceJson.Contains("sec.taobao.com"))
            {
                Mellatec.Trace.ServerSide.Instance.Info("淘API获取优惠价失败", "返回登陆页:" + priceJson + "。类：TaoBaoWebCrawlerService，指定行：644", LinkConst.PageID);
                return null;
            }
            var priceJsonModel = JsonConvert.DeserializeObject(priceJson) as JObject;
            if (priceJsonModel["data"] == null)
            {
                Mellatec.Trace.ServerSide.Instance.Info("淘API获取优惠价失败", "返回JSON获取DATA节点失败，json内容:" + priceJson + "。类：TaoBaoWebCrawlerService，指定行：650", LinkConst.PageID);
                return null;
            }
            if (priceJsonModel["data"]["promotion"] == null)
            {
                Mellatec.Trace.ServerSide.Instance.Info("淘API获取优惠价失败", "返回JSON获取promotion节点失败，json内容:" + priceJson + "。类：TaoBaoWebCrawlerService，指定行：655", LinkConst.PageID);
                return null;
            }
            if (priceJsonModel["data"]["promotion"]["promoData"] == null)
            {
                Mellatec.Trace.ServerSide.Instance.Info("淘API获取优惠价失败", "返回JSON获取promoData节点失败，json内容:" + priceJson + "。类：TaoBaoWebCrawlerService，指定行：660", LinkConst.PageID);
                return null;
            }
            // Callers read this object as arrays of entries with a price field, under "def" for
            // the default and under each skuMap key.
            return priceJsonModel["data"]["promotion"]["promoData"] as JObject;

        }

        /// <summary>
        /// 获取最新价格json   {}var b = "//dsc.taobaocdn.com/dsc/item/detail3.htm?id=27372662692";
        /// </summary>
        /// <returns></returns>
        public string GetPreferentialJson(string _cookie = "")
        {
            // The request URL comes from the var b script line, else from the text cut at
            // wholeSibUrl with leading colon, spaces and single quote trimmed.
            MatchCollection mc = LinkConst.ObtainTheMatchingString(_reg_price_url, _html);
            string json_ajax_url = string.Empty;
            if (mc != null && mc.Count > 0)
            {
                json_ajax_url = mc[0].Groups[1].Value;
            }
            else
            {
                json_ajax_url = SubStringHelper.GetSubMidStr(_html, "wholeSibUrl", "',");
                json_ajax_url = json_ajax_url.Trim().TrimStart(':', ' ', '\'');

            }

            if (!string.IsNullOrEmpty(json_ajax_url))
            {
                // The URL is taken to be protocol-relative, so https: is prefixed.
                json_ajax_url = "https:" + json_ajax_url;
                HttpHelper http = new HttpHelper();
                // Sends the product URL as Referer and a fixed Host header; the caller's cookie is
                // passed through, and timeouts are in milliseconds.
                HttpItem httpItem = new HttpItem()
                {
                    URL = json_ajax_url,
                    Host = "detailskip.taobao.com",
                    Method = "get",
                    IsToLower = false,
                    Cookie = _cookie,
                    Referer = _productUrl,
                    Timeout = 100000,
                    ReadWriteTimeout = 30000,
                    UserAgent = "Mozilla/5.0 (compatible; MSIE 9.0; Windows NT 6.1; Trident/5.0)",
                    ContentType = "text/html",
                    Allowautoredirect = true,
                    ProxyIp = "",
                    ResultType = ResultType.String
                };
                HttpResult result = http.GetHtml(httpItem);

                // Any status other than 200 falls through to the null result.
                if (result.StatusCode == HttpStatusCode.OK)
                {
                    string html = result.Html;
                    if (html.Contains("sec.taobao.com"))
                    {
                        Mellatec.Trace.ServerSide.Instance.Info("淘API获取优惠价失败", "返回登陆页:" + html + "。类：TaoBaoWebCrawlerService，指定行：716", LinkConst.PageID);
                        return null;
                    }
                    // Spaces, CRLFs and tabs are removed from the whole text, including inside
                    // string values, before it is parsed.
                    html = html.Replace(" ", "").Replace("\r\n", "").Replace("\t", "");

                    return html;
                }

            }
            return null;
        }



        /// <summary>
        /// 获取商品图片
        /// </summary>
        private void GetProductImages()
        {
            // Both image lists are replaced on each call, so repeated getter reads do not
            // duplicate images.
            _product.ItemImgs = new List<ItemImg>();
            _item.Imgs = new List<string>();
            HtmlNode ulNode = document.GetElementbyId("J_UlThumb");
            // Throws when the page has no J_UlThumb list; SelectNodes returns null when the list
            // has no li, which also makes the loop throw.
            HtmlNodeCollection imgNodes = ulNode.SelectNodes("li");

            foreach (var imgNode in imgNodes)
            {
                // Video thumbnails are skipped, so only still images are collected.
                if (imgNode.Attributes["class"] != null && imgNode.Attributes["class"].Value.IndexOf("tb-video-thumb") != -1)
                {
                    continue;
                }
                string imgUrl = imgNode.SelectSingleNode("div/a/img").Attributes["data-src"].Value;
                if (imgUrl.IndexOf("//") == 0)
                {
                    imgUrl = "https:" + imgUrl;
                }
                // Any "50x50" in the URL becomes "400x400", e.g. a.jpg_50x50.jpg becomes
                // a.jpg_400x400.jpg.
                imgUrl = imgUrl.Replace("50x50", "400x400");
                _product.ItemImgs.Add(new ItemImg()
                {
                    Url = imgUrl,
                });
                _item.Imgs.Add(imgUrl);
            }
        }

        /// <summary>
        /// 获取商品详情
        /// </summary>
        private void GetProductDetail()
        {
            // The cut at descUrl holds two quoted URLs separated by ":". For " :
            // location.protocol==='http:' ? '//x/d1' : '//x/d2'" the test is removed, the leading
            // colon, spaces, quote and "?" are trimmed, and splitting on ":" gives //x/d1 and
            // //x/d2.
            string scriptStr = Mellatec.Utilities.Helpers.SubStringHelper.GetSubMidStr(_html, "descUrl", ",");
            if (!string.IsNullOrEmpty(scriptStr))
            {
                scriptStr = scriptStr.Replace("location.protocol==='http:'", "");
                scriptStr = scriptStr.Trim().TrimStart(':', ' ', '\'', '?');
                string[] arr = scriptStr.Split(':');
                string httpUrl = arr[0].Trim('\'', ' ');
                string httpsUrl = arr[1].Trim('\'', ' ');
                HttpHelper httpHelper = new HttpHelper();
                HttpItem config = new HttpItem()
                {
                    URL = "https:" + httpUrl,
                    ResultType = ResultType.String
                };
                HttpResult httpResult = httpHelper.GetHtml(config);
                string commentHtml = string.Empty; ;
                // The second URL is tried only when the first does not return 200, and its body is
                // used whatever status it returns.
                if (httpResult.StatusCode == HttpStatusCode.OK)
                {
                    commentHtml = httpResult.Html;
                }
                else
                {
                    config = new HttpItem()
                    {
                        URL = "https:" + httpsUrl,
                        ResultType = ResultType.String
                    };
                    httpResult = httpHelper.GetHtml(config);
                    commentHtml = httpResult.Html;
                }
                // The response is a script assignment; removing "var desc='", all backslashes and
                // the trailing semicolon and quote leaves the description HTML.
                commentHtml = commentHtml.Replace("var desc='", "").Replace("\\", "").Trim().TrimEnd(';', '\'');

                _product.Description = commentHtml;
            }
        }

        /// <summary>
        /// 获取商品属性
        /// </summary>
        private void GetProductPropertys()
        {
            HtmlNode attributesNode = document.GetElementbyId("attributes");
            // Throws when the page has no attributes element; the name is the li text before the
            // first ":", while the value comes from the li's title attribute.
            HtmlNodeCollection lis = attributesNode.SelectNodes("ul/li");
            foreach (var li in lis)
            {
                string[] valueName = li.InnerText.Split(':');
                Mellatec.Api.Domain.Attributes attr = new Attributes();
                attr.AttributeName = valueName[0];
                AttributesValue attrValue = new AttributesValue();
                attrValue.AliasName = attrValue.ValueStr = li.Attributes["title"].Value;
                _product.Propertys.Add(attr, attrValue);
            }

        }

        /// <summary>
        /// 判断商品是否已下架
        /// </summary>
        /// <returns></returns>
        public bool IsShelves()
        {
            // A page counts as delisted when either the tb-hint paragraph or the error-notice-hd
            // div contains the delisted notice.
            HtmlNode node = document.DocumentNode.SelectSingleNode("//*/p[@class='tb-hint']");
            if (node != null && node.InnerText.IndexOf("已下架") > -1)
            {
                return true;
            }
            node = document.DocumentNode.SelectSingleNode("//*/div[@class='error-notice-hd']");
            if (node != null && node.InnerText.IndexOf("已下架") > -1)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 判断是否商品页
        /// </summary>
        /// <returns></returns>
        public bool IsItemPage()
        {
            // Presence of the main image booth is the only test for an item page.
            if (document.GetElementbyId("J_ImgBooth") == null)
            {
                return false;
            }
            return true;
        }


        /// <summary>
        /// 淘宝可信度等级-true=可信任 false=不可信任  （4.7，4.8，4.8） && 卖家信用蓝钻＞=2
        /// </summary>
        /// <returns></returns>
        private bool GetCredibility()
        {
            try
            {
                // No rating block means not credible.
                var shopNode = document.DocumentNode.SelectSingleNode("//*/div[@class='tb-shop-rate']");
                if (shopNode == null)
                {
                    return false;
                }
                float desc = 0, service = 0, send = 0;
                // Scores are read by their Chinese labels for description, service and logistics;
                // an unlisted label is ignored and a missing one stays 0.
                foreach (var dlNode in shopNode.SelectNodes("dl"))
                {
                    string label = dlNode.SelectSingleNode("dt").InnerText.Trim();
                    string score = dlNode.SelectSingleNode("dd/a").InnerText.Trim();
                    if (label == "描述")
                    {
                        desc = float.Parse(score);
                    }
                    else if (label == "服务")
                    {
                        service = float.Parse(score);
                    }
                    else if (label == "物流")
                    {
                        send = float.Parse(score);
                    }
                }
                // A red rank badge makes the shop credible regardless of its scores.
                var zhiBaoNode = document.DocumentNode.SelectSingleNode("//*/div[@class='tb-shop-rank tb-rank-red']");
                if (zhiBaoNode != null)
                {
                    return true;
                }
                var shopRankNode = document.DocumentNode.SelectSingleNode("//*/div[@class='tb-shop-rank tb-rank-blue']");
                HtmlNodeCollection nodes = null;
                if (shopRankNode != null)
                {
                    nodes = shopRankNode.SelectNodes("dl/dd/a/i");
                }
                // A blue rank needs at least two icons and scores of at least 4.7, 4.8 and 4.8;
                // scores 4.8, 4.8, 4.9 with two icons pass, while a description score of 4.6
                // fails.
                if ((nodes != null && nodes.Count >= 2) && (desc >= 4.7f && service >= 4.8f && send >= 4.8f))
                {
                    return true;
                }

            }
            catch { }
            // Any parse or lookup failure inside the try, such as a non-numeric score, ends here
            // as false.
            return false;
        }
    }
}
