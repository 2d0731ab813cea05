// 淘宝全球 IOP 开放平台 SDK（Iop.Api）的替身：按 IOP 协议签名（HMAC-SHA256，API 名加按名排序的 名+值，十六进制大写），
// 以表单 POST 到 serverUrl + API 名；应答的 code 不为 "0" 时是错误，GetData<T>() 把整个应答体读成 T。
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;

namespace Iop.Api
{
    public interface IIopClient
    {
        IopResponse Execute(IopRequest request);

        IopResponse Execute(IopRequest request, string accessToken);
    }

    public class IopClient : IIopClient
    {
        private readonly string _serverUrl;
        private readonly string _appKey;
        private readonly string _appSecret;

        public IopClient(string serverUrl, string appKey, string appSecret)
        {
            _serverUrl = serverUrl;
            _appKey = appKey;
            _appSecret = appSecret;
        }

        public IopResponse Execute(IopRequest request) => Execute(request, null);

        public IopResponse Execute(IopRequest request, string accessToken)
        {
            var parameters = new Dictionary<string, string>(request.Parameters)
            {
                ["app_key"] = _appKey,
                ["timestamp"] = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds().ToString(),
                ["sign_method"] = "sha256"
            };
            if (!string.IsNullOrEmpty(accessToken))
                parameters["access_token"] = accessToken;
            parameters["sign"] = Sign(request.ApiName, parameters, _appSecret);
            try
            {
                using (var http = new HttpClient())
                {
                    var body = http.PostAsync(_serverUrl + request.ApiName, new FormUrlEncodedContent(parameters)).Result.Content.ReadAsStringAsync().Result;
                    var response = JsonConvert.DeserializeObject<IopResponse>(body);
                    response.Body = body;
                    return response;
                }
            }
            catch (Exception e) when (e is AggregateException || e is HttpRequestException || e is JsonException)
            {
                return new IopResponse { Code = "IopClientError", Message = e.Message };
            }
        }

        /// <summary>
        /// HMAC-SHA256(secret, API 名 + 按名排序的 名+值)，十六进制大写
        /// </summary>
        public static string Sign(string apiName, IDictionary<string, string> parameters, string secret)
        {
            var text = apiName + string.Concat(parameters.Where(p => p.Key != "sign").OrderBy(p => p.Key, StringComparer.Ordinal).Select(p => p.Key + p.Value));
            using (var hmac = new HMACSHA256(Encoding.UTF8.GetBytes(secret ?? "")))
                return string.Concat(hmac.ComputeHash(Encoding.UTF8.GetBytes(text)).Select(b => b.ToString("X2")));
        }
    }

    public class IopRequest
    {
        public string ApiName { get; private set; }

        public Dictionary<string, string> Parameters { get; } = new Dictionary<string, string>();

        public void SetApiName(string apiName) => ApiName = apiName;

        /// <summary>
        /// 值为 null 的参数不发送
        /// </summary>
        public void AddApiParameter(string key, string value)
        {
            if (value != null)
                Parameters[key] = value;
        }
    }

    public class IopResponse
    {
        [JsonProperty("code")]
        public string Code { get; set; }

        [JsonProperty("message")]
        public string Message { get; set; }

        [JsonIgnore]
        public string Body { get; set; }

        public bool IsError() => Code != null && Code != "0";

        public T GetData<T>() => JsonConvert.DeserializeObject<T>(Body);
    }
}
