/*
 * Scrapes Amazon best-seller pages with HtmlAgilityPack, without keeping any Product or TaoBaoItem
 * state. GetAmazonCategory builds a category tree: it parses the given HTML into the shared
 * document, then for every category GetAmazonSubCategory fetches that category's page and looks
 * one list level deeper, recursing until a page has no entries at that depth. GetHomeAmazonProduct
 * reads home-page widgets from the same shared document, so it only finds data after
 * GetAmazonCategory has loaded it. GetAmazonCategoryProduct fetches a category's first two ranking
 * pages on its own and merges their entries into one list. Every page fetch goes through
 * LinkConst.GetTaoBaoItemHtmlByItemUrl.
 */
using Mellatec.Api.Enums;
using HtmlAgilityPack;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using Mellatec.Api.Domain;
using Mellatec.Framework;
using Mellatec.WebCrawler.Service;

namespace Mellatec.WebCrawler.Service.ProductWebCrawler
{
    public class AmazonWebCrawlerService
    {
        private string _html;
        private string _productUrl;

        /// <summary>
        /// 亚马逊-获取类目
        /// </summary>
        public class AmazonCategory
        {
            /// <summary>
            /// 跳转地址
            /// </summary>
            public string url { get; set; }
            /// <summary>
            /// 类目名称
            /// </summary>
            public string categoryname { get; set; }
            /// <summary>
            /// 子类目
            /// </summary>
            public List<AmazonCategory> sublist { get; set; }
        }

        /// <summary>
        /// 亚马逊-获得所有类目
        /// </summary>
        /// <param name="html"></param>
        /// <returns></returns>
        public List<AmazonCategory> GetAmazonCategory(string html)
        {
            // Replaces whatever the shared document held before, which is also what
            // GetHomeAmazonProduct reads afterwards.
            document.LoadHtml(html);
            List<AmazonCategory> categorylist = new List<AmazonCategory>();
            try
            {
                string xpath = "//*[@id='zg_browseRoot']/ul/li";
                // When nothing matches, SelectNodes gives null; the foreach then throws, and the
                // catch turns that into a null result.
                var lis = document.DocumentNode.SelectNodes(xpath);
                foreach (var li in lis)
                {
                    AmazonCategory amazonCategory = new AmazonCategory();
                    var url = li.SelectSingleNode("a").Attributes["href"].Value;
                    amazonCategory.url = url;
                    amazonCategory.categoryname = li.InnerText;
                    // Starts the recursion at depth 1, which fetches every top-level category's
                    // page over the network, then every sub-category's page, and so on down.
                    amazonCategory.sublist = GetAmazonSubCategory(url, 1);
                    categorylist.Add(amazonCategory);
                }
                return categorylist;
            }
            catch (Exception e)
            {
                // Any failure, including a single li without an anchor, discards the categories
                // collected so far: the whole method returns null, not a partial list.
                Mellatec.Trace.ServerSide.Instance.Info("Amazon获取类目出错" + e?.ToString());
                return null;
            }
        }
        /// <summary>
        /// 亚马逊-商品信息
        /// </summary>
        public class AmazonProductItem
        {
            /// <summary>
            /// 类目名称
            /// </summary>
            public string category { get; set; }
            /// <summary>
            /// 商品列表
            /// </summary>
            public List<AmazonProduct> productlist { get; set; }
        }

        /// <summary>
        /// Amazon首页商品信息
        /// </summary>
        public class AmazonProduct
        {
            /// <summary>
            /// 地址
            /// </summary>
            public string url { get; set; }
            /// <summary>
            /// 名称
            /// </summary>
            public string name { get; set; }
            /// <summary>
            /// 图片
            /// </summary>
            public string image { get; set; }
            /// <summary>
            /// 评分
            /// </summary>
            public string score { get; set; }
            /// <summary>
            /// 评分数
            /// </summary>
            public string scorenumber { get; set; }
            /// <summary>
            /// 链接
            /// </summary>
            public string href { get; set; }

            /// <summary>
            /// 价格
            /// </summary>
            public string price { get; set; }

            /// <summary>
            /// 排名
            /// </summary>
            public string ranking { get; set; }
        }

