/*
 * Sends HTTP requests to the portal's back-end services and turns each JSON reply into a response
 * object. GetApiConfig maps an ApiType to a root address read through ApiConfig, and the other
 * methods either call it or take an address from the caller. Methods that take a MellatecRequest
 * first require a non-empty ApiName, and most then fill req.Sign through SignUtils before the
 * request becomes a query through WebUtils.BuildGetUrl or a JSON body. Apart from GetStringForUrl,
 * which reads through WebClient, each method builds and disposes its own HttpClient, adds ClientIp
 * and User-Agent headers from WebUtils, and blocks on the task results, so every call is
 * synchronous to its caller.
 */
using System;
using System.Text;
using System.Net.Http;
using Newtonsoft.Json;
using Mellatec.Portal.Model.Enums;
using Mellatec.Api;
using Mellatec.Configuration.Api;
using System.Net.Http.Headers;
using System.Net;
using System.IO;
using Mellatec.Portal.ApiClient.Helpers;

namespace Mellatec.Portal.ApiClient
{
    /// <summary>
    /// 默认ApiClient http请求类
    /// </summary>
    public class DefaultApiClient
    {
        /// <summary>
        /// Returns the configured root address for apiType, fetching the settings through
        /// ApiConfig.GetConfig on each call; name is used only to build the error message.
        /// </summary>
        public static string GetApiConfig(ApiType apiType)
        {
            // Both start empty, so an ApiType with no case below falls to default and ends in the
            // throw with an empty name.
            string apiurl = string.Empty;
            string name = string.Empty;

            ApiConfigInfo apiConfig = ApiConfig.GetConfig();
            switch (apiType)
            {
                case ApiType.UserApi:
                    apiurl = apiConfig.UserApiRoot;
                    name = ApiRootInfo.UserApiRoot.ToString();
                    break;
                case ApiType.BankApi:
                    apiurl = apiConfig.BankApiRoot;
                    name = ApiRootInfo.BankApiRoot.ToString();
                    break;
                case ApiType.ShareApi:
                    apiurl = apiConfig.ShareApiRoot;
                    name = ApiRootInfo.ShareApiRoot.ToString();
                    break;
                case ApiType.BasicDataApi:
                    apiurl = apiConfig.BasicDataApiRoot;
                    name = ApiRootInfo.BasicDataApiRoot.ToString();
                    break;
                case ApiType.FuturesApi:
                    apiurl = apiConfig.FuturesApiRoot;
                    name = ApiRootInfo.FuturesApiRoot.ToString();
                    break;
                case ApiType.PelbeRexShopCartApi:
                    apiurl = apiConfig.PelbeRexShopCartApiRoot;
                    name = ApiRootInfo.PelbeRexShopCartApiRoot.ToString();
                    break;
                case ApiType.PelbeRexOrdersApi:
                    apiurl = apiConfig.PelbeRexOrdersApiRoot;
                    name = ApiRootInfo.PelbeRexOrdersApiRoot.ToString();
                    break;
                case ApiType.PelbeRexItemApi:
                    apiurl = apiConfig.PelbeRexItemApiRoot;
                    name = ApiRootInfo.PelbeRexItemApiRoot.ToString();
                    break;
                case ApiType.PelbeRexArticlesApi:
                    apiurl = apiConfig.PelbeRexArticlesApiRoot;
                    name = ApiRootInfo.PelbeRexArticlesApiRoot.ToString();
                    break;
                case ApiType.GrabGoodsApi:
                    apiurl = apiConfig.GrabGoodsApiRoot;
                    name = ApiRootInfo.GrabGoodsApiRoot.ToString();
                    break;
                case ApiType.ShopFrontendApi:
                    apiurl = apiConfig.ShopFrontendApiRoot;
                    name = ApiRootInfo.ShopFrontendApiRoot.ToString();
                    break;
                case ApiType.ImagesApi:
                    apiurl = apiConfig.ImagesApiRoot;
                    name = ApiRootInfo.ImagesApiRoot.ToString();
                    break;
                case ApiType.AmazonProductsApi:
                    apiurl = apiConfig.AmazonProductsApiRoot;
                    name = ApiRootInfo.AmazonProductsApiRoot.ToString();
                    break;
                case ApiType.AmazonUserApi:
                    apiurl = apiConfig.AmazonUserApiRoot;
                    name = ApiRootInfo.AmazonUserApiRoot.ToString();
                    break;
                case ApiType.AppActivityApi:
                    apiurl = apiConfig.AppActivityApiRoot;
                    name = ApiRootInfo.AppActivityApiRoot.ToString();
                    break;
                case ApiType.SellersApi:
                    apiurl = apiConfig.SellersApiRoot;
                    name = ApiRootInfo.SellersApiRoot.ToString();
                    break;
                case ApiType.AuthApi:
                    apiurl = apiConfig.AuthApiRoot;
                    name = ApiRootInfo.AuthApiRoot.ToString();
                    break;
                default:
                    break;
            }
            // A missing or empty root throws here, so every returned root is non-empty; for
            // example, ApiType.BankApi with BankApiRoot unset throws with the name taken from
            // ApiRootInfo.BankApiRoot.
            if (string.IsNullOrEmpty(apiurl))
            {
                throw new System.Exception($"没有配置名称为 {name} 对应的confing节点");
            }
            return apiurl;
        }




