/*
 * Builds search-result page URLs from a Taobao category URL, downloads each page and collects the
 * product detail links embedded in its page script. GetProductUrls drives the work: GetPageUrl
 * yields one URL per page, each page's HTML goes through GetJson, and the auctions array of the
 * parsed object supplies the links in page order. The only state shared between the methods is the
 * category URL, the page count and the regex pattern, all fixed by the constructor.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Mellatec.WebCrawler.Service.CatWebCrawler
{
    /// <summary>
    /// 淘宝搜索类目列表
    /// 
    /// </summary>
    public class TaoBaoCatWebCrawler
    {
        private string _catUrl;
        private int _pageSize;
        /// <summary>
        /// Lazily captures everything after "g_page_config =" up to the first "};"; the closing
        /// brace is consumed by the match, so GetJson has to add it back before parsing.
        /// </summary>
        private string _reg_g_page_config = @"g_page_config =([\s\S]*?)};";
        /// <summary>
        /// 创建淘宝搜索类目爬取
        /// </summary>
        /// <param name="catUrl">要爬取的搜索类目</param>
        /// <param name="pageSize">爬取的页数（60条为一页）</param>
        public TaoBaoCatWebCrawler(string catUrl, int pageSize)
        {
            _catUrl = catUrl;
            // The value is a page count, not an item count, since each page holds 60 items: a zero
            // or negative argument becomes 60 pages.
            if (pageSize <= 0)
            {
                _pageSize = 60;
            }
            else
            {
                _pageSize = pageSize;
            }
        }
        /// <summary>
        /// 获取搜索类目列表
        /// </summary>
        /// <returns></returns>
        public List<string> GetProductUrls()
        {
            string cookie = "COOKIE_PLACEHOLDER";
            List<string> urlList = new List<string>();
            var pageUrlList = GetPageUrl();
            foreach (var pageUrl in pageUrlList)
            {
                var url = pageUrl;
                var html = Mellatec.WebCrawler.Service.LinkConst.HttpGet(cookie, ref url, "utf-8");
                var catJson = GetJson(html);
                if (catJson != null)
                {
                    // A page without this path, or with something other than an array there, is
                    // treated as having no items rather than as an error.
                    JArray mods = catJson.SelectToken("mods.itemlist.data.auctions") as JArray ?? new JArray();
                    for (int i = 0; i < mods.Count; i++)
                    {
                        JObject auctions = mods[i] as JObject;
                        if (auctions["detail_url"] != null)
                        {
                            string detail_url = auctions["detail_url"].ToString();
                            if (!detail_url.Contains("http://") && !detail_url.Contains("https://"))
                            {
                                detail_url = "https:" + detail_url;
                            }
                            urlList.Add(detail_url);
                        }
                    }
                }
            }
            return urlList;
        }
        /// <summary>
        /// 返回数据中的JSON数据
        /// </summary>
        /// <param name="html"></param>
        /// <returns></returns>
        private JObject GetJson(string html)
        {
            JObject catJson = null;

            // Only the first match is used. A missing match gives null, which the caller skips; a
            // capture that is not valid JSON makes DeserializeObject throw out of GetProductUrls.
            var matches = Mellatec.WebCrawler.Service.LinkConst.ObtainTheMatchingString(_reg_g_page_config, html);
            if (matches != null && matches.Count > 0)
            {
                catJson = JsonConvert.DeserializeObject(matches[0].Groups[1].Value + "}") as JObject;
            }
            return catJson;
        }
        /// <summary>
        /// 获取搜索列表的地址
        /// </summary>
        /// <returns></returns>
        private List<string> GetPageUrl()
        {
            List<string> urlList = new List<string>();
            // Every existing "&s=number" is removed first, so the offset added below is the only
            // one in the URL.
            var url = System.Text.RegularExpressions.Regex.Replace(_catUrl, @"(&s=[0-9]+)", "");
            for (int i = 0; i < _pageSize; i++)
            {
                // The offset advances by 60 items per page: with a page count of 3 the URLs end in
                // "&s=0", "&s=60" and "&s=120".
                int s = i * 60;
                urlList.Add(url + "&s=" + s);
            }
            return urlList;
        }
    }
}
