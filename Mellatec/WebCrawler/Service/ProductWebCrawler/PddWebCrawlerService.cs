/*
 * Downloads a product page over HTTP, sending the cookie passed to the constructor, and turns the
 * JSON object assigned to window.rawData in its script into a TaoBaoItem. GetItem calls
 * GetWebContent, keeps the raw HTML in _html, then maps the store.initDataObj goods and mall
 * sections onto the item: an HTML description built from gallery images, the main and extra
 * images, and a SKU tree. When no rawData object is found, it checks the window.leo script for a
 * login block, sets IsShield, and returns null. Off-sale or blacklisted products come back early
 * with only part of the item filled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using HtmlAgilityPack;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Mellatec.Api.Domain;

namespace Mellatec.WebCrawler.Service.ProductWebCrawler
{
    public class PddWebCrawlerService
    {
        /// <summary>
        /// Holds the HTML from the most recent GetItem call; each call overwrites it, including
        /// with an empty string when the download failed.
        /// </summary>
        public string _html;
        /// <summary>
        /// Set to true only when the fallback script contains close_need_login; nothing in this
        /// class sets it back to false.
        /// </summary>
        public bool IsShield;

        private string _url;

        private HtmlDocument document = new HtmlDocument();

        /// <summary>
        /// The lazy group captures the object body without its outer braces and stops at the first
        /// "};" that follows, so GetItem must wrap the capture in braces again before parsing.
        /// </summary>
        private readonly string _reg_detail = "window.rawData= {([\\s\\S]*?)};";

        private readonly string _err_detail = "window.leo= {([\\s\\S]*?)};";

        private string _cookie;

        public PddWebCrawlerService(string cookie)
        {
            _cookie = cookie;
        }

        public TaoBaoItem GetItem(string url)
        {
            TaoBaoItem item = null;
            string html = GetWebContent(url);
            _html = html;
            // Only the first group of the first match is used.
            var macth1 = LinkConst.ObtainTheMatchingString(_reg_detail, html);
            if (macth1 != null && macth1.Count > 0)
            {
                string reg1 = macth1[0].Groups[1].Value.Trim();
                if (!string.IsNullOrEmpty(reg1))
                {
                    // The braces removed by the capture are restored here. If store is missing,
                    // the indexer returns null and the next lookup on it throws.
                    var dataObj = ((JObject)JsonConvert.DeserializeObject("{" + reg1 + "}"))["store"]["initDataObj"];
                    // Any needLogin key, whatever its value, aborts with an exception instead of
                    // returning an item.
                    if (dataObj["needLogin"] != null)
                    {
                        throw new Exception("need login");
                    }
                    item = new TaoBaoItem();
                    item.MallId = 121446;
                    var mall = dataObj["mall"];
                    var goods = dataObj["goods"];
                    // bool.Parse only accepts "True" or "False" text. An off-sale item returns at
                    // this point with just MallId and IsShelves set.
                    if (!bool.Parse(goods["isOnSale"].ToString()))
                    {
                        item.IsShelves = true;
                        return item;
                    }

                    var detailGallery = goods["detailGallery"];

                    string description = string.Empty;
                    // Each gallery image becomes one paragraph holding an img tag. A URL without
                    // "http" in it, such as one starting with "//", gets "https:" put in front.
                    foreach (var glallery in detailGallery)
                    {
                        string imgurl = glallery["url"].ToString();
                        if (!imgurl.Contains("http"))
                        {
                            imgurl = "https:" + imgurl;
                        }

                        // A fresh Guid gives every img element a different id attribute.
                        description += string.Format(@"<p style=""white-space: normal;""><img alt="""" id=""{0}"" class="""" src=""{1}"" style=""margin: 0px; padding: 0px; border: 0px; vertical-align: middle;""/></p>", Guid.NewGuid(), imgurl);

                    }

                    item.Description = description;

                    item.ProductName = goods["goodsName"].ToString();

                    // The blacklist is checked with a fixed 9 and "KH". A match returns the item
                    // with only its description and name set, so it has no price or SKUs.
                    if (!string.IsNullOrEmpty(item.ProductName) && LinkConst.ProductBlacklist(item.ProductName, 9, "KH"))
                    {
                        item.IsNameBlacklist = true;
                        return item;
                    }

                    item.ShopName = mall["mallName"].ToString();
                    item.ProductUrl = url;
                    item.ProductId = goods["goodsID"].ToString();
                    item.CategoryId = goods["catID"].ToString();
                    item.RmbPrice = goods["minGroupPrice"].ToString();
                    string thumbUrl = goods["thumbUrl"].ToString();
                    // The same prefix rule as the gallery applies: any thumbnail or view-image URL
                    // that contains no "http" anywhere gets "https:" added.
                    item.Background = thumbUrl.IndexOf("http") == -1 ? "https:" + thumbUrl : thumbUrl;
                    var viewImageData = goods["viewImageData"];
                    foreach (var img in viewImageData)
                    {
                        var url1 = img.ToString();
                        item.Imgs.Add(url1.IndexOf("http") == -1 ? "https:" + url1 : url1);
                    }
                    var skus = goods["skus"];

                    // itemSkus holds one TaoBaoSku for each spec_key with its distinct values.
                    // itemMaps links each in-stock SKU to its combination string.
                    List<TaoBaoSkuMap> itemMaps = new List<TaoBaoSkuMap>();
                    List<TaoBaoSku> itemSkus = new List<TaoBaoSku>();
                    foreach (var sku in skus)
                    {
                        TaoBaoSkuMap map = new TaoBaoSkuMap();
                        map.OutSkuId = sku["skuID"].ToString();
                        map.Price = sku["groupPrice"].ToString();
                        var specs = sku["specs"];
                        string skuas = "";
                        foreach (var spec in specs)
                        {
                            bool isAdd = false;
                            var name = spec["spec_key"].ToString();
                            // The lookup by name merges the same attribute across all SKUs. isAdd
                            // waits to add a new group until its first value is attached.
                            TaoBaoSku taoBaoSku = itemSkus.FirstOrDefault(p => p.Name == name);
                            if (taoBaoSku == null)
                            {
                                isAdd = true;
                                taoBaoSku = new TaoBaoSku();
                                taoBaoSku.Name = name;
                            }

                            // Example: specs with key/value ids (1,10) and (2,20) build skuas
                            // "1:10;2:20;", and the trailing semicolon is cut to give SkuValue
                            // "1:10;2:20".
                            var value = spec["spec_key_id"].ToString() + ":" + spec["spec_value_id"].ToString();
                            skuas += value + ";";

                            // Values are de-duplicated, so BackgroundUrl comes from the first SKU
                            // that introduced this value, and later SKUs never replace it.
                            if (taoBaoSku.Skus.FirstOrDefault(p => p.Value == value) == null)
                            {
                                taoBaoSku.Skus.Add(new Mellatec.Api.Domain.Skus()
                                {
                                    Name = spec["spec_value"].ToString(),
                                    Value = value,
                                    BackgroundUrl = sku["thumbUrl"].ToString()
                                });
                            }
                            if (isAdd)
                            {
                                itemSkus.Add(taoBaoSku);
                            }
                        }
                        // A SKU with no specs, or with quantity "0", gets no map entry. Its spec
                        // values were still added to itemSkus above.
                        if (!string.IsNullOrEmpty(skuas) && sku["quantity"].ToString() != "0")
                        {
                            map.SkuValue = skuas.Substring(0, skuas.Length - 1);
                            itemMaps.Add(map);
                        }
                    }
                    item.SkuMaps = itemMaps;
                    item.TaoBaoSkuList = itemSkus;
                    return item;
                }
            }
            // Reached when rawData did not match or its capture was empty after trimming.
            var macth2 = LinkConst.ObtainTheMatchingString(_err_detail, html);
            if (macth2 != null && macth2.Count > 0)
            {
                string reg2 = macth2[0].Groups[1].Value.Trim();
                if (reg2.Contains("close_need_login"))
                {
                    IsShield = true;
                }
                return null;
            }
            return null;
        }

        /// <summary>
        /// Returns an empty string on any exception, such as the 30-second timeout or an error
        /// status. GetItem then finds no match and returns null.
        /// </summary>
        private string GetWebContent(string Url)
        {
            string strResult = "";
            try
            {
                // MapHost receives Url by ref and may rewrite it before the request is created.
                Mellatec.Utilities.Helpers.HttpHelper.MapHost(ref Url);
                System.Net.HttpWebRequest hwr = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(Url);
                hwr.Timeout = 30000;
                hwr.Headers.Set("Pragma", "no-cache");
                hwr.Headers.Set("Cookie", _cookie);
                using System.Net.HttpWebResponse hwrs = (System.Net.HttpWebResponse)hwr.GetResponse();
                using System.IO.Stream myStream = hwrs.GetResponseStream();
                // The body is always decoded as UTF-8, whatever charset the response declares.
                System.Text.Encoding encode = System.Text.Encoding.GetEncoding("UTF-8");
                using System.IO.StreamReader sr = new System.IO.StreamReader(myStream, encode);
                strResult = sr.ReadToEnd();
            }
            catch (Exception) { }
            return strResult;
        }
    }
}