        /// <summary>
        /// GET against a configured root: it signs req, resolves the root with GetApiConfig, sends
        /// the URL built from req relative to that root and reads the reply body as T.
        /// </summary>
        public static T DoGet<T, V>(V req, ApiType apiType)
        where T : MellatecResponse
        where V : MellatecRequest


        {
            // Every request-based overload has this check, so an empty ApiName throws before any
            // signing, config lookup or network work.
            if (string.IsNullOrEmpty(req.ApiName))
            {
                throw new Exception("ApiName初始化异常,请检查Request");
            }

            // Sign is filled before BuildGetUrl runs, so the URL is built from the signed request.
            SignUtils<V> sign = new SignUtils<V>(req);
            req.Sign = sign.SignRequest();

            string apiurl = GetApiConfig(apiType);

            using HttpClient httpClient = new HttpClient
            {
                BaseAddress = new Uri(apiurl),
            };

            // ClientIp and User-Agent come from WebUtils and are sent as default headers on this
            // one-request client.
            httpClient.DefaultRequestHeaders.Add("ClientIp", WebUtils.GetClientIp());
            httpClient.DefaultRequestHeaders.Add("User-Agent", WebUtils.GetUserAgent());

            httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            // If BuildGetUrl returns a relative path, standard Uri rules resolve it against
            // BaseAddress, and a root without a trailing slash then loses its last path segment.
            string url = WebUtils.BuildGetUrl(req);
            // Blocking on Result makes the call synchronous; a failed send surfaces wrapped in an
            // AggregateException.
            HttpResponseMessage response = httpClient.GetAsync(url).Result;
            // The status code is not checked, so whatever body comes back, success or error, is
            // deserialized into T.
            return response.Content.ReadAsAsync<T>().Result;
        }

        /// <summary>
        /// Same steps as the ApiType overload, but the caller supplies the root address, so no
        /// config lookup takes place.
        /// </summary>
        public static T DoGet<T, V>(V req, string apiUrl)
        where T : MellatecResponse
        where V : MellatecRequest
        {
            if (string.IsNullOrEmpty(req.ApiName))
            {
                throw new Exception("ApiName初始化异常,请检查Request");
            }

            SignUtils<V> sign = new SignUtils<V>(req);
            req.Sign = sign.SignRequest();

            using HttpClient httpClient = new HttpClient
            {
                BaseAddress = new Uri(apiUrl),
            };

            httpClient.DefaultRequestHeaders.Add("ClientIp", WebUtils.GetClientIp());
            httpClient.DefaultRequestHeaders.Add("User-Agent", WebUtils.GetUserAgent());

            httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            string url = WebUtils.BuildGetUrl(req);
            HttpResponseMessage response = httpClient.GetAsync(url).Result;
            return response.Content.ReadAsAsync<T>().Result;
        }


