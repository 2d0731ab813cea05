/*
 * Fetches one Taobao item and a keyword search page, both requested in English, and converts the
 * replies into the store's own goods models. The detail path sends one info request and gives up
 * with null on any non-200 code. Otherwise it copies the item-level fields and prices, then builds
 * two linked SKU structures. SkuMap has one entry per in-stock SKU. Skus has one entry per
 * distinct attribute, each holding its distinct values. Each attribute and value carries both the
 * original text and the multilingual text, paired by property id through SortListBySkuList.
 */
using System.Collections.Generic;
using System.Linq;
using Dorbetix.Services;
using Dorbetix.Services.Model;
using System.Threading.Tasks;
using Mellatec.Api;
using Mellatec.Api.Domain.Items;
using Mellatec.Api.Enums;
using Mellatec.Server.Services.Contracts;

namespace Mellatec.Taobao.Services
{
    public class JalneNoProductMultilingualService : ITaobaoProductMultilingualService
    {
        /// <summary>
        /// Returns null when the remote code is not 200. A single-SKU item returns without SkuMap
        /// or Skus set.
        /// </summary>
        public GoodsSearchItem GetProductDetials(string productId)
        {
            // The request runs on a pool thread and the caller blocks on Wait until it ends, so
            // response is assigned before Code is read; an exception thrown inside the task
            // surfaces from Wait as an AggregateException.
            var wts = new List<Task>();
            TaobaoGetInfoReponse response = new TaobaoGetInfoReponse();
            PurchaseProductDto cgproduct = null;
            wts.Add(Task.Run(async () =>
            {

                TaobaoGetInfoRequest request = new TaobaoGetInfoRequest()
                {
                    ItemId = productId,
                    Language = "en",
                };
                response = DAJIDefaultClinet<TaobaoGetInfoRequest, TaobaoGetInfoReponse>.Invoke(request);

            }));
            Task.WhenAll(wts.ToArray()).Wait();
            if (response.Code != 200)
                return null;
            var mdata = response.Data;
            var multproduct = mdata.MultiLanguageInfo;
            var goodsdata = new GoodsSearchItem()
            {
                OutID = mdata.ItemId.ToString(),
                GoodsName = multproduct.Title,
                ProductNameCN = mdata.Title,
                ProductNameEN = multproduct.Title,
                MallId = "1",
                MallName = "淘宝",
                Url = string.Format("https://item.taobao.com/item.htm?id={0}", mdata.ItemId),
                ShopName = mdata.ShopName,
                Description = mdata.Description,
                CategoryId = 0,
                MinQuantity = 1,
                CreatedByName = "DAJI多语言",
                DeclaredInfo = new DeclaredInfo()
                {
                    CategoryName = cgproduct?.Categories?.LastOrDefault()
                }
            };
            // Prices arrive as integer cents, so a PromotionPrice of 1999 becomes the string
            // "19.99".
            goodsdata.RmbPrice = (((decimal)mdata.PromotionPrice / 100)).ToString();
            goodsdata.Imgs = mdata.PicUrls.ToList();
            // First throws if the item has no pictures, so a picture-less item fails here rather
            // than returning.
            goodsdata.MasterImg = goodsdata.Imgs.First();

            var skus = mdata.SkuList;
            // A lone SKU with id 0 means the item has no real variants, so only the item-level
            // fields are returned.
            if (skus.Length == 1 && skus[0].SkuId == 0)
            {
                return goodsdata;
            }

            var picinfo = mdata.PropertyImageList;
            var properties = multproduct.SkuProperties;
            List<GoodsSku> skulist = new List<GoodsSku>();
            List<GoodsSkuItem> skuitems = new List<GoodsSkuItem>();
            foreach (var item in skus)
            {
                // Out-of-stock SKUs are skipped entirely, so their values are never registered in
                // Skus either.
                if (item.Quantity <= 0)
                    continue;
                GoodsSku sku = new GoodsSku()
                {
                    OutSkuId = item.SkuId.ToString(),
                    RmbPrice = ((decimal)item.PromotionPrice / 100).ToString(),
                    StockQty = (int)item.Quantity,
                    ImgUrl = item.PicUrl
                };
                skulist.Add(sku);
                var itemp = item.Properties;
                // The matching multilingual entry is reordered to follow the original property
                // order, e.g. original [color, size] and multilingual [size, color] give children
                // [color, size]; First throws if no multilingual entry has this SkuId.
                var children = SortListBySkuList(itemp, properties.First(p => p.SkuId == item.SkuId).Properties);

                // The English title joins the reordered multilingual values and the Chinese title
                // joins the original ones, so both list attributes in the same order and can be
                // compared position by position.
                sku.Title = sku.EnTitle = string.Join(";", children.Select(p => string.IsNullOrEmpty(p.ValueDesc) ? p.ValueName : p.ValueDesc));

                sku.Value = sku.CnTitle = string.Join(";", itemp.Select(p => string.IsNullOrEmpty(p.ValueDesc) ? p.ValueName : p.ValueDesc));
                int i = 0;
                foreach (var skuitem in itemp)
                {
                    // Attributes are shared across SKUs and keyed by the property id as a string,
                    // so the second SKU that uses the same property reuses the entry created by
                    // the first.
                    var skuattr = skuitems.FirstOrDefault(p => p.Id == skuitem.PropId.ToString());
                    var sourceskuitem = children.First(p => p.PropId == skuitem.PropId);
                    if (skuattr == null)
                    {
                        // i only advances when a new attribute is created, so Index is 1-based in
                        // first-seen order.
                        i++;
                        skuattr = new GoodsSkuItem()
                        {
                            Id = skuitem.PropId.ToString(),
                            Name = skuitem.PropName,
                            AttributeEnName = sourceskuitem.PropName,
                            AttributeName = sourceskuitem.PropName,
                            Index = i,
                        };
                        skuitems.Add(skuattr);
                    }
                    var skuvalue = string.IsNullOrEmpty(skuitem.ValueDesc) ? skuitem.ValueName : skuitem.ValueDesc;
                    var sourceskuvalue = string.IsNullOrEmpty(sourceskuitem.ValueDesc) ? sourceskuitem.ValueName : sourceskuitem.ValueDesc;
                    // Values are deduplicated by their original text, so the first SKU that
                    // carries a value decides its multilingual text and image.
                    if (!skuattr.Values.Exists(p => p.Name == skuvalue))
                    {
                        // Property images are keyed as "propId:valueId", e.g. PropId 5 and ValueId
                        // 12 look up "5:12"; a value with no image gets null.
                        var imgurls = picinfo.FirstOrDefault(p => p.Properties == $"{skuitem.PropId}:{skuitem.ValueId}")?.ImageUrl;
                        skuattr.Values.Add(new SkuItemValue()
                        {
                            Name = skuvalue,
                            AttributeValueEnName = sourceskuvalue,
                            AttributeValueName = sourceskuvalue,
                            ImgUrl = imgurls,
                            Value = skuvalue
                        });
                    }
                }

            }

            goodsdata.SkuMap = skulist;
            goodsdata.Skus = skuitems;
            return goodsdata;
        }


