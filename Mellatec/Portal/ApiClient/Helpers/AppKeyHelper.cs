/*
 * Resolves the storefront website record for the current request host. It looks in the central
 * cache first, keyed by host name, and falls back to the passport database on a miss; if neither
 * has it, the miss is logged and thrown. Two other methods fetch website secrets from the general
 * cache by fixed static keys, and one reads the default warehouse id straight from app settings.
 */
using System;
using System.Configuration;
using System.Linq;
using System.Web;
using Mellatec.Api;
using Mellatec.Api.Domain;
using Mellatec.Cache.Contracts;
using Mellatec.Server.Services.Contracts;
using Mellatec.Utilities.Configuration;

namespace Mellatec.Portal.ApiClient.Helpers
{
    /// <summary>
    /// 获取secret
    /// </summary>
    public class AppKeyHelper
    {
        /// <summary>
        /// Static lookup keys that the two fixed-site methods below pass to
        /// ICacheService.GetWebsiteSecret.
        /// </summary>
        static string mivarel = "APP_KEY_PLACEHOLDER_1";
        static string HK = "APP_KEY_PLACEHOLDER_2";

        public static FrontWebsite GetAppKey()
        {
            var hostName = HttpContext.Current.Request.Url.Host;           
            var centerCacheService = Kernel.GetService<ICenterCacheService>();

            FrontWebsite webSite = null;
            // Local development hosts are replaced by a fixed default, which the hostName app
            // setting overrides when non-empty. The resulting name is both the cache key and the
            // database search text.
            if (hostName.Contains("localhost"))
            {
                hostName = "test.storefront.example";                

                var url = ConfigurationManager.AppSettings["hostName"];
                if (!string.IsNullOrEmpty(url))
                    hostName = url;
            }
            webSite = centerCacheService.GetObject<FrontWebsite>(hostName);
            if (webSite == null)
            {
                using (var db = new Mellatec.Data.Passport.SqlClient.PassportEntities())
                {
                    // Matches by substring against either home page field, among rows with
                    // DeletionStateCode 0, and takes the first hit, so a short host name can match
                    // a longer domain.
                    webSite = db.FrontWebsites.Where(a => a.DeletionStateCode == 0 && (a.HomePage.Contains(hostName) || a.SpareHomePage.Contains(hostName))).Select(a => new FrontWebsite
                    {
                        WebsiteId = a.WebsiteId,
                        DefaultCurrencyCode = a.DefaultCurrencyCode,
                        FrontWebMallName = a.WebsiteName,
                        WebsiteName = a.WebsiteName,
                        Country = a.CountryCode,
                        HostName = a.HomePage  ,
                        AppKey = a.AppKey,
                        AppSecret = a.AppSecret,
                        NativeWarehouseId = a.NativeWarehouseId,

                        FacebookAppKey = a.FacebookAppKey,
                        FacebookAppSecret = a.FacebookAppSecret,

                        GoogleAppKey = a.GoogleAppKey,
                        GoogleAppSecret = a.GoogleAppSecret,
                        GoogleEmailAddress = a.GoogleEmailAddress,

                        IosPath = a.IosPath,
                        AndroidPath = a.AndroidPath
                    }).FirstOrDefault();
                    if (webSite != null)
                    {
                       // Expires at 05:00 on the thirtieth day after today, e.g. a call at any
                       // hour of day D expires at D+30 05:00.
                       centerCacheService.SetObject(hostName, webSite, DateTime.Today.AddDays(30).AddHours(5));
                    }
                    else
                    {
                        Mellatec.Trace.ServerSide.Instance.Info(string.Format("访问时间：{0}，访问的域名：{1}，未找到可用的前台网站。", DateTime.Now, hostName));
                        throw new Exception("未找到可用的前台网站");
                    } 
                }
            }
            return webSite;
        }
        public static string GetWarehouseID()
        {
            // Returns null when the setting is absent.
            return ConfigurationManager.AppSettings["DefaultWarehouseID"];
        }

        public static FrontWebsite GetAppKeyForComeMall() {
            var cacheService = Kernel.GetService<ICacheService>();
            return cacheService.GetWebsiteSecret(HK);
        }



        public static FrontWebsite GetAppKeyForLcp()
        {

            var cacheService = Kernel.GetService<ICacheService>();
            return cacheService.GetWebsiteSecret(mivarel);
        }

    }
}
