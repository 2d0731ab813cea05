/*
 * Data for a site registered with the passport centre and for the addresses it serves. Copy makes
 * a shallow copy, so per-request fields such as CurrentHost can be set without changing the
 * original.
 */
using System;
using System.Collections.Generic;

namespace Mellatec.Passport.Core
{
    /// <summary>
    /// 在 Passport 中心登记的成员站点
    /// </summary>
    public class MemberSite
    {
        public int ApplicationId { get; set; }
        public Guid UniqueId { get; set; }
        public string WebsiteName { get; set; }
        public string PublicKey { get; set; }
        public int? GroupId { get; set; }
        public bool OpenInNewWindow { get; set; }
        public bool IsEnabled { get; set; }
        public bool IsVisible { get; set; }
        /// <summary>
        /// A get-only list created once. Copy's MemberwiseClone shares this list with the original,
        /// so changing it through a copy changes both.
        /// </summary>
        public List<ApplicationPath> ApplicacionPaths { get; } = new List<ApplicationPath>();

        /// <summary>
        /// 本次请求的主机名
        /// </summary>
        public string CurrentHost { get; set; }

        /// <summary>
        /// 本次请求用的副本（缓存中的站点不被改动）
        /// </summary>
        public MemberSite Copy() => (MemberSite)MemberwiseClone();
    }

    /// <summary>
    /// 站点的一个地址：主机、端口与应用目录
    /// </summary>
    public class ApplicationPath
    {
        /// <summary>
        /// Host, port and application path are fixed at construction, while the page URLs, version
        /// and enabled flag stay settable.
        /// </summary>
        public ApplicationPath(string host, int port, string appPath)
        {
            Host = host;
            Port = port;
            AppPath = appPath;
        }

        public string Host { get; }
        public int Port { get; }
        public string AppPath { get; }
        public string LoginPageUrl { get; set; }
        public string LogoutPageUrl { get; set; }
        public string Version { get; set; }
        public bool IsEnabled { get; set; }
    }
}
