/*
 * Looks up a Taobao product or a keyword search through the DAJI client, always asking for
 * English, and maps the reply into the app's goods models. It keeps both the original Chinese text
 * and the English text. GetProductDetials fetches one item and copies its top-level fields. For
 * items with variants, it walks each in-stock SKU and pairs each property with its English
 * counterpart by PropId. It also builds a list of distinct attributes and their values shared
 * across SKUs. GetProductList turns the sort enum into the provider's sort string and maps one
 * page of results.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Dorbetix.Services;
using Dorbetix.Services.Model;
using Mellatec.Api.Domain.Items;
using Mellatec.Api.Enums;
using Mellatec.Server.Services.Contracts;

namespace Mellatec.Taobao.Services
{
    public class DORNEVELProductMultilingualService : ITaobaoProductMultilingualService
    {
        /// <summary>
        /// Returns null when the provider code is not 200; otherwise returns a filled
        /// GoodsSearchItem.
        /// </summary>
        public GoodsSearchItem GetProductDetials(string productId)
        {

            List<Task> taskList = new List<Task>();
            TaobaoGetInfoReponse response = new TaobaoGetInfoReponse();
            PurchaseProductDto purchaseProduct = null;
            //商品信息
            taskList.Add(Task.Run(async () =>
            {
                var request = new TaobaoGetInfoRequest();
                request.ItemId = productId;
                // Requesting "en" is what fills MultiLanguageInfo with the English title and SKU
                // properties read below.
                request.Language = "en";
                response = DAJIDefaultClinet<TaobaoGetInfoRequest, TaobaoGetInfoReponse>.Invoke(request);
            }));

            // Blocks until the request task finishes, so response holds the reply before Code is
            // read.
            Task.WhenAll(taskList.ToArray()).Wait();
    
            if (response.Code != 200)
            {
                return null;
            }

            var model = response.Data;
            var langinfo = model.MultiLanguageInfo;
            // GoodsName and ProductNameEN take the English title, while ProductNameCN keeps the
            // untranslated title.
            var db = new GoodsSearchItem
            {
                OutID = model.ItemId.ToString(),

                GoodsName = langinfo.Title,

                ProductNameCN = model.Title,
                ProductNameEN = langinfo.Title,


                MallId = "1",
                MallName = "淘宝",
                Url = $"https://item.taobao.com/item.htm?id={model.ItemId}",
                ShopName = model.ShopName,
                Description = model.Description,
                CategoryId = 0,
                MinQuantity = 1,
                CreatedByName = "DAJI多语言",

                DeclaredInfo = new DeclaredInfo
                {
                    CategoryName = purchaseProduct?.Categories?.LastOrDefault()
                },
            };

            // Divides the integer price by 100 as a decimal, e.g. 1999 becomes "19.99".
            db.RmbPrice = ((decimal)model.PromotionPrice / 100).ToString();
            db.Imgs = model.PicUrls.ToList();
            // The first picture becomes the master image; First throws if PicUrls is empty.
            db.MasterImg = db.Imgs.First();

            var skuList = model.SkuList;
            // A single SKU with SkuId 0 marks an item without variants, which is returned with
            // SkuMap and Skus unset.
            if (skuList.Length == 1 && skuList[0].SkuId == 0) return db;
            //多规格商品
            var pims = model.PropertyImageList;
            var langSkus = langinfo.SkuProperties;
            var skuMapList = new List<GoodsSku>();
            var attributes = new List<GoodsSkuItem>();
            foreach (var item in skuList)
            {
                //过滤掉没库存的属性
                if (item.Quantity <= 0) continue;
                var goodsSku = new GoodsSku
                {
                    OutSkuId = item.SkuId.ToString(),
                    RmbPrice = ((decimal)item.PromotionPrice / 100).ToString(),
                    StockQty = (int)item.Quantity,
                    ImgUrl = item.PicUrl,


                };
                skuMapList.Add(goodsSku);
                var skuItems = item.Properties;
                
                // Reorders this SKU's English properties to follow the Chinese property order;
                // First throws if no English entry has the same SkuId.
                var langSkuItems = SortListBySkuList(skuItems, langSkus.First(p => p.SkuId == item.SkuId).Properties);

                // Both titles join values with ";", preferring ValueDesc over ValueName, e.g.
                // "Red;XL".
                goodsSku.Title = goodsSku.EnTitle = string.Join(";", langSkuItems.Select(p => string.IsNullOrEmpty(p.ValueDesc) ? p.ValueName : p.ValueDesc));
                goodsSku.Value = goodsSku.CnTitle = string.Join(";", skuItems.Select(p => string.IsNullOrEmpty(p.ValueDesc) ? p.ValueName : p.ValueDesc));
                // Index is reset for each SKU, so a new attribute's Index counts new attributes
                // within the SKU that first introduces it.
                var index = 0;
                foreach (var skuitem in skuItems)
                {
                    // Attributes are keyed by PropId, so every SKU's values for one property
                    // collect under a single GoodsSkuItem.
                    var att = attributes.FirstOrDefault(p => p.Id == skuitem.PropId.ToString());
                    var langskuitem = langSkuItems.First(p => p.PropId == skuitem.PropId);
                    if (att == null)
                    {
                        index++;
                        att = new GoodsSkuItem
                        {
                            Id = skuitem.PropId.ToString(),
                            Name = skuitem.PropName,
                            AttributeEnName = langskuitem.PropName,
                            AttributeName = langskuitem.PropName,
                            Index = index,
                        };
                        attributes.Add(att);
                    }
                    var skuvalue = string.IsNullOrEmpty(skuitem.ValueDesc) ? skuitem.ValueName : skuitem.ValueDesc;
                    var langskuvalue = string.IsNullOrEmpty(langskuitem.ValueDesc) ? langskuitem.ValueName : langskuitem.ValueDesc;
                    // Values are deduplicated by their Chinese text within an attribute.
                    if (!att.Values.Exists(p => p.Name == skuvalue))
                    {
                        //加载值对应的产品图片
                        var imgUrl = pims.FirstOrDefault(p => p.Properties == $"{skuitem.PropId}:{skuitem.ValueId}")?.ImageUrl;
                        att.Values.Add(new SkuItemValue
                        {
                            Name = skuvalue,
                            AttributeValueEnName = langskuvalue,
                            AttributeValueName = langskuvalue,
                            ImgUrl = imgUrl,
                            Value = skuvalue
                        });
                    }
                }
            }
            db.SkuMap = skuMapList;
            db.Skus = attributes;

            return db;
        }

        /// <summary>
        /// Keeps masterlist order and maps each entry to the first multiSkuItems entry with the
        /// same PropId, dropping unmatched ones. For example, masterlist [5, 9] and multi [9, 5, 7]
        /// give [5, 9].
        /// </summary>
        List<SkuPropertyProperty> SortListBySkuList(SkuPropertyProperty[] masterlist, SkuPropertyProperty[] multiSkuItems)
        {
            return masterlist.Select(a => multiSkuItems.FirstOrDefault(b => b.PropId == a.PropId)).Where(b => b != null).ToList();
        }
        /// <summary>
        /// Sort types other than the four price and sales cases leave Sort unset, so the provider's
        /// default order applies.
        /// </summary>
        public List<GoodsListItem> GetProductList(string keyword, int pageIndex, int pageSize, GoodsListSortType sort)
        {

            string sortvalue = "";
            switch (sort)
            {
                case GoodsListSortType.RMB_PRICE_ASC:
                    sortvalue = "PRICE_ASC"; break;
                case GoodsListSortType.RMB_PRICE_DESC:
                    sortvalue = "PRICE_DESC"; break;

                case GoodsListSortType.SALE_QTY_ASC:
                    sortvalue = "SALE_QTY_ASC"; break;
                case GoodsListSortType.SALE_QTY_DESC:
                    sortvalue = "SALE_QTY_DESC"; break;
                default: break;
            }

            var requestmodel = new TaobaoGetListRequest();
            requestmodel.Keyword = keyword;
            requestmodel.PageNo = pageIndex;
            requestmodel.PageSize = pageSize;
            if (!string.IsNullOrEmpty(sortvalue)) requestmodel.Sort = sortvalue;
            requestmodel.Language = "en";

            var response = DAJIDefaultClinet<TaobaoGetListRequest, TaobaoGetListResponse>.Invoke(requestmodel);

            // A failed call yields an empty list rather than null.
            if (response.Code != 200)
            {
                return new List<GoodsListItem>();
            }

            var data = response.Data.PageData;
            var result = new List<GoodsListItem>();
            foreach(var item in data)
            {
                result.Add(new GoodsListItem
                {
                    ImgUrl = item.MainImageUrl,
                    GoodsName = item.MultiLanguageInfo?.Title,
                    ProductEnName = item.MultiLanguageInfo?.Title,
                    ProductCnNmae = item.Title,
                    OutId = item.ItemId.ToString(),
                    RMBPrice = item.Price,
                    MallId = 1,
                    IsSelf = false
                });
            }
            return result;
        }
    }
}
