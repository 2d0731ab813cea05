/*
 * Classifies product-page URLs by which known host or path fragment they contain, fetches pages
 * through HttpHelper, and converts prices between currencies. CheckUrl tests the static fragments
 * in a fixed order and returns the first ItemUrl that matches, so the order settles any URL that
 * contains more than one fragment. The fetch methods build an HttpItem, send it (some follow
 * RedirectUrl in a loop), and throw when the body holds the SSL/TLS channel failure text instead
 * of returning it. GetPrice and GetTargetPrice add a country surcharge and then multiply by a rate
 * from GetRate, which reads the rateJson app setting or falls back to IBasicService.
 */
using HtmlAgilityPack;
using System;
using Mellatec.Api.Domain;
using Mellatec.Api.Enums;
using Mellatec.Basic.Contracts;
using Mellatec.Utilities.Helpers;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Mellatec;
namespace Mellatec.WebCrawler.Service
{
    public class LinkConst
    {
        #region 链接地址常量

        #region 淘宝网
        /// <summary>
        /// Parsed in the static initializer, so a malformed literal here would make the first use
        /// of any LinkConst member throw a TypeInitializationException.
        /// </summary>
        public static readonly Guid PageID = Guid.Parse("49D5FF7E-2A05-47E2-A2CF-9A57B7E6E624");//爬虫队列

        //天猫
        public static readonly string TianMaoItem = "//detail.tmall.com";
        public static readonly string TianMaoMT = "detail.yao.95095.com";
        //天猫手机端
        public static readonly string PhoneTianMaoItem = "//detail.m.tmall.com";
        //天猫全球购
        public static readonly string WorldTianMaoItem = "world.tmall.com";
        //淘宝
        public static readonly string TaoBaoItme = "//item.taobao.com/item.htm";
        //淘宝手机端
        public static readonly string PhoneTaoBaoItme = "m.taobao.com";
        //淘宝海外手机端
        public static readonly string PhoneWorldTaoBaoItem = "m.intl.taobao.com";
        //淘宝海外
        public static readonly string WorldTaoBaoItem = "world.taobao.com";
        //天猫台湾
        public static readonly string TaiWanTianMaoItem = "//taiwan.tmall.com/item/";
        //天猫超市
        public static readonly string TianMaoChaoShi = "//chaoshi.detail.tmall.com/item.htm";
        //天猫国际
        public static readonly string TianMaoGuoJi = "//detail.tmall.hk/hk/item.htm";
        //天猫国际手机淘宝
        public static readonly string TianMaoGuoJiPhone = "detail.m.tmall.hk/item.htm";

        #endregion

        #region 京城
        //京城
        public static readonly string JDItem = "//item.jd.com/";

        //京城手机
        public static readonly string JDItemPhone = "item.m.jd.com";
        //京东香港
        public static readonly string JDHkItem = "//item.jd.hk/";
        #endregion

        #region 阿里巴巴1688
        /// <summary>
        /// The leading dot lets any subdomain in front match, which is why the mobile fragments
        /// below must be tested before this one in CheckUrl.
        /// </summary>
        public static readonly string ALBB1688 = ".1688.com/offer/";
        //阿里巴巴手机端
        public static readonly string PhoneALBB = "m.1688.com/offer/";
        //阿里巴巴手机端
        public static readonly string PhoneALBB2 = "detail.m.1688.com/page/";
        #endregion

        #region 当当网
        public static readonly string DangDang = "//product.dangdang.com/";
        #endregion
        #region 易尚
        //易尚前线
        public static readonly string YiShang = "http://www.91pf.net/detail.asp";

        #endregion
        #region 衣视
        //衣偲show
        public static readonly string YiCaiShow = "http://www.yicaishow.com/shop_gmw1/products.aspx";
        #endregion
        #region 艾丽优
        public static readonly string AiLiYo = "ailiyo.com/products/";
        #endregion

        #region 咔萌
        /// <summary>
        /// Includes the query route, so only product-route URLs on that host match.
        /// </summary>
        public static readonly string KarmartsItem = "dev.karmarts.co.th/shop/index.php?route=product";
        #endregion

