/*
 * Turns the HTML of a LAZADA product page into a TaoBaoItem. The constructor parses the HTML once
 * into an HtmlAgilityPack document. Every read of Item runs GetProductInfo, then GetShopInfo and
 * GetItemSku against that same document, and all three write into one shared TaoBaoItem instance.
 * GetProductInfo must run first: when the title or gallery image is missing it leaves ProductName
 * null, and Item returns at once, so the later steps, which rely on a non-null ProductName, never
 * run. Prices are read as text and passed to LinkConst.GetPrice with THB as the source currency.
 */
using HtmlAgilityPack;
using System;
using System.Collections.Generic;
using System.Linq;
using Mellatec.Api.Domain;
using Mellatec.Api.Enums;

namespace Mellatec.WebCrawler.Service.ProductWebCrawler
{
    public class LAZADAWebCrawlerService
    {
        #region 构造函数声明数据
        private String _html;
        private String _productUrl;
        private Product _product;                       //收储对象
        private TaoBaoItem _item;
        private HtmlDocument document = new HtmlDocument();

        /// <summary>
        /// 语言
        /// </summary>
        private string _language = "CN";

        /// <summary>
        /// 货币代码
        /// </summary>
        private string _currencyCode = "RMB";

        /// <summary>
        /// 国家
        /// </summary>
        private string _country = "CN";

        /// <summary>
        /// Keeps the defaults CN, RMB and CN for language, currency code and country, which are
        /// later passed to LinkConst.GetPrice.
        /// </summary>
        public LAZADAWebCrawlerService(String html, String productUrl)
        {
            _item = new TaoBaoItem();
            this._html = html;
            this._productUrl = productUrl;
            document.LoadHtml(html);
        }
        /// <summary>
        /// Same as the two-argument constructor, but sets the language, currency code and country
        /// that are passed to LinkConst.GetPrice with the price.
        /// </summary>
        public LAZADAWebCrawlerService(String html, String productUrl, string language, string currencyCode, string country)
        {
            _item = new TaoBaoItem();
            this._html = html;
            this._productUrl = productUrl;
            this._language = language;
            this._currencyCode = currencyCode;
            this._country = country;
            document.LoadHtml(html);
        }

        #endregion 构造函数声明数据
        /// <summary>
        /// 返回数据库对象
        /// </summary>
        public Product Product
        {
            get
            {
                return _product;
            }
        }
        /// <summary>
        /// 返回数据库对象
        /// </summary>
        public TaoBaoItem Item
        {
            // Each read parses the page again and overwrites the fields of the same _item, so
            // repeated reads return the same object rather than a new one.
            get
            {
                _item.ProductSource = ProductSourceEnums.LAZADA;
                _item.PurchasingSiteId = 2;
                _item.Currency = "THB";

                GetProductInfo();

                // A null name means GetProductInfo found no title or image, so shop and SKU data
                // are skipped and the partly filled item is returned.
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
        /// 获取商品基本信息
        /// </summary>
        private void GetProductInfo()
        {
            HtmlNode headerNode = document.DocumentNode.SelectSingleNode("//*[@class='pdp-product-title']");
            HtmlNode imageNode = document.DocumentNode.SelectSingleNode(@"//*[@class='gallery-preview-panel']/div/img");
            // Both nodes are required; if either is missing, ProductName is set to null, which
            // Item uses as its signal to stop.
            if (headerNode == null || imageNode == null)
            {
                _item.ProductName = null;
                return;
            }

            //取得商品标题
            _item.ProductName = headerNode.InnerText.Trim();
            //取得商品主图
            _item.Background = imageNode.Attributes["src"].Value;

            //取得URL
            _item.ProductUrl = _productUrl;
            _item.ProductId = "";

            _item.MallId = 116075;

            //取得价格
            HtmlNode priceNode = document.DocumentNode.SelectSingleNode("//*[@class='pdp-product-price']/span");
            // Falls back to a second price element; if neither matches, priceNode stays null.
            if (priceNode == null)
            {
                priceNode = document.DocumentNode.SelectSingleNode("//*[@class='pdp-mod-product-price']/div/span");

            }
            // The null-conditional leaves both prices null when no price node was found; otherwise
            // the baht sign is removed, e.g. "฿1,299" gives "1,299", which RmbPrice keeps as text.
            _item.RmbPrice = _item.Price = priceNode?.InnerHtml.Replace("฿", "");
            // Price is then replaced by what LinkConst.GetPrice returns for THB and the configured
            // currency, language and country.
            _item.Price = LinkConst.GetPrice(_item.Price, _currencyCode, _language, _country, "THB");
            _item.CategoryId = "0";
        }
        private void GetShopInfo()
        {
            //商铺ID
            _item.ShopId = "0";
            //商铺名
            _item.ShopName = "LAZADA";
        }
        /// <summary>
        /// 获取商品SKU信息
        /// </summary>
        private void GetItemSku()
        {
            //取得Sku选项，颜色，大小，重量
            var childrenNodes = document.DocumentNode.SelectNodes("//*[@class='sku-selector']/div[@class='sku-prop']");
            // Without SKU selectors, TaoBaoSkuList is not assigned.
            if (childrenNodes == null || childrenNodes.Count <= 0)
            {
                return;
            }

            _item.TaoBaoSkuList = new List<TaoBaoSku>();
            // Each sku-prop block becomes one TaoBaoSku group, and each option span inside it
            // becomes one Skus entry.
            foreach (var childrenNode in childrenNodes)
            {
                TaoBaoSku tempSku = new TaoBaoSku()
                {
                    Skus = new List<Skus>()
                };

                var skunodes = childrenNode.SelectNodes("div[@class='pdp-mod-product-info-section sku-prop-selection']/div[@class='section-content']/div[@class='sku-prop-content']/span");

                foreach (var item in skunodes ?? Enumerable.Empty<HtmlNode>())
                {
                    Skus sku = new Skus();
                    // An option without an image throws here and is caught, leaving BackgroundUrl
                    // unset.
                    try
                    {
                        HtmlNode spanDiv = item.SelectSingleNode("div/img[@class='image']");
                        sku.BackgroundUrl = spanDiv.Attributes["src"].Value;
                    }
                    catch (Exception)
                    {
                    }
                    // Options with no text get the customer-service message marker as name and
                    // value, and the marker is appended to the product name; the Contains check
                    // stops it from being added twice, including on repeated reads of Item.
                    if (item.InnerText == null || item.InnerText == "")
                    {
                        sku.Name = "需要给客服留言";
                        sku.Value = "需要给客服留言";
                        if (!_item.ProductName.Contains("需要给客服留言"))
                        {
                            _item.ProductName = _item.ProductName + "(需要给客服留言)";
                        }
                    }
                    else
                    {
                        sku.Name = item.InnerText;
                        sku.Value = item.InnerText;
                    }
                    tempSku.Skus.Add(sku);
                }

                var titleNodes = childrenNode.SelectNodes("div[@class='pdp-mod-product-info-section sku-prop-selection']/h6");
                // The group name is the first h6 heading of the block.
                tempSku.Name = titleNodes[0].InnerHtml;
                _item.TaoBaoSkuList.Add(tempSku);
            }

        }
    }

}
