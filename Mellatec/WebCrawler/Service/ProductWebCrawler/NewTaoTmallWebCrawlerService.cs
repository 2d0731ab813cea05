/*
 * Turns a Taobao/Tmall item API response, passed in as the html string but parsed as JSON, into a
 * Product and a TaoBaoItem. Reading either public property runs GetProductInfo, and the _parsed
 * flag makes that parse happen once per instance, so both properties share the one pair of filled
 * objects. GetProductInfo picks one of two JSON layouts by which node exists under "data". It
 * reads the name, images, category, ids and shop, then hands the nested apiStack JSON to
 * GetSkuInfo5 or GetSkuInfo6 for prices and SKUs. Those readers convert prices with
 * LinkConst.GetPrice using the rate, country and currency given to the constructor. A parse
 * failure is logged and sets _item to null, so Item then returns null.
 */
using HtmlAgilityPack;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using Mellatec.Api.Domain;
using Mellatec.Framework;
using Mellatec.Trace;

namespace Mellatec.WebCrawler.Service.ProductWebCrawler
{
    /// <summary>
    /// 淘宝天猫方法类(适用于新爬虫)
    /// <para>获取数据的方法类，包括商品信息获取(GetProductInfo)、SKU数据获取(GetSkuInfo5、GetSkuInfo6)</para>
    /// </summary>
    public class NewTaoTmallWebCrawlerService
    {
        #region 字段
        /// <summary>
        /// Despite the name, every parser here deserializes this text as a JSON object with a
        /// "data" member.
        /// </summary>
        private string _html;//传入HTML文档
        private string _productUrl;//URL
        private HtmlDocument document = new HtmlDocument();//解析网页html代码
        /// <summary>
        /// Defaults used by the three-argument constructor; together with the rate they are passed
        /// to LinkConst.GetPrice for each converted price.
        /// </summary>
        private string _language = "CN";//语种
        private string _currencyCode = "RMB";//货币编码


        private string _country = "CN";//国家编码
        /// <summary>
        /// Stays 0 when the three-argument constructor is used; it is only passed on to the
        /// blacklist check in Item.
        /// </summary>
        private int _websiteId;//站点id
        private decimal _rate;//汇率
        private Product _product;//产品表
        private TaoBaoItem _item;//淘宝产品表
        /// <summary>
        /// Set before parsing starts, so a parse that failed is not retried and later property
        /// reads get the same result.
        /// </summary>
        private bool _parsed;//已解析
        #endregion

        /// <summary>
        /// 构造新的淘宝天猫服务
        /// </summary>
        /// <param name="html">传入的HTML</param>
        /// <param name="productUrl">URL</param>
        public NewTaoTmallWebCrawlerService(string html, string productUrl,decimal rate)
        {
            // Both targets exist before any parse so GetProductInfo can fill them; _item may later
            // be replaced by null on failure or an unusable response.
            _item = new TaoBaoItem();
            _product = new Product();
            _html = html;
            _productUrl = productUrl;
            _rate = rate;
            document.LoadHtml(html);
        }

        /// <summary>
        /// 构造新的淘宝天猫服务
        /// </summary>
        /// <param name="html">传入的HTML</param>
        /// <param name="productUrl">URL</param>
        public NewTaoTmallWebCrawlerService(string html, string productUrl, string language, string currencyCode, string country, int websiteId,decimal rate)
        {
            _item = new TaoBaoItem();
            _product = new Product();
            _html = html;
            _productUrl = productUrl;
            _language = language;
            _currencyCode = currencyCode;
            _country = country;
            _websiteId = websiteId;
            _rate = rate;
            document.LoadHtml(html);
        }

        /// <summary>
        /// 产品相关信息
        /// </summary>
        public Product Product
        {
            get
            {
                // Weight and MallId are fixed values set before parsing, and Currency is set to
                // RMB after it whatever currency code the constructor received; if parsing failed,
                // the partly filled product is still returned.
                _product.Weight = 0.5M;
                _product.MallId = 1;
                GetProductInfo();
                _product.Currency = "RMB";
                return _product;
            }
        }