        #region 如意宝
        public static readonly string ruyibaoonline = "http://www.ruyibaoonline.com/buyforme/l688/";
        /// <summary>
        /// Shares its host with the constant above but has a different path, so at most one of the
        /// two can match a given URL.
        /// </summary>
        public static readonly string RuyibaoonlineTmall = "http://www.ruyibaoonline.com/p/";
        #endregion

        #region 泰国彩妆



        public static readonly string THANN = "www.thann.co.th/product/";
        #endregion
        #region 拉扎达
        /// <summary>
        /// This and the following host-only fragments are accepted in CheckUrl only when the URL
        /// starts with "http".
        /// </summary>
        public static readonly string LAZADA = "www.lazada.co.th";
        #endregion
        #region 十一
        public static readonly string STREET = "www.11street.co.th";

        #endregion
        #region Looksi
        public static readonly string LOOKSI = "looksi.com";

        #endregion
        #region Tops
        public static readonly string Tops = "www.tops.co.th";

        #endregion
        #region Bigc
        public static readonly string Bigc = "www.bigc.co.th";


        #endregion
        #region 康芙
        public static readonly string Konvy = "www.konvy.com";
        #endregion

        #region 海外手机
        /// <summary>
        /// Tested late in CheckUrl because it also contains PhoneTaoBaoItme ("m.taobao.com").
        /// </summary>
        public static readonly string hwsTianmao = "hws.m.taobao.com/";
        #endregion

        #region 天猫接口地址
        /// <summary>
        /// Interface URL with its "data" query value appended by the caller; it also contains
        /// "m.taobao.com", so CheckUrl must test it before PhoneTaoBaoItme.
        /// </summary>
        public static readonly string TianmaoJieKou6 = "https://acs.m.taobao.com/h5/mtop.taobao.detail.getdetail/6.0/?data=";
        #endregion