        /// <summary>
        /// 通过指定url调用Api方法
        /// </summary>
        public static T DoGet<T, V>(V req, string user_session_key, string user_authtype, string apiurl)
            where T : MellatecResponse
            where V : MellatecRequest
        {
            // GET to a caller-given root that also sends the session key and auth type; the
            // signature is set before BuildGetUrl so the query is built from the signed request.
            if (string.IsNullOrEmpty(req.ApiName))
            {
                throw new Exception("ApiName初始化异常,请检查Request");
            }

            SignUtils<V> sign = new SignUtils<V>(req);
            req.Sign = sign.SignRequest();

            string url = WebUtils.BuildGetUrl(req);

            using HttpClient httpClient = new HttpClient
            {
                BaseAddress = new Uri(apiurl),
            };

            httpClient.DefaultRequestHeaders.Add("ClientIp", WebUtils.GetClientIp());
            httpClient.DefaultRequestHeaders.Add("User-Agent", WebUtils.GetUserAgent());

            httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            // Custom-Auth-Name carries the session key and Custom-Auth-Type the auth type, letting
            // the back end identify the user on this request.
            httpClient.DefaultRequestHeaders.Add("Custom-Auth-Name", user_session_key);
            httpClient.DefaultRequestHeaders.Add("Custom-Auth-Type", user_authtype);
            HttpResponseMessage response = httpClient.GetAsync(url).Result;
            return response.Content.ReadAsAsync<T>().Result;
        }



        /// <summary>
        /// Authenticated GET whose root comes from GetApiConfig; the query is built before the root
        /// is looked up, so a missing root throws only after req.Sign has been set.
        /// </summary>
        public static T DoGet<T, V>(V req, string user_session_key, string user_authtype, ApiType apiType)
       where T : MellatecResponse
       where V : MellatecRequest
        {
            if (string.IsNullOrEmpty(req.ApiName))
            {
                throw new Exception("ApiName初始化异常,请检查Request");
            }

            SignUtils<V> sign = new SignUtils<V>(req);
            req.Sign = sign.SignRequest();

            string url = WebUtils.BuildGetUrl(req);

            string apiurl = GetApiConfig(apiType);

            using HttpClient httpClient = new HttpClient
            {
                BaseAddress = new Uri(apiurl),
            };

            httpClient.DefaultRequestHeaders.Add("ClientIp", WebUtils.GetClientIp());
            httpClient.DefaultRequestHeaders.Add("User-Agent", WebUtils.GetUserAgent());

            httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            httpClient.DefaultRequestHeaders.Add("Custom-Auth-Name", user_session_key);
            httpClient.DefaultRequestHeaders.Add("Custom-Auth-Type", user_authtype);
            HttpResponseMessage response = httpClient.GetAsync(url).Result;
            return response.Content.ReadAsAsync<T>().Result;
        }



        /// <summary>
        /// Sends req as a JSON body with the session headers, using POST or PUT as accessType says,
        /// to the configured root followed by ApiName.
        /// </summary>
        public static T DoPost<T, V>(V req, AccessType accessType, string user_session_key, string user_authtype, ApiType apiType, string user_agent = "")
        where T : MellatecResponse
        where V : MellatecRequest
        {
            if (string.IsNullOrEmpty(req.ApiName))
            {
                throw new Exception("ApiName初始化异常,请检查Request");
            }
            // The root is looked up before signing, so a missing root throws before req.Sign is
            // changed.
            string apiurl = GetApiConfig(apiType);
            using HttpClient httpClient = new HttpClient();


            // Signing happens before SerializeObject so that the JSON body carries the signature.
            SignUtils<V> sign = new SignUtils<V>(req);
            req.Sign = sign.SignRequest();

            // StringContent defaults to text/plain; the ContentType is replaced with
            // application/json so the server reads the body as JSON.
            HttpContent content = new StringContent(JsonConvert.SerializeObject(req));
            content.Headers.ContentType = new MediaTypeHeaderValue("application/json");

            httpClient.DefaultRequestHeaders.Add("ClientIp", WebUtils.GetClientIp());
            httpClient.DefaultRequestHeaders.Add("User-Agent", WebUtils.GetUserAgent());
            httpClient.DefaultRequestHeaders.Add("Custom-Auth-Name", user_session_key);
            httpClient.DefaultRequestHeaders.Add("Custom-Auth-Type", user_authtype);


            HttpResponseMessage response = null;

            // Only Post and Put send a request; any other AccessType sends nothing and leaves
            // response null.
            if (accessType == AccessType.Post)
            {
                // The target is plain string concatenation, so the root must end with a slash
                // unless ApiName starts with one; a root ending in a slash plus ApiName orders/add
                // gives the root followed by orders/add.
                response = httpClient.PostAsync(apiurl + req.ApiName, content).Result;
            }
            else if (accessType == AccessType.Put)
            {
                response = httpClient.PutAsync(apiurl + req.ApiName, content).Result;
            }

            return response.Content.ReadAsAsync<T>().Result;
        }