        /// <summary>
        /// 淘宝产品
        /// </summary>
        public TaoBaoItem Item
        {
            get
            {
                if (_item == null)
                {
                    return null;
                }
                // These fields are stamped before GetProductInfo, so an item cut short as
                // off-shelf (IsShelves true, early return) still carries source, site, currency
                // and mall id.
                _item.ProductSource = Api.Enums.ProductSourceEnums.NewTaoBao;
                _item.PurchasingSiteId = 1;
                _item.Currency = "RMB";
                _item.MallId = 1;
                GetProductInfo();
                // The check runs only when a name was parsed, and the flag is only ever set to
                // true here, never cleared.
                if (_item != null && !string.IsNullOrEmpty(_item.ProductName) && LinkConst.ProductBlacklist(_item.ProductName,_websiteId, _country))
                {
                    _item.IsNameBlacklist = true;
                }
                return _item;
            }
        }

        /// <summary>
        /// 获取产商品运费
        /// </summary>
        /// <returns>运费</returns>
        public string GetProductFreight()
        {
            try
            {
                // Parses _html again on every call, independent of _parsed; apiStack[0].value is a
                // JSON string inside the JSON, so it needs a second parse.
                JObject page = JsonConvert.DeserializeObject<JObject>(_html);
                JObject test = JObject.Parse(((JValue)page["data"]["apiStack"][0]["value"]).Value.ToString());
                JToken deliveryMsg = test["delivery"];
                string postageMoney = "0";
                JToken postage = deliveryMsg["postage"];
                // Postage text without 快递 yields "0"; text with 快递包邮 is free shipping; otherwise
                // every character but digits and dots is stripped, e.g. "快递: 12.00" gives "12.00".
                if (postage.ToString().Contains("快递"))
                {
                    if (postage.ToString().Contains("快递包邮"))
                    {
                        postageMoney = "0";
                    }
                    else
                    {
                        postageMoney = Regex.Replace(postage.ToString(), "[^\\d.\\d]", "");
                    }
                }
                return postageMoney;
            }
            catch (Exception ex)
            {
                // Any missing node, such as an absent delivery block, lands here and reports "0",
                // the same value as free shipping.
                ServerSide.Instance.Info("淘APITaoTmall后台接口获取运费出错" + ex);
                return "0";
            }
        }

        /// <summary>
        /// 判断商品是否有优惠活动
        /// <para>包括价格标签和店铺促销活动</para>
        /// </summary>
        public bool GetProductActivity()
        {
            try
            {
                JObject page = JsonConvert.DeserializeObject<JObject>(_html);
                JObject test = JObject.Parse(((JValue)page["data"]["apiStack"][0]["value"]).Value.ToString());
                // A missing "price" node throws and is caught below; a missing shopProm or
                // priceTag only gives null and is skipped.
                JToken actMsg = test["price"]["shopProm"]; //店铺促销活动
                JToken priceTag = test["price"]["priceTag"];
                if (priceTag != null)
                {
                    foreach (JToken item in priceTag)
                    {
                        string tagText = item["text"].ToString();
                        // A price tag counts as a promotion only if it contains a digit and is not
                        // the 淘金币抵 tag, e.g. "满200减20" leaves "20020" and returns true, while a
                        // digit-free tag is ignored.
                        if (!(Regex.Replace(tagText, @"[^0-9]+", "") == "") && !tagText.Contains("淘金币抵"))
                        {
                            return true;
                        }
                    }
                }
                if (actMsg != null)
                {
                    foreach (JToken item in actMsg)
                    {
                        // Any shop promotion whose icon text lacks 积分 counts as an activity.
                        if (!(item["iconText"].ToString().Contains("积分")))
                        {
                            return true;
                        }
                    }
                }
                return false;
            }
            catch (Exception ex)
            {
                ServerSide.Instance.Info("淘APITaoTmall后台接口获取活动出错" + ex);
                // On a parse error the item is reported as having an activity.
                return true;
            }
        }