        /// <summary>
        /// 亚马逊-获取产品列表
        /// </summary>
        /// <returns></returns>
        public List<AmazonProductItem> GetHomeAmazonProduct()
        {
            List<AmazonProductItem> productlist = new List<AmazonProductItem>();
            try
            {
                // Reads the shared document, so it has to be loaded by GetAmazonCategory first; on
                // an empty document the loop throws and the result is an empty list.
                var itemslist = document.DocumentNode.SelectNodes("//*[@id='zg_left_col1']/div[@class='zg_homeWidget']");
                foreach (var item in itemslist)
                {
                    AmazonProductItem amazonProductItem = new AmazonProductItem();
                    amazonProductItem.category = item.SelectSingleNode("h3").InnerText;
                    // Only href, image, name and score are filled for these items; url,
                    // scorenumber, price and ranking stay null.
                    var lilist = item.SelectNodes("div[@class='zg_item zg_homeWidgetItem']");
                    amazonProductItem.productlist = new List<AmazonProduct>();
                    foreach (var li in lilist)
                    {
                        AmazonProduct amazonProduct = new AmazonProduct();
                        amazonProduct.href = li.SelectSingleNode("div[@class='zg_rankInfo']/div[@class='a-section a-spacing-none p13n-asin']/a").Attributes["href"].Value;
                        amazonProduct.image = li.SelectSingleNode("div[@class='zg_rankInfo']/div[@class='a-section a-spacing-none p13n-asin']/a/div/img").Attributes["src"].Value;
                        amazonProduct.name = li.SelectSingleNode("div[@class='zg_rankInfo']/div[@class='a-section a-spacing-none p13n-asin']/a").InnerText;
                        // The score is the title attribute of the rating link, not a parsed
                        // number.
                        amazonProduct.score = li.SelectSingleNode("div[@class='zg_rankInfo']/div[@class='a-section a-spacing-none p13n-asin']/div/a").Attributes["title"].Value;
                        amazonProductItem.productlist.Add(amazonProduct);
                    }
                    productlist.Add(amazonProductItem);
                }
            }catch(Exception e)
            {
                Mellatec.Trace.ServerSide.Instance.Info("Amazon获取商品出错" + e?.ToString());
            }
            // Never returns null, at worst an empty list.
            return productlist;
        }

        /// <summary>
        /// 获取Amazon类目产品
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        public AmazonProductItem GetAmazonCategoryProduct(string url)
        {
            // The category name is read with a null-conditional, so a page without that heading
            // leaves category null instead of throwing.
            string html = Mellatec.WebCrawler.Service.LinkConst.GetTaoBaoItemHtmlByItemUrl(url, "", null);
            HtmlAgilityPack.HtmlDocument documentAmazon = new HtmlAgilityPack.HtmlDocument();
            documentAmazon.LoadHtml(html);
            AmazonProductItem amazonProductItem = new AmazonProductItem();
            amazonProductItem.category = documentAmazon.DocumentNode.SelectSingleNode("//*[@id='zg-right-col']/h1/span[@class='category']")?.InnerHtml;
            amazonProductItem.productlist = new List<AmazonProduct>();
            var list = documentAmazon.DocumentNode.SelectNodes("//*[@id='zg-ordered-list']/li");
            // A first page with no ranked entries returns null rather than an empty item, and the
            // second page is then not requested.
            if (list == null)
            {
                return null;
            }
            foreach (var node in list)
            {
                // Each entry has its own try, so one broken entry is skipped and the rest of the
                // first page is still read.
                try
                {
                    AmazonProduct amazonProduct = new AmazonProduct();
                    var nodea = node.SelectSingleNode("span/div/span/a");
                    if (nodea != null)
                    {
                        // The scraped href is site-relative, so the amazon.com host is put in
                        // front of it.
                        amazonProduct.href = "https://www.amazon.com" + nodea.Attributes["href"].Value;
                    }
                    var nodeimg = node.SelectSingleNode("span/div/span/a/span/div/img");
                    if (nodeimg != null)
                    {
                        amazonProduct.image = nodeimg.Attributes["src"].Value;
                    }
                    //名称
                    var nodename = node.SelectSingleNode("span/div/span/a");
                    if (nodename != null)
                    {
                        amazonProduct.name = nodename.InnerText.Replace("\n", "").Trim();
                    }
                    var nodescore = node.SelectSingleNode("span/div/span/div[@class='a-icon-row a-spacing-none']/a[@class='a-link-normal']");
                    if (nodescore != null)
                    {
                        amazonProduct.score = nodescore.Attributes["title"].Value;
                    }
                    var nodescorenumber = node.SelectSingleNode("span/div/span/div[@class='a-icon-row a-spacing-none']/a[@class='a-size-small a-link-normal']");
                    if (nodescorenumber != null)
                    {
                        amazonProduct.scorenumber = nodescorenumber.InnerHtml;
                    }
                    // A missing price node throws on InnerText; the inner catch records an empty
                    // price and keeps the other fields of the entry.
                    try
                    {
                        amazonProduct.price = node.SelectSingleNode("span/div/span/div[@class='a-row']/a[@class='a-link-normal a-text-normal']/span/span").InnerText;
                    }catch(Exception e)
                    {
                        amazonProduct.price = "";
                    }
                    var noderanking = node.SelectSingleNode("span/div/div/span/span");
                    if (noderanking != null)
                    {
                        // Rank text such as "#12" is stored as "12".
                        amazonProduct.ranking = noderanking.InnerText.Replace("#", "");
                    }
                    amazonProductItem.productlist.Add(amazonProduct);
                }
                catch (Exception e)
                {

                }
            }
            // Builds the page-2 URL by cutting at the last "ref" anywhere in the URL, or, when
            // there is none, by trimming trailing slashes and adding one:
            // ".../zgbs/x/ref=zg_bs_nav_0" and ".../zgbs/x" both become
            // ".../zgbs/x/ref=zg_bs_pg_2?_encoding=UTF8&pg=2".
            url = (url.LastIndexOf("ref") == -1 ? url.TrimEnd('/') + "/" : url.Substring(0, url.LastIndexOf("ref"))) + "ref=zg_bs_pg_2?_encoding=UTF8&pg=2";
            string htmltwo = Mellatec.WebCrawler.Service.LinkConst.GetTaoBaoItemHtmlByItemUrl(url, "", null);
            HtmlAgilityPack.HtmlDocument documenttwo = new HtmlAgilityPack.HtmlDocument();
            documenttwo.LoadHtml(htmltwo);
            var listtwo = documenttwo.DocumentNode.SelectNodes("//*[@id='zg-ordered-list']/li");
            // When the second page has no list, the result holds only the first page's entries.
            if (listtwo != null)
            {
                foreach (var node in listtwo)
                {
                    // Same extraction as for the first page, except that here a failing entry ends
                    // the loop, keeping the entries before it, instead of being skipped.
                    try
                    {
                        AmazonProduct amazonProduct = new AmazonProduct();
                        var nodea = node.SelectSingleNode("span/div/span/a");
                        if (nodea != null)
                        {
                            amazonProduct.href = "https://www.amazon.com" + nodea.Attributes["href"].Value;
                        }
                        var nodeimg = node.SelectSingleNode("span/div/span/a/span/div/img");
                        if (nodeimg != null)
                        {
                            amazonProduct.image = nodeimg.Attributes["src"].Value;
                        }
                        //名称
                        var nodename = node.SelectSingleNode("span/div/span/a");
                        if (nodename != null)
                        {
                            amazonProduct.name = nodename.InnerText.Replace("\n", "").Trim();
                        }
                        var nodescore = node.SelectSingleNode("span/div/span/div[@class='a-icon-row a-spacing-none']/a[@class='a-link-normal']");
                        if (nodescore != null)
                        {
                            amazonProduct.score = nodescore.Attributes["title"].Value;
                        }
                        var nodescorenumber = node.SelectSingleNode("span/div/span/div[@class='a-icon-row a-spacing-none']/a[@class='a-size-small a-link-normal']");
                        if (nodescorenumber != null)
                        {
                            amazonProduct.scorenumber = nodescorenumber.InnerHtml;
                        }
                        try
                        {
                            amazonProduct.price = node.SelectSingleNode("span/div/span/div[@class='a-row']/a[@class='a-link-normal a-text-normal']/span/span").InnerText;
                        }
                        catch (Exception e)
                        {
                            amazonProduct.price = "";
                        }
                        var nodeside = node.SelectSingleNode("span/div/div/span/span");
                        if (nodeside != null)
                        {
                            amazonProduct.ranking = nodeside.InnerText.Replace("#", "");
                        }
                        amazonProductItem.productlist.Add(amazonProduct);
                    }
                    catch (Exception e)
                    {
                        break;
                    }
                }
            }
            // Entries appear in page order: all first-page entries, then those from the second
            // page.
            return amazonProductItem;
        }