        /// <summary>
        /// DELETE with session headers; the parameters travel in the query built from the signed
        /// req, and no body is sent.
        /// </summary>
        public static T DoDelete<T, V>(V req, string user_session_key, string user_authtype, ApiType apiType)
      where T : MellatecResponse
      where V : MellatecRequest
        {
            if (string.IsNullOrEmpty(req.ApiName))
            {
                throw new Exception("ApiName初始化异常,请检查Request");
            }

            SignUtils<V> sign = new SignUtils<V>(req);
            req.Sign = sign.SignRequest();
            string url = WebUtils.BuildGetUrl(req);

            string apiurl = GetApiConfig(apiType);

            using HttpClient httpClient = new HttpClient
            {
                BaseAddress = new Uri(apiurl),
            };

            httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            httpClient.DefaultRequestHeaders.Add("ClientIp", WebUtils.GetClientIp());
            httpClient.DefaultRequestHeaders.Add("User-Agent", WebUtils.GetUserAgent());

            httpClient.DefaultRequestHeaders.Add("Custom-Auth-Name", user_session_key);
            httpClient.DefaultRequestHeaders.Add("Custom-Auth-Type", user_authtype);
            HttpResponseMessage response = httpClient.DeleteAsync(url).Result;
            return response.Content.ReadAsAsync<T>().Result;
        }


        /// <summary>
        /// Unauthenticated POST or PUT to the configured root plus ApiName, with the signed req as
        /// its JSON body.
        /// </summary>
        public static T DoPost<T, V>(V req, AccessType accessType, ApiType apiType)
       where T : MellatecResponse
       where V : MellatecRequest
        {
            if (string.IsNullOrEmpty(req.ApiName))
            {
                throw new Exception("ApiName初始化异常,请检查Request");
            }
            string apiurl = GetApiConfig(apiType);
            using HttpClient httpClient = new HttpClient();

            httpClient.DefaultRequestHeaders.Add("ClientIp", WebUtils.GetClientIp());
            httpClient.DefaultRequestHeaders.Add("User-Agent", WebUtils.GetUserAgent());

            SignUtils<V> sign = new SignUtils<V>(req);
            req.Sign = sign.SignRequest();

            HttpContent content = new StringContent(JsonConvert.SerializeObject(req));
            content.Headers.ContentType = new MediaTypeHeaderValue("application/json");

            HttpResponseMessage response = null;

            if (accessType == AccessType.Post)
            {
                response = httpClient.PostAsync(apiurl + req.ApiName, content).Result;
            }
            else if (accessType == AccessType.Put)
            {
                response = httpClient.PutAsync(apiurl + req.ApiName, content).Result;
            }

            return response.Content.ReadAsAsync<T>().Result;
        }

        /// <summary>
        /// GET that takes a ready path instead of a request object, so there is no ApiName check
        /// and no signature; controllerPath is resolved against the configured root, and T has no
        /// constraint, so any JSON shape can be read.
        /// </summary>
        public static T DoGetResult<T>(string controllerPath, string user_session_key, string user_authtype,  ApiType apiType)
        {
           
            
            string apiurl = GetApiConfig(apiType);
            using HttpClient httpClient = new HttpClient
            {
                BaseAddress = new Uri(apiurl),
            };

            httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            httpClient.DefaultRequestHeaders.Add("ClientIp", WebUtils.GetClientIp());
            httpClient.DefaultRequestHeaders.Add("User-Agent", WebUtils.GetUserAgent());
            httpClient.DefaultRequestHeaders.Add("Custom-Auth-Name", user_session_key);
            httpClient.DefaultRequestHeaders.Add("Custom-Auth-Type", user_authtype);

           

            HttpResponseMessage response = httpClient.GetAsync(controllerPath).Result;

            return response.Content.ReadAsAsync<T>().Result;
        }


