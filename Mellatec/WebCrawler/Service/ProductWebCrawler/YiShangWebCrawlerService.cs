/*
 * Reads a product page from a different site using fixed XPath positions and element ids, and
 * fills a Product and a TaoBaoItem. Reading Item sets the source, then runs the product, shop and
 * SKU steps, and converts the price last from RMB. Any change to the page layout makes a lookup
 * return null, and the step that uses it then throws.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Linq;
using Mellatec.Api.Domain;
using Mellatec.Api.Enums;
using HtmlAgilityPack;

namespace Mellatec.WebCrawler.Service.ProductWebCrawler
{
    public class YiShangWebCrawlerService
    {
        private string _html;

        private string _productUrl;
        private Product _product;

        private TaoBaoItem _item;

        private HtmlDocument document = new HtmlDocument();

        private string _language = "CN";

        private string _currencyCode = "RMB";

        private string _country = "CN";

        public YiShangWebCrawlerService(string html, string productUrl)
        {
            _product = new Product();
            _item = new TaoBaoItem();

            _html = html;
            _productUrl = productUrl;

            document.LoadHtml(html);
        }

        public YiShangWebCrawlerService(string html, string productUrl, string language, string currencyCode, string country)
        {
            _product = new Product();
            _item = new TaoBaoItem();

            _html = html;
            _productUrl = productUrl;
            _language = language;
            _currencyCode = currencyCode;
            _country = country;

            document.LoadHtml(html);
        }

        public Product Product => _product;

        public TaoBaoItem Item
        {
            get
            {
                //从哪个商城抓取
                _item.ProductSource = ProductSourceEnums.YiShangQianXian;
                _item.PurchasingSiteId = 1;
                GetProductInfo();
                GetShopInfo();
                GetItemSku();
                GetItemSkuMapJson();

                return _item;
            }
        }

        private void GetProductInfo()
        {
            // The name comes from the first h3 inside the second div of the detail block.
            var priceBlock = document.DocumentNode.SelectSingleNode("//*/div[@class='detail']/div[2]/h3[1]");
            _item.ProductName = _product.ProductName = priceBlock.InnerText;
            // The image src is taken as site-relative and prefixed with the site host.
            _item.Background = _product.ImageUrl = "http://www.91pf.net" + document.GetElementbyId("zoom1").SelectSingleNode("img").Attributes["src"].Value;
            _item.CategoryId = "0";

            _product.CategoryId = 0;

            // The product id is read from the value attribute of the element with id cpid.
            _item.ProductId = _product.OutId = document.GetElementbyId("cpid").Attributes["value"].Value;
            _item.ProductUrl = _product.OutUrl = _productUrl;
            _product.Weight = 0.5m;
            _product.MallId = 1;

            // The price text is trimmed at both ends. For example, "¥128.00RMB" loses its first
            // character to give "128.00RMB", and is then cut at "RMB" to give "128.00". If "RMB"
            // is absent, IndexOf returns -1 and Substring throws.
            var price = document.DocumentNode.SelectSingleNode("//*/div[@class='detail']/div[2]/table[1]/tr[1]/td[2]/span").InnerText;
            price = price.Substring(1);
            price = price.Substring(0, price.IndexOf("RMB"));
            _product.LowestSalePrice = Convert.ToDecimal(price);
            _item.Price = price;
        }

        private void GetShopInfo()
        {
            _item.ShopId = "0";
            // "0" parses to 0, so the two shop ids match.
            _product.ShopId = Convert.ToInt32(_item.ShopId);
            _item.ShopName = _product.ShopName = "易尚前线";
        }



        private void GetProductSku()
        {
        }

        private void GetItemSku()
        {
            // The second table is read as a grid. Its first row holds the sizes after a leading
            // label cell, and each later row starts with a colour. Cells [label, S, M] followed by
            // rows starting Red and Blue give sizes S and M and colours Red and Blue.
            var trCollection = document.DocumentNode.SelectNodes("//*/div[@class='detail']/div[2]/table[2]/tr");
            if (trCollection == null || trCollection.Count <= 0) return;

            var tdCollection = trCollection[0].SelectNodes("td");
            var taoBaoSku = new TaoBaoSku();
            taoBaoSku.Name = "尺码";

            for (int i = 0; i < tdCollection.Count; i++)
            {
                if (i != 0)
                {
                    var skus = new Skus();
                    skus.Name = tdCollection[i].InnerText.Trim();
                    // Every size option gets the same Value, so options differ only by Name.
                    skus.Value = "size";
                    taoBaoSku.Skus.Add(skus);
                }
            }

            _item.TaoBaoSkuList.Add(taoBaoSku);

            // The name is set only inside the loop. With just a header row, a colour dimension
            // with no name and no options is still added.
            var taoBaoSku1 = new TaoBaoSku();
            for (int i = 0; i < trCollection.Count; i++)
            {
                if (i != 0)
                {
                    tdCollection = trCollection[i].SelectNodes("td");
                    taoBaoSku1.Name = "颜色";
                    var skus = new Skus();
                    skus.Name = tdCollection[0].InnerText.Trim();
                    skus.Value = "color";
                    taoBaoSku1.Skus.Add(skus);
                }
            }

            _item.TaoBaoSkuList.Add(taoBaoSku1);
        }

        private void GetItemSkuMapJson()
        {
            // The scraped price is treated as RMB and converted into _currencyCode for _language
            // and _country.
            _item.Price = LinkConst.GetPrice(_item.Price, _currencyCode, _language, _country,"RMB").ToString();
        }
    }
}
