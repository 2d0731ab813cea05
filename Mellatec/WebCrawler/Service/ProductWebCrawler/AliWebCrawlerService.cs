/*
 * Produces a TaoBaoItem marked as a 1688 product and holds the model types for a 1688 category
 * tree. The Item getter stamps fixed source, site, currency and mall values on the single _item,
 * then calls GetAliCategory. GetAliCategory reads a category JSON file relative to the working
 * directory and deserializes it into a list of AliBaBa nodes, each of which can nest child
 * categories and products.
 */
using Mellatec.Api.Enums;
using HtmlAgilityPack;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using Mellatec.Api.Domain;
using Mellatec.Framework;
using Mellatec.WebCrawler.Service;

namespace Mellatec.WebCrawler.Service.ProductWebCrawler
{
    public class AliWebCrawlerService
    {
        private string _html;
        private string _productUrl;
        private int _websiteId;
        private TaoBaoItem _item = new TaoBaoItem();
        public TaoBaoItem Item
        {
            get
            {
                // These values are set again on every read of Item, on the same _item instance.
                this._item.ProductSource = ProductSourceEnums._1688;
                this._item.PurchasingSiteId = 1;
                this._item.Currency = "RMB";
                this._item.MallId = 1;
                GetAliCategory();
                return this._item;
            }
        }

        /// <summary>
        /// Returns null on both paths: after a successful read and deserialize, and also when
        /// reading the file or parsing the JSON throws, since the catch swallows any exception.
        /// </summary>
        public string GetAliCategory()
        {
            try
            {
                // The path is relative, so the file is only found when the process runs from a
                // directory three levels below the one that contains the service folder.
                var cat = System.IO.File.ReadAllText("..\\..\\..\\Mellatec.WebCrawler.Service\\1688JSON\\AllCategory.json");
                var AllCategory = JsonConvert.DeserializeObject<List<AliBaBa>>(cat);
                return null;
            }
            catch (System.Exception e)
            {
                return null;
            }
        }

        /// <summary>
        /// 1688商品信息
        /// </summary>
        public class AliProduct
        {
            /// <summary>
            /// 链接
            /// </summary>
            public string Link { get; set; }
            /// <summary>
            /// 图片
            /// </summary>
            public string Img { get; set; }
            /// <summary>
            /// 排名
            /// </summary>
            public string Ranking { get; set; }
            /// <summary>
            /// 商品名称
            /// </summary>
            public string ShoppingName { get; set; }

            /// <summary>
            /// 价格
            /// </summary>
            public string Price { get; set; }
            /// <summary>
            /// 时间
            /// </summary>
            public string Time { get; set; }
        }
        /// <summary>
        /// 1688类目
        /// </summary>
        public class AliBaBa
        {
            /// <summary>
            /// 类目名称
            /// </summary>
            public string CategoryName { get; set; }
            /// <summary>
            /// 类目编号
            /// </summary>
            public string CategoryId { get; set; }
            /// <summary>
            /// 子类目
            /// </summary>
            public List<AliBaBa> SubCategory { get; set; }
            /// <summary>
            /// 商品列表
            /// </summary>
            public List<AliProduct> Prodcut { get; set; }
        }
        private HtmlAgilityPack.HtmlDocument document = new HtmlAgilityPack.HtmlDocument();
        #region 定义变量

        //默认采用中文
        private string _language = "CN";
        //默认采用人民币
        private string _currencyCode = "RMB";
        //默认采用中国
        private string _country = "CN";
        #endregion

    }
}
