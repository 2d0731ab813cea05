/*
 * Parses a downloaded ruyibaoonline page for a Tmall product into a TaoBaoItem when Item is read.
 * The getter stamps fixed source, site, RMB currency and mall, then runs GetProductInfo. It stops
 * there when no title or image was found, or when the name is blacklisted, which is also logged.
 * Otherwise it adds fixed shop info and builds SKU groups from the page's select elements. The
 * dollar price on the page is turned into RMB by a fixed rate, then converted again by
 * LinkConst.GetPrice.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using HtmlAgilityPack;
using Mellatec.Api.Domain;
using Mellatec.Api.Enums;
namespace Mellatec.WebCrawler.Service.ProductWebCrawler
{
    /// <summary>
    /// Ruyibaoonline 网页抓取
    /// </summary>
    public class RuyibaoonlineTmallWebCrawlerService
    {

        private string _html;

        private string _productUrl;
        /// <summary>
        /// Passed with _country to the blacklist check.
        /// </summary>
        private int _websiteId;
        private TaoBaoItem _item;
        private HtmlDocument document = new HtmlDocument();
        private string _language = "CN";
        private string _currencyCode = "RMB";
        private string _country = "CN";

        public RuyibaoonlineTmallWebCrawlerService(string html, string productUrl, string language, string currencyCode, string country,int websiteId)
        {
            _item = new TaoBaoItem();
            _html = html;
            _productUrl = productUrl;
            this._language = language;
            this._currencyCode = currencyCode;
            this._country = country;
            this._websiteId = websiteId;
            document.LoadHtml(html);
        }


        /// <summary>
        /// Each read parses again into the same _item and returns that object.
        /// </summary>
        public TaoBaoItem Item
        {
            get
            {                     
                _item.ProductSource = ProductSourceEnums.Ruyibaoonline;
                _item.PurchasingSiteId = 1;
                _item.Currency = "RMB";
                _item.MallId = 2;
                GetProductInfo();

                if (_item.ProductName == null)
                {
                    return _item;
                }

                if (_item.IsNameBlacklist)
                {
                    Mellatec.Trace.ServerSide.Instance.Info("淘API获取到黑名单商品", "名字为：" + _item.ProductName);
                    return _item;
                }

                GetShopInfo();
                GetItemSku();
                return _item;
            }
        }

        /// <summary>
        /// 获取商品描叙
        /// </summary>
        private void GetProductInfo()
        {
            HtmlNode title = document.DocumentNode.SelectSingleNode("//*/div[@class='col-sm-7 product-info']/h1");
            HtmlNode img = document.DocumentNode.SelectSingleNode("//*/img[@id='elevate-zoom']");
            if (title == null || img == null)
            {
                _item.ProductName = null;
                return;
            }

            _item.ProductName = title.InnerHtml;

            // A blacklisted name returns before Background, ProductUrl, ProductId and price are
            // set.
            if (LinkConst.ProductBlacklist(_item.ProductName, _websiteId, _country))
            {
                _item.IsNameBlacklist = true;
                return;
            }
            _item.Background = img.Attributes["src"].Value;

            // Only this exact http prefix is removed. For example, a URL ending in "/p/12345"
            // gives id 12345, which is placed in the Tmall detail URL.
            string _productid = this._productUrl.Replace("http://www.ruyibaoonline.com/p/", "");
            _item.ProductUrl = "https://detail.tmall.com/item.htm?id=" + _productid;
            _item.ProductId = _productid;

            // A missing price element throws here. Example: "$2" times 5.74 gives 11.48, formatted
            // as text with the current culture.
            double priceu = Convert.ToDouble(document.DocumentNode.SelectSingleNode("//*/em[@id='otc-price-text']").InnerHtml.Replace("$", ""));
            double rmbrate =5.74;
            string price = (priceu * rmbrate).ToString();
            _item.RmbPrice = price;
            _item.Price = LinkConst.GetPrice(price, this._currencyCode, this._language, this._country, "RMB").ToString();
            _item.CategoryId = "0";
        }

       
        private void GetShopInfo()
        {
            _item.ShopId = "0";
            _item.ShopName = "天猫店铺";

        }
        /// <summary>
        /// Builds one TaoBaoSku for each required form-group. The group name is the first label,
        /// and the values are its select options.
        /// </summary>
        private void GetItemSku()
        {
            var skuNodes = document.DocumentNode.SelectNodes("//*[@id='product']/div[@class='form-group required']");
            if (skuNodes == null || skuNodes.Count <= 0)
                return;
            _item.TaoBaoSkuList = new List<TaoBaoSku>();
            foreach (HtmlNode node in skuNodes)
            {
                TaoBaoSku taoBao = new TaoBaoSku();
                taoBao.Skus = new List<Mellatec.Api.Domain.Skus>();
                var skus = node.SelectNodes("select[@class='form-control']/option");
                int i = 0;
                // A missing select is treated as an empty option list instead of throwing.
                foreach (var sku in skus ?? Enumerable.Empty<HtmlNode>())
                {
                    i++;
                    Mellatec.Api.Domain.Skus sku1 = new Mellatec.Api.Domain.Skus();
                    try
                    {
                        // The anchor is searched under the form-group, not under the option. So
                        // every option in a group gets the same popup URL, or none when the anchor
                        // or attribute is absent, since that exception is swallowed.
                        HtmlNode node1 = node.SelectSingleNode("a");
                        sku1.BackgroundUrl = node1.Attributes["data-popup"].Value;
                    }
                   catch(Exception e){}
                    sku1.Name = sku.InnerText;
                    sku1.Value = sku.Attributes["value"].Value;
                    // The first option is skipped; a select holding only that option gives an
                    // empty group.
                    if (i != 1)
                        taoBao.Skus.Add(sku1);
                }
                var names = node.SelectNodes("label[@class='control-label']");
                // Throws if the form-group has no control-label.
                taoBao.Name = names[0].InnerHtml;
                _item.TaoBaoSkuList.Add(taoBao);
            }
        }
    }
}
