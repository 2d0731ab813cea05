/*
 * Scrapes product data from Pinduoduo's mobile site by combining an embedded WebBrowser login with
 * plain HTTP requests. The constructor points the browser at the login page and listens for page
 * loads. When the user reaches the personal or index page, the browser's cookies for that URL are
 * read through WinINet into _cookie. GetItem then fetches a product page with that cookie, pulls
 * the embedded rawData JSON out of the HTML and maps it onto a TaoBaoItem with its SKU dimensions
 * and combinations. The NeedLogin and LoginInfo events tell the host when a login is required and
 * when cookies were captured.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Runtime.InteropServices;
using System.Text;
using HtmlAgilityPack;
using Mellatec.Api.Domain;
using Newtonsoft.Json;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;
using System.Linq;
using System.Threading.Tasks;

namespace Mellatec.WebCrawler.Service.OrdersInfo
{
    public class PddDataCapture
    {
        private String _loginUrl = "https://mobile.yangkeduo.com/login.html";
        private string _my_info = "https://mobile.yangkeduo.com/personal.html";
        private string _index = "https://mobile.yangkeduo.com/index.html";

        /// <summary>
        /// Raw HTML of the last page fetched by GetItem, kept even when parsing returns null.
        /// </summary>
        public string body;
        /// <summary>
        /// Set to true when a page carries the close_need_login marker; nothing in this class
        /// resets it.
        /// </summary>
        public bool IsShield;

        #region 事件
        public event Msg NeedLogin;
        public event Msg LoginInfo;
        #endregion

        /// <summary>
        /// Captures the inner text of the object literal assigned to window.rawData; GetItem adds
        /// the braces back before parsing it as JSON.
        /// </summary>
        private readonly string _reg_detail = @"window.rawData= {([\s\S]*?)};";
        private readonly string _err_detail = @"window.leo= {([\s\S]*?)};";

        public string _cookie;
        private WebBrowser _browser;
        public PddDataCapture(WebBrowser browser)
        {
            // The browser must be touched on its UI thread, so the work is marshalled through
            // Invoke. _browser is assigned only after the synchronous Invoke returns.
            Task.Factory.StartNew(() =>
            {
                browser.Invoke(new Action(() =>
                {
                    browser.Navigate(_loginUrl);
                    browser.DocumentCompleted += Browser_DocumentCompleted;
                    browser.ScriptErrorsSuppressed = true;
                }));
                _browser = browser;
            });
        }

        private void Browser_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            BrowserInvoke(e);
        }

        private void BrowserInvoke(WebBrowserDocumentCompletedEventArgs e)
        {
            // The e.Url check runs on the browser's thread because GetCookies reads the browser's
            // cookie store. The later of the two matching checks wins if both URLs match.
            _browser.Invoke(new Action(() =>
            {
                if (e.Url.ToString().IndexOf(_my_info) != -1)
                {
                    _cookie = GetCookies(_my_info);
                }
                if (e.Url.ToString().IndexOf(_index) != -1)
                {
                    _cookie = GetCookies(_index);
                }
            }));
        }

        [DllImport("wininet.dll", EntryPoint = "InternetGetCookieEx", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern bool InternetGetCookieEx(
            string pchURL,
            string pchCookieName,
            StringBuilder pchCookieData,
            ref uint pcchCookieData,
            int dwFlags,
            IntPtr lpReserved);

        [DllImport("wininet.dll", EntryPoint = "InternetSetCookieEx",
            CharSet = CharSet.Auto, SetLastError = true)]

        private static extern int InternetSetCookieEx(string lpszURL,
            string lpszCookieName, string lpszCookieData,
            int dwFlags, IntPtr dwReserved);

        /// <summary>
        /// Handler signature shared by the NeedLogin and LoginInfo events.
        /// </summary>
        public delegate void Msg(Info info);

        private string GetCookies(string url)
        {
            // The first attempt uses a 256-character buffer. If the call fails, the API has
            // updated datasize, and the buffer is reallocated to that size for a single retry.
            uint datasize = 256;
            StringBuilder cookieData = new StringBuilder((int)datasize);
            if (!InternetGetCookieEx(url, null, cookieData, ref datasize, 0x00002000, IntPtr.Zero))
            {

                if (datasize < 0)
                    return null;

                cookieData = new StringBuilder((int)datasize);

                if (!InternetGetCookieEx(url, null, cookieData, ref datasize, 0x00002000, IntPtr.Zero))
                    return null;

            }
            // A non-empty cookie string counts as a successful login and raises LoginInfo with an
            // empty Info.
            if (!string.IsNullOrEmpty(cookieData.ToString()))
            {
                LoginInfo(new Info());
            }
            return cookieData.ToString();
        }


        /// <summary>
        /// Returns null on login prompts, unparsable pages and block pages. It returns a partly
        /// filled item when the product is off sale or blacklisted, so callers must check IsShelves
        /// and IsNameBlacklist before using other fields.
        /// </summary>
        public TaoBaoItem GetItem(String url,bool needcookie)
        {
            TaoBaoItem item = null;
            var html = GetWebContent(url,needcookie);
            body = html;
            var match = LinkConst.ObtainTheMatchingString(_reg_detail, html);
            if (match != null && match.Count > 0)
            {
                var info = match[0].Groups[1].Value.Trim();
                if (!string.IsNullOrEmpty(info))
                {
                    info = "{" + info + "}";
                    var ob = JsonConvert.DeserializeObject(info);
                    // All product data lives under store.initDataObj. A needLogin key there means
                    // the page demanded a login instead of showing the product.
                    var data = ((Newtonsoft.Json.Linq.JObject)ob)["store"]["initDataObj"];
                    if (data["needLogin"] != null)
                    {
                        if (NeedLogin != null)
                            NeedLogin(new Info());
                        return null;
                    }
                    item = new TaoBaoItem { MallId = 121446 };
                    var mall = data["mall"];
                    var goods = data["goods"];
                    // An off-sale product returns early with only MallId and IsShelves set.
                    if (!bool.Parse(goods["isOnSale"].ToString()))
                    {
                        item.IsShelves = true;
                        return item;
                    }
                    var details = goods["detailGallery"];
                    string description = "";
                    foreach (var gallery in details)
                    {
                        string desc = gallery["url"].ToString();
                        if(!desc.Contains("http"))
                        {
                            desc = "https:"+desc;
                        }
                        description += $"<p style=\"white-space: normal;\"><img alt=\"\" id=\"{Guid.NewGuid()}\" class=\"\" src=\"{desc}\" style=\"margin: 0px; padding: 0px; border: 0px; vertical-align: middle;\"/></p>";
                    }
                    item.Description = description;
                    item.ProductName = goods["goodsName"].ToString();
                    // A blacklisted name returns early with only MallId, Description, ProductName
                    // and IsNameBlacklist set.
                    if(!string.IsNullOrEmpty(item.ProductName) && LinkConst.ProductBlacklist(item.ProductName, 9, "KH"))
                    {
                        item.IsNameBlacklist = true;
                        return item;
                    }
                    item.ShopName = mall["mallName"].ToString();
                    item.ProductUrl = url;
                    item.ProductId = goods["goodsID"].ToString();
                    item.CategoryId = goods["catID"].ToString();
                    item.RmbPrice = goods["minGroupPrice"].ToString();
                    var b = goods["thumbUrl"].ToString();
                    item.Background = b.IndexOf("http") == -1 ? "https:" + b : b;
                    foreach (var item2 in goods["viewImageData"])
                    {
                        var img = item2.ToString();
                        item.Imgs.Add(img.IndexOf("http") == -1 ? "https:" + img : img);
                    }
                    var skus = goods["skus"];
                    var maps = new List<TaoBaoSkuMap>();
                    var skuss = new List<TaoBaoSku>();
                    // Builds two views of the SKUs: skuss groups distinct values under each
                    // spec_key name, and maps lists each purchasable combination with its own
                    // price.
                    foreach (var map in skus)
                    {
                        TaoBaoSkuMap taoBaoSkuMap = new TaoBaoSkuMap();
                        taoBaoSkuMap.OutSkuId = map["skuID"].ToString();
                        taoBaoSkuMap.Price = map["groupPrice"].ToString();
                        var dtoskus = map["specs"];
                        string skuvalue = "";
                        foreach (var dto in dtoskus)
                        {
                            bool dis = false;
                            var name = dto["spec_key"].ToString();
                            // Reuses the dimension already collected for this spec_key. A new one
                            // is added to skuss only after its first value is recorded, through
                            // the dis flag.
                            var sku = skuss.FirstOrDefault(p => p.Name == name);
                            if (sku == null)
                            {
                                dis = true;
                                sku = new TaoBaoSku { Name = name };
                            }
                            // Each value is keyed as spec_key_id:spec_value_id. A SKU with specs
                            // 1:10 and 2:20 builds the string "1:10;2:20;".
                            var value = dto["spec_key_id"].ToString() + ":" + dto["spec_value_id"].ToString();
                            skuvalue = skuvalue + value + ";";
                            if (sku.Skus.FirstOrDefault(p => p.Value == value) == null)
                            {
                                // A value keeps the thumbnail of the first SKU that introduced it;
                                // later SKUs with the same value do not replace it.
                                sku.Skus.Add(new Skus { Name = dto["spec_value"].ToString(), Value = value, BackgroundUrl = map["thumbUrl"].ToString() });
                            }

                            if (dis) skuss.Add(sku);
                        }
                     
                        // SKUs with no specs or a quantity of exactly "0" are left out of maps.
                        // Their values still appear in skuss. The trailing semicolon is removed,
                        // so "1:10;2:20;" becomes "1:10;2:20".
                        if (!string.IsNullOrEmpty(skuvalue)&&map["quantity"].ToString()!="0")
                        {
                            taoBaoSkuMap.SkuValue = skuvalue.Substring(0, skuvalue.Length - 1);
                            maps.Add(taoBaoSkuMap);
                        }
                    }
                    item.SkuMaps = maps;
                    item.TaoBaoSkuList = skuss;
                    return item;
                }
            }

            // Fallback for pages without rawData. The window.leo block is checked for a
            // close_need_login marker, and null is returned either way.
            match = LinkConst.ObtainTheMatchingString(_err_detail, html);
            if (match != null && match.Count > 0)
            {
                if (match[0].Groups[1].Value.Trim().Contains("close_need_login"))
                {
                    IsShield = true;
                }
                return null;
            }

            return null;
        }

        /// <summary>
        /// 获取内容文本
        /// </summary>
        /// <param name="Url"></param>
        /// <param name="needcookie"></param>
        /// <returns></returns>
        private string GetWebContent(string Url, bool needcookie = true)
        {
            string strResult = "";
            try
            {
                // MapHost may rewrite Url in place before the request is built.
                Mellatec.Utilities.Helpers.HttpHelper.MapHost(ref Url);
                HttpWebRequest hwr = (HttpWebRequest)WebRequest.Create(Url);
                hwr.Timeout = 30000;
                hwr.Headers.Set("Pragma", "no-cache");
                if (needcookie)
                {
                    // Sends whatever GetCookies last captured, so product requests are made as the
                    // user who logged in through the browser.
                    hwr.Headers.Set("Cookie", _cookie);
                }
                using Stream smWrite = hwr.GetResponse().GetResponseStream();
                Encoding encode = System.Text.Encoding.GetEncoding("UTF-8");
                using StreamReader srReader = new StreamReader(smWrite, encode);
                strResult = srReader.ReadToEnd();
            }
            catch (Exception ex)
            {
            }
            // Any request or read failure is swallowed and yields an empty string. GetItem then
            // finds no rawData and returns null.
            return strResult;
        }
    }

    /// <summary>
    /// Payload for Msg events; both events in this file send an instance with no properties set.
    /// </summary>
    public class Info
    {
        public string Name { get; set; }
        public bool NeedToVerify { get; set; }
        public string VerifyUrl { get; set; }
    }
}
