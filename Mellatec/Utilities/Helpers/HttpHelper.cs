/*
 * Sends the request described by an HttpItem and collects status, cookies, redirect target and
 * decoded body into an HttpResult. GetHtml runs one loop pass per hop and calls Send each time.
 * Send maps the host with MapHost, builds an HttpWebRequest with automatic redirects turned off,
 * and returns error responses as well as successful ones. When the item allows it, GetHtml follows
 * Location itself. The body is decoded with item.Encoding, or with the charset GetEncoding finds.
 */
using System;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;

namespace Mellatec.Utilities.Helpers
{
    /// <summary>
    /// HTTP 请求（HttpWebRequest），不抛异常：出错时 Html 为错误信息。
    /// AppSettings HttpHostMap（host=baseUrl;...）中的主机改发到对应地址，路径与参数不变。
    /// </summary>
    public class HttpHelper
    {
        static HttpHelper()
        {
            // Runs once, before the class is first used. The |= adds TLS 1.2 to the process-wide
            // protocol setting and keeps the protocols already enabled.
            ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls12;
        }

        /// <summary>
        /// 发送请求；Allowautoredirect 时自行跟随跳转（跳转地址同样按 HttpHostMap 改发）
        /// </summary>
        public HttpResult GetHtml(HttpItem item)
        {
            var result = new HttpResult();
            try
            {
                var url = item.IsToLower ? item.URL.ToLower() : item.URL;
                for (var hops = 0; ; hops++)
                {
                    // Only the first hop uses item.Method and the post data. Later hops are sent
                    // as GET with no body.
                    using (var response = Send(item, url, hops == 0))
                    {
                        result.StatusCode = response.StatusCode;
                        // This is the URL requested on this hop before host mapping, not the
                        // mapped address.
                        result.ResponseUri = url;
                        var location = response.Headers[HttpResponseHeader.Location];
                        result.RedirectUrl = string.IsNullOrEmpty(location) ? "" : new Uri(new Uri(url), location).ToString();
                        result.Cookie = response.Headers[HttpResponseHeader.SetCookie];
                        result.CookieCollection = response.Cookies;
                        // Any response with a Location header is followed, whatever its status. Up
                        // to 20 redirects are followed; after that the redirect response is
                        // returned with RedirectUrl still set.
                        if (item.Allowautoredirect && result.RedirectUrl != "" && hops < 20)
                        {
                            url = result.RedirectUrl;
                            continue;
                        }
                        using (var stream = response.GetResponseStream())
                        using (var memory = new MemoryStream())
                        {
                            stream.CopyTo(memory);
                            var body = memory.ToArray();
                            result.Html = (item.Encoding ?? GetEncoding(response.ContentType, body)).GetString(body);
                        }
                        return result;
                    }
                }
            }
            catch (Exception ex)
            {
                // Fields already set before the failure keep their values.
                result.Html = ex.Message;
            }
            return result;
        }

        private static HttpWebResponse Send(HttpItem item, string url, bool first)
        {
            // MapHost changes only this local copy of url. If the host was mapped, item.Host and
            // any Host header are skipped, so the target's own host is sent.
            var mapped = MapHost(ref url);
            var request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = first ? (item.Method ?? "GET").ToUpper() : "GET";
            request.Timeout = item.Timeout;
            request.ReadWriteTimeout = item.ReadWriteTimeout;
            request.AllowAutoRedirect = false;
            request.AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;
            request.ServicePoint.Expect100Continue = item.Expect100Continue;
            request.UserAgent = item.UserAgent;
            request.Accept = item.Accept;
            request.ContentType = item.ContentType;
            if (!string.IsNullOrEmpty(item.Referer)) request.Referer = item.Referer;
            if (!string.IsNullOrEmpty(item.Host) && !mapped) request.Host = item.Host;
            if (!string.IsNullOrEmpty(item.ProxyIp)) request.Proxy = new WebProxy(item.ProxyIp);
            // Header entries are applied after the item's own fields, so a Referer entry, for
            // example, overrides item.Referer. Restricted headers go to their properties because
            // HttpWebRequest rejects them in Headers.
            foreach (var key in item.Header.AllKeys)
            {
                var value = item.Header[key];
                switch (key.ToLower())
                {
                    case "referer": request.Referer = value; break;
                    case "accept": request.Accept = value; break;
                    case "user-agent": request.UserAgent = value; break;
                    case "content-type": request.ContentType = value; break;
                    case "host": if (!mapped) request.Host = value; break;
                    default: request.Headers[key] = value; break;
                }
            }
            // 有 CookieContainer 时请求的 Cookie 头由它生成，所以 Cookie 文本直接作为请求头
            if (!string.IsNullOrEmpty(item.Cookie))
                request.Headers[HttpRequestHeader.Cookie] = item.Cookie;
            else
            {
                // A new container is created for every hop and gets only the name and value of
                // each cookie in item.CookieCollection. Cookies set by one hop's response are not
                // sent on the next hop.
                request.CookieContainer = new CookieContainer();
                if (item.CookieCollection != null)
                    foreach (Cookie cookie in item.CookieCollection)
                        request.CookieContainer.Add(request.RequestUri, new Cookie(cookie.Name, cookie.Value));
            }
            // The post data is encoded with item.Encoding or UTF-8. The form content type is used
            // only when no content type was set.
            if (request.Method == "POST" && item.Postdata != null)
            {
                var data = (item.Encoding ?? Encoding.UTF8).GetBytes(item.Postdata);
                if (request.ContentType == null) request.ContentType = "application/x-www-form-urlencoded";
                using (var stream = request.GetRequestStream()) stream.Write(data, 0, data.Length);
            }
            // HTTP error statuses raise WebException; their response is returned like a success,
            // so the caller still sees the status and body. Timeouts and connection failures have
            // no response, so they reach GetHtml's catch.
            try { return (HttpWebResponse)request.GetResponse(); }
            catch (WebException ex) when (ex.Response is HttpWebResponse response)
            {
                return response;
            }
        }