        #endregion
        /// <summary>
        /// 验证url
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        public static ItemUrl CheckUrl(string url)
        {
            //淘宝全球
            if (url.IndexOf(WorldTaoBaoItem) != -1)
            {
                // The first check wins, so a URL containing this host returns here even if it also
                // holds a later fragment.
                return ItemUrl.淘宝全球;
            }
            //淘宝海外手机端
            if (url.IndexOf(PhoneWorldTaoBaoItem) != -1)
            {
                return ItemUrl.淘宝海外手机端;
            }
            //淘宝(闲鱼也在此)
            if (url.IndexOf(TaoBaoItme) != -1 && url.IndexOf("http") == 0)
            {
                // The "http" at index 0 is required: a scheme-less
                // "//item.taobao.com/item.htm?id=1" fails here and, because "item.taobao.com"
                // contains "m.taobao.com", ends as 淘宝手机端 at the last check.
                return ItemUrl.淘宝;
            }
            //天猫
            if ((url.IndexOf(TianMaoItem) != -1 && url.IndexOf("http") == 0) || (url.IndexOf(TianMaoMT) != -1 && url.IndexOf("http") == 0))
            {
                // Both tmall fragments need the "http" prefix; "//detail.m.tmall.com" does not
                // contain "//detail.tmall.com", so mobile pages fall through to the later 天猫手机端
                // check.
                return ItemUrl.天猫;
            }
            //天猫超市
            if (url.IndexOf(TianMaoChaoShi) != -1 && url.IndexOf("http") == 0)
            {
                return ItemUrl.天猫超市;
            }
            //天猫国际
            if (url.IndexOf(TianMaoGuoJi) != -1)
            {
                // No scheme requirement here, unlike the tmall checks above.
                return ItemUrl.天猫国际;
            }
            //天猫国际手机淘宝
            if (url.Contains(TianMaoGuoJiPhone))
            {
                return ItemUrl.天猫国际手机端;
            }
            //京东
            if (url.IndexOf(JDItem) != -1 || url.IndexOf(JDHkItem) != -1)
            {
                // Desktop and HK hosts share one result; "item.m.jd.com" holds neither
                // "//item.jd.com/" nor "//item.jd.hk/", so mobile pages reach the next check.
                return ItemUrl.京东;
            }
            //京东手机端
            if (url.Contains(JDItemPhone))
            {
                return ItemUrl.京东手机端;
            }
            //阿里巴巴1688手机端
            if (url.IndexOf(PhoneALBB) != -1 || url.Contains(PhoneALBB2))
            {
                return ItemUrl.阿里巴巴手机端;
            }
            //阿里巴巴1688
            if (url.IndexOf(ALBB1688) != -1 && url.IndexOf("http") == 0)
            {
                return ItemUrl.阿里巴巴;
            }
            //当当网
            if (url.IndexOf(DangDang) != -1)
            {
                return ItemUrl.当当;
            }
            if (url.IndexOf(YiShang) == 0)
            {
                // IndexOf == 0 means the URL must begin with the full constant, scheme included.
                return ItemUrl.易尚前线;
            }
            if (url.IndexOf(YiCaiShow) == 0)
            {
                return ItemUrl.衣偲Show;
            }
            if (url.IndexOf(AiLiYo) != -1)
            {
                return ItemUrl.艾丽优;
            }
            if (url.IndexOf(KarmartsItem) != -1)
            {
                return ItemUrl.咔萌;
            }
            if (url.IndexOf(ruyibaoonline) != -1)
            {
                // The two checks on this host differ in path, so their order does not matter.
                return ItemUrl.ruyibaoonline;
            }
            if (url.IndexOf(RuyibaoonlineTmall) != -1)
            {
                return ItemUrl.RuyibaoonlineTmall;
            }
            //THANN
            if (url.Contains(THANN))
            {
                return ItemUrl.THANN;
            }
            if (url.IndexOf(LAZADA) != -1 && url.IndexOf("http") == 0)
            {
                return ItemUrl.LAZADA;
            }
            if (url.IndexOf(STREET) != -1 && url.IndexOf("http") == 0)
            {
                return ItemUrl.STREET;
            }
            //LOOKSI
            if (url.IndexOf(LOOKSI) != -1 && url.IndexOf("http") == 0)
            {
                return ItemUrl.LOOKSI;
            }
            //Tops
            if (url.IndexOf(Tops) != -1 && url.IndexOf("http") == 0)
            {
                return ItemUrl.Tops;
            }
            //Konvy
            if (url.IndexOf(Konvy) != -1 && url.IndexOf("http") == 0)
            {
                return ItemUrl.Konvy;
            }
            //Bigc
            if (url.IndexOf(Bigc) != -1 && url.IndexOf("http") == 0)
            {
                return ItemUrl.Bigc;
            }
            if (url.IndexOf(hwsTianmao) != -1)
            {
                // Placed before the PhoneTaoBaoItme check because "hws.m.taobao.com/" also
                // contains "m.taobao.com".
                return ItemUrl.天猫接口;
            }
            if (url.IndexOf(TianmaoJieKou6) != -1)
            {
                return ItemUrl.天猫接口6;
            }
            if (url.IndexOf(PhoneTianMaoItem) != -1)
            {
                // Reached only when the "//detail.tmall.com" check above did not match, which
                // holds for this mobile host.
                return ItemUrl.天猫手机端;
            }
            if (url.IndexOf(WorldTianMaoItem) != -1)
            {
                return ItemUrl.天猫全球;
            }
            if (url.IndexOf(PhoneTaoBaoItme) != -1)
            {
                // This broad fragment is tested last so the more specific hosts that contain it
                // are classified first.
                return ItemUrl.淘宝手机端;
            }
            // Nothing matched; a null url never reaches here, since the first IndexOf call throws
            // NullReferenceException.
            return ItemUrl.NULL;
        }

