// 商城网站的替身（淘宝、天猫、1688、拼多多、快代理等）：HttpHelper 按 HttpHostMap 把这些主机的请求发到 /shop/<主机>/<路径>。
// 页面取自 data/shop.json 列出的 data/shop/ 文件，按主机、路径及请求中某参数（查询串、表单或 JSON 里的商品号、订单号、偏移量）的值查找；
// 同一主机中最先匹配的条目作答（多个参数写作 "q&s" 与 "袜子&0"；value 为 null 的参数须不在请求中；cookie 为须带的 Cookie 名），没有路径与参数的条目是该站的“找不到”页或登录页。
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using Newtonsoft.Json;

namespace Mellatec.Stubs
{
    public class ShopHost
    {
        public class Page
        {
            public string Host { get; set; }
            public string Path { get; set; }
            public string Key { get; set; }
            public string Value { get; set; }
            public string File { get; set; }
            public int Status { get; set; } = 200;
            public string Location { get; set; }
            public string SetCookie { get; set; }
            public string Charset { get; set; }
            public string Cookie { get; set; }
        }

        private readonly List<Page> _pages;
        private readonly string _folder;

        public ShopHost(string indexPath)
        {
            _pages = JsonConvert.DeserializeObject<List<Page>>(System.IO.File.ReadAllText(indexPath));
            _folder = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(indexPath), "shop");
        }

        /// <summary>
        /// /shop/主机/路径?参数 → 该主机的页面
        /// </summary>
        public Tuple<int, string> Answer(HttpListenerContext context)
        {
            var request = context.Request;
            var response = context.Response;
            var parts = request.Url.AbsolutePath.Substring("/shop/".Length).Split(new[] { '/' }, 2);
            var host = parts[0];
            var path = "/" + (parts.Length > 1 ? parts[1] : "");
            string body;
            using (var reader = new StreamReader(request.InputStream, Encoding.UTF8)) body = reader.ReadToEnd();
            var parameters = GetParameters(request.Url.Query.TrimStart('?') + "&" + body);
            var cookie = request.Headers["Cookie"] ?? "";
            var page = _pages.FirstOrDefault(p => p.Host == host && (p.Path == null || p.Path == path)
                && (p.Key == null || p.Key.Split('&').Select((key, i) => (parameters.TryGetValue(key, out var value) ? value : null) == p.Value?.Split('&')[i]).All(match => match))
                && (p.Cookie == null || Regex.IsMatch(cookie, @"(^|;\s*)" + Regex.Escape(p.Cookie) + "=")));
            if (page == null)
                return Tuple.Create(404, "{\"error\":\"no such site\"}");
            response.StatusCode = page.Status;
            if (page.Location != null) response.RedirectLocation = page.Location;
            if (page.SetCookie != null) response.Headers.Add("Set-Cookie", page.SetCookie);
            var bytes = new byte[0];
            if (page.File != null)
            {
                var text = System.IO.File.ReadAllText(System.IO.Path.Combine(_folder, page.File));
                var encoding = page.Charset == null ? Encoding.UTF8 : Encoding.GetEncoding(page.Charset);
                bytes = encoding.GetBytes(text);
                response.ContentType = page.File.EndsWith(".html") ? (page.Charset == null ? "text/html; charset=utf-8" : "text/html") : "application/json; charset=utf-8";
            }
            response.OutputStream.Write(bytes, 0, bytes.Length);
            response.Close();
            return null;
        }

        /// <summary>
        /// 查询串与表单的参数，以及其中 JSON 的成员（如 data={"itemNumId":"..."}）
        /// </summary>
        private static Dictionary<string, string> GetParameters(string text)
        {
            var parameters = new Dictionary<string, string>();
            foreach (var pair in text.Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries).Select(p => p.Split(new[] { '=' }, 2)))
            {
                var value = pair.Length > 1 ? Uri.UnescapeDataString(pair[1].Replace('+', ' ')) : "";
                if (!parameters.ContainsKey(pair[0])) parameters[pair[0]] = value;
                foreach (Match member in Regex.Matches(value, @"""(\w+)""\s*:\s*""?([^"",}]*)"))
                    if (!parameters.ContainsKey(member.Groups[1].Value)) parameters[member.Groups[1].Value] = member.Groups[2].Value;
            }
            return parameters;
        }
    }
}