        /// <summary>
        /// 字符集取自响应头，其次取自 meta 标签，默认 UTF-8
        /// </summary>
        private static Encoding GetEncoding(string contentType, byte[] body)
        {
            // For example, "text/html; charset=GBK" gives GBK. Otherwise only the first 2048
            // bytes, read as ASCII, are searched for a meta charset.
            var match = Regex.Match(contentType ?? "", @"charset=([\w-]+)", RegexOptions.IgnoreCase);
            if (!match.Success)
                match = Regex.Match(Encoding.ASCII.GetString(body, 0, Math.Min(body.Length, 2048)), @"<meta[^>]*charset=[""']?([\w-]+)", RegexOptions.IgnoreCase);
            // Encoding.GetEncoding throws ArgumentException for an unknown charset name, and this
            // falls back to UTF-8.
            try { return match.Success ? Encoding.GetEncoding(match.Groups[1].Value) : Encoding.UTF8; }
            catch (ArgumentException) { return Encoding.UTF8; }
        }

        internal static bool MapHost(ref string url)
        {
            var map = ConfigurationManager.AppSettings["HttpHostMap"];
            var uri = new Uri(url);
            var target = (map ?? "").Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(entry => entry.Split(new[] { '=' }, 2))
                .FirstOrDefault(pair => pair.Length == 2 && pair[0].Trim().Equals(uri.Host, StringComparison.OrdinalIgnoreCase));
            if (target == null) return false;
            url = target[1].Trim().TrimEnd('/') + uri.PathAndQuery;
            return true;
        }
    }

    public class HttpItem
    {
        public string URL { get; set; }
        /// <summary>
        /// This is upper-cased before sending and is used only on the first hop.
        /// </summary>
        public string Method { get; set; } = "GET";
        public string Host { get; set; }
        /// <summary>
        /// When set, this is sent as the raw Cookie header and CookieCollection is not used.
        /// </summary>
        public string Cookie { get; set; }
        public CookieCollection CookieCollection { get; set; }
        public string Referer { get; set; }
        public string UserAgent { get; set; }
        public string Accept { get; set; }
        public string ContentType { get; set; }
        public string Postdata { get; set; }
        /// <summary>
        /// 代理（ip:端口），空为不用代理
        /// </summary>
        public string ProxyIp { get; set; }
        public bool IsToLower { get; set; }
        public bool Allowautoredirect { get; set; }
        public bool Expect100Continue { get; set; } = true;
        /// <summary>
        /// Both timeouts are in milliseconds: 100 seconds for the response and 30 seconds for reads
        /// and writes.
        /// </summary>
        public int Timeout { get; set; } = 100000;
        public int ReadWriteTimeout { get; set; } = 30000;
        /// <summary>
        /// 为 null 时按响应识别字符集
        /// </summary>
        public Encoding Encoding { get; set; }
        public ResultType ResultType { get; set; }
        public ResultCookieType ResultCookieType { get; set; }
        public WebHeaderCollection Header { get; set; } = new WebHeaderCollection();
    }

    /// <summary>
    /// Html holds either the body or an exception message, so a non-empty Html does not mean the
    /// request succeeded.
    /// </summary>
    public class HttpResult
    {
        public string Html { get; set; } = "";
        public HttpStatusCode StatusCode { get; set; }
        /// <summary>
        /// 响应的 Location（绝对地址），没有时为空串
        /// </summary>
        public string RedirectUrl { get; set; } = "";
        public string ResponseUri { get; set; }
        public string Cookie { get; set; }
        public CookieCollection CookieCollection { get; set; }
    }

    public enum ResultType
    {
        String
    }

    public enum ResultCookieType
    {
        CookieCollection
    }
}
