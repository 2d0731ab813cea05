/*
 * Builds a throwaway copy of the portal site, serves it over HTTP and lets test code run inside
 * that site's ASP.NET application domain. Start copies the portal folder into a new temp folder
 * and adds the test and server assemblies to bin. It then points web.config at the test database
 * and the translate address from the test settings, starts PortalHost and creates SiteDomain
 * through ApplicationHost. Browser talks to the hosted site over HTTP, while Call passes a
 * delegate into SiteDomain, which runs it under an HttpContext built from the given URL and
 * headers. Start must have run before Call.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Web;
using System.Web.Hosting;
using Mellatec.Portal;

namespace Mellatec.Tests
{
    /// <summary>
    /// 测试用的门户站点：portal/ 的页面、设置与 bin/ 复制到临时目录，web.config 改指测试库与测试的替身端口；
    /// PortalHost 在本进程中承载它（端口 18091），另一个站点应用程序域（SiteDomain）在给定的请求上下文中执行测试代码
    /// </summary>
    internal static class PortalSite
    {
        public const int Port = 18091;
        /// <summary>
        /// Null until Start finishes; it serves both as the run-once guard and as the target of
        /// Call.
        /// </summary>
        private static SiteDomain _domain;

        public static void Start()
        {
            // _domain is assigned last, so a Start that throws partway runs again in full, into a
            // new folder, on the next call.
            if (_domain != null)
                return;
            StubHosts.Start();
            var here = AppDomain.CurrentDomain.BaseDirectory;
            // Walks four levels up from the test output folder to reach portal, so this depends on
            // the build output layout.
            var portal = Path.GetFullPath(Path.Combine(here, "../../../../portal"));
            var site = Path.Combine(Path.GetTempPath(), "mellatec-portal-" + Guid.NewGuid().ToString("N"));
            // Source and project files stay behind; pages, settings and the already built bin
            // folder are copied as they are.
            foreach (var file in Directory.GetFiles(portal, "*", SearchOption.AllDirectories).Where(f => !f.Contains("/obj/") && !f.EndsWith(".cs") && !f.EndsWith(".csproj")))
            {
                var target = Path.Combine(site, file.Substring(portal.Length + 1));
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(file, target);
            }
            // Copied with overwrite because SiteDomain and the delegates given to Call live in
            // Mellatec.Tests.dll, which the site's domain loads from its own bin together with the
            // assemblies that code uses.
            foreach (var name in new[] { "Mellatec.Tests.dll", "Mellatec.Server.exe", "Mellatec.Stubs.exe", "xunit.assert.dll", "xunit.core.dll", "xunit.abstractions.dll" })
                File.Copy(Path.Combine(here, name), Path.Combine(site, "bin", name), true);
            var config = Path.Combine(site, "web.config");
            File.WriteAllText(config, File.ReadAllText(config).Replace("Database=mellatec;", "Database=mellatec_test;")
                .Replace("127.0.0.1:8090", new Uri(System.Configuration.ConfigurationManager.AppSettings["TranslateApiUrl"]).Authority));
            PortalHost.Create(site).Start(Port);
            // Creates a new application domain rooted at the site folder and returns a proxy to
            // the SiteDomain constructed there.
            _domain = (SiteDomain)ApplicationHost.CreateApplicationHost(typeof(SiteDomain), "/", site);
        }

        /// <summary>
        /// 浏览器：带 User-Agent 与 Cookie
        /// </summary>
        public static HttpClient Browser(CookieContainer cookies = null)
        {
            // Passing one CookieContainer keeps a login cookie across requests and across clients.
            var client = new HttpClient(new HttpClientHandler { CookieContainer = cookies ?? new CookieContainer() }) { BaseAddress = new Uri($"http://127.0.0.1:{Port}/") };
            client.DefaultRequestHeaders.Add("User-Agent", "Mozilla/5.0 (X11; Linux x86_64) Firefox/120.0");
            return client;
        }

        /// <summary>
        /// 在站点的应用程序域中、对 url 的请求（带 headers）上执行 action，返回其结果
        /// </summary>
        public static object Call(string url, Dictionary<string, string> headers, Func<object> action) => _domain.Call(url, headers, action);
    }

    public class SiteDomain : MarshalByRefObject
    {
        public SiteDomain()
        {
            // Static registrations belong to one application domain, so the site domain needs its
            // own.
            Server.Program.RegisterServices();
        }

        public object Call(string url, Dictionary<string, string> headers, Func<object> action)
        {
            // Output goes to TextWriter.Null. The context is cleared in finally, so neither a
            // throwing action nor the next Call sees a stale one. The delegate and its result both
            // cross the domain boundary.
            HttpContext.Current = new HttpContext(new Request(new Uri(url), headers));
            try { return action(); }
            finally { HttpContext.Current = null; }
        }

        /// <summary>
        /// A null lease keeps the remoting proxy alive for the whole run instead of letting it
        /// expire between tests.
        /// </summary>
        public override object InitializeLifetimeService() => null;

        private class Request : SimpleWorkerRequest
        {
            private readonly Uri _url;
            private readonly Dictionary<string, string> _headers;

            /// <summary>
            /// SimpleWorkerRequest takes the page path without its leading slash and the query
            /// without '?'.
            /// </summary>
            public Request(Uri url, Dictionary<string, string> headers) : base(url.AbsolutePath.TrimStart('/'), url.Query.TrimStart('?'), TextWriter.Null)
            {
                _url = url;
                _headers = headers;
            }

            public override string GetServerName() => _url.Host;

            public override string GetKnownRequestHeader(int index) => index == HeaderHost ? _url.Authority : _headers.TryGetValue(GetKnownRequestHeaderName(index), out var value) ? value : null;

            /// <summary>
            /// Headers outside the standard list, such as X-Forwarded-For, are reported here;
            /// standard ones like Via go through GetKnownRequestHeader.
            /// </summary>
            public override string[][] GetUnknownRequestHeaders() => _headers.Where(h => GetKnownRequestHeaderIndex(h.Key) < 0).Select(h => new[] { h.Key, h.Value }).ToArray();
        }
    }
}
