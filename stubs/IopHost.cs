// 淘宝全球 IOP 开放平台的替身（/iop/rest/<API 名>）：校验 app_key 与签名（同 Iop.Api 的 HMAC-SHA256），授权码换令牌、刷新令牌（只认自己发出的），
// 其余 API 须带有效的 access_token：采购单创建（按店铺分单；不存在或库存不足的 SKU 给错误；收货人按查询应答的字段名存下）、取消、付款、查询，物流详情，批量运费，商品详情、搜索、图片上传与以图搜商品、商品查询，
// 商品取自 data/taobao.json（详情为下划线命名），采购单存在内存中（起始的单取自数据）。未知的授权码、令牌、商品、采购单或图片给 IOP 的错误应答。
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using Iop.Api;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Mellatec.Stubs
{
    public class IopHost
    {
        private readonly TaobaoItems _items;
        private readonly JObject _iop;
        private readonly HashSet<string> _accessTokens;
        private readonly Dictionary<string, Tuple<string, JObject>> _refreshTokens = new Dictionary<string, Tuple<string, JObject>>();
        private readonly Dictionary<string, JObject> _orders;
        private readonly Dictionary<string, byte[]> _images = new Dictionary<string, byte[]>();
        private long _nextId = 2000000100;

        public IopHost(TaobaoItems items)
        {
            _items = items;
            _iop = (JObject)items.Data["iop"];
            _accessTokens = new HashSet<string>(_iop["accessTokens"].Values<string>());
            _orders = _iop["orders"].Cast<JObject>().ToDictionary(o => (string)o["purchase_id"], o => (JObject)o.DeepClone());
        }

        public Tuple<int, string> Answer(HttpListenerContext context)
        {
            var api = context.Request.Url.AbsolutePath.Substring("/iop/rest".Length);
            string form;
            using (var reader = new StreamReader(context.Request.InputStream)) form = reader.ReadToEnd();
            var p = form.Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries).Select(f => f.Split(new[] { '=' }, 2))
                .ToDictionary(f => Uri.UnescapeDataString(f[0].Replace('+', ' ')), f => f.Length > 1 ? Uri.UnescapeDataString(f[1].Replace('+', ' ')) : "");
            if (!p.TryGetValue("app_key", out var appKey) || appKey != (string)_iop["appKey"])
                return Error("InvalidAppKey", "The specified app key is invalid");
            if (!p.TryGetValue("sign", out var sign) || sign != IopClient.Sign(api, p, (string)_iop["appSecret"]))
                return Error("IncompleteSignature", "The request signature does not conform to platform standards");
            lock (_orders)
            {
                if (api == "/auth/token/create")
                {
                    var account = p.TryGetValue("code", out var code) ? (JObject)_iop["codes"][code] : null;
                    if (account == null)
                        return Error("InvalidCode", "Invalid authorization code");
                    ((JObject)_iop["codes"]).Remove(code);
                    return Issue(account);
                }
                if (api == "/auth/token/refresh")
                    return p.TryGetValue("refresh_token", out var refresh) && _refreshTokens.TryGetValue(refresh, out var old) && _accessTokens.Remove(old.Item1) && _refreshTokens.Remove(refresh)
                        ? Issue(old.Item2) : Error("InvalidRefreshToken", "The specified refresh token is invalid or expired");
                if (!p.TryGetValue("access_token", out var token) || !_accessTokens.Contains(token))
                    return Error("IllegalAccessToken", "The specified access token is invalid or expired");
                return Call(api, p);
            }
        }

        private Tuple<int, string> Call(string api, Dictionary<string, string> p)
        {
            string Get(string name) => p.TryGetValue(name, out var value) ? value : null;
            JObject item;
            switch (api)
            {
                case "/purchase/order/create":
                    var lines = JArray.Parse(p["order_line_list"]);
                    var unknown = lines.FirstOrDefault(l => _items.Item((string)l["mp_id"]) == null);
                    if (unknown != null)
                        return Error("ItemNotFound", $"Item {unknown["mp_id"]} does not exist");
                    var unavailable = lines.FirstOrDefault(l => _items.Item((string)l["mp_id"]) is var i && (i["skus"].Any()
                        ? (long?)i["skus"].FirstOrDefault(s => (string)s["skuId"] == (string)l["mp_skuId"])?["quantity"] ?? 0 : (long)i["stock"]) < (long)l["purchase_quantity"]);
                    if (unavailable != null)
                        return Error("SkuUnavailable", $"SKU {unavailable["mp_skuId"]} of item {unavailable["mp_id"]} does not exist or is out of stock");
                    var receiver = JObject.Parse(p["receiver"]);
                    var orders = lines.GroupBy(l => (string)_items.Item((string)l["mp_id"])["shopName"]).Select(shop =>
                    {
                        var id = (_nextId++).ToString();
                        var subs = shop.Select((l, i) => new JObject(new JProperty("sub_purchase_order_id", $"{id}{i + 1:D3}"), new JProperty("item_id", l["mp_id"]), new JProperty("sku_id", l["mp_skuId"]),
                            new JProperty("title", l["item_title"]), new JProperty("quantity", l["purchase_quantity"]), new JProperty("status", "WAIT_PAY")));
                        var order = _orders[id] = new JObject(new JProperty("purchase_id", id), new JProperty("outer_purchase_id", p["outer_purchase_id"]), new JProperty("status", "WAIT_PAY"),
                            new JProperty("supplier_nick", shop.Key), new JProperty("purchase_amount", p["purchase_amount"]), new JProperty("order_remark", Get("order_remark")),
                            new JProperty("receiver", new JObject { ["name"] = receiver["receiver_name"], ["address"] = receiver["detail_address"], ["province"] = receiver["receiver_state"], ["city"] = receiver["receiver_city"],
                                ["district"] = receiver["receiver_district"], ["phone"] = receiver["phone"], ["zip_code"] = receiver["zip"] }), new JProperty("sub_purchase_orders", new JArray(subs)));
                        return new JObject(new JProperty("purchase_id", long.Parse(id)), new JProperty("supplier_nick", shop.Key), new JProperty("order_line_list", new JArray(subs.Select(s => new JObject(
                            new JProperty("item_id", s["item_id"]), new JProperty("sku_id", s["sku_id"]), new JProperty("quantity", s["quantity"]), new JProperty("sub_purchase_order_id", s["sub_purchase_order_id"]))))));
                    }).ToList();
                    return Data(new JObject(new JProperty("success", "true"), new JProperty("outer_purchase_id", p["outer_purchase_id"]), new JProperty("order_list", new JArray(orders))));
                case "/purchase/order/asyn/cancel":
                    if (!_orders.TryGetValue(p["purchase_id"], out var cancel))
                        return Error("PurchaseOrderNotFound", $"Purchase order {p["purchase_id"]} does not exist");
                    if ((string)cancel["status"] != "WAIT_PAY")
                        return Error("PurchaseOrderStatusError", $"Purchase order {p["purchase_id"]} is {cancel["status"]} and cannot be cancelled");
                    cancel["status"] = "CANCELLED";
                    return Data(new JObject(new JProperty("success", "true")));
                case "/purchase/order/batch/pay":
                    var ids = JArray.Parse(p["purchaseOrderIdList"]).Values<string>().ToList();
                    var failed = ids.Where(id => !_orders.ContainsKey(id) || (string)_orders[id]["status"] != "WAIT_PAY").ToList();
                    foreach (var id in ids.Except(failed))
                        _orders[id]["status"] = "WAIT_SELLER_SEND_GOODS";
                    var pay = new JObject(new JProperty("code", "0"), new JProperty("data", new JObject(new JProperty("will_pay_purchase_order_ids", new JArray(ids.Except(failed))),
                        new JProperty("pay_failure_purchase_order_ids", new JArray(failed)))));
                    if (failed.Any())
                    {
                        pay["error_code"] = "PAY_FAILED";
                        pay["error_message"] = $"Purchase orders {string.Join(",", failed)} cannot be paid";
                    }
                    return Tuple.Create(200, pay.ToString(Formatting.None));
                case "/purchase/orders/query":
                    var found = JArray.Parse(p["purchase_ids"]).Values<string>().Where(_orders.ContainsKey).Select(id => _orders[id]).ToList();
                    return Data(new JObject(new JProperty("purchase_orders", new JArray(found.Select(o => new JObject(o.Properties().Where(x => x.Name != "logistics"))))),
                        new JProperty("results_total", found.Count.ToString())));
                case "/logistics/detail/get":
                    var shipped = _orders.Values.FirstOrDefault(o => o["sub_purchase_orders"].Any(s => (string)s["sub_purchase_order_id"] == p["purchase_order_line_id"]));
                    if (shipped?["logistics"] == null)
                        return Error("LogisticsNotFound", $"No logistics for purchase order line {p["purchase_order_line_id"]}");
                    return Tuple.Create(200, new JObject(new JProperty("code", "0"), new JProperty("result", new JObject(new JProperty("success", "true"), new JProperty("data", new JObject(
                        new JProperty("purchase_order_outer_id", shipped["outer_purchase_id"]), new JProperty("pnm_logistics_details", shipped["logistics"])))))).ToString(Formatting.None));
                case "/product/batchGetProductLogisticPrice":
                    return Data(new JArray(JArray.Parse(p["mp_ids"]).Select(id => _items.Item((string)id) is JObject i
                        ? new JObject(new JProperty("mp_id", (string)id), new JProperty("post_fee", ((long)i["postFee"] / 100m).ToString("0.00")), new JProperty("currency", "CNY"), new JProperty("success", "true"))
                        : new JObject(new JProperty("mp_id", (string)id), new JProperty("success", "false"), new JProperty("error_code", "ITEM_NOT_FOUND"), new JProperty("error_msg", "item does not exist")))));
                case "/traffic/item/get":
                case "/product/get":
                    item = _items.Item(p["item_id"]);
                    if (item == null)
                        return Error("ItemNotFound", $"Item {p["item_id"]} does not exist");
                    var detail = (JObject)TaobaoItems.Snake(_items.Detail(item, Get("language") ?? "zh"));
                    if (api == "/product/get")
                        foreach (var sku in detail["sku_list"])
                            sku["mp_skuId"] = sku["sku_id"];
                    detail["mp_id"] = detail["item_id"];
                    detail["category_name"] = item["category"];
                    return Data(detail);
                case "/traffic/item/search":
                    int.TryParse(Get("page_no"), out var pageNo);
                    int.TryParse(Get("page_size"), out var pageSize);
                    var sort = Get("sort");
                    var page = _items.Search(p["keyword"], sort, Math.Max(pageNo, 1), pageSize > 0 ? pageSize : 20, Get("language") ?? "en");
                    return Data(new JObject(new JProperty("data", TaobaoItems.Snake(page)), new JProperty("page_no", Math.Max(pageNo, 1)), new JProperty("page_size", pageSize)));
                case "/upload/image":
                    byte[] image;
                    try { image = Convert.FromBase64String(p["image_base64"]); }
                    catch (FormatException) { return Error("InvalidImage", "image_base64 is not a base64 image"); }
                    var imageId = "img" + _images.Count.ToString("D6");
                    _images[imageId] = image;
                    return Data(new JObject(new JProperty("image_id", imageId)));
                case "/traffic/item/imgsearch":
                    if (!_images.TryGetValue(p["image_id"], out var picture))
                        return Error("ImageNotFound", $"Image {p["image_id"]} does not exist");
                    // Image search here returns only items whose stored image is byte-for-byte
                    // identical to the upload, not visually similar items as the platform's image
                    // search does.
                    return Data(TaobaoItems.Snake(new JArray(_items.Data["items"].Where(i => Convert.FromBase64String((string)i["image"]).SequenceEqual(picture))
                        .Select(i => new JObject(new JProperty("itemId", ((long)i["itemId"]).ToString()), new JProperty("title", i["title"]), new JProperty("mainImageUrl", i["picUrls"][0]),
                            new JProperty("price", ((long)i["promotionPrice"] / 100m).ToString("0.00")), new JProperty("shopName", i["shopName"]),
                            new JProperty("multiLanguageInfo", new JObject(new JProperty("language", "en"), new JProperty("title", i["titleEn"]))))))));
            }
            return Error("InvalidApi", $"Api {api} does not exist");
        }

        private Tuple<int, string> Issue(JObject account)
        {
            var access = "50000" + Guid.NewGuid().ToString("N");
            var refresh = "50001" + Guid.NewGuid().ToString("N");
            _accessTokens.Add(access);
            _refreshTokens[refresh] = Tuple.Create(access, account);
            // expires_in and refresh_expires_in are only reported. Tokens in this stub stay valid
            // until refreshed, whereas the platform expires them after these periods.
            var reply = new JObject(account.Properties()) { ["code"] = "0", ["access_token"] = access, ["refresh_token"] = refresh, ["expires_in"] = "86400", ["refresh_expires_in"] = "2592000" };
            return Tuple.Create(200, reply.ToString(Formatting.None));
        }

        private static Tuple<int, string> Data(JToken data) => Tuple.Create(200, new JObject(new JProperty("code", "0"), new JProperty("request_id", Guid.NewGuid().ToString("N")), new JProperty("data", data)).ToString(Formatting.None));

        private static Tuple<int, string> Error(string code, string message) => Tuple.Create(200, JsonConvert.SerializeObject(new { type = "ISV", code, message, request_id = Guid.NewGuid().ToString("N") }));
    }
}