        #region Http请求
        /// <summary>
        /// Http请求
        /// </summary>
        /// <param name="url">URL</param>
        /// <param name="encoding">编码,传null默认为UTF8</param>
        /// <returns></returns>
        public static string HttpGet(ref string url, string encoding = "GB2312")
        {
            // Blank input returns an empty string without a request and leaves the ref url
            // unchanged.
            if (string.IsNullOrWhiteSpace(url))
            {
                return string.Empty;
            }
            HttpHelper http = new HttpHelper();
            // The request uses the trimmed URL, but the caller's url is only replaced at the end
            // with the final URL.
            var httpItem = new HttpItem
            {
                URL = url.Trim(),
                Allowautoredirect = true, //是否允许转跳
                ResultType = ResultType.String          //返回数据格式。

            };
            // The language header is added only for this one host prefix.
            if (url.Contains("http://www.ruyibaoonline.com/p/"))
            {
                httpItem.Header.Add("Accept-Language", "zh-CN");
            }
            // A null or empty encoding leaves the helper's own default in place; otherwise
            // GetEncoding throws if the name is unknown.
            if (!string.IsNullOrEmpty(encoding))
            {
                httpItem.Encoding = System.Text.Encoding.GetEncoding(encoding);
            }
            HttpResult response;
            // Follows RedirectUrl by hand: hops counts up from 0 and the loop breaks once hops
            // reaches 20, so at most 21 requests are sent and the last response is kept even if it
            // still reports a redirect.
            for (int hops = 0; ; hops++)
            {
                response = http.GetHtml(httpItem);
                if (string.IsNullOrEmpty(response.RedirectUrl) || hops >= 20)
                {
                    break;
                }
                httpItem.URL = response.RedirectUrl;
            }
            var htmlStr = response.Html;
            // The helper's result text, not an exception, carries this failure, so the body is
            // checked and rethrown as an Exception with the body as its message.
            if (htmlStr.IndexOf("未能创建 SSL/TLS 安全通道") == -1)
            {
                var cookie = response.ResponseUri;
                // Hands the last requested URL, after any redirects, back through ref.
                url = httpItem.URL;
                return htmlStr;
            }
            throw new Exception(htmlStr);
        }
        /// <summary>
        /// Http请求
        /// </summary>
        /// <param name="url">URL</param>
        /// <param name="cookie">cookie</param>
        /// <param name="encoding">编码,传null默认为UTF8</param>
        /// <returns></returns>
        public static string HttpGet(string cookie, ref string url, string encoding = "GB2312")
        {
            if (string.IsNullOrWhiteSpace(url))
            {
                return string.Empty;
            }
            HttpHelper http = new HttpHelper();
            // Automatic redirects are off, so redirects are followed only by the loop below, with
            // the same cookie string sent on each hop.
            var httpItem = new HttpItem
            {
                URL = url.Trim(),
                Allowautoredirect = false, //是否允许转跳
                ResultType = ResultType.String,          //返回数据格式。
                Cookie = cookie
            };
            if (url.Contains("http://www.ruyibaoonline.com/p/"))
            {
                httpItem.Header.Add("Accept-Language", "zh-CN");
            }
            if (!string.IsNullOrEmpty(encoding))
            {
                httpItem.Encoding = System.Text.Encoding.GetEncoding(encoding);
            }
            HttpResult response;
            for (int hops = 0; ; hops++)
            {
                response = http.GetHtml(httpItem);
                if (string.IsNullOrEmpty(response.RedirectUrl) || hops >= 20)
                {
                    break;
                }
                httpItem.URL = response.RedirectUrl;
            }
            var htmlStr = response.Html;
            if (htmlStr.IndexOf("未能创建 SSL/TLS 安全通道") == -1)
            {
                // As in the overload above, the caller's url becomes the last URL requested.
                url = httpItem.URL;
                return htmlStr;
            }
            throw new Exception(htmlStr);
        }
        #endregion

        #region Http请求