        /// <summary>
        /// 按指定顺序排列两个商品属性列表(因为商品详情的key值与skuid映射列表的属性顺序不一致，又必须要保持他们的类似skukey一样)
        /// </summary>
        /// <param name="masterlist"></param>
        /// <param name="multiSkuItems"></param>
        /// <returns></returns>
        private List<SkuPropertyProperty> SortListBySkuList(SkuPropertyProperty[] masterlist, SkuPropertyProperty[] multiSkuItems)
        {
            // Master properties with no multilingual match are dropped, so the result can be
            // shorter than masterlist, and the per-property First lookup in the caller then
            // throws.
            return masterlist.Select(a => multiSkuItems.FirstOrDefault(b => b.PropId == a.PropId))
                .Where(b => b != null).ToList(); //按属性的原顺序获取新顺序的相应属性
        }

        /// <summary>
        /// Searches by keyword with English titles; a non-200 reply gives an empty list, unlike the
        /// detail method, which returns null.
        /// </summary>
        public List<GoodsListItem> GetProductList(string keyword, int pageIndex, int pageSize, GoodsListSortType sort)
        {
            string sortkey = "";
            // Only the four price and sales orders map to a sort key; any other value leaves
            // sortkey empty and Sort unset, so the server's default order applies.
            switch (sort)
            {
                case GoodsListSortType.PriceAsc:
                    sortkey = "PRICE_ASC"; break;
                case GoodsListSortType.PriceDesc:
                    sortkey = "PRICE_DESC"; break;
                case GoodsListSortType.SaleQtyAsc:
                    sortkey = "SALE_QTY_ASC"; break;
                case GoodsListSortType.SaleQtyDesc:
                    sortkey = "SALE_QTY_DESC"; break;
            }

            TaobaoGetListRequest request = new TaobaoGetListRequest()
            {
                Keyword = keyword,
                PageNo = pageIndex,
                PageSize = pageSize,
            };
            if (!string.IsNullOrEmpty(sortkey))
            {
                request.Sort = sortkey;
            }
            request.Language = "en";
            var response = DAJIDefaultClinet<TaobaoGetListRequest, TaobaoGetListResponse>.Invoke(request);
            if (response.Code != 200)
                return new List<GoodsListItem>();
            var list = response.Data.PageData;
            List<GoodsListItem> results = new List<GoodsListItem>();
            foreach (var item in list)
            {

                // The multilingual title may be absent, in which case both English name fields are
                // null while the Chinese name still comes from Title.
                results.Add(new GoodsListItem()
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
            return results;
        }

    }


}
