// Dorbetix 采购单接口的替身（/dorbetix/purchase-orders...）：校验 appKey 与 appSecret；预览与创建按 data/taobao.json 的商品给各行定价
// （促销价，运费按店铺取最高），不存在或库存不足的商品为不可采购行；采购单存在内存中（起始的单取自数据），可查询、付款（待付款 → 已付款）与取消。
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Mellatec.Stubs
{
    public class DorbetixHost
    {
        private readonly TaobaoItems _items;
        private readonly Dictionary<string, JObject> _orders;
        private long _nextId = 7100100;

        public DorbetixHost(TaobaoItems items)
        {
            _items = items;
            _orders = items.Data["dorbetix"]["orders"].Cast<JObject>().ToDictionary(o => (string)o["purchaseOrderId"], o => (JObject)o.DeepClone());
        }

        public Tuple<int, string> Answer(HttpListenerContext context)
        {
            var request = context.Request;
            if (request.QueryString["appKey"] != (string)_items.Data["dorbetix"]["appKey"] || request.QueryString["appSecret"] != (string)_items.Data["dorbetix"]["appSecret"])
                return Error("401", "appKey or appSecret is invalid");
            var route = request.Url.AbsolutePath.Substring("/dorbetix/purchase-orders".Length).Trim('/').Split('/');
            JObject body;
            using (var reader = new StreamReader(request.InputStream)) body = request.HasEntityBody ? JObject.Parse(reader.ReadToEnd()) : null;
            lock (_orders)
            {
                if (route[0] == "preview")
                    return Reply(Price(body));
                if (route[0] == "")
                    return Create(body);
                var ids = route[0].Split(',');
                var missing = ids.FirstOrDefault(id => !_orders.ContainsKey(id));
                if (missing != null)
                    return Error("404", $"采购单 {missing} 不存在");
                if (route.Length == 1)
                    return Reply(_orders[ids[0]]);
                var from = route[1] == "pay" ? new[] { "Pending" } : new[] { "Pending", "Paid" };
                var wrong = ids.FirstOrDefault(id => !from.Contains((string)_orders[id]["status"]));
                if (wrong != null)
                    return Error("409", $"采购单 {wrong} 的状态为 {_orders[wrong]["statusText"]}，不能{(route[1] == "pay" ? "付款" : "取消")}");
                foreach (var order in ids.Select(id => _orders[id]))
                    Move(order, route[1] == "pay" ? "Paid" : "Canceled", route[1] == "pay" ? "已付款" : "已取消", (string)body?["remark"]);
                return Reply(new JObject());
            }
        }

        private Tuple<int, string> Create(JObject input)
        {
            var preview = Price(input);
            if (preview["unavailableLines"].Any())
                return Error("400", $"商品 {preview["unavailableLines"][0]["productId"]} {preview["unavailableLines"][0]["errorMessage"]}");
            var id = (_nextId++).ToString();
            var lineId = 0;
            var order = new JObject(new JProperty("purchaseOrderId", long.Parse(id)), new JProperty("orderId", input["orderId"]), new JProperty("siteId", input["siteId"]),
                new JProperty("currency", "CNY"), new JProperty("plannedAmount", input["plannedAmount"]), new JProperty("estimateAmount", preview["orders"].Sum(o => (double)o["estimateAmount"])),
                new JProperty("domesticShippingFee", preview["orders"].Sum(o => (double)o["domesticShippingFee"])), new JProperty("createdTime", DateTimeOffset.Now),
                new JProperty("lines", new JArray(preview["orders"].SelectMany(o => o["lines"]).Select(l => new JObject(new JProperty("lineId", ++lineId), new JProperty("productId", l["productId"]),
                    new JProperty("skuId", l["skuId"]), new JProperty("title", l["title"]), new JProperty("qty", l["qty"]), new JProperty("price", l["price"]))))),
                new JProperty("packages", new JArray()));
            Move(order, "Pending", "待付款", (string)input["remark"]);
            _orders[id] = order;
            return Reply(order);
        }

        private static void Move(JObject order, string status, string text, string remark)
        {
            order["status"] = status;
            order["statusText"] = text;
            order["remark"] = remark;
            if (status == "Paid")
                order["actualAmount"] = order["estimateAmount"];
            foreach (var line in order["lines"])
            {
                line["status"] = status;
                line["statusText"] = text;
                if (status == "Paid")
                    line["originalOrderId"] = $"33{order["purchaseOrderId"]}{line["lineId"]:D2}";
            }
        }

        /// <summary>
        /// 按店铺分单：每行的单价为 SKU（或商品）的促销价，单的运费为其商品运费的最高者
        /// </summary>
        private JObject Price(JObject input)
        {
            var lines = input["lines"].Select(l => new { Line = l, Item = _items.Item((string)l["productId"]) }).ToList();
            var unavailable = new JArray();
            var available = new List<(JToken Line, JObject Item, JToken Sku)>();
            foreach (var l in lines)
            {
                var sku = l.Item?["skus"].FirstOrDefault(s => (string)s["skuId"] == (string)l.Line["skuId"]);
                var stock = sku == null ? (long?)l.Item?["stock"] : (long)sku["quantity"];
                var error = l.Item == null ? "商品不存在或已下架" : l.Item["skus"].Any() && sku == null ? "SKU 不存在" : stock < (long)l.Line["qty"] ? "库存不足" : null;
                if (error != null)
                    unavailable.Add(new JObject(new JProperty("productId", l.Line["productId"]), new JProperty("skuId", l.Line["skuId"]), new JProperty("qty", l.Line["qty"]), new JProperty("errorMessage", error)));
                else
                    available.Add((l.Line, l.Item, sku));
            }
            var orders = available.GroupBy(a => (string)a.Item["shopName"]).Select(shop =>
            {
                var fee = shop.Max(a => (long)a.Item["postFee"]) / 100d;
                var orderLines = shop.Select(a => new JObject(new JProperty("productId", a.Line["productId"]), new JProperty("skuId", a.Line["skuId"]), new JProperty("title", a.Item["title"]),
                    new JProperty("qty", a.Line["qty"]), new JProperty("price", (long)(a.Sku ?? a.Item)["promotionPrice"] / 100d), new JProperty("domesticShippingFee", (long)a.Item["postFee"] / 100d))).ToList();
                return new JObject(new JProperty("currency", "CNY"), new JProperty("domesticShippingFee", fee),
                    new JProperty("estimateAmount", Math.Round(orderLines.Sum(l => (double)l["price"] * (long)l["qty"]) + fee, 2)), new JProperty("lines", new JArray(orderLines)));
            });
            return new JObject(new JProperty("orders", new JArray(orders)), new JProperty("unavailableLines", unavailable));
        }

        private static Tuple<int, string> Reply(JObject body)
        {
            var reply = (JObject)body.DeepClone();
            reply["code"] = "200";
            reply["message"] = "success";
            return Tuple.Create(200, reply.ToString(Formatting.None));
        }

        private static Tuple<int, string> Error(string code, string message) => Tuple.Create(200, JsonConvert.SerializeObject(new { code, message }));
    }
}