        /// <summary>
        /// Http请求
        /// </summary>
        /// <param name="itemUrl">URL</param>
        /// <returns></returns>
        public static string GetTaoBaoItemHtmlByItemUrl(string itemUrl,  string cookie)
        {
            // A null itemUrl throws here; whitespace-only input becomes empty and returns ""
            // without a request.
            itemUrl = itemUrl.Trim();
            if (itemUrl.Length == 0)
            {
                return "";
            }
            HttpHelper http = new HttpHelper();
            // A fresh header collection is set so the Header.Add calls below have a collection to
            // add to.
            var httpItem = new HttpItem
            {
                URL = itemUrl,

                Method = "get",

                Header = new System.Net.WebHeaderCollection(),

                Allowautoredirect = true, //是否允许转跳
                ResultType = ResultType.String,          //返回数据格式。
                ResultCookieType = ResultCookieType.CookieCollection,
                Cookie = cookie

            };
            if (itemUrl.Contains("http://www.ruyibaoonline.com/p/"))
            {
                httpItem.Header.Add("Accept-Language", "zh-CN");
            }
            // This host gets a fixed referer header; requests to other hosts get none.
            if (itemUrl.Contains("https://widget.1688.com"))
            {
                httpItem.Header.Add("referer", "https://kj.1688.com/pdt_ranks.html");
            }
            // One request only; no redirect loop, so a reported RedirectUrl is not followed here.
            var response = http.GetHtml(httpItem);

            var htmlStr = response.Html;
            if (htmlStr.IndexOf("未能创建 SSL/TLS 安全通道") == -1)
            {
                return htmlStr;
            }
            throw new Exception(htmlStr);
        }


        /// <summary>
        /// Http请求
        /// </summary>
        /// <param name="itemUrl">URL</param>
        /// <returns></returns>
        public static string GetTaoBaoItemHtmlByItemUrl(string itemUrl, string refUrl = "", System.Net.CookieCollection cookie = null)
        {
            // With two string arguments C# binds to the (itemUrl, cookie) overload, which needs no
            // optional parameters, so a refUrl must be passed by name or with a cookie collection.
            itemUrl = itemUrl.Trim();
            if (itemUrl.Length == 0)
            {
                return "";
            }
            HttpHelper http = new HttpHelper();
            var httpItem = new HttpItem
            {
                URL = itemUrl,

                Method = "get",

                Header = new System.Net.WebHeaderCollection(),

                Allowautoredirect = true, //是否允许转跳
                ResultType = ResultType.String,          //返回数据格式。
                ResultCookieType = ResultCookieType.CookieCollection,
                
                CookieCollection = cookie,
                Referer = refUrl
            };
            if (itemUrl.Contains("http://www.ruyibaoonline.com/p/"))
            {
                httpItem.Header.Add("Accept-Language", "zh-CN");
            }
            var response = http.GetHtml(httpItem);
            cookie = response.CookieCollection;
            var htmlStr = response.Html;
            if (htmlStr.IndexOf("未能创建 SSL/TLS 安全通道") == -1)
            {
                return htmlStr;
            }
            throw new Exception(htmlStr);
        }
        #endregion
        #region Http请求
        /// <summary>
        /// Http请求
        /// </summary>
        /// <param name="itemUrl">URL</param>
        /// <returns></returns>
        public static string GetItemHtmlByItemUrl(string itemUrl, string cookie)
        {
            // The encoding is fixed, so the IsNullOrEmpty test below always passes.
            string encoding = "GB2312";
            // There is no empty-URL check here, so a blank URL goes on to the helper.
            itemUrl = itemUrl.Trim();
            HttpHelper http = new HttpHelper();
            var httpItem = new HttpItem
            {
                URL = itemUrl,
                Allowautoredirect = true, //是否允许转跳
                Cookie = cookie,
                ResultType = ResultType.String          //返回数据格式。
            };
            if (!string.IsNullOrEmpty(encoding))
            {
                httpItem.Encoding = System.Text.Encoding.GetEncoding(encoding);
            }
            HttpResult response;
            // Same manual redirect loop as HttpGet: at most 21 requests, with the cookie string
            // sent on each.
            for (int hops = 0; ; hops++)
            {
                response = http.GetHtml(httpItem);
                if (string.IsNullOrEmpty(response.RedirectUrl) || hops >= 20)
                {
                    break;
                }
                httpItem.URL = response.RedirectUrl;
            }
            var htmlStr = response.Html;
            if (htmlStr.IndexOf("未能创建 SSL/TLS 安全通道") == -1)
            {
                var cookie2 = response.ResponseUri;
                return htmlStr;
            }
            throw new Exception(htmlStr);
        }
        /// <summary>
        /// Http请求
        /// </summary>
        /// <param name="itemUrl">URL</param>
        /// <returns></returns>
        public static string GetTaoBaoItemHtmlByItemUrl(string itemUrl, out string cookie)
        {
            itemUrl = itemUrl.Trim();
            if (itemUrl.Length == 0)
            {
                // An out parameter must be set on every path, so the early return assigns an empty
                // cookie.
                cookie = "";
                return "";
            }
            HttpHelper http = new HttpHelper();
            var httpItem = new HttpItem()
            {
                URL = itemUrl,

                Method = "get",

                Allowautoredirect = true, //是否允许转跳
                ResultType = ResultType.String          //返回数据格式。

            };
            if (itemUrl.Contains("http://www.ruyibaoonline.com/p/"))
            {
                httpItem.Header.Add("Accept-Language", "zh-CN");
            }
            var response = http.GetHtml(httpItem);
            // Returns the response's cookie string to the caller, even when the body turns out to
            // be the SSL failure text and the method throws.
            cookie = response.Cookie;
            var htmlStr = response.Html;
            if (htmlStr.IndexOf("未能创建 SSL/TLS 安全通道") == -1)
            {
                return htmlStr;
            }
            throw new Exception(htmlStr);
        }
        #endregion
        /// <summary>
        /// 正则表达式抓取
        /// </summary>
        /// <param name="reg"></param>
        /// <param name="html"></param>
        /// <returns></returns>
        public static System.Text.RegularExpressions.MatchCollection ObtainTheMatchingString(string reg, string html)
        {
            // Callers get null, not an empty collection, for null or empty html.
            if (string.IsNullOrEmpty(html))
            {
                return null;
            }
            else
            {
                // Multiline makes ^ and $ match at each line break, and IgnoreCase applies to the
                // whole pattern.
                return System.Text.RegularExpressions.Regex.Matches(html, reg, System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.Multiline);
            }
        }


