/*
 * Extends BasePage with helpers that log users in through the shared API client and fetch article
 * data over HTTP. The login methods build a request from the app key configuration, send it
 * through DefaultApiClient, and rethrow any failure as a plain Exception carrying a prefix and the
 * original message. Each article method creates and disposes its own HttpClient, sets BaseAddress
 * from the caller's URL, asks for JSON, and blocks on .Result. Results come back through out
 * parameters: the raw response, plus the deserialized body for four of the five methods. Bodies
 * are read without checking the status code, so callers must inspect the response themselves.
 */
using System;
using System.Net.Http;
using Mellatec.Api;
using Mellatec.Api.Request;
using Mellatec.Api.Response;
using Mellatec.Portal.ApiClient;
using Mellatec.Portal.ApiClient.Helpers;
using Mellatec.Portal.Model.Enums;
using Mellatec.Server.Services;
using Mellatec.Web.UI.Pages;

namespace Mellatec.Portal.Utils
{
    public class PortalPage : BasePage
    {
        /// <summary>
        /// Each call gets a fresh UniqueId GUID along with the current language and website id. On
        /// any exception, the message and stack trace are logged, then a new Exception is thrown
        /// with only the message text and no inner exception attached.
        /// </summary>
        public void LoginForPelbeRex(string loginName, string password, out UserLoginGetResponse login)
        {
            try
            {

                var Language = LanguageFilter.GetLanguage();
                var WebSite = AppKeyHelper.GetAppKey();
                UserLoginRequest loginForGxRequest = new UserLoginRequest()
                {
                    App_Key = WebSite.AppKey,
                    Language = Language,
                    UniqueId = Guid.NewGuid(),
                    WebsiteId = WebSite.WebsiteId,
                    LoginName = loginName,
                    Password = password
                };
               // Sent as a POST with AccessType.App against the PelbeRex API type.
               login = DefaultApiClient.DoPost<UserLoginGetResponse, UserLoginRequest>(loginForGxRequest,AccessType.App,ApiType.PelbeRex);


            }
            catch (Exception e)
            {
                Mellatec.Trace.ServerSide.Instance.Info("用户登录", e.Message+","+e.StackTrace);
                throw new Exception("登录服务异常:" + e.Message);
            }
        }

        /// <summary>
        /// Produces the same response type but sends a GET with snake_case fields and
        /// is_need_active as the string "false". It includes no language or website id, and
        /// failures are rethrown without being logged.
        /// </summary>
        public void LoginForComeMall(string loginName, string Password, out UserLoginGetResponse login)
        {
            try
            {
                UserLoginGetRequest req = new UserLoginGetRequest()
                {
                    App_Key = AppKeyHelper.GetAppKey().AppKey,
                    UniqueId = Guid.NewGuid(),
                    login_name = loginName,
                    password = Password,
                    is_need_active = "false"
                };
                login = DefaultApiClient.DoGet<UserLoginGetResponse, UserLoginGetRequest>(req, ApiType.PelbeRex);
            }
            catch (Exception e)
            {
                throw new Exception("登录服务异常:" + e.Message);
            }

        }

        /// <summary>
        /// Chooses one of three fixed article ids by language: "CN", "EN", or any other value such
        /// as "KH". Equals is case-sensitive, and a null Language throws. The session key and auth
        /// type travel as the custom auth headers.
        /// </summary>
        public void GetTitle(string ApiServerUrl,Guid SessionKey, string AuthType, string Language, out HttpResponseMessage response, out ArticleGetResponse products)
        {
            using HttpClient httpClient = new HttpClient();
            httpClient.BaseAddress = new Uri(ApiServerUrl);
            httpClient.DefaultRequestHeaders.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));
            httpClient.DefaultRequestHeaders.Add("Custom-Auth-Name", SessionKey.ToString());
            httpClient.DefaultRequestHeaders.Add("Custom-Auth-Type", AuthType);
            response = null;
            if (Language.Equals("CN"))
            {
                response = httpClient.GetAsync("api/article/?Id=3e81c82d-61d1-4262-adcd-31845e350c23 ").Result;
            }
            else if (Language.Equals("EN"))
            {
                response = httpClient.GetAsync("api/article/?Id=fdf8a0ef-da01-4378-9433-95c69861a0de").Result;
            }
            else
            {
                response = httpClient.GetAsync("api/article/?Id=2ee59ee5-4fe5-4e2b-bad4-092dfce700a1").Result;
            }
            
