// 万邦（OneBound）数据网关的替身（/onebound/<路由>/）：商品取自 data/onebound.json。
// 校验所配的 key 与 secret；1688 详情按 num_iid（标题取 lang 的译文），1688 搜索按 q 的各词匹配商品各语言的标题并分页，
// 1688 口令/分享文本按其中的商品号给出真实链接，拼多多详情按 num_iid；找不到时给网关的错误码与信息。
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Mellatec.Stubs
{
    public class OneBoundHost
    {
        private const int PageSize = 20;
        private readonly JObject _data;

        public OneBoundHost(string dataPath)
        {
            _data = JObject.Parse(File.ReadAllText(dataPath));
        }

        public Tuple<int, string> Answer(HttpListenerContext context)
        {
            var request = context.Request;
            var route = request.Url.AbsolutePath.Substring("/onebound/".Length).TrimEnd('/');
            if (request.QueryString["key"] != (string)_data["key"] || request.QueryString["secret"] != (string)_data["secret"])
                return Error("4005", "授权失败：key 或 secret 不正确");
            var id = request.QueryString["num_iid"];
            switch (route)
            {
                case "alibaba/item_get":
                    var item = (JObject)_data["alibaba"].FirstOrDefault(i => (string)i["num_iid"] == id)?.DeepClone();
                    if (item == null)
                        return Error("2000", $"商品 {id} 不存在或已下架");
                    item["title"] = item["title"][request.QueryString["lang"] ?? "zh"] ?? item["title"]["zh"];
                    return Answer(new JProperty("item", item));
                case "alibaba/item_search":
                    var words = (request.QueryString["q"] ?? "").Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                    var found = _data["alibaba"].Where(i => words.All(w => ((JObject)i["title"]).Properties().Any(t => ((string)t.Value).IndexOf(w, StringComparison.OrdinalIgnoreCase) >= 0))).ToList();
                    var page = int.TryParse(request.QueryString["page"], out var p) && p > 0 ? p : 1;
                    return Answer(new JProperty("items", new JObject(new JProperty("page", page), new JProperty("real_total_results", found.Count),
                        new JProperty("item", new JArray(found.Skip((page - 1) * PageSize).Take(PageSize).Select(i => new JObject(
                            new JProperty("title", i["title"][request.QueryString["lang"] ?? "zh"] ?? i["title"]["zh"]), new JProperty("pic_url", i["pic_url"]), new JProperty("price", i["price"]),
                            new JProperty("num_iid", i["num_iid"]), new JProperty("seller_nick", i["seller_info"]["nick"]), new JProperty("detail_url", i["detail_url"]))))))));
                case "1688/item_password":
                    var word = request.QueryString["word"] ?? "";
                    var offer = Regex.Match(word, @"(?:offer/|[?&]offerId=)(\d+)").Groups[1].Value;
                    if (!_data["alibaba"].Any(i => (string)i["num_iid"] == offer))
                        return Error("2000", "口令中没有可识别的 1688 商品");
                    return Answer(new JProperty("item", new JObject(new JProperty("num_iid", long.Parse(offer)), new JProperty("url", $"https://detail.1688.com/offer/{offer}.html"), new JProperty("word", word))));
                case "pinduoduo/item_get":
                    var goods = _data["pinduoduo"].FirstOrDefault(i => (string)i["num_iid"] == id);
                    return goods == null ? Error("2000", $"商品 {id} 不存在或已下架") : Answer(new JProperty("item", goods));
            }
            return Error("4004", "没有此接口");
        }

        private static Tuple<int, string> Answer(JProperty result) => Tuple.Create(200, new JObject(result, new JProperty("error_code", "0000"), new JProperty("error", "")).ToString(Formatting.None));

        private static Tuple<int, string> Error(string code, string message) => Tuple.Create(200, JsonConvert.SerializeObject(new { error_code = code, error = message, reason = message }));
    }
}