        /// <summary>
        /// Same as the overload above, but without the Custom-Auth headers.
        /// </summary>
        public static T DoGetResult<T>(string controllerPath, ApiType apiType)
        {
            
            string apiurl = GetApiConfig(apiType);
            using HttpClient httpClient = new HttpClient
            {
                BaseAddress = new Uri(apiurl),
            };

            httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            httpClient.DefaultRequestHeaders.Add("ClientIp", WebUtils.GetClientIp());
            httpClient.DefaultRequestHeaders.Add("User-Agent", WebUtils.GetUserAgent());
   

            HttpResponseMessage response = httpClient.GetAsync(controllerPath).Result;

            return response.Content.ReadAsAsync<T>().Result;

        }


        /// <summary>
        /// Same raw GET, but against a caller-given root, so GetApiConfig is not used.
        /// </summary>
        public static T DoGetResult<T>(string controllerPath, string apiUrl)
        {

            using HttpClient httpClient = new HttpClient
            {
                BaseAddress = new Uri(apiUrl),
            };

            httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            httpClient.DefaultRequestHeaders.Add("ClientIp", WebUtils.GetClientIp());
            httpClient.DefaultRequestHeaders.Add("User-Agent", WebUtils.GetUserAgent());


            HttpResponseMessage response = httpClient.GetAsync(controllerPath).Result;

            return response.Content.ReadAsAsync<T>().Result;

        }



        /// <summary>
        /// Like DoPost with a configured root, but SignUtils is never called, so the serialized
        /// Sign is whatever value the caller left in req.
        /// </summary>
        public static T DoPostResult<T, V>(V req, AccessType accessType, ApiType apiType)
       where T : MellatecResponse
       where V : MellatecRequest
        {
            if (string.IsNullOrEmpty(req.ApiName))
            {
                throw new Exception("ApiName初始化异常,请检查Request");
            }
            string apiurl = GetApiConfig(apiType);
            using HttpClient httpClient = new HttpClient();

            // req is serialized straight away with no signing step before it.
            HttpContent content = new StringContent(JsonConvert.SerializeObject(req));
            content.Headers.ContentType = new MediaTypeHeaderValue("application/json");


            httpClient.DefaultRequestHeaders.Add("ClientIp", WebUtils.GetClientIp());
            httpClient.DefaultRequestHeaders.Add("User-Agent", WebUtils.GetUserAgent());

            HttpResponseMessage response = null;

            if (accessType == AccessType.Post)
            {
                response = httpClient.PostAsync(apiurl + req.ApiName, content).Result;
            }
            else if (accessType == AccessType.Put)
            {
                response = httpClient.PutAsync(apiurl + req.ApiName, content).Result;
            }

            return response.Content.ReadAsAsync<T>().Result;
        }

        /// <summary>
        /// The authenticated form of DoPostResult: it sends the session headers and, again, sets no
        /// signature, so req is serialized as the caller built it.
        /// </summary>
        public static T DoPostResult<T, V>(V req, AccessType accessType,   string user_session_key, string user_authtype, ApiType apiType, string user_agent = "")
        where T : MellatecResponse
        where V : MellatecRequest
        {
            if (string.IsNullOrEmpty(req.ApiName))
            {
                throw new Exception("ApiName初始化异常,请检查Request");
            }
            string apiurl = GetApiConfig(apiType);
            using HttpClient httpClient = new HttpClient();

            HttpContent content = new StringContent(JsonConvert.SerializeObject(req));
            content.Headers.ContentType = new MediaTypeHeaderValue("application/json");

            httpClient.DefaultRequestHeaders.Add("ClientIp", WebUtils.GetClientIp());
            httpClient.DefaultRequestHeaders.Add("User-Agent", WebUtils.GetUserAgent());
            httpClient.DefaultRequestHeaders.Add("Custom-Auth-Name", user_session_key);
            httpClient.DefaultRequestHeaders.Add("Custom-Auth-Type", user_authtype);
  

            HttpResponseMessage response = null;

            if (accessType == AccessType.Post)
            {
                response = httpClient.PostAsync(apiurl + req.ApiName, content).Result;
            }
            else if (accessType == AccessType.Put)
            {
                response = httpClient.PutAsync(apiurl + req.ApiName, content).Result;
            }

            return response.Content.ReadAsAsync<T>().Result;
        }


