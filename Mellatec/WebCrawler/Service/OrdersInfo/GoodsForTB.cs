/*
 * Looks up the original price, promotion price, freight, SKU label and sold-out state of one
 * Taobao or Tmall item SKU and returns them in a TaoBaoAndTmallPrice. The Taobao and Tmall page
 * paths store the caller's cookie in a static field, fetch the item HTML through
 * GetTaoBaoItemHtmlByItemUrl, and hand it to a crawler service that yields the promotion JSON, the
 * SKU map and the SKU property names. The API path instead asks the mobile detail endpoint for the
 * item id taken from the URL by GetId. The Tmall and API paths pick the SKU entry with
 * GetTmallSku. The Taobao path picks it by exact skuId.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using Mellatec.Api.Domain;
using Newtonsoft.Json;
using Mellatec.Utilities.Helpers;
using System.Linq;
using Mellatec.WebCrawler.Service.ProductWebCrawler;

namespace Mellatec.WebCrawler.Service.OrdersInfo
{
    /// <summary>
    /// 获取淘宝商信息
    /// </summary>
    public class GoodsForTB
    {
        /// <summary>
        /// Cookie sent with every page request. GetTBGoodsInfo and GetTmallGoodsInfo set it on
        /// entry, and GetTaoBaoItemHtmlByItemUrl reads it. Because the field is static, it holds
        /// whatever the most recent caller on any thread passed.
        /// </summary>
        static string _cookie = "";

        public GoodsForTB()
        {

        }
        #region 淘宝版本
        /// <summary>
        /// 获取淘宝商品信息
        /// </summary>
        /// <param name="strUrl"></param>
        /// <param name="skuid"></param>
        /// <returns></returns>
        public static TaoBaoAndTmallPrice GetTBGoodsInfo(string strUrl, string skuid, string cookie)
        {
            // Early returns leave only IsError/ErrorMsg or IsSoldOut set. A full pass fills the
            // price and SKU fields. Any exception raised below is rewrapped by the catch at the
            // end.
            TaoBaoAndTmallPrice taoBaoAndTmallPrice = new TaoBaoAndTmallPrice();
            // Must be assigned before the first fetch, since the fetch helper reads _cookie rather
            // than taking the cookie as an argument.
            _cookie = cookie;
            try
            {
                // The Taobao home page is sent as the referer for the item page request.
                string strHtmlDetail = GetTaoBaoItemHtmlByItemUrl(strUrl, "https://www.taobao.com/");
                if (strHtmlDetail.IndexOf("请求被中止: 未能创建 SSL/TLS 安全通道") != -1)
                {
                    //获取商品异常时重试
                    System.Threading.Thread.Sleep(2000);// 休眠2秒
                    strHtmlDetail = GetTaoBaoItemHtmlByItemUrl(strUrl, "https://www.taobao.com/");
                    if (strHtmlDetail.IndexOf("请求被中止: 未能创建 SSL/TLS 安全通道") != -1)
                    {
                        throw new Exception(strHtmlDetail);
                    }

                }

                // An empty string comes back when the URL trims to nothing. It falls to the else
                // branch, whose exception the catch wraps.
                if (strHtmlDetail.Length > 0)
                {
                    // Nothing below changes this flag. The delisted case returns early at the
                    // IsShelves check, so every later IsSoldOut write copies this false.
                    var isShelves = false;
                    ProductWebCrawler.TaoBaoWebCrawlerService taoBaoWebCrawlerService = new ProductWebCrawler.TaoBaoWebCrawlerService(strHtmlDetail, strUrl);
                    // A page not recognised as an item page is fetched once more after two
                    // seconds. The second attempt returns an error only when the page is also
                    // flagged as delisted. Otherwise it continues with the refetched page.
                    if (!taoBaoWebCrawlerService.IsItemPage())
                    {
                        //获取商品异常时重试
                        System.Threading.Thread.Sleep(2000);// 休眠2秒
                        strHtmlDetail = GetTaoBaoItemHtmlByItemUrl(strUrl, "https://www.taobao.com/");
                        taoBaoWebCrawlerService = new ProductWebCrawler.TaoBaoWebCrawlerService(strHtmlDetail, strUrl);
                        if (!taoBaoWebCrawlerService.IsItemPage() && taoBaoWebCrawlerService.IsShelves())
                        {
                            taoBaoAndTmallPrice.IsError = true;
                            taoBaoAndTmallPrice.ErrorMsg = "页面不是宝贝详情页，页面已重定向到其他页面";
                            return taoBaoAndTmallPrice;
                        }
                    }
                    // A delisted item returns with only IsSoldOut set and no prices.
                    if (taoBaoWebCrawlerService.IsShelves())
                    {
                        taoBaoAndTmallPrice.IsSoldOut = true;
                        return taoBaoAndTmallPrice;
                    }

                    // A response that mentions either of these hosts is taken as a redirect to a
                    // login page and reported as an error. No prices are read in that case.
                    var str = taoBaoWebCrawlerService.GetPreferentialJson(_cookie);
                    if (str.Contains("sec.taobao.com") || str.Contains("detailskip.taobao.com"))
                    {
                        taoBaoAndTmallPrice.IsError = true;
                        taoBaoAndTmallPrice.ErrorMsg = "获取淘宝天猫单价错误，页面指定到登陆页";
                        return taoBaoAndTmallPrice;
                    }
                    string freight = "";
                    JObject jsonPostage = null;
                    if (!string.IsNullOrEmpty(str))
                    {
                        // Freight is cut from the raw JSON text, between the express-delivery
                        // label markup and the next quote, before the text is parsed.
                        SubStringHelper.GetSubMidStr(str, "\"info\":\"快递<spanclass=\\\"wl-yen\\\">&yen;</span>", "\"", out freight);
                        // Only data.promotion.promoData is kept. It maps each SKU key (or "def")
                        // to an array whose first element carries price and type.
                        jsonPostage = JsonConvert.DeserializeObject(str) as JObject;
                        if (jsonPostage != null)
                        {
                            jsonPostage = jsonPostage["data"]["promotion"]["promoData"] as JObject;
                        }
                    }
                    // A non-empty SKU map means the item has variants, so the caller's skuid is
                    // matched against each entry. Otherwise the item-level default price is used.
                    var jsonSkuInfo = taoBaoWebCrawlerService.GetSkuMap();
                    if (jsonSkuInfo != null && jsonSkuInfo.Count > 0)
                    {
                        var lists = jsonSkuInfo["skuMap"].ToList();
                        var skuList = taoBaoWebCrawlerService.GetItemSku();
                        foreach (var v in lists)
                        {
                            string skuTitle;
                            string skuInfo = v.ToString();
                            // A JProperty renders as "\"key\": {...}", so the text from index 1 up
                            // to the first "\":" is the bare key, for example ";a:1;b:2;".
                            skuInfo = skuInfo.Substring(1, skuInfo.IndexOf("\":") - 1);
                            var skuDetail = jsonSkuInfo["skuMap"][skuInfo] as JObject;
                            string jsonSkuId = skuDetail["skuId"].ToString();
                            // Only the entry whose skuId equals the argument is used. If no entry
                            // matches, the result keeps its defaults and no error is flagged.
                            if (skuid != jsonSkuId) { continue; }
                            string originalPrice = skuDetail["price"].ToString();
                            string sell_type = string.Empty;
                            string promotionPrice = string.Empty;
                            // A missing or empty promotion array leaves promotionPrice empty, so
                            // PromotionPrice below stays unset.
                            if (jsonPostage != null && jsonPostage[skuInfo] != null && jsonPostage[skuInfo].Count() > 0 && jsonPostage[skuInfo][0]["price"] != null)
                            {
                                promotionPrice = jsonPostage[skuInfo][0]["price"].ToString();
                                sell_type = jsonPostage[skuInfo][0]["type"].ToString();
                            }
                            // A key such as ";a:1;b:2;" splits into "", "a:1", "b:2", "". The
                            // empty parts are skipped by the check below.
                            string[] skuArr = skuInfo.Split(';');
                            skuTitle = "";
                            foreach (var val in skuArr)
                            {
                                if (!string.IsNullOrEmpty(val))
                                {
                                    // Each part is looked up in every property group from
                                    // GetItemSku. A hit appends "Name(Value),", so the title ends
                                    // with a comma, e.g. "Color(a:1),Size(b:2),".
                                    skuList.ForEach(d =>
                                    {
                                        var item = d.Skus.FirstOrDefault(x => x.Value == val);
                                        if (item != null)
                                        {
                                            skuTitle += string.Format("{0}({1}),", item.Name, item.Value);
                                        }

                                    });
                                }
                            }

                            // These writes sit inside the loop, so if several entries carry the
                            // same skuId, the last one read wins.
                            taoBaoAndTmallPrice.SkuTitle = skuTitle;
                            taoBaoAndTmallPrice.SkuValue = skuInfo;
                            taoBaoAndTmallPrice.SkuId = jsonSkuId;
                            taoBaoAndTmallPrice.SellType = sell_type;
                            taoBaoAndTmallPrice.IsSoldOut = isShelves;
                            if (!string.IsNullOrEmpty(promotionPrice))
                                taoBaoAndTmallPrice.PromotionPrice = Convert.ToDecimal(promotionPrice);
                            if (!string.IsNullOrEmpty(originalPrice))
                                taoBaoAndTmallPrice.OriginalPrice = Convert.ToDecimal(originalPrice);
                            if (!string.IsNullOrEmpty(freight))
                                taoBaoAndTmallPrice.Feight = Convert.ToDecimal(freight);
                        }
                    }
                    else
                    {
                        // Without a SKU map, the price comes from GetDefPrice and the promotion
                        // from the promoData "def" entry. The freight extracted earlier still
                        // applies.
                        TaoBaoAndTmallPrice taoBaoAndTmallPrice2 = taoBaoAndTmallPrice;
                        taoBaoAndTmallPrice2.OriginalPrice = taoBaoWebCrawlerService.GetDefPrice();

                        string sell_type = "";
                        string promotionPriceInfo = "";
                        if (jsonPostage != null && jsonPostage["def"] != null && jsonPostage["def"].Count() > 0 && jsonPostage["def"][0]["price"] != null)
                        {
                            promotionPriceInfo = jsonPostage["def"][0]["price"].ToString();
                            sell_type = jsonPostage["def"][0]["type"].ToString();
                        }
                        taoBaoAndTmallPrice2.IsSoldOut = isShelves;
                        taoBaoAndTmallPrice2.SellType = sell_type;
                        if (!string.IsNullOrEmpty(promotionPriceInfo))
                            taoBaoAndTmallPrice2.PromotionPrice = Convert.ToDecimal(promotionPriceInfo);
                        if (!string.IsNullOrEmpty(freight))
                            taoBaoAndTmallPrice2.Feight = Convert.ToDecimal(freight);
                    }
                }
                else
                {
                    throw new Exception("商品页面访问失败，返回的html为空");
                }

                return taoBaoAndTmallPrice;
            }
            catch (Exception ex)
            {
                // Every failure, including the exceptions thrown deliberately above, surfaces as
                // one exception with a prefixed message and the original as InnerException.
                throw new Exception("同步商品出错。错误信息:" + ex.Message, ex);
            }

        }
        #endregion
        #region 天猫版本
        /// <summary>
        /// Tmall counterpart of GetTBGoodsInfo. A second non-item page always returns an error.
        /// Freight comes from the postage text or the delivery JSON. The SKU is chosen by
        /// GetTmallSku, the promotion comes from GetPreferentialPrice keyed by skuId, and a stock
        /// of "0" marks the item sold out.
        /// </summary>
        public static TaoBaoAndTmallPrice GetTmallGoodsInfo(string strUrl, string skuid, string cookie)
        {
            TaoBaoAndTmallPrice taoBaoAndTmallPrice = new TaoBaoAndTmallPrice();
            _cookie = cookie;
            try
            {
                // Same fetch as the Taobao path, but with the Tmall home page as referer.
                string strHtmlDetail = GetTaoBaoItemHtmlByItemUrl(strUrl, "https://www.tmall.com/");
                if (strHtmlDetail.IndexOf("请求被中止: 未能创建 SSL/TLS 安全通道") != -1)
                {
                    //获取商品异常时重试
                    System.Threading.Thread.Sleep(2000);// 休眠2秒
                    strHtmlDetail = GetTaoBaoItemHtmlByItemUrl(strUrl, "https://www.tmall.com/");
                    if (strHtmlDetail.IndexOf("请求被中止: 未能创建 SSL/TLS 安全通道") != -1)
                    {
                        throw new Exception(strHtmlDetail);
                    }

                }

                if (strHtmlDetail.Length > 0)
                {
                    var isShelves = false;
                    ProductWebCrawler.TianMaoWebCrawlerService taoBaoWebCrawlerService = new ProductWebCrawler.TianMaoWebCrawlerService(strHtmlDetail, strUrl);
                    if (!taoBaoWebCrawlerService.IsItemPage())
                    {
                        //获取商品异常时重试
                        System.Threading.Thread.Sleep(2000);// 休眠2秒
                        strHtmlDetail = GetTaoBaoItemHtmlByItemUrl(strUrl, "https://www.tmall.com/");
                        taoBaoWebCrawlerService = new ProductWebCrawler.TianMaoWebCrawlerService(strHtmlDetail, strUrl);
                        // Unlike the Taobao path, a second non-item page returns an error whether
                        // or not the page looks delisted.
                        if (!taoBaoWebCrawlerService.IsItemPage())
                        {
                            taoBaoAndTmallPrice.IsError = true;
                            taoBaoAndTmallPrice.ErrorMsg = "页面不是宝贝详情页，页面已重定向到其他页面";
                            return taoBaoAndTmallPrice;
                        }
                    }

                    if (taoBaoWebCrawlerService.IsShelves())
                    {
                        taoBaoAndTmallPrice.IsSoldOut = true;
                        return taoBaoAndTmallPrice;
                    }

                    var str = taoBaoWebCrawlerService.GetPreferentialJson(_cookie);
                    string freight = "";
                    // A null promotion response skips both the login check and freight parsing.
                    // Freight then stays empty and is not set.
                    if (str != null)
                    {
                        if (str.Contains("sec.taobao.com"))
                        {
                            taoBaoAndTmallPrice.IsError = true;
                            taoBaoAndTmallPrice.ErrorMsg = "获取淘宝天猫单价错误，页面指定到登陆页";
                            return taoBaoAndTmallPrice;
                        }

                        // Index is computed before the Contains test. When the label is absent,
                        // IndexOf gives -1 and index 2, but index is then unused.
                        freight = SubStringHelper.GetSubMidStr(str, "\"postage\":\"", "\"");
                        int index = freight.IndexOf("快递:") + 3;
                        // Example: postage " 快递: 10.00 EMS:20.00" keeps " 10.00 EMS:20.00" after
                        // the label. It is cut at the next ":" to " 10.00 EMS", then stripped of
                        // Latin letters and the CJK ideograph range, leaving " 10.00 ".
                        // Convert.ToDecimal accepts the surrounding spaces. Without a second ":",
                        // the tail is kept unstripped.
                        if (freight.Contains("快递:"))
                        {
                            freight = freight.Substring(index);
                            index = freight.IndexOf(":");
                            if (index != -1)
                            {
                                freight = freight.Substring(0, index);
                                freight = Regex.Replace(freight, "[A-Za-z一-龥]+", "");//替换A-Z a-z 一-龥
                            }
                        }
                        else
                        {
                            // When there is no postage label, freight is the money of the first
                            // default entry in defaultModel.deliveryDO.deliverySkuMap. Any missing
                            // level in that path throws.
                            JObject jsonPostage = JsonConvert.DeserializeObject(str) as JObject;
                            if (jsonPostage != null)
                            {
                                freight = jsonPostage["defaultModel"]["deliveryDO"]["deliverySkuMap"]["default"][0]["money"].Value<string>();
                            }
                        }
                    }
                    var jsonSkuInfo = taoBaoWebCrawlerService.GetSkuMap();
                    if (jsonSkuInfo != null)
                    {
                        string jsonsSkuId = "";
                        var skulist = new List<string>();
                        // A skuid containing ":" is treated as SKU key parts (e.g. "a:1" gives
                        // ["a","1"]) and matched against map keys. Any other skuid is searched as
                        // text inside whole entries.
                        if (skuid.Contains(":")) { skulist = skuid.Split(new char[] { ':' }, StringSplitOptions.RemoveEmptyEntries).ToList(); }
                        else { jsonsSkuId = skuid; }

                        var list = jsonSkuInfo["skuMap"].ToList();
                        // The same promotion response read above is parsed here into a skuMap
                        // keyed by skuId.
                        var jsonPriceInfo = taoBaoWebCrawlerService.GetPreferentialPrice(str);
                        var skulist2 = taoBaoWebCrawlerService.GetItemSku();
                        var skuItem = GetTmallSku(skulist, list, jsonsSkuId);
                        // An unmatched SKU is reported as sold out with a message, not as IsError.
                        // The API path treats the same case as an error.
                        if (skuItem == null)
                        {
                            taoBaoAndTmallPrice.IsSoldOut = true;
                            taoBaoAndTmallPrice.ErrorMsg = "商品没有找到对应SKU，判断下架。";
                            return taoBaoAndTmallPrice;
                        }
                        var json = skuItem.ToString();
                        json = json.Substring(1, json.IndexOf("\":") - 1);

                        var jsonSkuMap = jsonSkuInfo["skuMap"][json] as JObject;
                        string skuid2 = jsonSkuMap["skuId"].ToString();
                        string originalPrice = jsonSkuMap["price"].ToString();
                        string stock = jsonSkuMap["stock"].ToString();
                        string sell_type = string.Empty;
                        string promotionPrice = string.Empty;
                        // The null-conditional operator covers a skuMap with no entry for this
                        // skuId. Only the first promotion in the list is used.
                        if (jsonPriceInfo != null && jsonPriceInfo["skuMap"][skuid2]?["promotionList"] != null)
                        {
                            promotionPrice = jsonPriceInfo["skuMap"][skuid2]["promotionList"][0]["price"].ToString();
                            sell_type = jsonPriceInfo["skuMap"][skuid2]["promotionList"][0]["type"].ToString();
                        }

                        string[] skuArr = json.Split(';');
                        string skuTitle = string.Empty;
                        foreach (var val in skuArr)
                        {
                            if (!string.IsNullOrEmpty(val))
                            {
                                skulist2.ForEach(d =>
                                {
                                    var item = d.Skus.FirstOrDefault(x => x.Value == val);
                                    if (item != null)
                                    {
                                        skuTitle += string.Format("{0}({1}),", item.Name, item.Value);
                                    }

                                });
                            }
                        }

                        taoBaoAndTmallPrice.SkuTitle = skuTitle;
                        taoBaoAndTmallPrice.SkuValue = json;
                        taoBaoAndTmallPrice.SkuId = skuid2;
                        taoBaoAndTmallPrice.SellType = sell_type;
                        taoBaoAndTmallPrice.IsSoldOut = isShelves;
                        if (!string.IsNullOrEmpty(promotionPrice))
                            taoBaoAndTmallPrice.PromotionPrice = Convert.ToDecimal(promotionPrice);
                        if (!string.IsNullOrEmpty(originalPrice))
                            taoBaoAndTmallPrice.OriginalPrice = Convert.ToDecimal(originalPrice);
                        if (!string.IsNullOrEmpty(freight))
                            taoBaoAndTmallPrice.Feight = Convert.ToDecimal(freight);
                        // Applied after the IsSoldOut assignment above, so zero stock overrides
                        // it.
                        if (stock == "0") { taoBaoAndTmallPrice.IsSoldOut = true; }
                    }
                    else
                    {
                        TaoBaoAndTmallPrice taoBaoAndTmallPrice2 = taoBaoAndTmallPrice;
                        taoBaoAndTmallPrice2.OriginalPrice = taoBaoWebCrawlerService.GetDefPrice();
                        string sell_type = "";
                        string promotionPriceInfo = "";
                        // Without a SKU map, the promotion comes from the "def" entry of the
                        // parsed price JSON's skuMap.
                        var jsonPriceInfo = taoBaoWebCrawlerService.GetPreferentialPrice(str);
                        if (jsonPriceInfo != null && jsonPriceInfo["skuMap"]["def"] != null && jsonPriceInfo["skuMap"]["def"]["promotionList"] != null)
                        {
                            promotionPriceInfo = jsonPriceInfo["skuMap"]["def"]["promotionList"][0]["price"].ToString();
                            sell_type = jsonPriceInfo["skuMap"]["def"]["promotionList"][0]["type"].ToString();
                        }
                        taoBaoAndTmallPrice2.IsSoldOut = isShelves;
                        taoBaoAndTmallPrice2.SellType = sell_type;
                        if (!string.IsNullOrEmpty(promotionPriceInfo))
                            taoBaoAndTmallPrice2.PromotionPrice = Convert.ToDecimal(promotionPriceInfo);
                        if (!string.IsNullOrEmpty(freight))
                            taoBaoAndTmallPrice2.Feight = Convert.ToDecimal(freight);
                    }
                }
                else
                {
                    throw new Exception("商品页面访问失败，返回的html为空");
                }

                return taoBaoAndTmallPrice;
            }
            catch (Exception ex)
            {
                throw new Exception("同步商品出错。错误信息:" + ex.Message, ex);
            }
        }
        #endregion

        #region common
        /// <summary>
        /// Shared fetch for both page paths: a GET with automatic redirects, the static _cookie and
        /// the given referer. The response HTML is returned as a string.
        /// </summary>
        private static string GetTaoBaoItemHtmlByItemUrl(string itemUrl, string refUrl = "")
        {
            itemUrl = itemUrl.Trim();
            // An empty URL returns "" without a request. The callers treat that as a failed page.
            if (itemUrl.Length == 0)
                return "";
            HttpHelper itemApi = new HttpHelper();
            HttpItem itemApiItem = new HttpItem()
            {
                URL = itemUrl,
                Method = "get",
                Header = new System.Net.WebHeaderCollection(),
                Allowautoredirect = true,
                ResultType = ResultType.String,
                ResultCookieType = ResultCookieType.CookieCollection,
                Cookie = _cookie,
                Referer = refUrl
            };
            var res = itemApi.GetHtml(itemApiItem);
            var strHtmlDetail = res.Html;
            // An HTML body containing the SSL/TLS channel failure text is thrown as the exception
            // message. The caller's catch then wraps it.
            if (strHtmlDetail.IndexOf("未能创建 SSL/TLS 安全通道") != -1)
            {
                throw new Exception(strHtmlDetail);
            }

            return strHtmlDetail;
        }

        /// <summary>
        /// Chooses one SKU map entry. With a non-empty skuid, it takes the first entry whose whole
        /// text contains it; this is a substring match, so "12" also matches "123". With an empty
        /// skuid, it narrows the list by each key part in turn. An empty ids list with an empty
        /// skuid returns null.
        /// </summary>
        private static JToken GetTmallSku(List<string> ids, List<JToken> list, string skuid)
        {
            JToken skuItem = null;

            if (string.IsNullOrEmpty(skuid))
            {
                var first = new List<JToken>();
                foreach (var id in ids)
                {
                    // Example with ids ["a","1"] and keys ";a:1;b:2;" and ";a:3;b:2;": "a" matches
                    // both, so the list narrows to them. "1" then matches only the first key,
                    // which becomes the candidate.
                    foreach (var v in list)
                    {
                        string itemJson = v.ToString();
                        itemJson = itemJson.Substring(1, itemJson.IndexOf("\":") - 1);
                        if (itemJson.Contains(id))
                        {
                            first.Add(v);
                        }
                    }
                    // More than one match replaces the search list for the next part and clears
                    // the matches. A single match is not cleared, so later parts append to it.
                    if (first.Count > 1) { list = first; first = new List<JToken>(); }

                    if (first.Count == 1)
                    {
                        skuItem = first.First();
                    }
                }

            }
            else
            {
                foreach (var v in list)
                {
                    if (v.ToString().Contains(skuid))
                    {
                        skuItem = v;
                        break;
                    }
                }
            }

            // The candidate is kept only if its key contains every part. With the skuid mode, ids
            // is empty and All is true. The entries are JProperty children of the skuMap object,
            // which is what makes the cast valid.
            return skuItem != null && ids.All(((JProperty)skuItem).Name.Contains) ? skuItem : null;
        }
        #endregion
        #region api版本
        /// <summary>
        /// Reads the item through the mobile detail endpoint instead of the item page. No cookie is
        /// passed. A delisted item returns early, and freight is set before the activity check.
        /// </summary>
        public static TaoBaoAndTmallPrice APIGetGoodsInfo(string url, string skuid)
        {
            TaoBaoAndTmallPrice taoBaoAndTmallPrice = new TaoBaoAndTmallPrice();
            // The data parameter is the JSON {"itemNumId":"<id>"} with its colon percent-encoded
            // as %3A.
            string geturl = "https://acs.m.taobao.com/h5/mtop.taobao.detail.getdetail/6.0/?data={\"itemNumId\"%3A\"" + GetId(url) + "\"}:";

            var nt = new NewTaoTmallWebCrawlerService(LinkConst.GetTaoBaoItemHtmlByItemUrl(geturl, "", null), geturl, 1m);
            var item = nt.Item;
            if (item.IsShelves)
            {
                taoBaoAndTmallPrice.IsSoldOut = true;
                return taoBaoAndTmallPrice;
            }
            var freight = nt.GetProductFreight();
            if (!string.IsNullOrEmpty(freight))
                taoBaoAndTmallPrice.Feight = Convert.ToDecimal(freight);
            taoBaoAndTmallPrice.IsSoldOut = false;
            // Items flagged by GetProductActivity are returned as errors with their freight
            // already set, so they can be checked by hand.
            if (nt.GetProductActivity())
            {
                taoBaoAndTmallPrice.IsError = true;
                taoBaoAndTmallPrice.ErrorMsg = "有运费活动，交给CS审核";
                return taoBaoAndTmallPrice;
            }
            if (!string.IsNullOrEmpty(item.SkuMap))
            {
                // Spaces and CRLFs are removed and double quotes are turned into single quotes
                // before parsing. Json.NET accepts single-quoted strings, but spaces inside values
                // are lost too.
                var skuJson = (JObject)JsonConvert.DeserializeObject(item.SkuMap.Replace(" ", "").Replace("\r\n", "").Replace("\"", "'"));
                var list = skuJson["skuMap"].ToList();
                string jsonsSkuId = "";
                var skulist = new List<string>();
                if (skuid.Contains(":")) { skulist = skuid.Split(new char[] { ':' }, StringSplitOptions.RemoveEmptyEntries).ToList(); }
                else { jsonsSkuId = skuid; }
                var skuItem = GetTmallSku(skulist, list, jsonsSkuId);
                // An unmatched SKU is reported here as IsError, whereas the Tmall path reports it
                // as sold out.
                if (skuItem == null)
                {
                    taoBaoAndTmallPrice.IsError = true;
                    taoBaoAndTmallPrice.ErrorMsg = "商品没有找到对应SKU，判断下架。";
                    return taoBaoAndTmallPrice;
                }
                var json = skuItem.ToString();
                json = json.Substring(1, json.IndexOf("\":") - 1);

                var jsonSkuMap = skuJson["skuMap"][json] as JObject;
                // In this map, entry "a" is stored as SkuId and entry "c" as OriginalPrice. No
                // promotion price is read on this path.
                string skuid2 = jsonSkuMap["a"].ToString();
                string originalPrice = jsonSkuMap["c"].ToString();
                string sell_type = string.Empty;

                string[] skuArr = json.Split(';');
                string skuTitle = string.Empty;
                var skulist2 = item.TaoBaoSkuList;
                foreach (var val in skuArr)
                {
                    if (!string.IsNullOrEmpty(val))
                    {
                        skulist2.ForEach(d =>
                        {
                            var i = d.Skus.FirstOrDefault(x => x.Value == val);
                            if (i != null)
                            {
                                skuTitle += string.Format("{0}({1}),", i.Name, i.Value);
                            }

                        });
                    }
                }

                taoBaoAndTmallPrice.SkuTitle = skuTitle;
                taoBaoAndTmallPrice.SkuValue = json;
                taoBaoAndTmallPrice.SkuId = skuid2;
                taoBaoAndTmallPrice.SellType = sell_type;
                taoBaoAndTmallPrice.IsSoldOut = false;
                taoBaoAndTmallPrice.OriginalPrice = Convert.ToDecimal(originalPrice);

            }
            else
            {
                // Without a SKU map, the item-level RmbPrice becomes the original price.
                taoBaoAndTmallPrice.OriginalPrice = Convert.ToDecimal(item.RmbPrice);
            }
            return taoBaoAndTmallPrice;
        }

        /// <summary>
        /// Tries five patterns in order, each only when the previous one returned an empty string:
        /// "&amp;id=" up to "&amp;", "&amp;id=" to the end, "?id=" up to "&amp;", "?id=" to the
        /// end, then the text between "com/i" and ".htm". When none match, the result is empty.
        /// </summary>
        public static string GetId(string url)
        {

            var id = SubStringHelper.GetSubMidStr(url, "&id=", "&");
            if (id == "") { id = SubStringHelper.GetSubMidStr(url, "&id=", ""); }
            if (id == "") { id = SubStringHelper.GetSubMidStr(url, "?id=", "&"); }
            if (id == "") { id = SubStringHelper.GetSubMidStr(url, "?id=", ""); }
            if (id == "") { id = SubStringHelper.GetSubMidStr(url, "com/i", ".htm"); }
            return id;
        }
        #endregion
    }


}
