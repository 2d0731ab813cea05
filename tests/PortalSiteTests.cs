/*
 * Tests the hosted portal two ways: with real HTTP requests through PortalSite.Browser, and by
 * running portal code through PortalSite.Call inside the site's application domain, under an
 * HttpContext for a chosen URL and headers. The constructor starts the site, and Start does its
 * work only once per process. All tests therefore share the hosted site, the test database and the
 * cache held in the site domain. The page test resets and seeds the database, and the tenant test
 * rewrites its website rows. Results built inside Call are strings, numbers, tuples or arrays that
 * cross back to the test domain.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Web;
using Mellatec.Api.Domain;
using Mellatec.Api.Request;
using Mellatec.Api.Response;
using Mellatec.Cache.Contracts;
using Mellatec.Portal.ApiClient;
using Mellatec.Portal.ApiClient.Helpers;
using Mellatec.Portal.Model.Enums;
using Mellatec.Portal.Utils;
using Mellatec.Server.Services.Contracts;
using Xunit;

namespace Mellatec.Tests
{
    /// <summary>
    /// 门户站点（portal/）：页面与控件、登录、文章，及在站点请求上下文中的租户、语言、签名接口调用（替身后台 stubs/PortalApiHost）
    /// </summary>
    public class PortalSiteTests
    {
        /// <summary>
        /// The session key seeded into passport.CustomerSessions; the login calls against the back
        /// end are expected to return this same key.
        /// </summary>
        private const string Session = "6d1f4a8e-2b7c-4e39-9a05-3c8b7f2e1d64";
        /// <summary>
        /// Default headers for Call; tests copy the dictionary before adding headers, so this
        /// shared instance never changes.
        /// </summary>
        private static readonly Dictionary<string, string> Browser = new Dictionary<string, string> { { "User-Agent", "Mozilla/5.0 (X11; Linux x86_64) Firefox/120.0" } };

        public PortalSiteTests()
        {
            PortalSite.Start();
        }

        private static object Call(Func<object> action, string url = "http://localhost/Default.aspx", Dictionary<string, string> headers = null) => PortalSite.Call(url, headers ?? Browser, action);

        /// <summary>
        /// Turns an exception into its message, or null when nothing throws, so a failure can be
        /// returned across the domain as a string.
        /// </summary>
        private static string Error(Action action)
        {
            try { action(); return null; }
            catch (Exception e) { return e.Message; }
        }

        [Fact]
        public void DefaultPage_RendersEveryControl_ForAGuestAndForACustomerWhoLoggedIn()
        {
            TestDb.ResetErp();
            // The doubled quote escapes an apostrophe inside the SQL literal, and that apostrophe
            // must later appear HTML-encoded as &#39;. The session row ties Session to customer 1
            // and application 1.
            TestDb.Execute("INSERT INTO passport.Applications (ApplicationId, UniqueId, ApplicationName) VALUES (1, '9a4f3c52-0d6e-4c1b-8f57-0c9e2d1b7a10', 'Passport');" +
                "INSERT INTO basic.Customers (CustomerId, CustomerCode, CustomerName, Language, Country) VALUES (1, 'C001', 'สมชาย O''Neil', 'TH', 'TH');" +
                $"INSERT INTO passport.CustomerSessions VALUES ('{Session}', 1, 1)");
            var cookies = new CookieContainer();
            var browser = PortalSite.Browser(cookies);
            var guest = browser.GetStringAsync("Default.aspx").Result;
            // Markers that each rendered control leaves in the markup.
            foreach (var control in new[] { "head-bk", "class='logo", "nav-bk", "first_ul", "hfMenuCurr", "menuR", "progressBar", "u-info", "foot-end" })
                Assert.Contains(control, guest);
            Assert.Contains("เสื้อผ้าผู้หญิง", guest);
            Assert.Contains("เข้าสู่ระบบ", guest);
            // EscapeDataString gives upper-case hex, so the result is lowered to match the link's
            // lower-case escapes.
            Assert.Contains("&value=" + Uri.EscapeDataString("ชุดเดรส").ToLower(), guest);
            Assert.Contains("081 234 5678", guest);
            Assert.Contains("<li>Chiang Mai：053 123 456</li>", guest);
            // Splitting on "<div" and on "</div>" gives equal piece counts only when both occur
            // equally often, a rough check that no control leaves a div open.
            Assert.Equal(guest.Split(new[] { "<div" }, StringSplitOptions.None).Length, guest.Split(new[] { "</div>" }, StringSplitOptions.None).Length);
            Assert.Contains("cartCount_top'>0", guest);
            Assert.DoesNotContain("สมชาย", guest);

            var refused = browser.PostAsync("Login.aspx", new FormUrlEncodedContent(new Dictionary<string, string> { { "LoginName", "somchai" }, { "Password", "wrong" } })).Result.Content.ReadAsStringAsync().Result;
            Assert.Contains("<p id=\"result\">用户名或密码错误</p>", refused);
            var login = browser.PostAsync("Login.aspx", new FormUrlEncodedContent(new Dictionary<string, string> { { "LoginName", "somchai" }, { "Password", "Passw0rd!" } })).Result.Content.ReadAsStringAsync().Result;
            Assert.Contains("<p id=\"result\">登录成功</p>", login);
            // The same cookie container now carries the login cookie, so this request renders the
            // customer; the cart count of 2 comes from the back end.
            var customer = browser.GetStringAsync("Default.aspx").Result;
            Assert.Contains("<span class='u-name'>สมชาย O&#39;Neil</span>", customer);
            Assert.Contains("<li title='สมชาย O&#39;Neil'><a href=\"/user/CustomerSecureInfo.aspx\">สมชาย O&#39;Neil</a></li>", customer);
            Assert.Contains("cartCount_top'>2", customer);
            Assert.Contains("red_d.png", customer);
        }

        [Fact]
        public void PageOfAnAndroidBrowser_IsServed()
        {
            var browser = PortalSite.Browser();
            browser.DefaultRequestHeaders.Remove("User-Agent");
            // TryAddWithoutValidation keeps the agent text exactly as given; the test only
            // requires that a mobile agent still gets 200 OK.
            browser.DefaultRequestHeaders.TryAddWithoutValidation("User-Agent", "Mozilla/5.0 (Android 10; Mobile; rv:68.0) Gecko/68.0 Firefox/68.0");
            Assert.Equal(HttpStatusCode.OK, browser.GetAsync("Default.aspx").Result.StatusCode);
        }

        [Fact]
        public void SignedApiCalls_AnsweredByTheBackEnd_AWrongSecretRefused()
        {
            // The whole sequence runs in the site domain under the default localhost request, and
            // the answers come back as one array compared at the end.
            var answers = (object[])Call(() =>
            {
                var site = AppKeyHelper.GetAppKey();
                var categories = new FrontCategoriesListGetRequest { ApiName = "api/Categories/", App_Key = site.AppKey, UniqueId = Guid.NewGuid(), Language = "CN", WebsiteId = site.WebsiteId };
                var get = DefaultApiClient.DoGet<FrontCategoriesListGetResponse, FrontCategoriesListGetRequest>(categories, ApiType.Category);
                categories.UniqueId = Guid.NewGuid();
                var delete = DefaultApiClient.DoDelete<FrontCategoriesListGetResponse, FrontCategoriesListGetRequest>(categories, Session, "Customer", ApiType.Category);
                var login = new UserLoginRequest { App_Key = site.AppKey, UniqueId = Guid.NewGuid(), Language = "TH", WebsiteId = site.WebsiteId, LoginName = "somchai", Password = "Passw0rd!" };
                var post = DefaultApiClient.DoPost<UserLoginGetResponse, UserLoginRequest>(login, AccessType.Post, ApiType.PelbeRex);
                // An unsigned request without Language or WebsiteId comes back as an error
                // response with code 300.152.3 rather than throwing, the same code a wrong secret
                // gets.
                var unsigned = DefaultApiClient.DoPostResult<UserLoginGetResponse, UserLoginRequest>(new UserLoginRequest { App_Key = site.AppKey, UniqueId = Guid.NewGuid(), LoginName = "somchai", Password = "Passw0rd!" }, AccessType.Put, ApiType.PelbeRex);
                login.UniqueId = Guid.NewGuid();
                // The sign is computed locally with SignUtils and attached before the post.
                login.Sign = new SignUtils<UserLoginRequest>(login).SignRequest();
                var signed = DefaultApiClient.DoPostResult<UserLoginGetResponse, UserLoginRequest>(login, AccessType.Post, Session, "Customer", ApiType.PelbeRex);
                new PortalPage().LoginForComeMall("somchai", "Passw0rd!", out var comeMall);
                var cart = DefaultApiClient.DoGetResult<int>("api/ShoppingCartCount/", Session, "Customer", ApiType.PelbeRexShopCartApi);
                // Replaces the cached website for vn-storefront with a secret the back end does
                // not accept, so the signed call that follows is refused. The entry stays in the
                // site domain's cache for an hour.
                Kernel.GetService<ICenterCacheService>().SetObject("App_Key:vn-storefront", new FrontWebsite { AppKey = "vn-storefront", AppSecret = "not-the-secret" }, DateTime.Now.AddHours(1));
                var wrong = DefaultApiClient.DoGet<FrontCategoriesListGetResponse, FrontCategoriesListGetRequest>(new FrontCategoriesListGetRequest { ApiName = "api/Categories/", App_Key = "vn-storefront", UniqueId = Guid.NewGuid(), Language = "CN", WebsiteId = 2 }, ApiType.Category);
                return new object[] { string.Join(",", get.Categories.Select(c => c.CategoryName)), delete.Categories.Count, post.SessionKey.ToString(), unsigned.ErrCode, signed.SessionKey.ToString(), comeMall.SessionKey.ToString(), cart, wrong.ErrCode };
            });
            Assert.Equal(new object[] { "女装,鞋子", 2, Session, "300.152.3", Session, Session, 2, "300.152.3" }, answers);
        }

        [Fact]
        public void Tenant_FromTheCache_FromTheDatabase_UnknownHostRefused()
        {
            // Deleting first makes the inserts repeatable; rows 6 and 7 feed the two dedicated
            // lookups at the end.
            TestDb.Execute("DELETE FROM passport.FrontWebsites WHERE WebsiteId IN (5, 6, 7);" +
                "INSERT INTO passport.FrontWebsites (WebsiteId, WebsiteName, HomePage, CountryCode, AppKey, AppSecret) VALUES (5, 'Mellatec Vietnam', 'https://vn.storefront.example/', 'VN', 'vn-storefront', 's5')," +
                "(6, 'ComeMall', 'https://comemall.example/', 'KH', 'APP_KEY_PLACEHOLDER_2', 's6'), (7, 'LCP', 'https://lcp.example/', 'TH', 'APP_KEY_PLACEHOLDER_1', 's7')");
            // The entry is keyed by host name and is written in the site domain, where
            // AppKeyHelper reads it.
            Call(() => { Kernel.GetService<ICenterCacheService>().SetObject("cached.storefront.example", new FrontWebsite { WebsiteId = 9, HostName = "cached.storefront.example" }, DateTime.Now.AddHours(1)); return null; });
            // The cached host resolves to website 9 although no row has it, so the cache is
            // consulted before the database.
            Assert.Equal(9, Call(() => AppKeyHelper.GetAppKey().WebsiteId, "http://cached.storefront.example/"));
            // Not cached, so the row whose HomePage carries this host supplies id 5 and country
            // VN.
            Assert.Equal((5, "VN"), Call(() => (AppKeyHelper.GetAppKey().WebsiteId, AppKeyHelper.GetAppKey().Country), "http://vn.storefront.example/"));
            // The default localhost request resolves to website 1 with app key "th-storefront".
            Assert.Equal((1, "th-storefront"), Call(() => (AppKeyHelper.GetAppKey().WebsiteId, AppKeyHelper.GetAppKey().AppKey)));
            // An unknown host throws, and Error brings its message back as a string.
            Assert.Equal("未找到可用的前台网站", Call(() => Error(() => AppKeyHelper.GetAppKey()), "http://nowhere.example/"));
            // Under the default localhost request these return the secrets of rows 6 and 7, and
            // the warehouse id comes back as text.
            Assert.Equal(("s6", "s7", "1"), Call(() => (AppKeyHelper.GetAppKeyForComeMall().AppSecret, AppKeyHelper.GetAppKeyForLcp().AppSecret, AppKeyHelper.GetWarehouseID())));
        }

        [Fact]
        public void Language_FromTheCookie_OrTheSiteCountry_ABadCookieReplaced()
        {
            // With no cookie, the language follows the site's country TH and is written to the
            // response as the CookiesLanguage cookie.
            Assert.Equal(("TH", "TH"), Call(() => (LanguageFilter.GetLanguage(), HttpContext.Current.Response.Cookies["CookiesLanguage"].Value)));
            // An accepted cookie value is used as it is.
            Assert.Equal("CN", Call(LanguageFilter.GetLanguage, headers: new Dictionary<string, string>(Browser) { { "Cookie", "CookiesLanguage=CN" } }));
            // An unaccepted value such as zh-CN gives way to the country's TH, and the cookie is
            // rewritten.
            Assert.Equal(("TH", "TH"), Call(() => (LanguageFilter.GetLanguage(), HttpContext.Current.Response.Cookies["CookiesLanguage"].Value), headers: new Dictionary<string, string>(Browser) { { "Cookie", "CookiesLanguage=zh-CN" } }));
        }

        [Fact]
        public void ClientIp_OfTheBrowserBehindAProxy()
        {
            Assert.Equal("127.0.0.1", Call(WebUtils.GetClientIp));
            // With Via present, the address is taken from X-Forwarded-For instead, which reaches
            // the request as an unknown header.
            Assert.Equal("203.0.113.7", Call(WebUtils.GetClientIp, headers: new Dictionary<string, string>(Browser) { { "Via", "1.1 proxy" }, { "X-Forwarded-For", "203.0.113.7" } }));
        }

        [Fact]
        public void Articles_TitleListCataloguesAndArticle()
        {
            var texts = (string[])Call(() =>
            {
                // Back-end base address. Each call yields an HttpResponseMessage, and their JSON
                // texts are read once all four calls are done.
                var api = "http://127.0.0.1:18090/portal/";
                var page = new PortalPage();
                page.GetTitle(api, Guid.Empty, "Customer", "CN", out var title, out _);
                page.GetArticleList(api, "5a7c9e1b-3d5f-4a2c-8e6b-1f3d5a7c9e2b", 1, 2, out var list, out _);
                page.GetSetMenu(api, Guid.Parse("0b5e2f61-7c3a-4d8e-9f14-2a6b8c0d3e57"), "TH", out var catalogues, out _);
                page.GetArticle(api, Guid.Parse("fdf8a0ef-da01-4378-9433-95c69861a0de"), out var article, out _);
                return new[] { title, list, catalogues, article }.Select(r => r.Content.ReadAsStringAsync().Result).ToArray();
            });
            Assert.Contains("\"Title\":\"如何下单\"", texts[0]);
            Assert.Contains("\"Total\":2", texts[1]);
            Assert.Contains("\"Title\":\"ค่าขนส่ง\"", texts[1]);
            Assert.DoesNotContain("วิธีสั่งซื้อสินค้า", texts[1]);
            Assert.Contains("\"Name\":\"วิธีสั่งซื้อ\"", texts[2]);
            Assert.Contains("\"Title\":\"How to order\"", texts[3]);
        }

        [Fact]
        public void Paths_LanguageSwitcher_AndCountryNames()
        {
            // An unknown country code gives an empty name rather than an error.
            Assert.Equal(("https://test.portal.example/", "http://203.0.113.10/", "Cambodia", ""), Call(() => (PathHelper.GetPelbeRexPath(), PathHelper.GetLCPPath(), PathHelper.GetCountryName("KH"), PathHelper.GetCountryName("FR"))));
            // Under this host the path is "/" instead of the configured address.
            Assert.Equal("/", Call(PathHelper.GetPelbeRexPath, "http://test.storefront.example/"));
            var switcher = (string)Call(PathHelper.GetLanguageHtml);
            // The current language TH is not offered in the switcher, while CN is.
            Assert.Contains("data-language='CN'", switcher);
            Assert.DoesNotContain("data-language='TH'", switcher);
        }

        [Fact]
        public void ApiUtils_CachingPolicy_Messages_AndErrors()
        {
            // GetSplitableString joins with θ, so {1, 22, 333} gives "1θ22θ333". SetMessage builds
            // the code from 300, 255 and 2 joined by dots and writes an English message naming
            // Amount. FollowException answers "500" with the exception's message. All of this runs
            // inside Call, so HttpContext.Current is set for SetCachingPolicy.
            Assert.Equal(("1θ22θ333", "300.255.2", "Parameter Amount is required", "500", "boom"), Call(() =>
            {
                ApiUtils.SetCachingPolicy();
                var message = new UserUpdateResponse();
                ApiUtils.SetMessage(message, 300, 255, 2, "EN", "Amount");
                var error = ApiUtils.FollowException<UserUpdateResponse>(new Exception("boom"));
                return (ApiUtils.GetSplitableString(new List<long> { 1, 22, 333 }), message.ErrCode, message.ErrMsg, error.ErrCode, error.ErrMsg);
            }));
        }
    }
}
