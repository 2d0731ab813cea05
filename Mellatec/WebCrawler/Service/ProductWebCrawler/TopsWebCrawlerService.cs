/*
 * Reads a Tops product page, already loaded as HTML, into a TaoBaoItem. The Item getter stamps
 * fixed source, site, currency and mall values and a fixed shop, then GetProductInfo reads the
 * title, image and price from the DOM. RmbPrice keeps the price as read, while Price is converted
 * through LinkConst.GetPrice using the constructor's currency, language and country with "THB" as
 * the last argument. Nothing is fetched over the network.
 */
using HtmlAgilityPack;
using System;
using Mellatec.Api.Domain;
using Mellatec.Api.Enums;
using Mellatec.Utilities.Helpers;

namespace Mellatec.WebCrawler.Service.ProductWebCrawler
{
    /// <summary>
    /// Tops数据采集
    /// </summary>
    public class TopsWebCrawlerService
    {
        private HtmlDocument document = new HtmlDocument();
        private string _html;
        private string _productUrl;
        private int _websiteId;
        private TaoBaoItem _item;

        #region 构造函数

        //默认为简体中文（zh-cn）、人民币（CNY）、中国（HK）
        private string _language = "CN";
        /// <summary>
        /// Field defaults only; the single constructor replaces all three.
        /// </summary>
        private string _currencyCode = "RMB";
        private string _country = "CN";

        /// <summary>
        /// 构造函数，对当前类进行初始化工作
        /// </summary>
        /// <param name="html">待处理的HTML文本</param>
        /// <param name="websiteId"> 宝贝网站Id</param>
        /// <param name="productUrl">商品Url</param>
        /// <param name="language">语言</param>
        /// <param name="currencyCode">货币码</param>
        /// <param name="country">国家</param>
        public TopsWebCrawlerService(string html, string productUrl, string language, string currencyCode, string country, int websiteId)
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
        #endregion

        /// <summary>
        /// 返回商品的宝贝详情
        /// </summary>
        /// <returns></returns>
        public TaoBaoItem Item
        {
            get
            {
                _item.ProductSource = ProductSourceEnums.Tops;
                _item.PurchasingSiteId = 2;
                _item.Currency = "THB";
                _item.MallId = 23;
                GetShopInfo();
                GetProductInfo();

                return _item;
            }
        }
        /// <summary>
        /// 获取商品信息
        /// </summary>
        private void GetProductInfo()
        {
            //商品名称
            HtmlNode node_title = document.DocumentNode.SelectSingleNode("//*/h1[@class='pro_sub_title']");
            // Carriage returns, tabs and newlines are removed, but spaces are kept.
            _item.ProductName = node_title.InnerText.Replace("\r", "").Replace("\t", "").Replace("\n", "");

            //如果标题是黑名单中的值，则不抓取商品。
            if (LinkConst.ProductBlacklist(_item.ProductName, _websiteId, _country))
            {
                // A blacklisted title leaves image, category, URL and price unset.
                _item.IsNameBlacklist = true;
                return;
            }

            //缩略图片
            HtmlNode imgnode = document.DocumentNode.SelectSingleNode("//*[@id='productImage']");
            string imgUrl = imgnode.Attributes["src"].Value;

            _item.Background = imgUrl;

            _item.CategoryId = "0";
            //商品Url
            _item.ProductUrl = _productUrl;
            //商品原价
            decimal price = GetDefPrice();
            // RmbPrice keeps the amount as read from the page; only Price goes through the
            // conversion below.
            _item.RmbPrice = _item.Price = price.ToString();

            _item.Price = LinkConst.GetPrice(_item.Price, _currencyCode, _language, _country, "THB");
        }

        /// <summary>
        /// 获取商品默认价格
        /// </summary>
        /// <returns></returns>
        public decimal GetDefPrice()
        {
           // The regular price label is read first and replaced by the promotion price when a
           // promo_price span exists. Either text must parse as a decimal under the current
           // culture, or Convert.ToDecimal throws; a missing label node throws before that.
           var currencyLabel= document.DocumentNode.SelectSingleNode("//*[@class='fleft']/p/span").InnerText.Replace("\r", "").Replace("\t", "").Replace("\n", "");
           HtmlNode  spPromoNode = document.DocumentNode.SelectSingleNode("//*/span[@class='promo_price']");
           if (spPromoNode != null)
           {
               currencyLabel = spPromoNode.InnerText.Replace("\r", "").Replace("\t", "").Replace("\n", "");
           }
           decimal price = Convert.ToDecimal(currencyLabel);
           return price;
        }

        /// <summary>
        /// 获取商店信息
        /// </summary>
        private void GetShopInfo()
        {
            // Shop values are constants; no shop data is read from the page.
            _item.ShopId = "0";
            _item.ShopName = "Tops";
        }
    }
}
