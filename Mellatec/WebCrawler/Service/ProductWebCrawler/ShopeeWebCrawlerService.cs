/*
 * Parses a downloaded Shopee product page into a TaoBaoItem when Item is read. The getter stamps
 * source, purchasing site 2 and THB currency, then runs GetProductInfo. That step needs both the
 * header text and the zoom1 image, and otherwise leaves ProductName null, so the getter returns
 * early. After it, GetShopInfo sets a fixed shop name with a 0 or 1 id, and GetItemSku builds a
 * single option group. The baht price is converted by LinkConst.GetPrice with the constructor's
 * currency, language and country.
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
    /// Shopee 网页抓取
    /// </summary>
    public class ShopeeWebCrawlerService
    {

        private string _html;
        
        private string _productUrl;
        /// <summary>
        /// Never assigned in this class, so Product always returns null.
        /// </summary>
        private Product _product;
        private TaoBaoItem _item;
        private HtmlDocument document = new HtmlDocument();
        private string _language = "CN";
        private string _currencyCode = "RMB";
        private string _country="CN";
        public ShopeeWebCrawlerService(string html, string productUrl)
        {
            _item = new TaoBaoItem();
            _html = html;
            _productUrl = productUrl;
            document.LoadHtml(html);
        }

        public ShopeeWebCrawlerService(string html, string productUrl, string language, string currencyCode, string country)
        {
            _item = new TaoBaoItem();
            _html = html;
            _productUrl = productUrl;
            _language = language;
            this._currencyCode = currencyCode;
            this._country = country;
            document.LoadHtml(html);
        }

        public Product Product
        {
            get { return _product; }
        }


        /// <summary>
        /// Each read parses again into the same _item and returns that object.
        /// </summary>
        public TaoBaoItem Item
        {
            get
            {
                _item.ProductSource = ProductSourceEnums.LannaSho;//网站商品获取类型
                _item.PurchasingSiteId =2;//采购源 1当地 2中国
                _item.Currency = "THB";
                GetProductInfo();

                if (_item.ProductName == null)
                {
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
            HtmlNode title = document.DocumentNode.SelectSingleNode(@"//*[@class='shopee-product-info__header__text']");
            HtmlNode img = document.DocumentNode.SelectSingleNode(@"//*[@id='zoom1']/img"); 
            if (title == null || img == null)
            {
                _item.ProductName = null;
                return;
            }

            _item.ProductName = title.InnerHtml.Trim();
            _item.Background = img.Attributes["src"].Value;
            // The path names tbody, so it matches only when the markup has an explicit tbody; with
            // no match, the InnerHtml access throws.
            _item.ProductId = document.DocumentNode.SelectSingleNode("//*[@id='secDetail']/div/table/tbody/tr/td/strong").InnerHtml;
            _item.ProductUrl = this._productUrl;
            _item.MallId = 19;


            // Tries the plain price span first, then falls back to the full text of the discount
            // element. If both are missing, the next line throws.
            HtmlNode price = document.DocumentNode.SelectSingleNode("//*[@class='m_price']/span");
            if (price == null)
            {
                price = document.DocumentNode.SelectSingleNode("//*[@class='m_price discount']");
            }

            // Trim runs before the baht sign is removed, so "฿259" becomes "259", but "฿ 259"
            // keeps its leading space. RmbPrice keeps this unconverted figure.
            _item.RmbPrice = _item.Price = price.InnerText.Trim().Replace("฿", "");
            _item.Price = LinkConst.GetPrice(_item.Price, this._currencyCode, this._language, this._country, "THB");
            _item.CategoryId = "0";
        }


        private void GetShopInfo()
        {
            // ShopId is "1" when a span exists in the second item of the second option list, and
            // "0" otherwise; the name is always Shopee.
            HtmlNode itemId = document.DocumentNode.SelectSingleNode("//*[@class='select_option required']/ul[2]/li[2]/span");
            if (itemId == null)
            {
                _item.ShopId = "0";
                _item.ShopName = "Shopee";
            }
            else
            {
                _item.ShopId = "1";
                _item.ShopName = "Shopee";
            }
            
        }

        private void GetItemSku()
        {
            // Every node found is read for its opt_txt attribute, and only Name is set on each
            // value.
            var skuNodes = document.DocumentNode.SelectNodes("//*[@id='optionData0']/option/@opt_txt");
            if (skuNodes == null || skuNodes.Count <= 0)
                return;
            _item.TaoBaoSkuList = new List<TaoBaoSku>();
            TaoBaoSku taoBao = new TaoBaoSku();
            taoBao.Skus = new List<Mellatec.Api.Domain.Skus>();
            foreach (HtmlNode node in skuNodes)
            {
                Mellatec.Api.Domain.Skus sku = new Skus();
                sku.Name = node.Attributes["opt_txt"].Value;
                taoBao.Skus.Add(sku);
            }
            // The group name is the title of the first span in the second list; a missing span or
            // attribute throws here.
            var name = document.DocumentNode.SelectSingleNode("//*[@class='select_option required']/ul[2]/li/span").Attributes["title"].Value;
            taoBao.Name = name.Trim();
            _item.TaoBaoSkuList.Add(taoBao);
        }
    }
}