            // The body is deserialized whatever the status code, so an error response still
            // reaches ReadAsAsync.
            products = response.Content.ReadAsAsync<ArticleGetResponse>().Result;
        }

        /// <summary>
        /// Authenticated variant that returns only the response and leaves parsing to the caller.
        /// When CatalogueId is null or empty, no request is made and response stays null.
        /// </summary>
        public void GetArticleList(string ApiServerUrl, Guid SessionKey, string AuthType, string CatalogueId, int PageSize, int PageIndex, out HttpResponseMessage response)
        {
            response = null;
            using HttpClient httpClient = new HttpClient();
            httpClient.BaseAddress = new Uri(ApiServerUrl);
            httpClient.DefaultRequestHeaders.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));
            httpClient.DefaultRequestHeaders.Add("Custom-Auth-Name", SessionKey.ToString());
            httpClient.DefaultRequestHeaders.Add("Custom-Auth-Type", AuthType);
            if (!string.IsNullOrEmpty(CatalogueId))
            {
                // The Guid constructor throws FormatException for text that is not a GUID, so a
                // malformed id fails before any request. The query itself uses the original
                // CatalogueId text.
                Guid id = new Guid(CatalogueId);
                response = httpClient.GetAsync("api/article/?catalogue_id=" + CatalogueId + "&page_size=" + PageSize.ToString() + "&page_index=" + PageIndex.ToString()).Result;
            }
        }

        /// <summary>
        /// Unauthenticated variant that also deserializes the body. Both outputs stay null when
        /// CatalogueId is empty. For example, PageSize 10 and PageIndex 2 produce
        /// "api/article/?catalogue_id=&lt;id&gt;&amp;page_size=10&amp;page_index=2".
        /// </summary>
        public void GetArticleList(string ApiServerUrl, string CatalogueId, int PageSize, int PageIndex, out HttpResponseMessage response, out ArticlesListGetResponse products)
        {
            response = null;
            products = null;
            using HttpClient httpClient = new HttpClient();
            httpClient.BaseAddress = new Uri(ApiServerUrl);
            httpClient.DefaultRequestHeaders.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));
            if (!string.IsNullOrEmpty(CatalogueId))
            {
                Guid id = new Guid(CatalogueId);
                response = httpClient.GetAsync("api/article/?catalogue_id=" + CatalogueId + "&page_size=" + PageSize.ToString() + "&page_index=" + PageIndex.ToString()).Result;
                products = response.Content.ReadAsAsync<ArticlesListGetResponse>().Result;
            }
        }

        public void GetSetMenu(string ApiServerUrl, Guid website_id, string BrowserLanguage, out HttpResponseMessage response, out ArticleCataLoguesGetResponse products)
        {
            using HttpClient httpClient = new HttpClient();
            httpClient.BaseAddress = new Uri(ApiServerUrl);
            httpClient.DefaultRequestHeaders.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));
            // BrowserLanguage is appended to the query without URL encoding, while the website id
            // uses the default hyphenated GUID format.
            response = httpClient.GetAsync("api/articlecatalogue/?website_id=" + website_id.ToString() + "&language=" + BrowserLanguage).Result;
            products = response.Content.ReadAsAsync<ArticleCataLoguesGetResponse>().Result;
        }

        public void GetArticle(string ApiServerUrl, Guid articleId, out HttpResponseMessage response, out ArticleGetResponse products)
        {
            using HttpClient httpClient = new HttpClient();
            httpClient.BaseAddress = new Uri(ApiServerUrl);
            httpClient.DefaultRequestHeaders.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));
            // The article id is formatted as a hyphenated GUID, and the body is deserialized as a
            // single article regardless of status code.
            response = httpClient.GetAsync("api/Article/?id=" + articleId.ToString()).Result;
            products = response.Content.ReadAsAsync<ArticleGetResponse>().Result;
        }
    }
}
