/*
 * Keeps an in-memory dictionary of registered sites, keyed by application id, and resolves a
 * request URL to one of them. LoadMemberSites must run before GetSiteInfo or GetAppPath, because
 * both read MemberSites directly. It fills the dictionary once from the application and server
 * tables and stores host and directory already lowercased. GetSiteInfo matches the URL's host,
 * port and first path segment against each site's paths, and GetAppPath resolves the site through
 * it before picking a single path.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Mellatec.Api.Domain;
using Mellatec.Data.Passport.SqlClient;
using Mellatec.Configuration.Passport;

namespace Mellatec.Passport.Core
{
    /// <summary>
    /// Passport缓存
    /// </summary>
    public class Cache
    {
        /// <summary>
        /// Null until LoadMemberSites runs; after that the same dictionary is kept.
        /// </summary>
        public static Dictionary<int, MemberSite> MemberSites { get; private set; }


        /// <summary>
        /// 获取站点信息
        /// </summary>
        /// <param name="someUrl"></param>
        /// <returns></returns>
        public static MemberSite GetSiteInfo(string someUrl)
        {
            // Outside localhost, only the first path segment counts: /store/cart gives "/store/",
            // and an empty path keeps "/". On any host containing localhost the path always stays
            // "/".
            var uri = new Uri(someUrl);
            string localpath = "/";

            if (!uri.Host.ToLower().Contains("localhost"))
            {
                var arrPath = uri.LocalPath.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
                if (arrPath.Length > 0 && !string.IsNullOrEmpty(arrPath[0]))
                {
                    localpath = "/" + arrPath[0] + "/";
                }
            }
            // AppPath is tested with Contains, so a stored "/" matches every request on that host
            // and port, and a root site and a sub-path site can both match.
            var list = MemberSites.Values.Where(o =>
            {
                return o.ApplicacionPaths.Where(p =>
                {
                    return p.Host == uri.Host.ToLower()
                    && p.Port == uri.Port
                    && localpath.ToLower().Contains(p.AppPath);
                }).ToList().Count > 0;
            }).ToList();

            //同一主机上根路径与子路径的应用都匹配时，取子路径的应用
            var subPathSites = list.Where(o => o.ApplicacionPaths.Any(p => p.Host == uri.Host.ToLower() && p.Port == uri.Port && p.AppPath == localpath.ToLower())).ToList();
            // Example: for "/store/", sites at "/" and "/store/" both match, but only the second
            // matches exactly, so it alone is kept. With two or more exact matches, the list stays
            // as it is and the check below throws.
            if (list.Count > 1 && subPathSites.Count == 1)
            {
                list = subPathSites;
            }

            if (list.Count > 1)
            {
                throw new Exception("根据分站点信息，找出了两个网站。无法确定分站点的身份，请检查Passport中心的站点设置，不能有重复的站点。");
            }

            // An empty match list gives null here, which is reported as an unregistered site;
            // CurrentHost is set on the result of Copy.
            var siteinfo = list.FirstOrDefault()?.Copy();

            if (siteinfo == null)
            {
                throw new NullReferenceException("您的站点尚未在" + PassportConfig.GetConfig().PassportTitle + "中登记。请求的资源：" + someUrl);
            }
            siteinfo.CurrentHost = uri.Host;
            return siteinfo;
        }

        public static ApplicationPath GetAppPath(string someUrl)
        {
            var uri = new Uri(someUrl);
            // This matches against the whole lowercased local path, and FirstOrDefault takes paths
            // in the order their servers were added, so a "/" entry listed before "/store/" wins
            // for /store/cart.
            var path = GetSiteInfo(someUrl).ApplicacionPaths.FirstOrDefault(p =>
            {
                return p.Host == uri.Host.ToLower() && p.Port == uri.Port && uri.LocalPath.ToLower().Contains(p.AppPath);
            });

            if (path == null)
            {
                throw new NullReferenceException("您的站点的路径信息尚未正确配置。");
            }
            return path;
        }




        /// <summary>
        /// Assigned only in QueryMemberSites, so it reads 0 until the first load.
        /// </summary>
        public static int PassportAppId { get; private set; }


        /// <summary>
        /// 加载MemberSites，带缓存机制
        /// </summary>
        /// <returns></returns>
        public static void LoadMemberSites()
        {
            // Once loaded, later calls return at once and the dictionary is not reloaded.
            if (MemberSites != null)
            {
                return;
            }

            MemberSites = QueryMemberSites();
        }


        /// <summary>
        /// 查找所有member_site中的站点信息，不读取缓存
        /// </summary>
        /// <returns></returns>
        static Dictionary<int, MemberSite> QueryMemberSites()
        {
            PassportAppId = 1030000092;
            using (var passport = new PassportEntities())
            {
                var dic = new Dictionary<int, MemberSite>();
                // Only rows that are not marked deleted and have a non-empty HostName become
                // sites, and each one then costs its own server query.
                foreach (var app in passport.Applications.Where(o => o.DeletionStateCode == DeletionStateCode.未删除 && o.HostName.Length > 0).ToList())
                {
                    var member_site = new MemberSite
                    {
                        PublicKey = app.PublicKey,
                        ApplicationId = app.ApplicationId,
                        WebsiteName = app.ApplicationName,
                        GroupId = app.GroupId,
                        OpenInNewWindow = app.Target == "_blank",
                        IsEnabled = app.IsEnabled,
                        IsVisible = app.IsVisible,
                        UniqueId = app.UniqueId
                    };

                    var servers = passport.ApplicationServers.Where(o => o.ApplicationId == app.ApplicationId).ToList();
                    // Host and directory are lowercased because GetSiteInfo compares them with ==
                    // and Contains against lowercased request values; an empty AppDir becomes the
                    // root "/".
                    foreach (var server in servers)
                    {
                        //NullReferenceException 为了解决单域名多应用时应用路径不完整时，多应用公用域名所导致的问题
                        var path = new ApplicationPath(server.HostName.ToLower(), server.PortNumber, (string.IsNullOrEmpty(server.AppDir) ? "/" : server.AppDir).ToLower());
                        path.LoginPageUrl = server.LoginPageFullUrl;
                        path.LogoutPageUrl = server.LogoutPageFullUrl;
                        path.Version = server.Version;
                        path.IsEnabled = server.IsEnabled;
                        member_site.ApplicacionPaths.Add(path);
                    }

                    // Dictionary.Add throws ArgumentException if an ApplicationId repeats.
                    dic.Add(app.ApplicationId, member_site);
                }
                return dic;
            }
        }

    }

}
