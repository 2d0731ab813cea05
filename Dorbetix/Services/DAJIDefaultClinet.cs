/*
 * Sends a request object to the remote open API and deserializes the JSON reply into the response
 * type. The request carries its own route and method. Every other serialized property becomes a
 * parameter: in the query string for GET, and in a JSON body for other methods. Aggregate, HTTP
 * and JSON failures come back as a response whose Code is 503 rather than as exceptions.
 */
using System;
using System.Configuration;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Text;
using Dorbetix.Services.Model;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Dorbetix.Services
{
    /// <summary>
    /// DAJI 开放接口的客户端：地址与 appKey/appSecret 取自 AppSettings DajiApiUrl、DajiAppKey、DajiAppSecret；
    /// GET 的参数在查询串中，POST 的参数为 JSON；请求不通时应答的 Code 不是 200
    /// </summary>
    public static class DAJIDefaultClinet<TRequest, TResponse>
        where TRequest : BaseRequest
        where TResponse : BaseReponse, new()
    {
        public static TResponse Invoke(TRequest request)
        {
            // The base URL falls back to a fixed host when DajiApiUrl is unset, and missing key
            // settings become empty strings. So the query string always starts with appKey and
            // appSecret, and later parameters can be appended with &.
            var url = (ConfigurationManager.AppSettings["DajiApiUrl"] ?? "https://openapi.dajisaas.com") + request.ApiRoute
                + "?appKey=" + Uri.EscapeDataString(ConfigurationManager.AppSettings["DajiAppKey"] ?? "") + "&appSecret=" + Uri.EscapeDataString(ConfigurationManager.AppSettings["DajiAppSecret"] ?? "");
            // ApiRoute and Method are marked JsonIgnore, so fields holds only the interface
            // parameters.
            var fields = JObject.FromObject(request);
            try
            {
                using (var http = new HttpClient())
                {
                    // For GET, each property value is read as a JValue and formatted with the
                    // invariant culture, so this path expects scalar parameters. A null value
                    // becomes an empty string, giving for example &name= with nothing after it.
                    var response = request.Method == HttpMethod.Get
                        ? http.GetAsync(url + string.Concat(fields.Properties().Select(p => "&" + p.Name + "=" + Uri.EscapeDataString(Convert.ToString(((JValue)p.Value).Value, CultureInfo.InvariantCulture))))).Result
                        : http.PostAsync(url, new StringContent(fields.ToString(Formatting.None), Encoding.UTF8, "application/json")).Result;
                    // The body is deserialized whatever the HTTP status is. A body that is not
                    // valid JSON throws a JsonException and so yields the 503 response.
                    return JsonConvert.DeserializeObject<TResponse>(response.Content.ReadAsStringAsync().Result);
                }
            }
            catch (Exception e) when (e is AggregateException || e is HttpRequestException || e is JsonException)
            {
                return new TResponse { Code = 503 };
            }
        }
    }
}
