/*
 * Turns the HTML of a Looksi product page into a TaoBaoItem, following the same flow as the LAZADA
 * crawler with different selectors. The constructor parses the HTML once. Each read of Item runs
 * GetProductInfo, and runs GetShopInfo and GetItemSku only when ProductName is left non-null; all
 * of them write into one shared TaoBaoItem. Unlike the LAZADA version, ProductId comes from the
 * page, three price locations are tried in turn, and all sizes form a single SKU group.
 */
using HtmlAgilityPack;
using System;
using System.Collections.Generic;
using System.Linq;
using Mellatec.Api.Domain;
using Mellatec.Api.Enums;

namespace Mellatec.WebCrawler.Service.ProductWebCrawler
{
    public class LooksiWebCrawlerService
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
        /// Keeps the defaults CN, RMB and CN for language, currency code and country used in the
        /// price lookup.
        /// </summary>
        public LooksiWebCrawlerService(String html, String productUrl)
        {
            _item = new TaoBaoItem();
            this._html = html;
            this._productUrl = productUrl;
            document.LoadHtml(html);
        }
        /// <summary>
        /// Sets the language, currency code and country that GetPrice receives, in place of the
        /// defaults.
        /// </summary>
        public LooksiWebCrawlerService(String html, String productUrl, string language, string currencyCode, string country)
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
            // Every read parses the page again into the same _item; a null ProductName after
            // GetProductInfo ends it early, with shop and SKU data unset.
            get
            {
                _item.ProductSource = ProductSourceEnums.looksi;
                _item.PurchasingSiteId = 2;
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
        /// 获取商品基本信息
        /// </summary>
        private void GetProductInfo()
        {
            HtmlNode headerNode = document.DocumentNode.SelectSingleNode("//*[@class='product__title fsm']");
            HtmlNode imageNode = document.DocumentNode.SelectSingleNode("//*[@id='prdImage']");
            // Title and main image are both required; if either is missing, ProductName is set to
            // null as the signal for Item to stop.
            if (headerNode == null || imageNode == null)
            {
                _item.ProductName = null;
                return;
            }

            //取得商品标题
            _item.ProductName = headerNode.InnerHtml.Trim();
            //取得商品主图
            _item.Background = imageNode.Attributes["src"].Value;

            // ProductId is the text of the element marked itemprop="sku", trimmed and with
            // newlines removed.
            HtmlNode goodNODE = document.DocumentNode.SelectSingleNode("//*[@itemprop='sku']");
            _item.ProductId = goodNODE.InnerHtml.Trim().Replace("\n", "");
            //取得URL
            _item.ProductUrl = _productUrl;

            _item.MallId = 116081;

            //取得价格
            HtmlNode priceNode = document.DocumentNode.SelectSingleNode("//*[@id='priceAndEd']/div/div[2]/span[1]/span[1]/span[1]");
            // When the first selector finds nothing, tries a detail-page price element and then
            // the special-price element.
            if (priceNode == null)
            {
                priceNode = document.DocumentNode.SelectSingleNode("//*[@class='price-box__regular-price js-detail_updateSku_skuPrice']/span");
            }
            if (priceNode == null)
            {
                priceNode = document.DocumentNode.SelectSingleNode("//*[@id='js-specialPrice']");
            }
            // "&nbsp;THB" is stripped from the text, e.g. "590&nbsp;THB" gives "590"; RmbPrice
            // keeps this text while Price goes on to GetPrice.
            _item.RmbPrice = _item.Price = priceNode.InnerHtml.Trim().Replace("&nbsp;THB", "");

            _item.Price = LinkConst.GetPrice(_item.Price, _currencyCode, _language, _country, "THB");
            _item.CategoryId = "0";
        }
        private void GetShopInfo()
        {
            //商铺ID
            _item.ShopId = "0";
                //商铺名
            _item.ShopName = "looksi";
        }
        /// <summary>
        /// 获取商品SKU信息
        /// </summary>
        private void GetItemSku()
        {
            //取得Sku选项，颜色，大小，重量
            var childrenNodes = document.DocumentNode.SelectNodes("//*[@id='sizeSelectInfo']/div[2]/div/ul/li");
            // Without a size list, TaoBaoSkuList is not assigned.
            if (childrenNodes == null || childrenNodes.Count <= 0)
            {
                return;
            }
            _item.TaoBaoSkuList = new List<TaoBaoSku>();

            // All list items go into this one group, so only a single SKU dimension is produced.
            TaoBaoSku tempSku = new TaoBaoSku()
            {
                Skus = new List<Skus>()
            };
            foreach (var item in childrenNodes)
            {
                Skus sku = new Skus();
                // Names are the item text with newlines and tabs removed, then trimmed; Value and
                // BackgroundUrl are not set.
                sku.Name = item.InnerText.Replace("\n", "").Replace("\t", "").Trim();
                tempSku.Skus.Add(sku);
            }
            var title = document.DocumentNode.SelectSingleNode("//*[@class='uc prdSizeTitle']");
            // The group name is the size title without colons, e.g. "Size:" becomes "Size".
            tempSku.Name = title.InnerHtml.Trim().Replace(":", "");
            _item.TaoBaoSkuList.Add(tempSku);
        }
    }

}