        /// <summary>
        /// 获取子类
        /// </summary>
        /// <param name="myurl"></param>
        /// <param name="num"></param>
        public List<AmazonCategory> GetAmazonSubCategory(string myurl, int num)
        {
            string xpath = "//*[@id='zg_browseRoot']/ul";
            List<AmazonCategory> list = new List<AmazonCategory>();
            // Every level fetches its own page, so the nesting depth is measured on the page of
            // the category being visited.
            string html = Mellatec.WebCrawler.Service.LinkConst.GetTaoBaoItemHtmlByItemUrl(myurl, "", null);
            HtmlAgilityPack.HtmlDocument amazondocument = new HtmlAgilityPack.HtmlDocument();
            amazondocument.LoadHtml(html);
            for (int i = 0; i < num; i++)
            {
                xpath = xpath + "/ul";
            }
            xpath = xpath + "/li";
            var lis = amazondocument.DocumentNode.SelectNodes(xpath);
            // Returns null, not an empty list, when the page has no entries at this depth; this is
            // what ends the recursion.
            if (lis == null)
            {
                return null;
            }
            try
            {
                foreach (var li in lis)
                {
                    AmazonCategory amazonCategory = new AmazonCategory();
                    var url = li.SelectSingleNode("a").Attributes["href"].Value;
                    amazonCategory.url = url;
                    amazonCategory.categoryname = li.InnerText;
                    // Recurses one level deeper, so each child page is fetched and searched for
                    // its own children.
                    amazonCategory.sublist = GetAmazonSubCategory(url, num + 1);
                    list.Add(amazonCategory);
                }
            }
            catch (Exception e)
            {
            }
            // An exception inside the loop, for example an li without an anchor, stops it silently
            // and returns the categories collected up to that point.
            return list;
        }
        /// <summary>
        /// Only GetAmazonCategory loads this document and only GetHomeAmazonProduct reads it; the
        /// other methods build their own documents for each page they fetch.
        /// </summary>
        private HtmlAgilityPack.HtmlDocument document = new HtmlAgilityPack.HtmlDocument();
        #region 定义变量

        //默认采用中文
        private string _language = "CN";
        //默认采用人民币
        private string _currencyCode = "RMB";
        //默认采用中国
        private string _country = "CN";
        #endregion

    }
}
