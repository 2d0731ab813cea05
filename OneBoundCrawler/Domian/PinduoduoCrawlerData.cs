/*
 * Fetches one item as JSON, reads the status into a PinduoduoItemGetResponse and, when the status
 * is "200", maps the "item" token into a GoodsSearchItem. GetItem first fills the basic fields and
 * builds an HTML description from the property images. It then turns each props_list entry into a
 * SkuTransform and groups these by KeyName into option lists, keeping only values that some
 * in-stock sku uses. Finally it adds one GoodsSku per in-stock sku, taking each sku's image from
 * the same SkuTransform list.
 */
using Newtonsoft.Json.Linq;
using OneBoundCrawler.HttpClient;
using OneBoundCrawler.Request;
using OneBoundCrawler.Response;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using Mellatec.Api.Domain.Items;

namespace OneBoundCrawler.Domian
{
    public  class PinduoduoCrawlerData
    {
        public PinduoduoItemGetResponse GetItemData(PinduoduoItemGetRequest httpClientConfigModel)
        {
            var httpResponse = HttpClientRespose.Execute(HttpClientConfig.MontageUrl(httpClientConfigModel), httpClientConfigModel.HttpMethodValue);
            var data = HttpClientRespose.GetResult<PinduoduoItemGetResponse>(httpResponse);
            // GoodsSearchItem is mapped only on "200"; otherwise it stays as GetResult set it.
            if (data.StateCode == "200")
            {
                var jsonitem = httpResponse["item"];     
                data.GoodsSearchItem = GetItem(jsonitem)  ;
            }
            return data;

        }

