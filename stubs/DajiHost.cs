// DAJI 开放接口（淘宝流量商品）的替身（/daji/...）：校验 appKey 与 appSecret，按 data/taobao.json 的商品答
// 商品详情（/taobao/traffic/item/get）、关键词搜索（/taobao/traffic/item/search）与批量国内运费（/taobao/traffic/item/logisticPrice/batchGet，分）。
using System;
using System.IO;
using System.Linq;
using System.Net;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Mellatec.Stubs
{
    public class DajiHost
    {
        private readonly TaobaoItems _items;

        public DajiHost(TaobaoItems items)
        {
            _items = items;
        }

        public Tuple<int, string> Answer(HttpListenerContext context)
        {
            var request = context.Request;
            var query = request.QueryString;
            if (query["appKey"] != (string)_items.Data["daji"]["appKey"] || query["appSecret"] != (string)_items.Data["daji"]["appSecret"])
                return Reply(401, "appKey or appSecret is invalid", null);
            switch (request.Url.AbsolutePath.Substring("/daji".Length))
            {
                case "/taobao/traffic/item/get":
                    var item = _items.Item(query["item_id"]);
                    return item == null ? Reply(404, $"item {query["item_id"]} not found", null) : Reply(200, "success", _items.Detail(item, query["language"]));
                case "/taobao/traffic/item/search":
                    if (string.IsNullOrWhiteSpace(query["keyword"]))
                        return Reply(400, "keyword is required", null);
                    int.TryParse(query["page_no"], out var pageNo);
                    int.TryParse(query["page_size"], out var pageSize);
                    pageNo = Math.Max(pageNo, 1);
                    pageSize = pageSize > 0 ? pageSize : 20;
                    return Reply(200, "success", new JObject(new JProperty("data", _items.Search(query["keyword"], query["sort"], pageNo, pageSize, query["language"] ?? "en")),
                        new JProperty("pageNo", pageNo), new JProperty("pageSize", pageSize)));
                case "/taobao/traffic/item/logisticPrice/batchGet":
                    JObject body;
                    using (var reader = new StreamReader(request.InputStream)) body = JObject.Parse(reader.ReadToEnd());
                    return Reply(200, "success", new JArray(body["item_ids"].Select(id => _items.Item((string)id)).Where(i => i != null).Select(i => new JObject(
                        new JProperty("itemId", i["itemId"]), new JProperty("postFee", i["postFee"]), new JProperty("itemResource", "taobao"), new JProperty("currency", "CNY")))));
            }
            return Reply(404, "no such api", null);
        }

        private static Tuple<int, string> Reply(int code, string message, JToken data) =>
            Tuple.Create(200, JsonConvert.SerializeObject(new { code, message, data }));
    }
}