        /// <summary>
        /// 获取转换汇率
        /// </summary>
        /// <param name="currencyCode"></param>
        /// <param name="language"></param>
        /// <param name="fromCode">源币种编码</param>
        /// <returns></returns>
        public static ExchangeRate GetRate(string currencyCode, string language, string fromCode = "RMB")
        {
            ExchangeRate exchangeRate = new ExchangeRate();
            // Fallback rate kept when the JSON has no entry for the pair or the service call
            // throws.
            exchangeRate.Rate = 0.1538m;

            // When the setting is present, the service is never called, even if the pair is
            // missing from the JSON.
            var rateJson = System.Configuration.ConfigurationManager.AppSettings["rateJson"];
            if (!string.IsNullOrEmpty(rateJson))
            {
                var jo = JsonConvert.DeserializeObject(rateJson) as Newtonsoft.Json.Linq.JObject;

                // The key joins the two codes with an underscore, e.g. fromCode "RMB" and
                // currencyCode "THB" look up "RMB_THB".
                var jtoken = jo[fromCode + "_" + currencyCode];
                if (jtoken != null)
                {
                    exchangeRate.Rate = jtoken.Value<decimal>();
                }
            }
            else
            {
                try
                {
                    // Any exception from the service is swallowed, leaving the fallback rate
                    // object created above.
                    exchangeRate = Kernel.GetService<IBasicService>().GetExchangeRate(ExchangeRateLevels.CustomRate, ExchangeDirections.ToOverseas, fromCode, currencyCode, language);
                }
                catch (Exception)
                {
                }
            }
            return exchangeRate;
        }
        public static string GetPrice(string price, string currencyCode, string language, string country, string fromCode = "RMB")
        {
            decimal _rmb = 0m;
            // Unparseable input yields the string "0" without fetching a rate.
            if (!decimal.TryParse(price, out _rmb))
            {
                return "0";
            }
            // Trace: "100" to TH with rate 5 gives 100 + 20 = 120, then 120 × 5 = 600, formatted
            // for currencyCode.
            var targetPrice = GetTargetPrice(currencyCode, language, _rmb, country, fromCode);
            return MellatecConvert.ToCurrencyFormat(targetPrice, currencyCode);
        }
        /// <summary>
        /// 
        /// </summary>
        /// <param name="toCode">目标币种</param>
        /// <param name="language"></param>
        /// <param name="price">价格（人民币）</param>
        /// <param name="country"></param>
        /// <param name="fromCode">源币种编码</param>
        /// <returns></returns>
        public static decimal GetTargetPrice(string toCode, string language, decimal price, string country, string fromCode = "RMB")
        {
            // An empty target code returns the price unchanged, with no surcharge either.
            if (string.IsNullOrEmpty(toCode))
            {
                return price;
            }
            ExchangeRate exchangeRate = new ExchangeRate();
            exchangeRate.Rate = 1.0m;
            // If anything below throws, the error is logged and the price is returned as far as it
            // got, which may include the surcharge but not the rate.
            try
            {
                if (country == "VN")
                {
                    // VN adds 7%: 100 becomes 107 before conversion.
                    price += price * 0.07m;
                }
                else if (country == "TH")
                {
                    // TH adds 20%: 100 becomes 120; any other country gets no surcharge.
                    price += price * 0.2m;
                }
                exchangeRate = GetRate(toCode, language, fromCode);
                price *= exchangeRate.Rate;
            }
            catch (Exception ex)
            {
                Mellatec.Trace.ServerSide.Instance.Info("商品转换币种发生错误", ex.Message + "," + ex.StackTrace);
            }
            return price;
        }

