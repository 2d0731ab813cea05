// 门户后台 REST 接口的替身（/portal/api/...）：数据取自 data/portal.json（各站点的 app key 与 secret、会员、类目、热搜词、客服电话、字典、购物车、消息、文章）。
// 带 App_Key 的请求须带按该站 secret 算出的 Sign（MD5(secret + 按名排序的 名+值 + secret)，含 ApiName，略去空值、空 Guid 与 0），否则拒绝；
// 其余请求按请求头 Custom-Auth-Name 的会话找会员。
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Mellatec.Stubs
{
    public class PortalApiHost
    {
        private const string Root = "/portal/";
        private readonly JObject _data;

        public PortalApiHost(string dataPath)
        {
            _data = JObject.Parse(File.ReadAllText(dataPath));
        }

        public Tuple<int, string> Answer(HttpListenerContext context)
        {
            var request = context.Request;
            var route = request.Url.AbsolutePath.Substring(Root.Length);
            var query = request.Url.Query.TrimStart('?').Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries).Select(p => p.Split(new[] { '=' }, 2))
                .GroupBy(p => p[0], StringComparer.OrdinalIgnoreCase).ToDictionary(g => g.Key, g => g.Last().Length > 1 ? Uri.UnescapeDataString(g.Last()[1].Replace('+', ' ')) : "", StringComparer.OrdinalIgnoreCase);
            var fields = new Dictionary<string, string>(query, StringComparer.OrdinalIgnoreCase);
            if (request.HasEntityBody)
                using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
                    foreach (var member in JObject.Parse(reader.ReadToEnd()).Properties().Where(m => m.Value.Type != JTokenType.Null))
                        fields[member.Name] = member.Value.Type == JTokenType.Boolean ? ((bool)member.Value ? "True" : "False") : member.Value.ToString();
            if (fields.ContainsKey("App_Key"))
            {
                var website = _data["websites"].FirstOrDefault(w => (string)w["AppKey"] == fields["App_Key"]);
                if (!fields.ContainsKey("ApiName"))
                    fields["ApiName"] = route;
                if (website == null || !fields.TryGetValue("Sign", out var sign) || sign != Sign(fields, (string)website["AppSecret"]))
                    return Error(401, "300.152.3", "无效的app_key或签名");
            }
            var session = request.Headers["Custom-Auth-Name"];
            var user = _data["users"].FirstOrDefault(u => (string)u["SessionKey"] == session);
            switch (route.TrimEnd('/').ToLower())
            {
                case "api/userlogin":
                    fields.TryGetValue("LoginName", out var name);
                    fields.TryGetValue("Password", out var password);
                    name = name ?? (query.TryGetValue("login_name", out var n) ? n : null);
                    password = password ?? (query.TryGetValue("password", out var p) ? p : null);
                    var member = _data["users"].FirstOrDefault(u => (string)u["LoginName"] == name && (string)u["Password"] == password);
                    return member == null ? Error(200, "300.1.2", "用户名或密码错误") : Json(new { SessionKey = member["SessionKey"], NativeName = member["NativeName"] });
                case "api/categories":
                    return Json(new { Categories = _data["categories"].Where(c => (string)c["WebsiteId"] == fields["WebsiteId"] && (string)c["Language"] == fields["Language"]) });
                case "api/frontsitecontact":
                    return Json(new { List = _data["contacts"][fields["CountryCode"]] ?? new JArray() });
                case "api/searchkeys":
                    return Json(new { Keys = _data["searchKeys"][fields["websiteid"]]?[fields["language"]] ?? new JArray() });
                case "api/basicdictionary":
                    return Json(new { BasicDictionaryList = _data["dictionaries"][fields["type_id"]]?[fields["language"]] ?? new JArray() });
                case "api/customernotification":
                    return Json(new { ReadCount = user == null ? 0 : (int)user["Unread"] });
                case "api/shoppingcartcount":
                    return user == null ? Error(401, "300.1.1", "请先登录") : Tuple.Create(200, (string)user["CartCount"]);
                case "api/usersinfo":
                    if (user == null)
                        return Error(401, "300.1.1", "请先登录");
                    user["Culture"] = fields["culture"];
                    return Json(new { });
                case "api/article":
                    var articles = _data["articles"].Where(a => fields.TryGetValue("id", out var id) ? (string)a["Id"] == id.Trim() : (string)a["CatalogueId"] == fields["catalogue_id"]);
                    if (fields.ContainsKey("id"))
                        return articles.Any() ? Json(articles.First()) : Error(404, "300.2.1", "文章不存在");
                    var size = int.Parse(fields["page_size"]);
                    return Json(new { Total = articles.Count(), Articles = articles.Skip((int.Parse(fields["page_index"]) - 1) * size).Take(size) });
                case "api/articlecatalogue":
                    return Json(new { Catalogues = _data["catalogues"].Where(c => (string)c["WebsiteId"] == fields["website_id"] && (string)c["Language"] == fields["language"]) });
            }
            return Error(404, "300.2.0", "没有此接口");
        }

        private static string Sign(Dictionary<string, string> fields, string secret)
        {
            var text = new StringBuilder(secret);
            foreach (var field in fields.Where(f => f.Key != "Sign" && f.Value != "" && f.Value != "0" && f.Value != Guid.Empty.ToString()).OrderBy(f => f.Key))
                text.Append(field.Key).Append(field.Value);
            text.Append(secret);
            using (var md5 = MD5.Create())
                return string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(text.ToString())).Select(b => b.ToString("x2")));
        }

        private static Tuple<int, string> Json(object value) => Tuple.Create(200, JsonConvert.SerializeObject(value));

        private static Tuple<int, string> Error(int status, string code, string message) => Tuple.Create(status, JsonConvert.SerializeObject(new { ErrCode = code, ErrMsg = message }));
    }
}
