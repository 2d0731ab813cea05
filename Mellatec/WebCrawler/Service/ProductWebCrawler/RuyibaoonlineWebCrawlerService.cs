/*
 * Parses a downloaded ruyibaoonline page for a 1688 product into a TaoBaoItem. The name, item id,
 * cost and seller are read from hidden inputs. Item follows a fixed order: stamp source, site, RMB
 * and mall, run GetProductInfo, stop on a missing title or image or on a blacklisted name, and
 * otherwise run GetShopInfo and then GetItemSku. Which price conversion runs depends on the
 * constructor: the rate constructor uses the rate overload of GetPrice, and the other uses the
 * language and currency overload. SKUs come from up to two ul lists under otc-option.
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
    public class RuyibaoonlineWebCrawlerService
    {

        private string _html;

        private string _productUrl;
        private int _websiteId;
        /// <summary>
        /// Set only by the rate constructor. That constructor leaves _websiteId at 0 and keeps the
        /// CN, RMB and CN defaults, which the blacklist and price calls then use.
        /// </summary>
        private decimal? _rate;
        private TaoBaoItem _item;
        private HtmlDocument document = new HtmlDocument();
        private string _language = "CN";
        private string _currencyCode = "RMB";
        private string _country="CN";
        public RuyibaoonlineWebCrawlerService(string html, string productUrl, decimal rate)
        {
            _item = new TaoBaoItem();
            _html = html;
            _productUrl = productUrl;
            _rate = rate;
            document.LoadHtml(html);
        }

        public RuyibaoonlineWebCrawlerService(string html, string productUrl, string language, string currencyCode, string country, int websiteId)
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


        public TaoBaoItem Item
        {
            get
            {                     
                _item.ProductSource = ProductSourceEnums.RuyibaoonlineAlibaba;
                _item.PurchasingSiteId = 1;
                _item.Currency = "RMB";
                _item.MallId = 15;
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
            HtmlNode title = document.DocumentNode.SelectSingleNode("//*/div[@class='col-sm-7']/input[@name='name']");
            HtmlNode img = document.DocumentNode.SelectSingleNode("//*/div[@class='col-sm-5']/div[@class='image']/a/img");
            if (title == null || img == null)
            {
                _item.ProductName = null;
                return;
            }

            // The name comes from the value attribute of the hidden input, not from the element's
            // text.
            _item.ProductName = title.Attributes["value"].Value;

            if (LinkConst.ProductBlacklist(_item.ProductName, _websiteId, _country))
            {
                _item.IsNameBlacklist = true;
                return;
            }
            _item.Background = img.Attributes["src"].Value;

            // The 1688 URL is built from whatever follows this prefix, while ProductId comes from
            // the item_id input. If the URL lacks the prefix, the two can differ.
            string _productid = this._productUrl.Replace("http://www.ruyibaoonline.com/buyforme/l688/", "");
            _item.ProductUrl = "https://detail.1688.com/offer/" + _productid + ".html";

            HtmlNode itemId = document.DocumentNode.SelectSingleNode("//*/div[@class='col-sm-7']/input[@name='item_id']");
            _item.ProductId = itemId.Attributes["value"].Value;
            // The cost input is used as-is for RmbPrice and as the input to conversion; a missing
            // input throws here.
            string price = document.DocumentNode.SelectSingleNode("//*/div[@class='col-sm-7']/input[@name='cost']").Attributes["value"].Value;

            _item.RmbPrice = price;
            _item.Price = this._rate.HasValue ? LinkConst.GetPrice(price, this._rate.Value,this._country, this._currencyCode) : LinkConst.GetPrice(price, this._currencyCode, this._language, this._country, "RMB");           
            _item.CategoryId = "0";  
        }

       
        private void GetShopInfo()
        {
            _item.ShopId = "0";
            HtmlNode itemId = document.DocumentNode.SelectSingleNode("//*/div[@class='col-sm-7']/input[@name='seller']");
            // Throws if the seller input is missing, after ShopId has already been set.
            _item.ShopName = itemId.Attributes["value"].Value;

        }
        private void GetItemSku()
        {
            // Each li in the first list becomes one value, with data-name used for both Name and
            // Value.
            var skuNodes = document.DocumentNode.SelectNodes("//*[@id='otc-option']/ul[1]/li");
            if (skuNodes == null || skuNodes.Count <= 0)
                return;
            _item.TaoBaoSkuList =new List<TaoBaoSku>();
            TaoBaoSku taoBao = new TaoBaoSku();
            taoBao.Skus = new List<Mellatec.Api.Domain.Skus>();
            foreach (HtmlNode node in skuNodes)
            {
                Mellatec.Api.Domain.Skus sku = new Skus();
                var text = node.Attributes["data-name"].Value;
                // The popup image is optional; a missing anchor or attribute leaves BackgroundUrl
                // unset.
                try
                {
                    HtmlNode node1 = node.SelectSingleNode("a");
                    sku.BackgroundUrl = node1.Attributes["data-popup"].Value;
                }
                catch (Exception e) { }
                sku.Name = text;
                sku.Value = text;
                taoBao.Skus.Add(sku);
            }
            // The first group's name comes from the first input under otc-option, and the second
            // group's from the fourth.
            var name = document.DocumentNode.SelectSingleNode("//*[@id='otc-option']/input[1]");
            taoBao.Name = name.Attributes["value"].Value;
            _item.TaoBaoSkuList.Add(taoBao);
            // The second list is optional. If the first list is empty, the method returns before
            // the second list is checked at all.
            var skuNodes2 = document.DocumentNode.SelectNodes("//*[@id='otc-option']/ul[2]/li");
            if (skuNodes2 == null || skuNodes2.Count <= 0)
                return;
            TaoBaoSku taoBao2 = new TaoBaoSku();
            taoBao2.Skus = new List<Mellatec.Api.Domain.Skus>();
            foreach (HtmlNode node in skuNodes2)
            {
                Mellatec.Api.Domain.Skus sku = new Skus();
                var text = node.Attributes["data-name"].Value;
                try
                {
                    HtmlNode node1 = node.SelectSingleNode("a");
                    sku.BackgroundUrl = node1.Attributes["data-popup"].Value;
                }
                catch (Exception e)
                {
                }
                sku.Name = text;
                sku.Value = text;
                taoBao2.Skus.Add(sku);
            }
            var name2 = document.DocumentNode.SelectSingleNode("//*[@id='otc-option']/input[4]");
            taoBao2.Name = name2.Attributes["value"].Value;
            _item.TaoBaoSkuList.Add(taoBao2);
        }
    }
}
