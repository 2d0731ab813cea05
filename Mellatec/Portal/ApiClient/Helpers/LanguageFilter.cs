/*
 * Picks the language code for a request. RequireLanguage normalises a supplied code to one of five
 * supported codes, while GetLanguage derives the code from the resolved website and a 30-day
 * language cookie.
 */
using Mellatec.Api;
using System.Collections.Generic;
using Mellatec.Utilities.Configuration;
using System.Web;

namespace Mellatec.Portal.ApiClient.Helpers
{
    /// <summary>
    /// LanguageFilter
    /// </summary>
    public class LanguageFilter
    {
        private static List<string> _availableLanguages = new List<string> { "EN", "CN", "TH", "KH", "VN" };

        /// <summary>
        /// RequireLanguage
        /// </summary>
        /// <param name="language"></param>
        /// <returns></returns>
        public static string RequireLanguage(string language)
        {
            // Contains is case-sensitive, so "cn" or "EN-US" falls back to "EN" just like null or
            // empty input.
            if (string.IsNullOrEmpty(language) || !_availableLanguages.Contains(language))
            {
                return "EN";
            }
            return language;
        }

        /// <summary>
        /// 获取当前的功能语言   CookiesLanguage
        /// </summary>
        /// <returns></returns>
        public static string GetLanguage() 
        {
            // Each AppKeyHelper.GetAppKey call repeats the host lookup and throws when no website
            // matches.
            var language = AppKeyHelper.GetAppKey().Country;
            if (AppKeyHelper.GetAppKey().HostName.ToLower().Contains("region.storefront.example"))
            {
                language = "CN";
            }
            // With no cookie, the website country (or CN for the special host) is returned and
            // stored for 30 days. An existing cookie wins over both and is not checked against the
            // supported list.
            if (HttpContext.Current.Request.Cookies["CookiesLanguage"] == null)
            {   
                HttpCookie themeCookie = new HttpCookie("CookiesLanguage");
                themeCookie.Expires = System.DateTime.Now.Add(new System.TimeSpan(30, 0, 0, 0, 0));
                themeCookie.Value = language;
                HttpContext.Current.Response.AppendCookie(themeCookie);
            }
            else 
            {
                language = HttpContext.Current.Request.Cookies["CookiesLanguage"].Value;
                // A cookie value containing a hyphen is replaced by the website country in both
                // the response cookie and the return value; the special-host override does not
                // apply on this path.
                if (language.Contains("-")) {
                    HttpCookie themeCookie = new HttpCookie("CookiesLanguage");
                    themeCookie.Expires = System.DateTime.Now.Add(new System.TimeSpan(30, 0, 0, 0, 0));
                    themeCookie.Value = AppKeyHelper.GetAppKey().Country;
                    HttpContext.Current.Response.AppendCookie(themeCookie);
                }
                if (language.Contains("-")) language = AppKeyHelper.GetAppKey().Country;
            }
            return language;        
        }
    }
}
