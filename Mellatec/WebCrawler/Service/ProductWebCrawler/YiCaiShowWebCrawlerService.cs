/*
 * Reads a YiCaiShow product page, already loaded as HTML, into a TaoBaoItem and a Product. All
 * data comes from fixed element ids and one absolute XPath, so the lookups depend on that exact
 * page layout. The Item getter runs its steps in order: product info, which also fills _product,
 * then shop constants, SKU groups, and last the price conversion through LinkConst.GetPrice. The
 * Product property only returns _product, so it holds data only after Item has been read.
 */
using System;
using Mellatec.Api.Domain;
using Mellatec.Api.Enums;
using HtmlAgilityPack;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using Mellatec.Utilities.Helpers;

namespace Mellatec.WebCrawler.Service.ProductWebCrawler
{
    public class YiCaiShowWebCrawlerService
    {
        private HtmlDocument document = new HtmlDocument();
        private string _html;
        private string _productUrl;
        private Product _product;
        private TaoBaoItem _item;

        //默认为简体中文（zh-cn）、人民币（CNY）、中国（HK）
        private string _language = "CN";
        /// <summary>
        /// These defaults stay in place with the two-argument constructor and feed the price
        /// conversion in GetItemSkuMapJson.
        /// </summary>
        private string _currencyCode = "RMB";
        private string _country = "CN";

        /// <summary>
        /// 构造函数，对当前类进行初始化工作
        /// </summary>
        /// <param name="html">待处理的HTML文本</param>
        /// <param name="productUrl">商品url</param>
        public YiCaiShowWebCrawlerService(string html, string productUrl)
        {
            _product = new Product();
            _item = new TaoBaoItem();
            _html = html;
            _productUrl = productUrl;
            document.LoadHtml(html);
        }

        /// <summary>
        /// 构造函数，对当前类进行初始化工作
        /// </summary>
        /// <param name="html">待处理的HTML文本</param>
        /// <param name="productUrl">商品Url</param>
        /// <param name="language">语言</param>
        /// <param name="currencyCode">货币码</param>
        /// <param name="country">国家</param>
        public YiCaiShowWebCrawlerService(string html, string productUrl, string language, string currencyCode, string country)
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

        /// <summary>
        /// 获取待处理的商品
        /// </summary>
        public Product Product
        {
            get
            {
                // No parsing happens here; _product is filled as a side effect of reading Item.
                return _product;
            }
        }

        /// <summary>
        /// 返回商品的宝贝详情
        /// </summary>
        /// <returns></returns>
        public TaoBaoItem Item
        {
            get
            {
                _item.ProductSource = ProductSourceEnums.YiCaiShow;
                _item.PurchasingSiteId = 1;

                // GetItemSkuMapJson must run after GetProductInfo, because it converts the Price
                // string that GetProductInfo set.
                GetProductInfo();
                GetShopInfo();
                GetItemSku();
                GetItemSkuMapJson();

                return _item;
            }
        }

        private void GetProductInfo()
        {
            //<td id="Product_main1_Product_top11_Label1" align="middle" width="100%" height="44">Suplay Cover Up</td>
            HtmlNode productNameNode = document.GetElementbyId("Product_main1_Product_top11_Label1");
            // The name, image and id nodes must exist, or a NullReferenceException is thrown; only
            // the price node is optional.
            _item.ProductName = _product.ProductName = productNameNode.InnerText.Trim();

            //<img id="Product_main1_Product_top11_img_tp" src="/manage/uploads/product/20151202/135803FG.jpg" alt="CROSS+TAIL BACK SWIM TOP" style="height:200px;" mce_src="/manage/uploads/product/20151202/135803FG.jpg">
            HtmlNode imgNode = document.GetElementbyId("Product_main1_Product_top11_img_tp");
            // The src is site-relative, so the site's base address is prepended.
            _item.Background = _product.ImageUrl = "http://www.yicaishow.com" + imgNode.Attributes["src"].Value;

            //<td id="Product_main1_Product_top11_Label12" align="middle" width="100%" height="44">2260181</td>
            _item.ProductId = _product.OutId = document.GetElementbyId("Product_main1_Product_top11_Label12").InnerText;

            _item.ProductUrl = _product.OutUrl = _productUrl;
            _product.Weight = 0.5M;

            //商城ID
            _product.MallId = 1;

            //销售价
            //<td id="Product_main1_Product_top11_Label5" align="middle" width="100%" height="44">￥149</td>
            HtmlNode priceNode = document.GetElementbyId("Product_main1_Product_top11_Label5");
            if (priceNode != null)
            {
                // Substring(1) drops the leading currency symbol, so "￥149" gives "149". Without
                // the price node, Price is not set here before the conversion.
                string price = priceNode.InnerText.Substring(1);
                _item.Price = price;
                _product.LowestSalePrice = Convert.ToDecimal(price);
            }

            _item.CategoryId = "0";
            _product.CategoryId = 0;
        }

        /// <summary>
        /// 获取商店信息
        /// </summary>
        private void GetShopInfo()
        {
            _item.ShopId = "0";
            // ShopId is the constant "0", so the conversion yields 0.
            _product.ShopId = Convert.ToInt32(_item.ShopId);
            _item.ShopName = _product.ShopName = "衣偲Show";
        }

        /// <summary>
        /// 获取商品的Sku
        /// </summary>
        private void GetProductSku()
        {
        }

        private void GetItemSku()
        {
            // Absolute XPath to the option table; if it is missing, no SKU groups are added.
            HtmlNode table = document.DocumentNode.SelectSingleNode("/html/body/table[3]/tr/td[2]/table/tr/td/table/tr/td[2]/table[2]/tr/td/table");
            if (table != null)
            {
                var trs = table.SelectNodes("tr");
                if (trs != null)
                {
                    foreach (var tr in trs)
                    {
                        string attributeName = tr.SelectSingleNode("td[1]").InnerText.Trim();
                        // Rows are read in order until the purchase-quantity row, which ends the
                        // whole scan, so rows after it are never read.
                        if (attributeName == "购买数量：")
                        {
                            return;
                        }
                        TaoBaoSku itemSku = new TaoBaoSku();
                        // The last character of the label is its trailing colon and is dropped.
                        itemSku.Name = attributeName.Substring(0,attributeName.Length-1);
                        foreach (var td in tr.SelectNodes("td[2]/table/tr/td/div"))
                        {
                            Skus sku = new Skus();
                            sku.Name = td.InnerText.Trim();
                            // Option entries carry only their text, so Value is set to an empty
                            // string.
                            sku.Value = "";
                            itemSku.Skus.Add(sku);
                        }
                        _item.TaoBaoSkuList.Add(itemSku);
                    }
                }
            }
        }

        private void GetItemSkuMapJson()
        {
            // Price is converted in place through LinkConst.GetPrice with "RMB" as the last
            // argument, using the currency, language and country from the constructor or the
            // defaults.
            _item.Price = LinkConst.GetPrice(_item.Price, _currencyCode, _language, _country, "RMB").ToString();
        }
    }
}
