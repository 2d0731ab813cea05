/*
 * Posts form-encoded calls to the open platform gateway and returns the parsed JSON reply. Call
 * flattens the parameter object into strings, adds the access token and a millisecond timestamp,
 * and signs everything with Sign. It then posts to a path that carries the namespace, API name and
 * app key. A reply carrying error_message or errorMessage is turned into an exception, so callers
 * only receive replies without those fields.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Mellatec.Alibaba.Proxy
{
    /// <summary>
    /// 1688 开放平台网关的客户端：地址取自 AppSettings AlibabaApiUrl，未给 AppKey/AppSecret 时用 AlibabaAppKey/AlibabaAppSecret；
    /// 请求按 1688 的方式签名（_aop_signature：以 AppSecret 对 URL 路径加按名排序的 名+值 做 HMAC-SHA1，十六进制大写），带访问令牌；
    /// 网关报错时抛出带其错误信息的异常
    /// </summary>
    internal class AlibabaGateway
    {
        private readonly string _token;
        private readonly string _appKey;
        private readonly string _appSecret;

        public AlibabaGateway(string token, string appKey = null, string appSecret = null)
        {
            _token = token;
            _appKey = appKey ?? ConfigurationManager.AppSettings["AlibabaAppKey"];
            _appSecret = appSecret ?? ConfigurationManager.AppSettings["AlibabaAppSecret"];
        }

        /// <summary>
        /// 调用 namespace/apiName；参数中的字符串原样发送，其他值发送其 JSON
        /// </summary>
        public JObject Call(string apiNamespace, string apiName, object parameters)
        {
            // The path is both the URL suffix and the first part of the signed text, so the two
            // must stay identical.
            var path = $"param2/1/{apiNamespace}/{apiName}/{_appKey}";
            // Null properties are dropped. Strings are sent as they are, and other values as
            // compact JSON; for example, a cargo list becomes one field holding [{...}].
            var form = JObject.FromObject(parameters).Properties().Where(p => p.Value.Type != JTokenType.Null)
                .ToDictionary(p => p.Name, p => p.Value.Type == JTokenType.String ? (string)p.Value : p.Value.ToString(Formatting.None));
            if (!string.IsNullOrEmpty(_token))
                form["access_token"] = _token;
            // The token and timestamp are added before signing, so the signature covers them.
            form["_aop_timestamp"] = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds().ToString();
            form["_aop_signature"] = Sign(path, form, _appSecret);
            string body;
            using (var http = new HttpClient())
                body = http.PostAsync((ConfigurationManager.AppSettings["AlibabaApiUrl"] ?? "https://gw.open.1688.com/openapi") + "/" + path, new FormUrlEncodedContent(form)).Result.Content.ReadAsStringAsync().Result;
            var reply = JObject.Parse(body);
            var error = (string)(reply["error_message"] ?? reply["errorMessage"]);
            if (error != null)
                throw new Exception(error);
            return reply;
        }

        public static string Sign(string path, IDictionary<string, string> parameters, string secret)
        {
            // Example: path p with parameters b=2 and a=1 signs the text pa1b2. Ordinal ordering
            // puts uppercase names before lowercase ones, and any existing signature entry is left
            // out.
            var text = path + string.Concat(parameters.Where(p => p.Key != "_aop_signature").OrderBy(p => p.Key, StringComparer.Ordinal).Select(p => p.Key + p.Value));
            using (var hmac = new HMACSHA1(Encoding.UTF8.GetBytes(secret ?? "")))
                return string.Concat(hmac.ComputeHash(Encoding.UTF8.GetBytes(text)).Select(b => b.ToString("X2")));
        }
    }
}
