/*
 * Reads a Taobao or Tmall item-detail API response, held as JSON text in _html, into a TaoBaoItem.
 * The response nests further JSON as string values, data.apiStack[0].value and data.extras.defDyn,
 * which are parsed a second time to reach prices, stock control, delivery fees and SKUs. Reading
 * Item sets fixed Taobao defaults and runs GetProductInfo, which fills name, shelf state, image,
 * ids, URL, shop, price and SKU maps. It stops early for a missing item, a blacklisted name, an
 * off-shelf item or a response without SKUs. GetProductFreight reads the same response
 * independently to pull a delivery fee.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using HtmlAgilityPack;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Mellatec.Api.Domain;
using Mellatec.Api.Enums;
using Mellatec.Trace;
namespace Mellatec.WebCrawler.Service.ProductWebCrawler
{
    public  class TaoTmallWebCrawlerService
    {
        HtmlDocument document = new HtmlDocument();
        private string _html;
        private string _productUrl;
        private string _language = "CN";
        private string _currencyCode = "RMB";
        private string _country = "CN";
        private int _websiteId;
        private TaoBaoItem _item;
        /// <summary>
        /// This overload keeps the field defaults: language "CN", currency "RMB", country "CN", and
        /// website id 0.
        /// </summary>
        public TaoTmallWebCrawlerService(string html, string productUrl)
        {
            _item = new TaoBaoItem();
            _html = html;
            _productUrl = productUrl;
           
            document.LoadHtml(html);
        }

        public TaoTmallWebCrawlerService(string html, string productUrl, string language, string currencyCode, string country, int websiteId)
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
        public TaoBaoItem Item
        {
            get
            {
                // MallId 1 is a default; GetProductInfo raises it to 2 when the item turns out to
                // be a Tmall item.
                _item.ProductSource = ProductSourceEnums.TaoTmallApi;
                _item.PurchasingSiteId = 1;
                _item.Currency = "RMB";
                _item.MallId = 1;
                GetProductInfo(_productUrl);
                return _item;
            }
        }
        public string GetProductFreight()
        {
            try
            {
                JObject jsonData = JsonConvert.DeserializeObject<JObject>(_html);
                var data = jsonData["data"];
                // The apiStack value is a JSON string, so it is cast to JValue and parsed again
                // before the deliveryFees list can be reached.
                var g = JObject.Parse(((JValue)data["apiStack"][0]["value"]).Value.ToString())["data"]["delivery"]["deliveryFees"].ToList();
                string freight = "0";
                foreach (var item in g)
                {
                    // Each fee entry whose text contains the express-delivery marker overwrites
                    // freight. Removing every character except digits and dots turns "快递: 12.00"
                    // into "12.00". With no such entry the result stays "0".
                    if (item.ToString().Contains("快递"))
                    {
                        freight= Regex.Replace(item.ToString(), "[^\\d.\\d]", "");
                    }
                }
                return freight;
            }
            catch (Exception ex)
            {
                
                ServerSide.Instance.Info("淘APITaoTmall后台接口获取运费出错" + ex);
                // Any missing path or parse failure is logged and reported as zero freight instead
                // of being thrown.
                return "0";
            }
        }
        private void GetProductInfo(string url)
        {
            try
            {
                
                JObject jsonData = JsonConvert.DeserializeObject<JObject>(_html);
                var data = jsonData["data"];
                // An error code in ret[0] marks the item as off shelf under a fixed not-found
                // name, and nothing else is read.
                if (jsonData["ret"][0].ToString().Contains("ERRCODE_QUERY_DETAIL_FAIL"))
                {
                    _item.IsShelves = true;
                    _item.ProductName = "宝贝不存在";
                    return;
                }
                _item.ProductName = data["itemInfoModel"]["title"].ToString();
                if (LinkConst.ProductBlacklist(_item.ProductName, _websiteId, _country))
                {
                    _item.IsNameBlacklist = true;
                    return;
                }
                try
                {
                    // A missing errorMessage path throws. The catch below then treats the item as
                    // on shelf and extraction continues.
                    var isShelves = JObject.Parse(((JValue)data["apiStack"][0]["value"]).Value.ToString())["data"]["itemControl"]["unitControl"]["errorMessage"].ToString();
                    if (isShelves == "已下架" || isShelves == "当前区域卖光了")
                    {
                        _item.IsShelves = true;
                        return;
                    }
                }
                catch (Exception)
                {
                    _item.IsShelves = false;
                }
                _item.Background = data["itemInfoModel"]["picsPath"][0].ToString();
                _item.CategoryId = data["itemInfoModel"]["categoryId"].ToString();
                _item.ProductId = data["itemInfoModel"]["itemId"].ToString();
                // The JObject indexer gives null for a missing itemTypeName, and ToString on null
                // throws. So the field's presence selects Tmall, with MallId 2 and a Tmall URL,
                // and its absence selects the Taobao URL.
                try
                {
                    data["itemInfoModel"]["itemTypeName"].ToString();
                    _item.MallId = 2;
                    _item.ProductUrl = "https://detail.tmall.com/item.htm?id=" + _item.ProductId;
                }
                catch (Exception)
                {
                    _item.ProductUrl = "https://item.taobao.com/item.htm?id=" + _item.ProductId;

                }

                _item.ShopName = data["seller"]["shopTitle"].ToString();
                _item.ShopId = data["seller"]["shopId"].ToString();
                var priceInfo = data["apiStack"][0]["value"];
                string priceWho = JObject.Parse(((JValue)priceInfo).Value.ToString())["data"]["itemInfoModel"]["priceUnits"][0]["price"].ToString();
                // A price range such as "99-199" is stored only as RmbPrice. Price is converted
                // only for a single figure.
                if (priceWho.Contains("-"))
                {
                    _item.RmbPrice = priceWho;
                }
                else
                {
                    _item.RmbPrice = priceWho;
                    _item.Price = LinkConst.GetPrice(priceWho, _currencyCode, _language, _country, "RMB");
                }

                try
                {
                    // outList collects the ids of SKUs whose skuControl entry carries an
                    // errorMessage. If reading that section fails, the list may stay partial or
                    // empty, and no SKU is excluded.
                    List<string> outList = new List<string>();
                    try
                    {
                        foreach (var item in JObject.Parse(((JValue)priceInfo).Value.ToString())["data"]["itemControl"]["skuControl"].ToList())
                        {
                            if (item.First["errorMessage"] != null)
                            {
                                string name = ((JProperty)item).Name.ToString();
                                outList.Add(name);
                            }
                        }
                    }
                    catch (Exception)
                    {


                    }
                    // A response without skuModel.skus leaves SkuMap, SkuMaps and TaoBaoSkuList
                    // unfilled.
                    if (JObject.Parse(((JValue)priceInfo).Value.ToString())["data"]["skuModel"]["skus"] == null) return;
                    var list = JObject.Parse(((JValue)priceInfo).Value.ToString())["data"]["skuModel"]["skus"].ToList();
                    // defDyn is another embedded JSON string. Its SKU prices serve as a fallback
                    // when the apiStack SKU list lacks an id.
                    var defdy = JObject.Parse(((JValue)data["extras"]["defDyn"]).Value.ToString())["skuModel"]["skus"].ToList();
                    Dictionary<string, string> RMBDict = new Dictionary<string, string>();
                    Dictionary<string, string> jsoPriceDict = new Dictionary<string, string>();

                    foreach (var sku in list)
                    {
                        // Dictionary.Add throws on a repeated SKU id. The exception reaches the
                        // SKU catch below and abandons the rest of the SKU extraction, but the
                        // fields already set are kept.
                        RMBDict.Add(((JProperty)sku).Name.ToString(), ((JToken)sku.First)["priceUnits"][0]["price"].ToString());
                    }
                    foreach (var sku in defdy)
                    {
                        jsoPriceDict.Add(((JProperty)sku).Name.ToString(), ((JToken)sku.First)["priceUnits"][0]["price"].ToString());
                    }
                    // The boolean sku flag renders as "True" through JToken.ToString, so only
                    // items flagged as having SKUs build the maps.
                    if (data["itemInfoModel"]["sku"].ToString() == "True")
                    {
                        List<TaoBaoSkuMap> taoBaoSkuList = new List<TaoBaoSkuMap>();
                        StringBuilder skuMap = new StringBuilder();
                        skuMap.Append("{\"skuMap\":{");
                        foreach (var item in data["skuModel"]["ppathIdmap"].ToList())
                        {
                            bool skuIsNOt=false;
                            // ppathIdmap maps a property-path key to a SKU id. Ids listed in
                            // outList are skipped.
                            string key = ((JProperty)item).Name.ToString();
                            string value = ((JToken)item.First).ToString();
                            foreach (var itkey in outList)
                            {
                                if (value == itkey)
                                {
                                    skuIsNOt = true;
                                    break;
                                }
                            }
                            if (skuIsNOt == false) {

                                string price;
                                try
                                {
                                    // A KeyNotFoundException falls through to the defDyn price. If
                                    // both dictionaries lack the id, the second lookup throws and
                                    // SKU extraction ends at this entry.
                                    price = RMBDict[value];
                                }
                                catch
                                {
                                    price = jsoPriceDict[value];
                                }
                                  
                                string consumptionTaxPrice = price;
                                // Serialising the anonymous object gives, for example,
                                // {"skuId":"3456","RMBPrice":"59.00","jsoPrice":"59.00"}. RMBPrice
                                // and jsoPrice hold the same price.
                                var skuModel = new { skuId = value, RMBPrice = consumptionTaxPrice, jsoPrice = price };

                                taoBaoSkuList.Add(new TaoBaoSkuMap() { OutSkuId = skuModel.skuId, SkuValue = key, Price = skuModel.RMBPrice });
                                skuMap.AppendFormat("\"{0}\":", key);
                                skuMap.Append(JsonConvert.SerializeObject(skuModel) + ",");
                            }
                        }
                        // This strips the comma left after the last entry. When every SKU was
                        // skipped, the last character is '{', and the result is {"skuMap":{}}.
                        if (skuMap[skuMap.Length - 1] == ',')
                        {
                            skuMap = skuMap.Remove(skuMap.Length - 1, 1);
                        }
                        skuMap.Append("}}");
                        _item.SkuMap = skuMap.ToString();
                        _item.SkuMaps = taoBaoSkuList;
                        //取Sku
                        foreach (var item in data["skuModel"]["skuProps"].ToList())
                        {
                            // Each skuProps entry becomes one named property group. Each value is
                            // identified as "propId:valueId", with its image URL when one is
                            // given.
                            TaoBaoSku taoBaoSku = new TaoBaoSku() { Skus = new List<Skus>() };
                            taoBaoSku.Name = item["propName"].ToString();
                            foreach (var itemValue in item["values"].ToList())
                            {
                                Skus skus = new Skus();
                                skus.Name = itemValue["name"].ToString();
                                skus.Value = item["propId"].ToString() + ":" + itemValue["valueId"].ToString();
                                if (itemValue["imgUrl"] != null)
                                {
                                    skus.BackgroundUrl = itemValue["imgUrl"].ToString();
                                }
                                taoBaoSku.Skus.Add(skus);
                            }
                            // Each read of Item runs this loop again and appends to the same
                            // TaoBaoSkuList.
                            _item.TaoBaoSkuList.Add(taoBaoSku);

                        }
                    }
                }
                catch (Exception ex)
                {

                    // SKU failures are only logged, so the name, ids, shop and price set earlier
                    // remain on the item.
                    ServerSide.Instance.Info("淘APITaoTmall接口获取SKU出错" + ex);
                }

            }
            catch (Exception ex)
            {

                // An unexpected shape anywhere in the main extraction leaves _item partly filled.
                // The log records the whole raw response along with the exception.
                ServerSide.Instance.Info("淘APITaoTmall接口获取出错,html为" + _html + ex);

            }


        }



    }

}
