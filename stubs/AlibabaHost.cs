// 1688 开放平台网关的替身（/alibaba/openapi/param2/1/<namespace>/<api>/<appKey>）：以该 appKey 的 secret 校验 _aop_signature（HMAC-SHA1，URL 路径加按名排序的 名+值），
// 校验访问令牌（data/alibaba.json 中账号的令牌与自己发出的；过期的令牌答 "Request need user authorized"），以刷新令牌换新令牌；
// 商品（推送关注、详情、关键词、类目、翻译词表、以图搜、同款链接）、订单（预览按商品价与运费计算、快速与跨境下单、取消、详情、付款链接、物流）、
// 物流事件同步（存下，GET /alibaba/synced?orderId= 可读回）、分销与精选货源、CPS 联盟、活动令牌、跨境多语言详情与列表、图片上传都按数据与内存中的状态作答；
// 缺少接口所需的参数时给网关的错误应答（error_code/error_message）。
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Mellatec.Stubs
{
    public class AlibabaHost
    {
        private readonly JObject _data;
        private readonly Dictionary<string, string> _tokens;
        private readonly Dictionary<string, JObject> _orders;
        private readonly HashSet<string> _pushed = new HashSet<string>();
        private readonly Dictionary<string, string> _images = new Dictionary<string, string>();
        private readonly JArray _synced = new JArray();
        private long _nextOrder = 2868135800000;

        public AlibabaHost(string dataPath)
        {
            _data = JObject.Parse(File.ReadAllText(dataPath));
            _tokens = _data["tokens"].ToObject<Dictionary<string, string>>();
            _orders = _data["orders"].ToDictionary(o => (string)o["orderId"], o => (JObject)o);
        }

        public Tuple<int, string> Answer(HttpListenerContext context)
        {
            var request = context.Request;
            // Only this stub has this read-back route; the 1688 open platform gateway has no
            // endpoint that returns synced logistics events.
            if (request.Url.AbsolutePath == "/alibaba/synced")
                return Tuple.Create(200, new JArray(_synced.Where(s => (string)s["orderId"] == request.QueryString["orderId"])).ToString(Formatting.None));
            var path = request.Url.AbsolutePath.Substring("/alibaba/openapi/".Length);
            var parts = path.Split('/');
            string form;
            using (var reader = new StreamReader(request.InputStream)) form = reader.ReadToEnd();
            var p = form.Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries).Select(f => f.Split(new[] { '=' }, 2))
                .ToDictionary(f => Uri.UnescapeDataString(f[0].Replace('+', ' ')), f => f.Length > 1 ? Uri.UnescapeDataString(f[1].Replace('+', ' ')) : "");
            var secret = (string)_data["apps"][parts[4]];
            if (secret == null || !p.TryGetValue("_aop_signature", out var signature) || signature != Sign(path, p, secret))
                return Error("gw.SignatureInvalid", "Invalid signature");
            try
            {
                lock (_orders)
                {
                    if (parts[3] == "getToken")
                    {
                        var owner = (string)_data["refreshTokens"][p["refresh_token"]];
                        if (owner == null)
                            return Error("invalid_grant", "Invalid refresh token");
                        var token = "tok-" + Guid.NewGuid().ToString("N");
                        _tokens[token] = owner;
                        return Reply(new JObject { ["access_token"] = token, ["refresh_token"] = p["refresh_token"], ["expires_in"] = "36000" });
                    }
                    if (parts[3] == "alibaba.landingpage.accessInfo.getAuthToken")
                        return _data["userTokens"][p["userToken"]] is JObject user ? Reply(new JObject { ["result"] = user }) : Error("401", "Invalid user token");
                    if (p.TryGetValue("access_token", out var accessToken) && _data["expiredTokens"][accessToken] != null)
                        return Error("401", "Request need user authorized");
                    if (accessToken == null || !_tokens.TryGetValue(accessToken, out var account))
                        return Error("gw.AccessTokenInvalid", "Invalid access_token");
                    return Call(parts[3], p, account);
                }
            }
            catch (KeyNotFoundException e)
            {
                return Error("gw.MissingParameter", "Missing required parameter " + Regex.Match(e.Message, "'(.+)'").Groups[1].Value);
            }
        }

        private Tuple<int, string> Call(string api, Dictionary<string, string> p, string account)
        {
            JObject Offer(JToken id) => (JObject)_data["offers"].FirstOrDefault(o => (string)o["offerId"] == (string)id);
            IEnumerable<JObject> Search(string keyword) => _data["offers"].Cast<JObject>().Where(o => (keyword ?? "").Split(' ').All(w => ((string)o["subject"] + " " + string.Join(" ", ((JObject)o["subjectTrans"]).Properties().Select(t => (string)t.Value))).IndexOf(w, StringComparison.OrdinalIgnoreCase) >= 0));
            JObject Param(string name) => JObject.Parse(p[name]);
            switch (api)
            {
                case "alibaba.cross.syncProductListPushed":
                case "alibaba.cbu.overseas.syncProductListPushed":
                    var ids = JArray.Parse(p["productIdList"]);
                    var missing = ids.FirstOrDefault(id => Offer(id) == null);
                    if (missing != null)
                        return Error("OFFER_NOT_FOUND", $"Offer {missing} does not exist");
                    foreach (var id in ids)
                        _pushed.Add($"{account}/{(p.TryGetValue("customerId", out var customer) ? customer : "")}/{id}");
                    return Reply(new JObject { ["result"] = new JObject { ["success"] = true } });
                case "alibaba.cross.productInfo":
                case "alibaba.cbu.overseas.productInfo":
                    if (!_pushed.Contains($"{account}/{(p.TryGetValue("customerId", out var buyer) ? buyer : "")}/{p["productId"]}"))
                        return Error("OFFER_NOT_PUSHED", $"Offer {p["productId"]} has not been pushed");
                    var info = Offer(p["productId"]);
                    return Reply(new JObject { ["productInfo"] = new JObject { ["productID"] = info["offerId"], ["subject"] = info["subject"], ["categoryID"] = info["categoryId"], ["categoryName"] = _data["categories"][(string)info["categoryId"]] } });
                case "alibaba.cbu.overseas.searchOffer":
                    return Reply(new JObject { ["result"] = new JArray(Search(p["keyword"]).Select(o => new JObject { ["offerId"] = o["offerId"], ["subject"] = o["subject"] })) });
                case "alibaba.linkplus.imageSearch":
                case "alibaba.linkplus.sameProductUrl":
                    var same = _data["offers"].FirstOrDefault(o => o["images"].Values<string>().Contains(p["imageUrl"]));
                    if (same == null)
                        return Error("IMAGE_NOT_FOUND", "No offer has this image");
                    if (api.EndsWith("sameProductUrl"))
                        return Reply(new JObject { ["result"] = $"https://s.1688.com/youyuan/index.htm?tab=sameDesign&offerId={same["offerId"]}" });
                    return Reply(new JObject { ["result"] = new JArray(_data["offers"].Where(o => (string)o["categoryId"] == (string)same["categoryId"]).Select(o => new JObject { ["offerId"] = o["offerId"] })) });
                case "alibaba.cross.translate":
                    var text = (string)_data["glossary"][p["sourceText"]]?[p["targetLanguage"]];
                    return text == null ? Error("TRANSLATE_FAILED", $"Cannot translate {p["sourceText"]}") : Reply(new JObject { ["result"] = text });
                case "alibaba.category.get":
                    var name = (string)_data["categories"][p["categoryID"]];
                    return name == null ? Error("CATEGORY_NOT_FOUND", $"Category {p["categoryID"]} does not exist") : Reply(new JObject { ["categoryInfo"] = new JArray(new JObject { ["categoryID"] = long.Parse(p["categoryID"]), ["name"] = name }) });
                case "alibaba.createOrder.preview":
                case "alibaba.trade.fastCreateOrder":
                case "alibaba.trade.createCrossOrder":
                    var cargos = JArray.Parse(p["cargoParamList"]);
                    var unknown = cargos.FirstOrDefault(c => Offer(c["offerId"]) == null);
                    if (unknown != null)
                        return Error("OFFER_NOT_FOUND", $"Offer {unknown["offerId"]} does not exist");
                    var lines = cargos.Select(c => new { Cargo = c, Offer = Offer(c["offerId"]), Qty = (double)c["quantity"] }).Select(l => new
                    {
                        l.Cargo, l.Offer, l.Qty,
                        Price = decimal.Parse(l.Offer["skus"].Where(s => (string)s["specId"] == (string)l.Cargo["specId"]).Select(s => (string)s["price"]).FirstOrDefault(s => s != "")
                            ?? (string)l.Offer["priceRanges"].Last(r => (int)r[0] <= l.Qty || r == l.Offer["priceRanges"].First())[1])
                    }).ToList();
                    var carriage = lines.Max(l => (long)l.Offer["freight"]);
                    var payment = lines.Sum(l => (long)(l.Price * 100) * (long)l.Qty) + carriage;
                    if (api == "alibaba.createOrder.preview")
                        return Reply(new JObject
                        {
                            ["postFeeByDescOfferList"] = new JArray(lines.Where(l => (bool?)l.Offer["freightByDescription"] == true).Select(l => l.Offer["offerId"])),
                            ["orderPreviewResuslt"] = new JArray(new JObject { ["sumCarriage"] = carriage, ["sumPayment"] = payment,
                                ["cargoList"] = new JArray(lines.Select(l => new JObject { ["offerId"] = l.Offer["offerId"], ["specId"] = l.Cargo["specId"], ["finalUnitPrice"] = (double)l.Price })) })
                        });
                    if (api == "alibaba.trade.createCrossOrder" && string.IsNullOrEmpty(p["customerId"]))
                        return Error("CUSTOMER_REQUIRED", "customerId is required for a cross-border order");
                    var order = new JObject { ["orderId"] = (_nextOrder++).ToString(), ["buyer"] = account, ["status"] = "waitbuyerpay", ["postFee"] = carriage, ["totalSuccessAmount"] = payment,
                        ["customerId"] = p.TryGetValue("customerId", out var c2) ? c2 : null, ["remark"] = p.TryGetValue("message", out var m) ? m : null, ["logistics"] = new JArray() };
                    _orders[(string)order["orderId"]] = order;
                    return Reply(new JObject { ["result"] = new JObject { ["orderId"] = order["orderId"], ["postFee"] = carriage, ["totalSuccessAmount"] = payment } });
            }
            var existing = p.TryGetValue("orderId", out var orderId) || p.TryGetValue("tradeID", out orderId) ? _orders.TryGetValue(orderId, out var o1) ? o1 : null : null;
            switch (api)
            {
                case "alibaba.trade.cancel":
                case "alibaba.trade.get.buyerView":
                case "alibaba.trade.getLogisticsInfos.buyerView":
                    if (existing == null || (string)existing["buyer"] != account)
                        return Error("ORDER_NOT_FOUND", $"Order {orderId} does not exist");
                    if (api.EndsWith("buyerView"))
                        return Reply(new JObject { ["result"] = api.Contains("Logistics") ? existing["logistics"] : new JObject { ["baseInfo"] = new JObject(existing.Properties().Where(x => x.Name != "logistics")) } });
                    if ((string)existing["status"] != "waitbuyerpay")
                        return Error("ORDER_STATUS_ERROR", $"Order {orderId} is {existing["status"]} and cannot be cancelled");
                    existing["status"] = "cancel";
                    existing["cancelReason"] = p["cancelReason"];
                    return Reply(new JObject { ["success"] = true });
                case "alibaba.alipay.url.get":
                    var payIds = JArray.Parse(p["orderIdList"]).Values<string>().ToList();
                    var unpayable = payIds.FirstOrDefault(id => !_orders.ContainsKey(id) || (string)_orders[id]["status"] != "waitbuyerpay");
                    return unpayable != null ? Error("ORDER_CANNOT_PAY", $"Order {unpayable} cannot be paid") : Reply(new JObject { ["payUrl"] = "https://trade.1688.com/order/cashier.htm?orderIdList=" + string.Join(",", payIds) });
                case "alibaba.cross.syncWmsLogistics":
                    _synced.Add(new JObject { ["orderId"] = p["orderId"], ["syncCode"] = p["syncCode"], ["time"] = p["time"], ["type"] = p["type"], ["ext"] = JToken.Parse(p["ext"]), ["customerIds"] = p["customerIds"] });
                    return Reply(new JObject { ["success"] = true });
                case "alibaba.fenxiao.productList.get":
                case "alibaba.fenxiao.jxhy.productList.get":
                    var kind = api.Contains("jxhy") ? "jxhy" : "fenxiao";
                    var list = Search(p["keyword"]).Where(o => o[kind] != null && (!p.ContainsKey("categoryId") || (string)o["categoryId"] == p["categoryId"]));
                    return Reply(new JObject { ["result"] = new JObject { ["resultList"] = new JArray(Page(list, p["pageNo"], p["pageSize"]).Select(o => new JObject { ["itemId"] = o["offerId"], ["title"] = o["subject"], ["imgUrl"] = o["images"][0], ["minPrice"] = o[kind]["minPrice"], ["maxPrice"] = o[kind]["maxPrice"] })) } });
                case "alibaba.cps.op.searchCybOffers":
                    var cps = _data["cps"].Cast<JObject>().Where(o => ((string)o["title"]).Contains(p["keyword"]));
                    return Reply(new JObject { ["result"] = new JObject { ["result"] = new JArray(Page(cps, p["pageNo"], p["pageSize"])) } });
                case "alibaba.cps.op.getPromotionUrl":
                    return _data["cps"].Any(o => (string)o["offerId"] == p["offerId"]) ? Reply(new JObject { ["result"] = new JObject { ["url"] = $"https://p4psearch.1688.com/cps/offer.htm?offerId={p["offerId"]}&mediaId={p["mediaId"]}&mediaZoneId={p["mediaZoneId"]}" } })
                        : Error("OFFER_NOT_FOUND", $"Offer {p["offerId"]} is not in the CPS union");
                case "product.image.upload":
                    var imageId = "1688img" + _images.Count.ToString("D4");
                    _images[imageId] = (string)Param("uploadImageParam")["imageBase64"];
                    return Reply(new JObject { ["result"] = new JObject { ["success"] = true, ["result"] = imageId } });
                case "product.search.queryProductDetail":
                    var detailParam = Param("offerDetailParam");
                    var offer = Offer(detailParam["offerId"]);
                    return offer == null ? Error("OFFER_NOT_FOUND", $"Offer {detailParam["offerId"]} does not exist") : Reply(new JObject { ["result"] = new JObject { ["success"] = true, ["result"] = Detail(offer, (string)detailParam["country"]) } });
                case "product.search.keywordQuery":
                case "product.search.querySellerOfferList":
                case "product.search.imageQuery":
                case "product.search.offerRecommend":
                    var query = Param(api.EndsWith("offerRecommend") ? "recommendOfferParam" : "offerQueryParam");
                    var language = (string)query["country"];
                    var found = api.EndsWith("imageQuery") ? _data["offers"].Cast<JObject>().Where(o => _images.TryGetValue((string)query["imageId"], out var image) && (string)o["image"] == image)
                        : api.EndsWith("offerRecommend") ? _data["offers"].Cast<JObject>().Where(o => (string)o["categoryId"] == (string)Offer(query["offerId"])?["categoryId"] && (string)o["offerId"] != (string)query["offerId"])
                        : Search((string)query["keyword"]).Where(o => query["sellerOpenId"] == null || (string)o["sellerOpenId"] == (string)query["sellerOpenId"]);
                    var sort = string.IsNullOrEmpty((string)query["sort"]) ? null : JObject.Parse((string)query["sort"]).Properties().First();
                    if (sort != null)
                        found = (string)sort.Value == "asc" ? found.OrderBy(o => SortKey(o, sort.Name)) : found.OrderByDescending(o => SortKey(o, sort.Name));
                    var items = new JArray(Page(found, (string)query["beginPage"], (string)query["pageSize"]).Select(o => new JObject { ["offerId"] = o["offerId"], ["subject"] = o["subject"], ["subjectTrans"] = o["subjectTrans"][language],
                        ["imageUrl"] = o["images"][0], ["priceInfo"] = new JObject { ["price"] = o["priceRanges"][0][1] } }));
                    return Reply(new JObject { ["result"] = new JObject { ["success"] = true, ["result"] = api.EndsWith("offerRecommend") ? (JToken)items : new JObject { ["data"] = items } } });
            }
            return Error("gw.APINotFound", $"Api {api} does not exist");
        }

        private static decimal SortKey(JObject offer, string key) => key == "price" ? decimal.Parse((string)offer["priceRanges"][0][1]) : (long)offer["monthSold"];

        private static IEnumerable<JObject> Page(IEnumerable<JObject> list, string pageNo, string pageSize) =>
            list.Skip((Math.Max(int.Parse(pageNo ?? "1"), 1) - 1) * int.Parse(pageSize ?? "20")).Take(int.Parse(pageSize ?? "20"));

        /// <summary>
        /// 跨境多语言商品详情（标题、单位、规格名与值按 language 译出）
        /// </summary>
        private JObject Detail(JObject offer, string language) => new JObject
        {
            ["categoryId"] = offer["categoryId"], ["categoryName"] = _data["categories"][(string)offer["categoryId"]], ["subject"] = offer["subject"], ["subjectTrans"] = offer["subjectTrans"][language],
            ["status"] = offer["status"], ["sellerOpenId"] = offer["sellerOpenId"], ["description"] = offer["description"], ["minOrderQuantity"] = offer["minOrderQuantity"], ["batchNumber"] = offer["batchNumber"],
            ["productImage"] = new JObject { ["images"] = offer["images"] },
            ["productSaleInfo"] = new JObject { ["unitInfo"] = new JObject { ["unit"] = offer["unit"], ["transUnit"] = offer["unitTrans"][language] },
                ["priceRangeList"] = new JArray(offer["priceRanges"].Select(r => new JObject { ["startQuantity"] = r[0], ["price"] = r[1] })) },
            ["productSkuInfos"] = offer["skus"].Any() ? new JArray(offer["skus"].Select(s => new JObject { ["specId"] = s["specId"], ["price"] = s["price"], ["consignPrice"] = s["consignPrice"], ["amountOnSale"] = s["amountOnSale"],
                ["skuAttributes"] = new JArray(s["attributes"].Select(a => new JObject { ["attributeId"] = a[0], ["attributeName"] = a[1], ["attributeNameTrans"] = a[2], ["value"] = a[3], ["valueTrans"] = a[4], ["skuImageUrl"] = a[5] })) })) : null
        };

        public static string Sign(string path, IDictionary<string, string> parameters, string secret)
        {
            var text = path + string.Concat(parameters.Where(p => p.Key != "_aop_signature").OrderBy(p => p.Key, StringComparer.Ordinal).Select(p => p.Key + p.Value));
            using (var hmac = new HMACSHA1(Encoding.UTF8.GetBytes(secret)))
                return string.Concat(hmac.ComputeHash(Encoding.UTF8.GetBytes(text)).Select(b => b.ToString("X2")));
        }

        private static Tuple<int, string> Reply(JObject body) => Tuple.Create(200, body.ToString(Formatting.None));

        private static Tuple<int, string> Error(string code, string message) => Tuple.Create(200, JsonConvert.SerializeObject(new { error_code = code, error_message = message }));
    }
}
