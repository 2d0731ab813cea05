/*
 * Turns the raw HTML of one THANN product page into a TaoBaoItem. The constructor loads the HTML
 * into an HtmlAgilityPack document once. Reading Item then sets fixed source, site, currency, mall
 * and shop values and runs the XPath-based extraction of name, image link and price from that
 * document. Each read of Item repeats this work on the same _item instance.
 */
using System;
using HtmlAgilityPack;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Mellatec.Api.Domain;
using Mellatec.Api.Enums;

namespace Mellatec.WebCrawler.Service.ProductWebCrawler
{
    /// <summary>
    /// THANN官网php
    /// </summary>
    public  class THANNWebCrawlerService
    {
        HtmlDocument document = new HtmlDocument();
        private string _html;
        private string _productUrl;
        private string _language = "CN";
        private string _currencyCode = "RMB";
        private string _country = "CN";
        private int _websiteId;
        private TaoBaoItem _item;
        public THANNWebCrawlerService(string html, string productUrl, string language, string currencyCode, string country, int websiteId)
        {
            _item = new TaoBaoItem();
            _html = html;
            _productUrl = productUrl;
            _language = language;
            _currencyCode = currencyCode;
            _country = country;
            _websiteId = websiteId;
            document.LoadHtml(html);
        }

        public  TaoBaoItem Item
        {
            get
            {
                _item.ProductSource = ProductSourceEnums.Taoer;
                _item.PurchasingSiteId = 2;
                _item.Currency = "THB";
                _item.MallId = 111037;
                GetShopInfo();
                GetProductInfo();
                return _item;
            }
        }
        /// <summary>
        /// 获取产品信息
        /// </summary>
        private void GetProductInfo()
        {
            _item.ProductName = document.DocumentNode.SelectSingleNode("//*/h1[@class='entry-title']")?.InnerText;
            // Without an h1 of class entry-title, extraction stops and the item keeps only the
            // fixed values set in Item.
            if (_item.ProductName == null)
            {
                return;
            }
            // A name that LinkConst.ProductBlacklist rejects flags the item and skips image, URL
            // and price.
            if (LinkConst.ProductBlacklist(_item.ProductName, _websiteId, _country))
            {
                _item.IsNameBlacklist = true;
                return;
            }
            HtmlNode bgH = document.DocumentNode.SelectSingleNode("//*/a[@itemprop='image']");
            #region 获取背景图片与后台产品分的分类ID
            _item.Background = bgH?.Attributes["href"].Value;
           _item.CategoryId = "0";
            _item.ProductUrl = _productUrl;
            #endregion
            // GetDefPrice throws if the price meta tag is missing or its content does not convert
            // to a decimal, and nothing here catches it, so the exception escapes from Item.
            decimal price = GetDefPrice();
            // Both fields first get the page price as text, such as "590". Price is then replaced
            // by LinkConst.GetPrice's result, with THB as the source currency, while RmbPrice
            // keeps the raw figure.
            _item.RmbPrice = _item.Price = price.ToString();
            _item.Price =  LinkConst.GetPrice(_item.Price,_currencyCode,_language,_country,"THB");
        }
        /// <summary>
        /// 获取默认价格
        /// </summary>
        /// <returns></returns>
        public Decimal GetDefPrice()
        {
            return Convert.ToDecimal(document.DocumentNode.SelectSingleNode("//*/meta[@itemprop='price']").Attributes["content"].Value);
        }
        /// <summary>
        /// 获取店铺信息
        /// </summary>
        private void GetShopInfo()
        {
            _item.ShopId = "0";
            _item.ShopName = "THANN";
        }


    }
}
