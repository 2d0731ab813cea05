/*
 * Reads a product page into a TaoBaoItem: name, main image, product code, a THB price converted
 * with the configured currency, language and country, a fixed shop identity and one option group.
 * The Item getter sets the constants and then calls product info, shop info and options in that
 * order on every read. The HTML is parsed once in the constructor.
 */
using HtmlAgilityPack;
using System;
using System.Collections.Generic;
using Mellatec.Api.Domain;
using Mellatec.Api.Enums;

namespace Mellatec.WebCrawler.Service.ProductWebCrawler
{
    public class KARMARTWebCrawlerService
    {
        private string _html;
        private string _productUrl;
        private Product _product;
        private TaoBaoItem _item;
        private HtmlDocument document = new HtmlDocument();
        #region 按多语言，多国家，货币抓取

        private string _language = "CN";
        private string _currencyCode = "RMB";
        private string _country = "CN";

        /// <summary>
        /// This form keeps the CN/RMB defaults, which only matter to the LinkConst.GetPrice call.
        /// </summary>
        public KARMARTWebCrawlerService(string html, string productUrl)
        {
            _item = new TaoBaoItem();

            _html = html;
            _productUrl = productUrl;
            document.LoadHtml(html);
        }

        public KARMARTWebCrawlerService(string html, string productUrl, string language, string currencyCode,
            string country)
        {
            _item = new TaoBaoItem();

            _html = html;
            _productUrl = productUrl;
            _language = language;
            _currencyCode = currencyCode;
            _country = country;
            document.LoadHtml(html);
        }

        public Product Product
        {
            get { return _product; }
        }

        public TaoBaoItem Item
        {
            get
            {
                _item.ProductSource = ProductSourceEnums.KARMART;

                _item.PurchasingSiteId = 2;
                _item.Currency = "THB";
                GetProductInfo();
                GetShopInfo();
                GetItemSku();
                return _item;
            }
        }

        private void GetProductInfo()
        {
            // The name, image, code and price elements are required; a missing one throws
            // NullReferenceException. The name is taken from InnerHtml, so any markup inside the
            // div is kept.
            var nameNode = document.DocumentNode.SelectSingleNode("//*[@id='product-info']/div[1]");
            _item.ProductName = nameNode.InnerHtml.Trim();

            var imgNode = document.DocumentNode.SelectSingleNode("//div[@class='product-detail-image']/img");
            _item.Background = imgNode.Attributes["src"].Value;
            // The product code is the span text with its leading label, line breaks, tabs and the
            // &nbsp; entity removed. The entity's "&nbsp" and ";" are stripped separately, so any
            // other semicolon is dropped as well.
            _item.ProductId = document.DocumentNode.SelectSingleNode("//*[@id='product-info']/div[3]/ul/li/span").InnerText.Replace("รหัสสินค้า:", "").Replace("\n", "").Replace("\t", "").Replace("&nbsp", "").Replace(";", "").Trim();

            _item.ProductUrl = _productUrl;
            _item.MallId = 111034;

            //价格
            var priceNode = document.DocumentNode.SelectSingleNode("//*[@id='product-info']/div[@class='product-price']/span[@class='price-new']");
            // Prefers the price-new span and falls back to the whole product-price block. Only
            // line breaks and the baht sign are removed, so "฿1,290" becomes "1,290" and is passed
            // to GetPrice as is.
            if (priceNode == null)
            {
                priceNode = document.DocumentNode.SelectSingleNode("//*[@id='product-info']/div[@class='product-price']");
            }
            _item.RmbPrice = _item.Price = priceNode.InnerHtml.Trim().Replace("\n", "").Replace("฿", "");
            // RmbPrice keeps the unconverted page price, and Price is replaced by the value
            // GetPrice returns.
            _item.Price = LinkConst.GetPrice(_item.Price, _currencyCode, _language, _country, "THB");

            _item.CategoryId = "0";
        }

        private void GetShopInfo()
        {
            _item.ShopId = "0";
            _item.ShopName = "咔萌";
        }

        private void GetItemSku()
        {
            // Returns without touching TaoBaoSkuList when there are no option links. Otherwise the
            // list is replaced rather than appended, so repeated Item reads do not duplicate the
            // group.
            var nodeList = document.DocumentNode.SelectNodes("//*[@id='product-option-show']/li/a");
            if (nodeList == null || nodeList.Count <= 0)
            {
                return;
            }

            _item.TaoBaoSkuList = new List<TaoBaoSku>();
            TaoBaoSku sku = new TaoBaoSku { Skus = new List<Skus>() };
            foreach (HtmlNode node in nodeList)
            {
                Skus item = new Skus();
                // GetAttributeValue gives "" when the img lacks a src, but the img and p elements
                // themselves must exist.
                item.BackgroundUrl = node.SelectSingleNode("img").GetAttributeValue("src", "");
                item.Name = node.SelectSingleNode("p").InnerText.Replace("\n", "").Replace("\t", "");
                sku.Skus.Add(item);
            }

            // The group name is the first label in product-info's seventh div, with colons
            // removed.
            var nameNode = document.DocumentNode.SelectSingleNode("//*[@id='product-info']/div[7]/ul/li[1]/span");
            sku.Name = nameNode.InnerHtml.Trim().Replace(":", "");

            _item.TaoBaoSkuList.Add(sku);
        }
        #endregion
    }
}