        #region 黑名单
        public static List<string> GetBlacklist(string key)
        {
            // Returns a new empty list on every call; key is not read.
            return new List<string>();
        }

        public static bool ProductBlacklist(string name, int websiteId, string country)
        {
            // Returns false for every input, so no product is treated as blacklisted.
            return false;
        }

        private static int GetWebsiteIdByCountry(string country)
        {
            // Maps country codes to website ids, with 12 for any code not listed, null included.
            switch (country)
            {
                case "VN":
                    return 2;
                case "TH":
                    return 6;
                case "ID":
                    return 8;
                case "KH":
                    return 9;
                default:
                    return 12;
            }
        }
        #endregion
        /// <summary>
        /// 获取url路径(LocalPath)及参数，不包括host
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        public static Dictionary<string, string> GetUrlParameter(string url)
        {
            Dictionary<string, string> dic = new Dictionary<string, string>();

            Uri uri;
            // The whole URL is lowercased first, so the path, keys and values in the result are
            // all lower case.
            if (!string.IsNullOrEmpty(url) && Uri.TryCreate(url.ToLower(), UriKind.RelativeOrAbsolute, out uri))
            {
                dic.Add("LocalPath", uri.LocalPath);

                var param = uri.Query;
                // With no query the dictionary holds only the LocalPath entry.
                if (string.IsNullOrEmpty(param) || param == "?")
                {
                    return dic;
                }
                param = param.TrimStart('?');
                var params1 = param.Split('&');
                foreach (var item in params1)
                {
                    var key_value = item.Split('=');
                    // A repeated key keeps its last value, a key with no "=" gets "", and values
                    // stay percent-encoded; "?id=5&x&id=7" gives id "7" and x "".
                    dic[key_value[0]] = key_value.Length > 1 ? key_value[1] : "";
                }
            }
            return dic;
        }

        /// <summary>
        /// Same surcharge as GetTargetPrice but with a caller-supplied rate: VN "200" at rate 3
        /// gives 214 × 3 = 642.
        /// </summary>
        public static string GetPrice(string rmb, decimal rate, string _country, string _currencyCode)
        {
            decimal _rmb = 0m;
            if (!decimal.TryParse(rmb, out _rmb))
            {
                return "0";
            }
            if (_country == "VN")
            {
                _rmb += _rmb * 0.07m;
            }
            else if (_country == "TH")
            {
                _rmb += _rmb * 0.2m;
            }

            decimal targetPrice = _rmb * rate;
            return MellatecConvert.ToCurrencyFormat(targetPrice, _currencyCode);
        }
    }
}