        /// <summary>
        /// 指定url调用方法
        /// </summary>
        public static T DoPost<T, V>(V req, AccessType accessType, string user_session_key, string user_authtype,  string apiurl)
            where T : MellatecResponse
            where V : MellatecRequest
        {
            // Authenticated POST or PUT to a caller-given root; apiurl is used only in the
            // concatenation with ApiName, so it is not parsed as a Uri until the request is sent.
            if (string.IsNullOrEmpty(req.ApiName))
            {
                throw new Exception("ApiName初始化异常,请检查Request");
            }
          
            using HttpClient httpClient = new HttpClient();


            SignUtils<V> sign = new SignUtils<V>(req);
            req.Sign = sign.SignRequest();

            HttpContent content = new StringContent(JsonConvert.SerializeObject(req));
            content.Headers.ContentType = new MediaTypeHeaderValue("application/json");

            httpClient.DefaultRequestHeaders.Add("ClientIp", WebUtils.GetClientIp());
            httpClient.DefaultRequestHeaders.Add("User-Agent", WebUtils.GetUserAgent());
            httpClient.DefaultRequestHeaders.Add("Custom-Auth-Name", user_session_key);
            httpClient.DefaultRequestHeaders.Add("Custom-Auth-Type", user_authtype);


            HttpResponseMessage response = null;

            if (accessType == AccessType.Post)
            {
                response = httpClient.PostAsync(apiurl + req.ApiName, content).Result;
            }
            else if (accessType == AccessType.Put)
            {
                response = httpClient.PutAsync(apiurl + req.ApiName, content).Result;
            }

            return response.Content.ReadAsAsync<T>().Result;
        }


        /// <summary>
        /// Unauthenticated POST or PUT to a caller-given root, with the signed req as its JSON
        /// body.
        /// </summary>
        public static T DoPost<T, V>(V req, AccessType accessType, string apiurl)
            where T : MellatecResponse
            where V : MellatecRequest
        {
            if (string.IsNullOrEmpty(req.ApiName))
            {
                throw new Exception("ApiName初始化异常,请检查Request");
            }

            using HttpClient httpClient = new HttpClient();
            httpClient.DefaultRequestHeaders.Add("ClientIp", WebUtils.GetClientIp());
            httpClient.DefaultRequestHeaders.Add("User-Agent", WebUtils.GetUserAgent());

            SignUtils<V> sign = new SignUtils<V>(req);
            req.Sign = sign.SignRequest();

            HttpContent content = new StringContent(JsonConvert.SerializeObject(req));
            content.Headers.ContentType = new MediaTypeHeaderValue("application/json");

            HttpResponseMessage response = null;

            if (accessType == AccessType.Post)
            {
                response = httpClient.PostAsync(apiurl + req.ApiName, content).Result;
            }
            else if (accessType == AccessType.Put)
            {
                response = httpClient.PutAsync(apiurl + req.ApiName, content).Result;
            }

            return response.Content.ReadAsAsync<T>().Result;
        }



        /// <summary>
        /// Reads the whole response from url into memory as one string and decodes it as UTF-8
        /// unless a byte order mark says otherwise; neither the status nor the headers are checked.
        /// </summary>
        public static string GetStringForUrl(string url)
        {
            using WebClient wc = new WebClient();
            using Stream sr = wc.OpenRead(url);//接收服务器返回的XML数据
            using StreamReader reader = new StreamReader(sr, Encoding.UTF8);
            string xmlstring = reader.ReadToEnd();

            return xmlstring;
        }
        

      
      
        
       
    }




}