        #region 数据获取方法
        /// <summary>
        /// 获取商品基本信息的方法
        /// <para>解析接口返回的json语句获取对应的参数</para>
        /// </summary>
        private void GetProductInfo()
        {
            if (_parsed)
            {
                return;
            }
            // The flag is set before the try, so an exception still counts as parsed.
            _parsed = true;
            // Key names for the data.item layout; the itemInfoModel layout swaps them to picsPath
            // and shopTitle and routes SKUs to GetSkuInfo5.
            string imagePath = "images";
            string shopName = "shopName";
            bool isNewTao = false;
            try
            {

                JObject page = JsonConvert.DeserializeObject<JObject>(_html);
                JToken basicProInfoUrl = page["data"];
                JToken basicProInfo = basicProInfoUrl["item"];
                if (basicProInfo == null)
                {
                    basicProInfo = basicProInfoUrl["itemInfoModel"];
                    if (basicProInfo == null)
                    {
                        // Neither item node: a trade.redirectUrl marks the item as off-shelf and
                        // keeps _item with no other data; if "trade" itself is missing the indexer
                        // throws and the outer catch nulls _item.
                        if (basicProInfoUrl["trade"]["redirectUrl"] != null)
                        {
                            _item.IsShelves = true;
                            return;
                        }
                        ServerSide.Instance.Info("淘接口获取基本属性失败,html为：" + _html);
                        _item = null;
                        return;
                    }
                    else
                    {
                        imagePath = "picsPath";
                        shopName = "shopTitle";
                        isNewTao = true;
                    }
                }
                _item.ProductName = _product.ProductName = basicProInfo["title"].ToString();
                // The nested apiStack JSON holds prices and stock and is passed to the SKU readers
                // as AllMsgList.
                JObject test = JObject.Parse(((JValue)basicProInfoUrl["apiStack"][0]["value"]).Value.ToString());
                try
                {
                    // Any missing level on this path throws, which the catch below treats as
                    // on-shelf; a present banner text means off-shelf and stops before images, ids
                    // and SKUs are read.
                    JToken DescUrl1 = test["data"]["itemControl"]["unitControl"]["hintBanner"]["text"];
                    if (DescUrl1 != null)
                    {
                        ServerSide.Instance.Info("IsShelves" + DescUrl1.ToString());
                        _item.IsShelves = true;
                        return;
                    }
                }
                catch
                {
                    _item.IsShelves = false;
                }
                string descUrl = basicProInfo["tmallDescUrl"].ToString();
                if (!descUrl.Contains("http"))
                {
                    descUrl = "https:" + descUrl;
                }
                string description = "";
                if (basicProInfo[imagePath] != null)
                {
                    // The first image becomes both Background and the main ImageUrl; each image is
                    // then added to both image lists and to a generated HTML description, one
                    // paragraph per image with a fresh Guid as id.
                    _item.Background = _product.ImageUrl = (basicProInfo[imagePath][0]).ToString();
                    foreach (var item in basicProInfo[imagePath])
                    {
                        string imgUrl = (item).ToString();
                        if (!imgUrl.Contains("http"))
                        {
                            imgUrl = "https:" + imgUrl;
                        }
                        _item.Imgs.Add(imgUrl);
                        _product.ItemImgs.Add(new ItemImg { Url = imgUrl });
                        description += string.Format("<p style=\"white-space: normal;\"><img alt=\"\" id=\"{0}\" class=\"\" src=\"{1}\" style=\"margin: 0px; padding: 0px; border: 0px; vertical-align: middle;\"/></p>", Guid.NewGuid(), imgUrl);
                    }
                }
                _item.CategoryId = basicProInfo["categoryId"].ToString();
                // long.Parse throws on a non-numeric category, which nulls _item through the outer
                // catch; ShopId below follows the same rule.
                _product.CategoryId = long.Parse(_item.CategoryId);
                _item.ProductId = _product.OutId = basicProInfo["itemId"].ToString();
                // The stored URL is rebuilt from itemId on item.taobao.com, not taken from the URL
                // given to the constructor.
                _item.ProductUrl = _product.OutUrl = "https://item.taobao.com/item.htm?id=" + _item.ProductId;
                _item.Description = description;
                _item.DescriptionUrl = descUrl;
                _product.Description = description;
                // The shop-name key depends on the layout; when it is absent, sellerNick is used
                // instead.
                if (basicProInfoUrl["seller"][shopName] == null)
                {
                    _item.ShopName = basicProInfoUrl["seller"]["sellerNick"].ToString();
                }
                else
                {
                    _item.ShopName = basicProInfoUrl["seller"][shopName].ToString();
                }
                _product.ShopName = _item.ShopName;
                _item.ShopId = basicProInfoUrl["seller"]["shopId"].ToString();
                _product.ShopId = long.Parse(_item.ShopId);

                if (isNewTao)
                {
                    GetSkuInfo5(test, basicProInfoUrl);
                }
                else
                {
                    GetSkuInfo6(test, basicProInfoUrl);
                }
            }
            catch (Exception ex)
            {
                // _item becomes null so Item returns null, while _product keeps whatever fields
                // were filled before the failure.
                ServerSide.Instance.Info("淘APINewTaoTmall接口获取出错,html为" + _html + "Url为" + _productUrl + "错误信息：" + ex);
                _item = null;
            }
        }

