/*
 * Fetches product pages with a caller-supplied cookie and turns them into order pricing, item or
 * product data through ALBBWebCrawlerService. Each public method first stores its cookie in the
 * shared static _cookie, and GetItemHtmlByItemUrl then reads it while fetching and following
 * redirects. GetALiGoodsInfo does the most work: it checks the minimum order quantity, reads
 * freight, matches the requested SKU through GetAliSku and picks a price from SKU or tiered
 * prices. Failures come back either as IsError or IsSoldOut flags with a message, or as exceptions
 * wrapped with a message prefix.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Newtonsoft.Json;
using Mellatec.Api.Domain;
using Mellatec.Utilities.Helpers;
using Mellatec.WebCrawler.Service.ProductWebCrawler;

namespace Mellatec.WebCrawler.Service.OrdersInfo
{
    /// <summary>
    /// Holds only static members, so every call shares the _cookie field below.
    /// </summary>
    public class GoodsForAlibaba
    {
        /// <summary>
        /// Sent with every fetch and overwritten by each public method on entry, so a fetch uses
        /// whichever cookie was stored last.
        /// </summary>
        private static string _cookie = "";

        /// <summary>
        /// 获取阿里巴巴商品信息
        /// </summary>
        /// <param name="strUrl"></param>
        /// <returns></returns>
        public static TaoBaoAndTmallPrice GetALiGoodsInfo(string strUrl, string skuid, string cookie, string qty)
        {
            // Returned with its default values when the fetched page is empty, because the whole
            // parsing branch below is then skipped.
            var info = new TaoBaoAndTmallPrice();
            // Must be stored before the first fetch, because GetItemHtmlByItemUrl reads the field
            // rather than taking a parameter.
            _cookie = cookie;
            try
            {
                string html = GetItemHtmlByItemUrl(strUrl, "https://www.1688.com/");
                // When the page text carries the SSL/TLS channel error, the page is fetched once
                // more after a two-second pause. If the error text is still there, that text
                // becomes the exception message.
                if (html.IndexOf("请求被中止: 未能创建 SSL/TLS 安全通道") != -1)
                {
                    System.Threading.Thread.Sleep(2000);
                    html = GetItemHtmlByItemUrl(strUrl, "https://www.1688.com/");
                    if (html.IndexOf("请求被中止: 未能创建 SSL/TLS 安全通道") != -1)
                    {
                        throw new Exception(html);
                    }
                }
                if (html.Length > 0)
                {
                    var albb = new ALBBWebCrawlerService(html, strUrl, 1m);
                    // A page that is not recognised as an item page gets one more fetch after two
                    // seconds. A second miss returns an error result instead of throwing.
                    if (!albb.IsItemPage())
                    {
                        System.Threading.Thread.Sleep(2000);
                        html = GetItemHtmlByItemUrl(strUrl, "https://www.1688.com/");
                        albb = new ALBBWebCrawlerService(html, strUrl, 1m);
                        if (!albb.IsItemPage())
                        {
                            info.IsError = true;
                            info.ErrorMsg = "页面不是宝贝详情页，页面已重定向到其他页面";
                            return info;
                        }
                    }

                    //获取商品的起批量
                    var minqty = albb.GetMixQty();
                    // qty arrives as text and is parsed with 0 passed as the default. Example: if
                    // the minimum is 2 and qty is "1", then 1 < 2 and the result is marked sold
                    // out with the shortfall message.
                    var qtyint = DataTypeHelper.GetInt(qty, 0);
                    if (qtyint < minqty)
                    {
                        info.IsSoldOut = true;
                        info.ErrorMsg = "不够起批量";
                        return info;
                    }

                    //获取运费
                    var Feight = albb.GetProductFreight(qty, cookie);
                    // Freight is set only when the service returns text. Non-numeric text makes
                    // Convert.ToDecimal throw, and the catch below wraps that exception.
                    if (!string.IsNullOrEmpty(Feight))
                    {
                        info.Feight = Convert.ToDecimal(Feight);
                    }
                    //获取阶梯价
                        var stepList = albb.GetDefPrice();

                    var skuMapObj = albb.GetSkuMap();
                    // Three pricing routes follow: tiered prices when the SKU data has an empty
                    // price, a per-SKU price when the requested SKU is found, and default tiers
                    // when there is no SKU data at all.
                    if (skuMapObj != null && skuMapObj.Count > 0 && skuMapObj["sku"] != null)
                    {
                        var priceText = skuMapObj["sku"]["price"].ToString();  // 没有规格则使用默认价格
                        List<StepPrice> priceRangeList = new List<StepPrice>();  //  阶梯价
                        // An empty price means tiered pricing. Each priceRange entry is a pair of
                        // minimum quantity and unit price, and the tier with the largest minimum
                        // not above qty wins. Example: for [[1,10],[10,9],[50,8]] and qty 30,
                        // tiers 1 and 10 qualify, 10 is chosen and the price is 9. With qty 0 no
                        // tier qualifies.
                        if (string.IsNullOrEmpty(priceText))  // 默认规格
                        {
                            foreach (var item in skuMapObj["sku"]["priceRange"].ToList())
                            {
                                var stepprice = new StepPrice();
                                stepprice.MixNum = int.Parse(item[0].ToString());
                                stepprice.Price = decimal.Parse(item[1].ToString());

                                priceRangeList.Add(stepprice);

                            }
                            var thisprice = priceRangeList.Where(p => qtyint >= p.MixNum).OrderByDescending(p => p.MixNum).FirstOrDefault();
                            if (thisprice == null)
                            {
                                info.IsSoldOut = true;
                                info.ErrorMsg = "不够起批量";
                                return info;
                            }
                            else
                            {
                                info.OriginalPrice = thisprice.Price;
                            }
                        }

                        var skuTextList = new StringBuilder();
                        skuTextList.Append("{\"skuMap\":{");

                        //传过来skuId 查找对应的skuid,或者删除的key匹配
                        var orderskus = skuid.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries).ToList();
                        var list = skuMapObj["sku"]["skuMap"].ToList();
                        string str = "";
                        var token = GetAliSku(orderskus, list, out str);
                        // A null token with a message means several SKUs still match, which is
                        // reported as an error. Without a message nothing matched, so the item is
                        // marked sold out, while OriginalPrice may still hold the tier price set
                        // above.
                        if (token == null)
                        {
                            if (str.Length > 1)
                            {
                                info.IsError = true;
                                info.ErrorMsg = str;
                                return info;
                            }
                            // 商品找不到这个sku，可能下架，或者销售属性更换掉
                            info.IsSoldOut = true;
                            info.ErrorMsg = "商品没有找到对应SKU，判断下架。";
                        }
                        else
                        {
                            var selSkuText = token.ToString();
                            // A property token prints as "\"key\": value", so slicing from index 1
                            // up to the closing quote leaves the key. Example: "\"Red>L\": {...}"
                            // yields Red>L, which is used for the lookups and as SkuTitle.
                            selSkuText = selSkuText.Substring(1, selSkuText.IndexOf("\":") - 1);
                            var specId = skuMapObj["sku"]["skuMap"][selSkuText]["specId"].ToString();
                            info.SkuId = skuid;
                            info.SkuTitle = selSkuText;

                            var skuPrice = "";
                            // discountPrice is read after price, so it overrides price when both
                            // exist.
                            if (skuMapObj["sku"]["skuMap"][selSkuText]["price"] != null)
                            {
                                skuPrice = skuMapObj["sku"]["skuMap"][selSkuText]["price"].ToString();
                            }
                            if (skuMapObj["sku"]["skuMap"][selSkuText]["discountPrice"] != null)
                            {
                                skuPrice = skuMapObj["sku"]["skuMap"][selSkuText]["discountPrice"].ToString();
                            }
                            // When neither price is present, the default tiers are used with the
                            // same largest-qualifying-minimum rule.
                            if (string.IsNullOrEmpty(skuPrice)) // 没有规格则使用默认价格
                            {
                                var thisprice = albb.GetDefPrice().Where(p => qtyint >= p.MixNum).OrderByDescending(p => p.MixNum).FirstOrDefault();
                                if (thisprice == null)
                                {
                                    info.IsSoldOut = true;
                                    info.ErrorMsg = "不够起批量";
                                    return info;
                                }
                                skuPrice = thisprice.Price.ToString();
                            }
                            info.OriginalPrice = Convert.ToDecimal(skuPrice);
                        }
                    }
                    else
                    {
                        // With no SKU data the default tiers price the item directly. A match
                        // marks the item available with an empty sell type.
                        var thisprice = albb.GetDefPrice().Where(p => qtyint >= p.MixNum).OrderByDescending(p => p.MixNum).FirstOrDefault();
                        if (thisprice == null)
                        {
                            info.IsSoldOut = true;
                            info.ErrorMsg = "不够起批量";
                            return info;
                        }
                        info.OriginalPrice = thisprice.Price;

                        var sellType = "";
                        info.IsSoldOut = false;
                        info.SellType = sellType;
                    }

                }
                return info;
            }
            catch (Exception ex)
            {
                // Any exception thrown inside the try, including fetch and parse errors, is
                // rethrown with a prefix and kept as the inner exception. Early returns with flags
                // are not affected.
                throw new Exception("同步商品出错。错误信息:" + ex.Message, ex);
            }
        }



        /// <summary>
        /// Fetches the URL as GB2312-decoded text with the stored cookie and follows RedirectUrl by
        /// hand.
        /// </summary>
        private static string GetItemHtmlByItemUrl(string itemUrl, string refUrl = "")
        {
            string charset = "GB2312";
            itemUrl = itemUrl.Trim();
            HttpHelper http = new HttpHelper();
            HttpItem item = new HttpItem()
            {
                URL = itemUrl,//URL     必需项    
                Allowautoredirect = true,//是否根据３０１跳转     必需项
                Cookie = _cookie,
                ResultType = ResultType.String
            };
            if (!string.IsNullOrEmpty(charset))
            {
                item.Encoding = System.Text.Encoding.GetEncoding(charset);
            }
            HttpResult result;
            // At most 21 requests are made: hops runs from 0 to 20. The last response is kept even
            // if it names a further redirect.
            for (int hops = 0; ; hops++)
            {
                result = http.GetHtml(item);
                if (string.IsNullOrEmpty(result.RedirectUrl) || hops >= 20)
                {
                    break;
                }
                item.URL = result.RedirectUrl;
            }
            string resultHtml = result.Html;


            // Page text containing the SSL/TLS channel error is raised as an exception here, so
            // callers receive it as a throw.
            if (resultHtml.IndexOf("未能创建 SSL/TLS 安全通道") != -1)
            {
                throw new Exception(resultHtml);
            }

            return resultHtml;
        }


        /// <summary>
        /// 获取阿里sku
        /// </summary>
        /// <param name="ids"></param>
        /// <param name="list"></param>
        /// <param name="str"></param>
        /// <returns></returns>
        private static Newtonsoft.Json.Linq.JToken GetAliSku(List<string> ids, List<Newtonsoft.Json.Linq.JToken> list, out string str)
        {
            // Narrows the SKU entries by each id in turn and returns a single remaining entry, or
            // null. Example: for keys Red>S, Red>L and Blue>L with ids Red,L, the id Red leaves
            // Red>S and Red>L, then L leaves only Red>L, which is returned.
            str = "";
            Newtonsoft.Json.Linq.JToken token = null;
            var temp_list = new List<Newtonsoft.Json.Linq.JToken>();
            foreach (var id in ids)
            {
                foreach (var item in list)
                {
                    var selSkuText = item.ToString();
                    selSkuText = selSkuText.Substring(1, selSkuText.IndexOf("\":") - 1);
                    // The match is by substring, so an id matches any key that contains it
                    // anywhere.
                    if (selSkuText.Contains(id))
                    {
                        temp_list.Add(item);

                    }
                }
                // The token reflects only the most recent id. When an id matches nothing, the list
                // keeps the earlier candidates and the token becomes null.
                token = temp_list.Count == 1 ? temp_list.First() : null;
                if (temp_list.Count > 0)
                {
                    list = temp_list;
                    temp_list = new List<Newtonsoft.Json.Linq.JToken>();
                }
            }
            // The message is set only when several candidates remain and no id singled one out.
            // The caller treats this case as an error rather than as sold out.
            if (list.Count > 1)
            {
                if (token == null)
                {
                    str = "获取SKU数量超过1条，返回给CS审核。";
                }
            }
            return token;
        }

        /// <summary>
        /// 获取阿里巴巴商品信息
        /// </summary>
        /// <param name="strUrl"></param>
        /// <returns></returns>
        public static TaoBaoItem GetALBBGoods(string strUrl, string cookie)
        {
            _cookie = cookie;
            try
            {
                // Uses the same fetch-and-retry steps as GetALiGoodsInfo, then returns the parsed
                // Item, or null when the page is empty.
                string html = GetItemHtmlByItemUrl(strUrl, "https://www.1688.com/");
                if (html.IndexOf("请求被中止: 未能创建 SSL/TLS 安全通道") != -1)
                {
                    System.Threading.Thread.Sleep(2000);
                    html = GetItemHtmlByItemUrl(strUrl, "https://www.1688.com/");
                    if (html.IndexOf("请求被中止: 未能创建 SSL/TLS 安全通道") != -1)
                    {
                        throw new Exception(html);
                    }
                }
                if (html.Length > 0)
                {
                    var albb = new ALBBWebCrawlerService(html, strUrl, 1m);
                    return albb.Item;
                }
                return null;
            }
            catch (Exception ex)
            {
                // Wraps any failure, including the thrown SSL/TLS text, with a prefix and keeps
                // the original as the inner exception.
                throw new Exception("获取商品信息出错，错误信息:" + ex.Message, ex);
            }
        }


        /// <summary>
        /// 获取阿里巴巴商品信息
        /// </summary>
        /// <param name="strUrl"></param>
        /// <returns></returns>
        public static Product GetALBBGoodsDetails(string strUrl, string cookie)
        {
            _cookie = cookie;
            try
            {
                // Uses the same fetch-and-retry steps again, but returns the service's Product
                // instead of its Item, or null when the page is empty.
                string html = GetItemHtmlByItemUrl(strUrl, "https://www.1688.com/");
                if (html.IndexOf("请求被中止: 未能创建 SSL/TLS 安全通道") != -1)
                {
                    System.Threading.Thread.Sleep(2000);
                    html = GetItemHtmlByItemUrl(strUrl, "https://www.1688.com/");
                    if (html.IndexOf("请求被中止: 未能创建 SSL/TLS 安全通道") != -1)
                    {
                        throw new Exception(html);
                    }
                }
                if (html.Length > 0)
                {
                    var albb = new ALBBWebCrawlerService(html, strUrl, 1m);
                    return albb.Product;
                }
                return null;
            }
            catch (Exception ex)
            {
                // Wraps any failure with the same prefix as GetALBBGoods, keeping the original as
                // the inner exception.
                throw new Exception("获取商品信息出错，错误信息:" + ex.Message, ex);
            }
        }
    }
}
