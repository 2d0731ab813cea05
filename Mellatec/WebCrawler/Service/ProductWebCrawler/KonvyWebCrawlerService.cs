/*
 * Reads a product page into a TaoBaoItem with constant site, currency and mall values, a fixed
 * shop identity, the product name, the main image and a price read in THB. Item runs shop info and
 * then product info on every read. A blacklisted name stops product info before the image and
 * price are read.
 */
using HtmlAgilityPack;
using System;
using Mellatec.Api.Domain;
using Mellatec.Api.Enums;

namespace Mellatec.WebCrawler.Service.ProductWebCrawler
{
    public class KonvyWebCrawlerService
    {
        private string _html;
        private string _productUrl;
        private int _websiteId;
        private TaoBaoItem _item;
        private HtmlDocument document = new HtmlDocument();
        #region 按多语言，多国家，货币抓取
        private string _language = "CN";
        private string _currencyCode = "RMB";
        private string _country = "CN";

        public KonvyWebCrawlerService(string html, string productUrl, string language, string currencyCode, string country, int websiteId)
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

        public TaoBaoItem Item
        {
            get
            {
                _item.ProductSource = ProductSourceEnums.Konvy;
                _item.PurchasingSiteId = 2;
                _item.Currency = "THB";
                _item.MallId = 116066;
                GetShopInfo();
                GetProductInfo();
                return _item;
            }
        }

        /// <summary>
        /// The name is required and is checked against the blacklist using _websiteId and _country
        /// from the constructor. On a match, only the constants, the shop fields and the name are
        /// set.
        /// </summary>
        private void GetProductInfo()
        {
            var nameNode = document.DocumentNode.SelectSingleNode("//*[@class='pro_top_fl']/h1");
            _item.ProductName = nameNode.InnerText;
            if (LinkConst.ProductBlacklist(_item.ProductName, _websiteId, _country))
            {
                _item.IsNameBlacklist = true;
                return;
            }

            var imgNode = document.DocumentNode.SelectSingleNode("//*/img[@class='hover_sm']");
            _item.Background = imgNode.Attributes["src"].Value;

            _item.CategoryId = "0";
            _item.ProductUrl = _productUrl;
            //价格
            decimal price = GetDefPrice();
            // RmbPrice keeps the parsed page price as decimal text, and Price is then replaced by
            // its converted value.
            _item.RmbPrice = _item.Price = price.ToString();
            _item.Price = LinkConst.GetPrice(_item.Price, _currencyCode, _language, _country, "THB");
        }

        /// <summary>
        /// Takes the price span's text, removes the baht sign and parses the rest with
        /// Convert.ToDecimal under the current culture. A missing span or non-numeric text throws.
        /// </summary>
        public decimal GetDefPrice()
        {
            return Convert.ToDecimal(document.DocumentNode.SelectSingleNode("//*[@class='bor_dotteh por_price New_clear']/span").InnerText.Replace("฿", ""));
        }

        private void GetShopInfo()
        {
            _item.ShopId = "0";
            _item.ShopName = "konvy";
        }
    }
    #endregion
}