        /// <summary>
        /// 获取淘API接口5.0
        /// </summary>
        /// <param name="AllMsgList">页面json</param>
        /// <param name="TaoTmallItem">淘API出来的json</param>
        private void GetSkuInfo5(JObject AllMsgList, JToken TaoTmallItem)
        {
            #region 价格区间
            //价格区间,转化区间
            var taoPrice = AllMsgList["data"]["itemInfoModel"]["priceUnits"][0]["price"].ToString();
            // This price block sits outside the local try, so a failure here reaches
            // GetProductInfo's catch; a range like "29.90-59.90" keeps the source text in RmbPrice
            // and converts each end separately for Price.
            if (taoPrice.Contains("-"))
            {
                string[] PriceArray = taoPrice.Split(new char[1] { '-' }, StringSplitOptions.RemoveEmptyEntries);
                string lowPrice = LinkConst.GetPrice(PriceArray[0], _rate, _country, _currencyCode);
                string highPrice = LinkConst.GetPrice(PriceArray[1], _rate, _country, _currencyCode);
                _item.RmbPrice = taoPrice;
                _item.Price = lowPrice + "-" + highPrice;
            }
            else
            {
                _item.RmbPrice = taoPrice;
                _item.Price = LinkConst.GetPrice(taoPrice, _rate, _country, _currencyCode);
            }
            #endregion
            // From here on, SKU errors are only logged, and the prices already set stay on the
            // item.
            try
            {
                //含有sku属性
                JToken HasSku22 = TaoTmallItem["itemInfoModel"]["sku"];
                if (HasSku22 == null)
                {
                    return;
                }
                // Live SKU data comes from the apiStack JSON and default SKU data from
                // extras.defDyn; either missing ends the method with no SKUs.
                JToken getPrice = AllMsgList["data"]["skuModel"]["skus"];
                if (getPrice == null)
                {
                    return;
                }
                List<JToken> skuinfo = getPrice.ToList();
                List<JToken> _defskuinfo = JObject.Parse(((JValue)TaoTmallItem["extras"]["defDyn"]).Value.ToString())["skuModel"]["skus"].ToList();
                //默认sku信息列表
                Dictionary<string, string> defsku = new Dictionary<string, string>();
                Dictionary<string, string> defskus_ = new Dictionary<string, string>();
                foreach (JToken item in skuinfo)
                {
                    // Only SKUs whose quantity is not "0" are kept, priced by the first positive
                    // priceUnit, e.g. units [0, 19.9] give 19.9; SKUs with no positive unit are
                    // dropped.
                    if (item.First["quantity"].ToString() != "0")
                    {
                        decimal price = new decimal();
                        for (int i = 0; i < item.First["priceUnits"].Count(); i++)
                        {
                            price = Convert.ToDecimal(item.First["priceUnits"][i]["price"].ToString());
                            if (price > 0)
                            {
                                break;
                            }
                        }
                        if (price <= 0) continue;
                        defsku.Add(((JProperty)item).Name.ToString(), price.ToString());
                    }
                }
                foreach (JToken item in _defskuinfo)
                {
                    if (item.First["quantity"].ToString() != "0")
                    {
                        decimal price = new decimal();
                        for (int i = 0; i < item.First["priceUnits"].Count(); i++)
                        {
                            price = Convert.ToDecimal(item.First["priceUnits"][i]["price"].ToString());
                            if (price > 0)
                            {
                                break;
                            }
                        }
                        if (price <= 0) continue;
                        defskus_.Add(((JProperty)item).Name.ToString(), price.ToString());
                    }
                }
                // A JSON boolean true prints as "True", so this matches only an explicit true
                // flag.
                if (HasSku22.ToString() == "True")
                {
                    StringBuilder skuMap = new StringBuilder();
                    skuMap.Append("{\"skuMap\":{");
                    //含有sku
                    foreach (JToken map in TaoTmallItem["skuModel"]["ppathIdmap"].ToList())
                    {
                        // Each ppathIdmap entry maps a property path (property name) to a SKU id
                        // (value).
                        JProperty ChangePath = (JProperty)map;
                        //skuID:AA:BB:CC
                        string PropPath = ChangePath.Name.ToString();
                        //skuID:AA
                        string MapName = ChangePath.Value.ToString();
                        string _realprice;
                        string _realptprice;
                        try
                        {
                            // The live price is preferred and the default price used as fallback;
                            // if neither list has the SKU, the lookup throws and the SKU is left
                            // out of both SkuMap and SkuMaps.
                            if (defsku.FirstOrDefault((KeyValuePair<string, string> p) => p.Key == MapName).Key == null)
                            {
                                _realprice = defskus_[MapName];
                            }
                            else
                            {
                                _realprice = defsku[MapName];
                            }
                            _realptprice = LinkConst.GetPrice(_realprice, _rate, _country, _currencyCode);
                        }
                        catch
                        {
                            continue;
                        }
                        // Serializes as {"a":skuId,"b":convertedPrice,"c":sourcePrice}, keyed by
                        // the property path in the map string.
                        object _sku = new { a = MapName, b = _realptprice, c = _realprice };
                        _item.SkuMaps.Add(new TaoBaoSkuMap { OutSkuId = MapName, SkuValue = PropPath, Price = _realprice });
                        //sku属性结果集
                        skuMap.AppendFormat("\"{0}\":", PropPath);
                        skuMap.Append(JsonConvert.SerializeObject(_sku) + ",");
                    }
                    // Drops the trailing comma; with no entries it drops the opening brace
                    // instead, giving {"skuMap":}}, which the next lines turn into an empty
                    // SkuMap.
                    skuMap = skuMap.Remove(skuMap.Length - 1, 1);
                    skuMap.Append("}}");
                    _item.SkuMap = skuMap.ToString() != "{\"skuMap\":}}" ? skuMap.ToString() : "";
                    //sku属性名
                    foreach (JToken props in TaoTmallItem["skuModel"]["skuProps"].ToList())
                    {
                        TaoBaoSku taoBaoSku = new TaoBaoSku { Skus = new List<Skus>() };
                        taoBaoSku.Name = props["propName"].ToString();
                        foreach (JToken value in props["values"].ToList())
                        {
                            Skus skus = new Skus();
                            skus.Name = value["name"].ToString();
                            skus.Value = props["propId"].ToString() + ":" + value["valueId"].ToString();
                            if (value["imgUrl"] != null)
                            {
                                skus.BackgroundUrl = value["imgUrl"].ToString();
                            }
                            taoBaoSku.Skus.Add(skus);
                        }
                        _item.TaoBaoSkuList.Add(taoBaoSku);
                    }
                }
            }
            catch (Exception ex)
            {
                ServerSide.Instance.Info("淘API5.0接口获取SKU出错" + ex);
            }
        }