        GoodsSearchItem GetItem(JToken jsonitem)
        {
            GoodsSearchItem goodsSearchItem = new GoodsSearchItem()
                {
                    GoodsName = Regex.Unescape(jsonitem["title"].ToString()),
                    OutID = jsonitem["num_iid"].ToString(),
                    Url = jsonitem["detail_url"].ToString(),
                    MasterImg = jsonitem["pic_url"].ToString(),
                    RmbPrice = jsonitem["price"].ToString(),
                    MinQuantity = 1,
                    MallId = "121446",
                    MallName = "拼多多"



                };
                goodsSearchItem.CreatedByName = "OneBoundCrawler";

            // The null-conditional lets a missing prop_imgs leave Description as an empty string
            // instead of throwing.
            var jimg = jsonitem["prop_imgs"]?["prop_img"];
            var desc = "";
            if (jimg != null)
            {
                foreach (var jp in jimg)
                {
                    var u = jp["url"].ToString();
                    goodsSearchItem.Imgs.Add(u);
                    // Each image becomes its own paragraph with a fresh Guid id, and the URL is
                    // HTML-encoded so a quote cannot break the src attribute.
                    desc += $"<p style=\"white-space: normal;\"><img alt=\"\" id=\"{Guid.NewGuid()}\" class=\"\" src=\"{WebUtility.HtmlEncode(u)}\" style=\"margin: 0px; padding: 0px; border: 0px; vertical-align: middle;\"/></p>";
                }
            }
            goodsSearchItem.Description = desc;


            // The shop name is set only when seller_info has a nick, and seller_info itself must
            // be present or the second indexer fails.
            if (jsonitem["seller_info"]["nick"] != null)
            {
                goodsSearchItem.ShopName = Regex.Unescape(jsonitem["seller_info"]["shop_name"].ToString());
            }


            var props_list = jsonitem["props_list"];


            var skus = jsonitem["skus"]["sku"];


            var props_img = jsonitem["props_img"];
            var sortId = 0;
            var goods = new List<GoodsSkuItem>();
            var skuTransformList = new List<SkuTransform>();
            foreach (var pl in props_list)
            {
                sortId++;
                var skuTransform = new SkuTransform();
                // Flattens the entry's JSON text into four colon-separated parts: an entry like
                // {"1215:200": "Color:Red"} becomes 1215:200:Color:Red, giving Key 1215, Code 200,
                // KeyName Color and CodeKeyName Red. Spaces inside names are removed as well.
                var sku_list = pl.ToString().Replace("\"", "").Replace(" ", "").Replace("\r", "").Replace("\n", "").Replace("{", "").Replace("}", "").Split(':');
                skuTransform.Key = sku_list[0];
                skuTransform.Code = sku_list[1];
                skuTransform.KeyName = sku_list[2];
                skuTransform.CodeKeyName = sku_list[3];
                skuTransform.SortId = sortId;
                var propValue = skuTransform.Key + ":" + skuTransform.Code;
                var imgModel = props_img.Where(p => p.ToString().Contains(propValue)).FirstOrDefault();
                if (imgModel != null)
                {
                    skuTransform.PicSrc = imgModel.ToString().Split(':')[2].Replace("\"", "").Replace(" ", "") + imgModel.ToString().Split(':')[3].Replace("\"", "").Replace(" ", "");
                    skuTransform.PicSrc = skuTransform.PicSrc.Replace("https", "https:");
                }
                skuTransformList.Add(skuTransform);
            }




            sortId = 0;



            // Ordering by SortId keeps the props_list order, so Distinct yields the option group
            // names in first-seen order.
            var dataList = skuTransformList.OrderBy(p => p.SortId).Select(i => i.KeyName).Distinct().ToList();
            foreach (var d in dataList)
            {
                sortId++;
                var skuL = new GoodsSkuItem();
                skuL.Index = sortId;
                skuL.Name = d;
                var skus_data = skuTransformList.Where(p => p.KeyName == skuL.Name).ToList();

                foreach (var sd in skus_data)
                {
                    var skuItemValue = new SkuItemValue();
                    var propValue = sd.Key + ":" + sd.Code;
                    // int.Parse throws if any sku's quantity is not an integer.
                    var skus_valuemap = skus.Where(p => p["properties"].ToString().Contains(propValue) && int.Parse(p["quantity"].ToString()) > 0).ToList();

                    // A value is listed only if an in-stock sku carries it. The group itself is
                    // still added even when none of its values survive.
                    if (skus_valuemap != null && skus_valuemap.Count > 0)
                    {
                        skuItemValue.Name = sd.CodeKeyName;
                        skuItemValue.Value = propValue;
                        skuL.Values.Add(skuItemValue);
                    }
                }
                goods.Add(skuL);
            }
            goodsSearchItem.Skus = goods;
            // One GoodsSku per in-stock sku, with Value holding the raw properties string.
            foreach (var s in skus.Where(p => int.Parse(p["quantity"].ToString()) > 0).ToList())
            {
                string outSkuId = s["sku_id"].ToString();
                var valuestr = s["properties"].ToString();
                int qty;
                // The list is already filtered with int.Parse, so TryParse here sees only valid
                // numbers.
                int.TryParse(s["quantity"].ToString(), out qty);
                // Uses the first option that has an image and whose Key:Code appears in this sku's
                // properties. Otherwise ImgUrl stays empty.
                var picmodel = skuTransformList.Where(p => valuestr.Contains(p.Key + ":" + p.Code) && p.PicSrc != null).FirstOrDefault();
                var picSrc = string.Empty;
                if (picmodel != null)
                {
                    picSrc = picmodel.PicSrc;
                }
                var rmbprice = s["price"].ToString();
                goodsSearchItem.SkuMap.Add(new GoodsSku()
                {
                    OutSkuId = outSkuId,
                    Value = valuestr,
                    RmbPrice = rmbprice,
                    ImgUrl = picSrc,
                    StockQty = qty,


                });


            }

            return goodsSearchItem;
        }

        /// <summary>
        /// Holds one parsed props_list entry. SortId is its 1-based position, and PicSrc stays null
        /// when no props_img entry matches.
        /// </summary>
        class SkuTransform
        {
            public string Key { get; set; }
            public string Code { get; set; }
            public string KeyName { get; set; }
            public string CodeKeyName { get; set; }
            public string PicSrc { get; set; }

            public int SortId { get; set; }



        }

    }

}
