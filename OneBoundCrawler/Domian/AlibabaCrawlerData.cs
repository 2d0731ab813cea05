/*
 * Fetches item details and search results from a remote item API and turns the detail reply into
 * the application's goods model. Each public method builds a request object and turns it into a
 * query URL with HttpClientConfig.MontageUrl. It runs that URL with HttpClientRespose.Execute and
 * maps the error code with GetResult. The payload is read only when the state code is "200".
 * GetItemV2 converts one item JSON into a GoodsSearchItem with images, tiered prices and a SKU
 * tree. The language fixed in the constructor is sent with every request.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using OneBoundCrawler.Response;
using OneBoundCrawler.HttpClient;
using OneBoundCrawler.Request;
using Mellatec.Api.Domain.Items;


namespace OneBoundCrawler.Domian
{
    public class AlibabaCrawlerData
    {
        private readonly string _lang;

        public AlibabaCrawlerData(string lang)
        {
            // The code is compared after upper-casing, so "pe" and "PE" both give "es" and every
            // other value gives "en"; a null lang throws here.
            _lang = lang.ToUpper() == "PE" ? "es" : "en";
        }

        /// <summary>
        /// Requests one item by numeric id. The response always carries the state code, and
        /// GoodsSearchItem is filled only on success.
        /// </summary>
        public AlibabaItemGetResponse GetItem(long id)
        {
            AlibabaItemGetRequest t = new AlibabaItemGetRequest()
            {
                num_iid = id,
                lang = _lang
            };
            var url = HttpClientConfig.MontageUrl(t);
            JObject Tjson = HttpClientRespose.Execute(url, t.HttpMethodValue);
            AlibabaItemGetResponse result = HttpClientRespose.GetResult<AlibabaItemGetResponse>(Tjson);

            if (result.StateCode == "200")
            {
                JToken jitem = Tjson["item"];
                result.GoodsSearchItem = GetItemV2(jitem);
            }

            return result;
        }

        /// <summary>
        /// Builds the goods model from one item node. Fields such as price, title, seller_info and
        /// skus.sku are indexed directly, so each must be present in the JSON.
        /// </summary>
        private GoodsSearchItem GetItemV2(JToken jsonitem)
        {

            var RmbPrice = jsonitem["price"].ToString();
            // Keeps the first positive number in the price text, e.g. "12.50-15.00" gives "12.50";
            // a value like "0.5" is matched by the second alternative.
            RmbPrice = Regex.Matches(RmbPrice, @"[1-9]\d*\.?\d*|0\.\d*[1-9]\d*")[0].Value;

            // A min_num of 0 is stored as a minimum quantity of 1. MallId and MallName are the
            // same for every item built here.
            GoodsSearchItem goodsSearchItem = new GoodsSearchItem()
            {
                GoodsName = Regex.Unescape(jsonitem["title"].ToString()),
                OutID = jsonitem["num_iid"].ToString(),
                Url = jsonitem["detail_url"].ToString(),
                RmbPrice = RmbPrice,
                Description = jsonitem["desc"].ToString(),
                MinQuantity = int.Parse(jsonitem["min_num"].ToString()) == 0 ? 1 : int.Parse(jsonitem["min_num"].ToString()),
                MallId = "121440",
                MallName = "Alibaba",
                Imgs = new List<string>(),
                Skus = new List<GoodsSkuItem>(),
                SkuMap = new List<GoodsSku>(),
                LadderPrices = new List<LadderPrice>()
            };

            var pic_url = jsonitem["pic_url"].ToString();
            goodsSearchItem.MasterImg = pic_url.IndexOf("http") == 0 ? pic_url : "https:" + pic_url;
            var jsonseller = jsonitem["seller_info"];
            // Falls back to the seller nick when shop_name is empty.
            goodsSearchItem.ShopName = string.IsNullOrEmpty(jsonseller["shop_name"].ToString()) ? jsonseller["nick"].ToString() : jsonseller["shop_name"].ToString();

            foreach (var jimgl in jsonitem["item_imgs"])
            {
                var img = jimgl["url"].ToString();
                // Gallery images get the same "https:" prefix rule as the main image.
                goodsSearchItem.Imgs.Add(img.IndexOf("http") == 0 ? img : "https:" + img);
            }

            //阶梯价格
            var priceRange = jsonitem["priceRange"];
            // Each priceRange entry is a pair of start quantity and price. The pairs are read into
            // one LadderPrice type first, then copied into the item model's type with end
            // quantities added.
            if (priceRange != null && priceRange.Children().Count() > 0)
            {
                var LadderPrice = new List<Mellatec.Api.Domain.LadderPrice>();
                foreach (var ls in priceRange)
                {
                    LadderPrice.Add(new Mellatec.Api.Domain.LadderPrice
                    {
                        CountStart = int.Parse(ls[0].ToString()),
                        Price = decimal.Parse(ls[1].ToString())
                    });
                }

                // Walking tiers from the highest start down lets each tier end one below the start
                // of the tier above it, and the highest tier keeps no end. Example: starts 1, 50
                // and 200 give 200 and up, 50 to 199, and 1 to 49.
                Int32? lastQuantity = null;

                foreach (var lp in LadderPrice.OrderByDescending(p => p.CountStart).ToList())
                {
                    var LpDB = new Mellatec.Api.Domain.Items.LadderPrice();
                    LpDB.StartQuantity = (Int32)lp.CountStart;
                    LpDB.RmbPrice = (decimal)lp.Price;

                    if (lastQuantity != null)
                    {
                        LpDB.EndQuantity = lastQuantity;
                    }
                    lastQuantity = LpDB.StartQuantity - 1;
                    goodsSearchItem.LadderPrices.Add(LpDB);
                }
                // Restores ascending order by start quantity after the descending pass.
                goodsSearchItem.LadderPrices = goodsSearchItem.LadderPrices.OrderBy(p => p.StartQuantity).ToList();
            }

            // Each skus.sku entry is one purchasable combination; its properties string lists
            // property keys separated by ';', as the splitting and joining below rely on.
            var skus = jsonitem["skus"]["sku"];
            if (skus != null && skus.Children().Count() > 0)
            {
                List<GoodsSkuItem> goodsSkuItems = new List<GoodsSkuItem>();
                List<GoodsSku> goodsSkus = new List<GoodsSku>();
                List<AliGoodsSku> aliGoodsSkus = new List<AliGoodsSku>();

                foreach (var js in skus)
                {
                    // A SKU with an empty price inherits the item's parsed price.
                    goodsSkus.Add(new GoodsSku
                    {
                        RmbPrice = string.IsNullOrEmpty(js["price"].ToString()) ? goodsSearchItem.RmbPrice : js["price"].ToString(),
                        Value = js["properties"].ToString(),
                        StockQty = int.Parse(js["quantity"].ToString()),
                        OutSkuId = js["sku_id"].ToString()
                    });
                }

                var prop_imgs = jsonitem["prop_imgs"]["prop_img"];
                var props_list = jsonitem["props_list"];

                // Each props_list entry is named by a property key and holds "attribute:value"
                // text. Splitting on ':' gives the attribute name first and the value last. Values
                // are grouped under one GoodsSkuItem per attribute name, whose Index is the
                // position of that attribute's first entry. Example: key "1:10" with "Color:Red"
                // gives attribute Color holding a value with Value "1:10" and Name "Red".
                if (props_list != null && props_list.Children().Count() > 0)
                {
                    for (int i = 0; i < props_list.Children().Count(); i++)
                    {
                        var value = props_list.Children().ElementAt(i) as JProperty;
                        var pname = value.Name;
                        var _pname = value.Value.ToString().Split(new char[] { ':' }, StringSplitOptions.RemoveEmptyEntries);
                        var attname = _pname.First();
                        var attvalue = _pname.Last();
                        var goodsSkuItem = goodsSkuItems.FirstOrDefault(p => p.Name == attname);

                        if (goodsSkuItem == null)
                        {
                            goodsSkuItem = new GoodsSkuItem()
                            {
                                Name = attname,
                                Index = i,
                                Values = new List<SkuItemValue>()
                            };
                            goodsSkuItems.Add(goodsSkuItem);
                        }
                        goodsSkuItem.Values.Add(new SkuItemValue
                        {
                            Value = pname,
                            Name = attvalue
                        });
                    }
                }

                // Each property image goes to the first SKU value whose key matches it (First
                // throws if none does) and to every SKU whose key list contains that key.
                if (prop_imgs != null && prop_imgs.Children().Count() > 0)
                {
                    foreach (var js in prop_imgs)
                    {
                        var value = js["properties"].ToString();
                        var img = js["url"].ToString();
                        goodsSkuItems.SelectMany(p => p.Values).First(v => v.Value == value).ImgUrl = img;
                        foreach (var sku in goodsSkus.Where(p => p.Value.Split(';').Contains(value)))
                        {
                            sku.ImgUrl = img;
                        }
                    }
                }

                // The first attribute becomes the top level of AliValues, with each of its values
                // becoming one AliGoodsSku whose Id is the property key. Every value of the other
                // attributes is then added under each top-level entry.
                var firstname = "";
                foreach (var item in goodsSkuItems)
                {
                    if (string.IsNullOrEmpty(firstname))
                    {
                        firstname = item.Name;
                    }
                    // aliValues is taken before this attribute's values are looped over. For the
                    // first attribute it is therefore empty and every value is added as a new
                    // entry.
                    var aliValues = aliGoodsSkus.Where(p => p.Name == firstname).ToList();

                    foreach (var svalue in item.Values)
                    {
                        if (!aliValues.Any(p => p.Value == svalue.Name) && firstname == item.Name)
                        {
                            aliGoodsSkus.Add(new AliGoodsSku
                            {
                                Id = svalue.Value,
                                Name = firstname,
                                Value = svalue.Name,
                                ImgUrl = svalue.ImgUrl
                            });
                        }
                        else
                        {
                            foreach (var ali in aliValues)
                            {
                                // Joins the first-attribute key with this value's key, e.g.
                                // "1:10;2:20", and looks for a SKU whose properties string is
                                // exactly that text. When none matches, price and SKU id stay
                                // null.
                                var aliid = ali.Id + ";" + svalue.Value;
                                var goodsSku = goodsSkus.FirstOrDefault(p => p.Value == aliid);

                                ali.Values.Add(new SkuItemValue
                                {
                                    Name = item.Name,
                                    Value = svalue.Name,
                                    RmbPrice = goodsSku?.RmbPrice,
                                    ValueId = goodsSku?.OutSkuId
                                });
                            }
                        }
                    }
                }
                // These replace the empty lists set in the initializer only when skus.sku has
                // entries.
                goodsSearchItem.AliValues = aliGoodsSkus;
                goodsSearchItem.Skus = goodsSkuItems;
                goodsSearchItem.SkuMap = goodsSkus;
            }

            return goodsSearchItem;
        }

        /// <summary>
        /// Searches by keyword and page. On success, members of the response whose names match
        /// fields of the items node are filled by PopulateObject.
        /// </summary>
        public AlibabaItemSearchResponse GetList(string q, int page)
        {
            AlibabaItemSearchRequest t = new AlibabaItemSearchRequest()
            {
                q = q,
                page = page,
                lang = _lang
            };
            var url = HttpClientConfig.MontageUrl(t);
            JObject Tjson = HttpClientRespose.Execute(url, t.HttpMethodValue);
            AlibabaItemSearchResponse result = HttpClientRespose.GetResult<AlibabaItemSearchResponse>(Tjson);
            if (result.StateCode == "200")
            {
                JsonConvert.PopulateObject(Tjson["items"].ToString(), result);
            }

            return result;
        }
    }
}