        /// <summary>
        /// 获取URL对应的网页内容
        /// </summary>
        /// <param name="Url">itemID组成的URL</param>
        /// <returns></returns>
        private string GetWebContent(string Url)
        {
            // Returns an empty string on any failure; the timeout is 30000 ms, and the body is
            // always read as UTF-8 whatever the response declares.
            string result = "";
            try
            {
                System.Net.HttpWebRequest request = (HttpWebRequest)WebRequest.Create(Url);
                // 请求页面的超时时间
                request.Timeout = 30000;
                request.Headers.Set("Pragma", "no-cache");
                Stream streamReceive = request.GetResponse().GetResponseStream();
                Encoding encoding = Encoding.GetEncoding("UTF-8");
                StreamReader streamReader = new StreamReader(streamReceive, encoding);
                result = streamReader.ReadToEnd();
            }
            catch
            {
            }
            return result;
        }

        /// <summary>
        /// 获取淘API接口6.0
        /// </summary>
        /// <param name="AllMsgList">页面json</param>
        /// <param name="TaoTmallItem">淘API出来的json</param>
        private void GetSkuInfo6(JObject AllMsgList, JToken TaoTmallItem)
        {
            #region 价格区间
            //价格区间,转化区间
            var taoPrice = AllMsgList["price"]["price"]["priceText"].ToString();
            // Like GetSkuInfo5 this part sits outside the local try; the split keeps empty
            // entries, and LowestSalePrice is parsed from the converted low price, so a
            // non-numeric conversion result throws.
            if (taoPrice.Contains("-"))
            {
                string[] PriceArray = taoPrice.Split(new char[1] { '-' });
                string lowPrice = LinkConst.GetPrice(PriceArray[0], _rate, _country, _currencyCode);
                string highPrice = LinkConst.GetPrice(PriceArray[1], _rate, _country, _currencyCode);
                _item.RmbPrice = taoPrice;
                _item.Price = lowPrice + "-" + highPrice;
                _product.LowestSalePrice = decimal.Parse(lowPrice);
            }
            else
            {
                _item.RmbPrice = taoPrice;
                _item.Price = LinkConst.GetPrice(taoPrice, _rate, _country, _currencyCode);
                _product.LowestSalePrice = decimal.Parse(_item.Price);
            }
            #endregion

            try
            {
                //含有sku属性
                JToken HasSku22 = JObject.Parse(((JValue)TaoTmallItem["mockData"]).Value.ToString())["feature"]["hasSku"];
                if (HasSku22 == null)
                {
                    return;
                }
                JToken getPrice = AllMsgList["skuCore"]["sku2info"];
                if (getPrice == null)
                {
                    return;
                }
                List<JToken> skuinfo = getPrice.ToList();
                List<JToken> _defskuinfo = JObject.Parse(((JValue)TaoTmallItem["mockData"]).Value.ToString())["skuCore"]["sku2info"].ToList();
                //默认sku信息列表
                Dictionary<string, string> defsku = new Dictionary<string, string>();
                Dictionary<string, string> defskus_ = new Dictionary<string, string>();
                foreach (JToken item in skuinfo)
                {
                    // Unlike GetSkuInfo5, priceText is stored as-is, with no check that the price
                    // is positive.
                    if (item.First["quantity"].ToString() != "0")
                    {
                        defsku.Add(((JProperty)item).Name.ToString(), item.First["price"]["priceText"].ToString());
                    }
                }
                foreach (JToken item in _defskuinfo)
                {
                    if (item.First["quantity"].ToString() != "0")
                    {
                        defskus_.Add(((JProperty)item).Name.ToString(), item.First["price"]["priceText"].ToString());
                    }
                }
                if (HasSku22.ToString() == "True")
                {
                    StringBuilder skuMap = new StringBuilder();
                    skuMap.Append("{\"skuMap\":{");
                    //含有sku
                    foreach (JToken map in TaoTmallItem["skuBase"]["skus"].ToList())
                    {
                        //skuID:AA:BB:CC
                        string PropPath = map["propPath"].ToString();
                        //skuID:AA
                        string MapName = map["skuId"].ToString();
                        string _realprice;
                        string _realptprice;
                        try
                        {
                            // The same live-then-default lookup as GetSkuInfo5; a SKU missing from
                            // both lists is skipped.
                            if (defsku.FirstOrDefault((KeyValuePair<string, string> p) => p.Key == MapName).Key == null)
                            {
                                _realprice = defskus_[MapName];
                            }
                            else
                            {
                                _realprice = defsku[MapName];
                            }
                            _realptprice = LinkConst.GetPrice(_realprice, _rate, _country, _currencyCode);
                        }
                        catch
                        {
                            continue;
                        }
                        object _sku = new { a = MapName, b = _realptprice, c = _realprice };
                        _item.SkuMaps.Add(new TaoBaoSkuMap { OutSkuId = MapName, SkuValue = PropPath, Price = _realprice });
                        //sku属性结果集
                        skuMap.AppendFormat("\"{0}\":", PropPath);
                        skuMap.Append(JsonConvert.SerializeObject(_sku) + ",");
                    }
                    skuMap = skuMap.Remove(skuMap.Length - 1, 1);
                    skuMap.Append("}}");
                    _item.SkuMap = skuMap.ToString() != "{\"skuMap\":}}" ? skuMap.ToString() : "";
                    //sku属性名
                    foreach (JToken props in TaoTmallItem["skuBase"]["props"].ToList())
                    {
                        TaoBaoSku taoBaoSku = new TaoBaoSku { Skus = new List<Skus>() };
                        taoBaoSku.Name = props["name"].ToString();
                        foreach (JToken value in props["values"].ToList())
                        {
                            Skus skus = new Skus();
                            skus.Name = value["name"].ToString();
                            // Values are stored as "pid:vid" to match the propPath segments; each
                            // value also adds one product property pair, with a fresh Attributes
                            // instance named after the SKU property.
                            skus.Value = props["pid"].ToString() + ":" + value["vid"].ToString();
                            if (value["image"] != null)
                            {
                                skus.BackgroundUrl = value["image"].ToString();
                            }
                            taoBaoSku.Skus.Add(skus);
                            Attributes attributes = new Attributes();
                            attributes.AttributeName = taoBaoSku.Name;
                            AttributesValue attributesValue = new AttributesValue();
                            attributesValue.AliasName = attributesValue.ValueStr = skus.Name;
                            _product.Propertys.Add(attributes, attributesValue);
                        }
                        _item.TaoBaoSkuList.Add(taoBaoSku);
                    }
                }
            }
            catch (Exception ex)
            {
                ServerSide.Instance.Info("淘API6.0接口获取SKU出错" + ex);
            }
        }
        #endregion
    }
}
