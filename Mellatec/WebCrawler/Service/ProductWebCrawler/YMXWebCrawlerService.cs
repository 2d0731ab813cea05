/*
 * Reads an Amazon product page from its raw HTML and fills a Product and a TaoBaoItem. The
 * constructor parses the HTML once with HtmlAgilityPack. Reading Item runs four steps in a fixed
 * order, and each step writes into the shared _item and _product. The SKU steps both read one JSON
 * object, which is cut from an inline script by regex and cached in _jObject, so it is parsed
 * once. The price scraped in the first step is converted to the caller's currency in the last
 * step.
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
    public class YMXWebCrawlerService
    {
        /// <summary>
        /// The raw text is kept for the regex searches, and document holds the parsed tree for
        /// element lookups.
        /// </summary>
        private string _html;

        private string _productUrl;
        private Product _product;

        private TaoBaoItem _item;

        private HtmlDocument document = new HtmlDocument();

        /// <summary>
        /// Stays null until GetSkuMap parses the SKU script. After that it is reused by both
        /// GetItemSku and GetItemSkuMapJson.
        /// </summary>
        private JObject _jObject;

        #region 正则表达式

        /// <summary>
        /// 商品编号
        /// </summary>
        private readonly string _reg_ueid = @"var ue_id='([\s\S]*?)',";

        /// <summary>
        /// 商品sku
        /// </summary>
        private readonly string _reg_sku = @"var dataToReturn = {([\s\S]*?)};";

        #endregion

        /// <summary>
        /// 语言
        /// </summary>
        private string _language = "CN";

        /// <summary>
        /// 币种
        /// </summary>
        private string _currencyCode = "RMB";

        /// <summary>
        /// 国家
        /// </summary>
        private string _country = "CN";

        /// <summary>
        /// 亚马逊
        /// </summary>
        public YMXWebCrawlerService(string html, string productUrl)
        {
            _product = new Product();
            _item = new TaoBaoItem();

            _html = html;
            _productUrl = productUrl;

            document.LoadHtml(html);
        }

        /// <summary>
        /// The language, currency and country given here feed the price conversion in
        /// GetItemSkuMapJson. The other constructor keeps CN, RMB and CN.
        /// </summary>
        public YMXWebCrawlerService(string html, string productUrl, string language, string currencyCode, string country)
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

        /// <summary>
        /// The order matters. GetItemSkuMapJson converts the _item.Price that GetProductInfo set,
        /// so it must run after it.
        /// </summary>
        public TaoBaoItem Item
        {
            get
            {
                //从哪个商城抓取
                _item.ProductSource = ProductSourceEnums.Amazon;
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
            // The landingImage element gives both the name and the image. If the element or either
            // attribute is missing, a NullReferenceException is thrown.
            var priceBlock = document.GetElementbyId("landingImage");
            _item.ProductName = _product.ProductName = priceBlock.Attributes["alt"].Value;
            var imageUrl = priceBlock.Attributes["data-a-dynamic-image"].Value;
            var currentIndex = imageUrl.IndexOf("http");
            imageUrl = imageUrl.Substring(currentIndex);
            imageUrl = imageUrl.Substring(0, imageUrl.IndexOf("&quot"));
            _item.Background = _product.ImageUrl = imageUrl;
            _item.CategoryId = "0";

            _product.CategoryId = 0;

            // Only the first ue_id match is used. If there is none, ProductId and OutId stay
            // unset.
            var match = LinkConst.ObtainTheMatchingString(_reg_ueid, _html);

            if (match != null && match.Count > 0)
            {
                var ueId = match[0].Groups[1].Value;
                _item.ProductId = _product.OutId = ueId.Trim();
            }
            _item.ProductUrl = _product.OutUrl = _productUrl;
            _product.Weight = 0.5m;
            _product.MallId = 60;
            _item.MallId = 60;

            // Three price locations are tried in order, and the first one found wins. Substring(1)
            // drops a one-character currency sign, so "$19.99" becomes "19.99". If no location
            // matches, the price stays unset.
            var offerBlock = document.GetElementbyId("priceblock_ourprice");
            if (offerBlock != null)
            {
                var price = offerBlock.InnerText.Substring(1);
                _product.LowestSalePrice = Convert.ToDecimal(price);
                _item.Price = price;
            }
            else
            {
                offerBlock = document.DocumentNode.SelectSingleNode("//*[@id='olp_feature_div']/div/span/span");
                if (offerBlock != null)
                { 
                    var price = offerBlock.InnerText.Substring(1);
                    _product.LowestSalePrice = Convert.ToDecimal(price);
                    _item.Price = price;
                }
                else
                {
                    // The ?. turns a missing tmmSwatches element into null, so that case falls
                    // through without throwing.
                    offerBlock = document.GetElementbyId("tmmSwatches")?.SelectSingleNode(".//span[@class='a-color-price']");
                    if (offerBlock != null)
                    {
                        var price = offerBlock.InnerText.Substring(1);
                        _product.LowestSalePrice = Convert.ToDecimal(price);
                        _item.Price = price;
                    }
                }
            }

             _product.CategoryId = 0;
            _item.CategoryId = "0";


        }

        private void GetShopInfo()
        {
            var shopName = "亚马逊";
            _item.ShopId = "0";
            _product.ShopId = 0;
            _item.ShopName = _product.ShopName = shopName;
        }



        private void GetProductSku()
        {
        }

        private void GetItemSku()
        {
            var jObject = GetSkuMap();
            // When no SKU script is present, the item gets no SKU lists.
            if (jObject == null || jObject.Count <= 0) return;
            // dimensionsDisplay and dimensionValuesData are paired by index. Each option's Value
            // is its position within its dimension, so ["Red","Blue"] gives Red = "0" and Blue =
            // "1".
            var dimensionsDisplay = jObject["dimensionsDisplay"];
            var dimensionValuesData = (JArray)jObject["dimensionValuesData"];
            for (int i = 0; i < dimensionsDisplay.Count(); i++)
            {
                TaoBaoSku taoBaoSku = new TaoBaoSku();
                taoBaoSku.Name = dimensionsDisplay[i].ToString();
                var skuInfo = dimensionValuesData[i];
                for (int j = 0; j < skuInfo.Count(); j++)
                {
                    var skus = new Skus();
                    skus.Name = skuInfo[j].ToString();
                    skus.Value = j.ToString();
                    taoBaoSku.Skus.Add(skus);
                }
                _item.TaoBaoSkuList.Add(taoBaoSku);
            }
        }

        private void GetItemSkuMapJson()
        {
            // The scraped price is treated as USD and converted into _currencyCode for _language
            // and _country.
            _item.Price = LinkConst.GetPrice(_item.Price, _currencyCode, _language, _country,"USD").ToString();
            var jObject = GetSkuMap();
            if (jObject != null && jObject.Count > 0)
            {
                // dimToAsinMapData is stored as its JSON text, not parsed into SKUs.
                var dimensionValuesData = jObject["dimToAsinMapData"];
                _item.SkuMap = dimensionValuesData.ToString();
            }
        }

        private JObject GetSkuMap()
        {
            if (_jObject != null) return _jObject;
            var matchCollection = LinkConst.ObtainTheMatchingString(_reg_sku, _html);
            // The second match is used, so the page must contain at least two "var dataToReturn"
            // blocks. Otherwise the result stays null.
            if (matchCollection != null && matchCollection.Count > 1)
            {
                var sku = matchCollection[1].Groups[1].Value.Trim();
                if (!string.IsNullOrEmpty(sku))
                {
                    //sku操作
                    sku = "{" + sku + "}";
                    sku = sku.Replace("\r\n", "");
                    _jObject = (JObject)JsonConvert.DeserializeObject(sku);
                }
            }

            return _jObject;
        }

        private JObject GetPreferentialPrice()
        {
            return null;
        }
    }
}
