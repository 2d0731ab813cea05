/*
 * Builds host-dependent base paths for static resources, renders the language-switch links for the
 * page header, reads footer settings from a JSON file under the site root, and maps two-letter
 * codes to display names. Both base-path methods check whether the request host contains
 * "localhost". If it does, they return an absolute external root; otherwise they return the
 * site-relative "/". GetLanguageHtml combines the pieces: it prefixes icon paths with
 * GetPelbeRexPath and titles its links with GetCountryName. Every method except GetCountryName
 * reads HttpContext.Current, so those methods only work while a web request is being handled.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Web;
using Mellatec.Portal.ApiClient.Helpers;
using Mellatec.Portal.Model;
using Newtonsoft.Json;

namespace Mellatec.Portal.Utils
{
    public class PathHelper
    {
        /// <summary>
        /// A relative path ending in a slash, so it can follow a root such as "/" with no extra
        /// separator. The field is public, static and not readonly, so any assignment to it changes
        /// the value for every later request.
        /// </summary>
        public static string LcpStatic = "static/App_Themes/Red/";

        /// <summary>
        /// The test is a substring match, so any host containing "localhost" gets the absolute
        /// root. Both results end in "/", which lets callers append relative paths like
        /// "static/images/..." directly.
        /// </summary>
        public static string GetPelbeRexPath()
        {
            if (HttpContext.Current.Request.Url.Host.Contains("localhost"))
            {
                return "https://test.portal.example/";
            }
            else
            {
                return "/";

            }
        }
        /// <summary>
        /// 获取语言选择html
        /// </summary>
        /// <returns></returns>
        public static string GetLanguageHtml()
        {
            // The host is lowercased before the substring tests against the internal address and
            // "localhost" further down.
            var url = HttpContext.Current.Request.Url.Host.ToLower();
            // Country has ToLower called on it for the icon file name, so a null Country from the
            // app key configuration throws there.
            var Country = AppKeyHelper.GetAppKey().Country;
            var language = LanguageFilter.GetLanguage();
            var pathurl = GetPelbeRexPath();
            string CNimg = pathurl + "static/images/NationalIcon/cn.png";
            string ENimg = pathurl + "static/images/NationalIcon/en.png";
            string Countryimg = pathurl + "static/images/NationalIcon/" + Country.ToLower() + ".png";
            StringBuilder stringBuilder = new StringBuilder();
            // A link is emitted only for a language that is not the current one, so the page never
            // offers a switch to itself. For example, when language is "EN", only the CN link and
            // the configured-country link are produced.
            if (!language.Contains("CN"))
            {
                stringBuilder.AppendFormat("<a class='language_change' href='javascript:void(0)' title='China' data-language='{0}'><img src='{1}'></a>", "CN", CNimg);
            }
            if (!language.Contains("EN"))
            {
                stringBuilder.AppendFormat("<a class='language_change' href='javascript:void(0)' title='English' data-language='{0}'><img src='{1}'></a>", "EN", ENimg);
            }
            // On the internal address or localhost, links for KH, ID, TH and VN are offered in
            // place of the single configured-country link. The method returns early here, so the
            // configured Country adds no link on these hosts.
            if (url.Contains("172.16.0.201") || url.Contains("localhost"))
            {
                if (!language.Contains("KH"))
                {
                    string Countryimg1 = GetPelbeRexPath() + "static/images/NationalIcon/" + "KH".ToLower() + ".png";
                    stringBuilder.AppendFormat("<a class='language_change' href='javascript:void(0)' title='{0}' data-language='{1}'><img src='{2}'></a>", GetCountryName("KH"), "KH", Countryimg1);
                }
                if (!language.Contains("ID"))
                {
                    string Countryimg1 = GetPelbeRexPath() + "static/images/NationalIcon/" + "ID".ToLower() + ".png";
                    stringBuilder.AppendFormat("<a class='language_change' href='javascript:void(0)' title='{0}' data-language='{1}'><img src='{2}'></a>", GetCountryName("ID"), "ID", Countryimg1);
                }
                if (!language.Contains("TH"))
                {
                    string Countryimg1 = GetPelbeRexPath() + "static/images/NationalIcon/" + "TH".ToLower() + ".png";
                    stringBuilder.AppendFormat("<a class='language_change' href='javascript:void(0)' title='{0}' data-language='{1}'><img src='{2}'></a>", GetCountryName("TH"), "TH", Countryimg1);
                }
                if (!language.Contains("VN"))
                {
                    string Countryimg1 = GetPelbeRexPath() + "static/images/NationalIcon/" + "VN".ToLower() + ".png";
                    stringBuilder.AppendFormat("<a class='language_change' href='javascript:void(0)' title='{0}' data-language='{1}'><img src='{2}'></a>", GetCountryName("VN"), "VN", Countryimg1);
                }
                return stringBuilder.ToString();
            }
            // On all other hosts, at most one extra link is added, for the configured country. An
            // unrecognised code gets an empty title because GetCountryName returns "".
            if (!language.Contains(Country))
            {
                stringBuilder.AppendFormat("<a class='language_change' href='javascript:void(0)' title='{0}' data-language='{1}'><img src='{2}'></a>", GetCountryName(Country), Country, Countryimg);
            }
            return stringBuilder.ToString();
            
        }

        /// <summary>
        /// 获取页脚的地址和电话
        /// </summary>
        /// <returns></returns>
        public static FootData GetFootData()
        {
            // MapPath turns the site-root-relative path into a physical file path. A missing file
            // yields a new FootData with default property values rather than an exception.
            var Path = System.Web.HttpContext.Current.Server.MapPath("/config/FootData.json");
            if (!File.Exists(Path))
            {
                return new FootData();
            }
            else
            {
                var str = File.ReadAllText(Path);
                return JsonConvert.DeserializeObject<FootData>(str);
            }
        }

        /// <summary>
        /// Returns the same file as raw, unparsed JSON text. There is no existence check, so
        /// File.ReadAllText throws FileNotFoundException when the file is missing.
        /// </summary>
        public static string GetNewData()
        {
            var Path = System.Web.HttpContext.Current.Server.MapPath("/config/FootData.json");
            var str = File.ReadAllText(Path);
            return str;
        }

        /// <summary>
        /// 获取国家名称
        /// </summary>
        /// <param name="Country"></param>
        /// <returns></returns>
        public static string GetCountryName(string Country)
        {
            // The match is exact and case-sensitive: "cn" or "Cn" falls to the default and returns
            // "".
            switch (Country)
            {
                case "CN":
                    return "China";
                case "EN":
                    return "English";
                case "VN":
                    return "Vietnam";
                case "KH":
                    return "Cambodia";
                case "TH":
                    return "Thailand";
                case "ID":
                    return "Indonesia";
                default:
                    return "";
            }
        }


        /// <summary>
        /// Follows the same localhost rule as GetPelbeRexPath but returns a different absolute
        /// root; non-local hosts get "/".
        /// </summary>
        public static string GetLCPPath()
        {
            if (HttpContext.Current.Request.Url.Host.Contains("localhost"))
            {
                return "http://203.0.113.10/";
            }
            else
            {
                return "/";
            }
        }
    }
}
