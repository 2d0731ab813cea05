using System.Net.Http;
using Newtonsoft.Json;

namespace Dorbetix.Services.Model
{
    /// <summary>
    /// DAJI 接口请求：路由与方法；其余带 JsonProperty 的属性为接口参数
    /// </summary>
    public abstract class BaseRequest
    {
        /// <summary>
        /// JsonIgnore keeps the route out of both the GET query and the POST body.
        /// </summary>
        [JsonIgnore]
        public string ApiRoute { get; set; }

        [JsonIgnore]
        public HttpMethod Method { get; set; }
    }

    /// <summary>
    /// DAJI 接口应答：code 为 200 时成功
    /// </summary>
    public class BaseReponse
    {
        /// <summary>
        /// If the reply has no "code", Code stays 0, which is not success.
        /// </summary>
        [JsonProperty("code")]
        public int Code { get; set; }
    }

    public class BaseReponse<T> : BaseReponse
    {
        [JsonProperty("data")]
        public T Data { get; set; }
    }
}
