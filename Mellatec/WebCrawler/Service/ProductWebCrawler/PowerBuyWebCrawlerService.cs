/*
 * Parses an already-downloaded PowerBuy product page with HtmlAgilityPack into a TaoBaoItem when
 * Item is read. The getter stamps source, purchasing site 2 and THB currency, then runs
 * GetProductInfo. Fixed shop info is added only when a title and zoom image were found. The baht
 * price is converted by LinkConst.GetPrice using the constructor's currency, language and country,
 * which default to RMB, CN and CN.
 */
using System;
using HtmlAgilityPack;
using Mellatec.Api.Domain;
using Mellatec.Api.Enums;

namespace Mellatec.WebCrawler.Service.ProductWebCrawler
{
    /// <summary>
    /// PowerBuy 网页抓取
    /// </summary>
    public class PowerBuyWebCrawlerService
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
        private string _country = "CN";
        public PowerBuyWebCrawlerService(string html, string productUrl)
        {
            _item = new TaoBaoItem();
            _html = html;
            _productUrl = productUrl;
            document.LoadHtml(html);
        }

        public PowerBuyWebCrawlerService(string html, string productUrl, string language, string currencyCode, string country)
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
        /// Every read parses the document again into the same _item instance and returns that same
        /// object.
        /// </summary>
        public TaoBaoItem Item
        {
            get
            {                     
                _item.ProductSource = ProductSourceEnums.PowerBuy;
                _item.PurchasingSiteId = 2;
                _item.Currency = "THB";
                GetProductInfo();

                if (_item.ProductName == null)
                {
                    return _item;
                }
                GetShopInfo();
                return _item;
            }
        }

        /// <summary>
        /// 获取商品描叙
        /// </summary>
        private void GetProductInfo()
        {
            HtmlNode title = document.DocumentNode.SelectSingleNode(@"//*/div[@class='title_wrap']/h1");
            HtmlNode img = document.DocumentNode.SelectSingleNode("//*[@id='productImageZoom']");
            // A missing title or image leaves ProductName null, which Item treats as the signal to
            // skip shop info.
            if (title == null || img == null)
            {
                _item.ProductName = null;
                return;
            }

            // Removes "&nbsp" and then every semicolon in the title, not only the entity
            // terminator.
            _item.ProductName = title.InnerHtml.Replace("&nbsp", "").Replace(";", "").Trim();
            _item.Background = img.Attributes["href"].Value;
            _item.ProductUrl = _productUrl;
            HtmlNode content1 = document.DocumentNode.SelectSingleNode("//*/div[@class='price_wrap']/p");
            // Takes the text of the first paragraph in price_wrap, minus its "Product Code :"
            // label. If that node is absent, this line throws.
            _item.ProductId = content1.InnerHtml.Replace("Product Code :", "").Trim();
            _item.MallId = 37;

            HtmlNode content2 = document.DocumentNode.SelectSingleNode("//*/div[@class='price_wrap']/p[2]/span");
            // RmbPrice keeps the raw baht figure, for example "฿1,290.-" becomes "1,290". Price is
            // then replaced by the converted value.
            _item.RmbPrice = _item.Price = content2.InnerHtml.Replace("฿", "").Replace(".-", "").Trim();
            _item.Price = LinkConst.GetPrice(_item.Price, this._currencyCode, this._language, this._country, "THB");
            _item.CategoryId = "0";  
        }


       
        private void GetShopInfo()
        {
            _item.ShopId = "0";
            _item.ShopName = "PowerBuy";
        }
    }
}
