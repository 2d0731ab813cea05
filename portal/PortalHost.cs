// 门户站点的宿主程序：Debian 的 xsp4 在 Mono 6.8 上无法启动，这里用 System.Web.Hosting.ApplicationHost 建立站点（本目录），
// 在站点的应用程序域中以 HttpListener（127.0.0.1，端口取自参数，默认 8080）接收请求，以主机名 localhost 交给 ASP.NET 处理。
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Web;
using System.Web.Hosting;

namespace Mellatec.Portal
{
    /// <summary>
    /// Derives from MarshalByRefObject because Create builds it inside the site's application
    /// domain and Main calls it through a cross-domain proxy.
    /// </summary>
    public class PortalHost : MarshalByRefObject
    {
        private HttpListener _listener;

        /// <summary>
        /// 在 sitePath 建立站点的应用程序域并在其中创建宿主
        /// </summary>
        public static PortalHost Create(string sitePath) => (PortalHost)ApplicationHost.CreateApplicationHost(typeof(PortalHost), "/", sitePath);

        /// <summary>
        /// Binds only the loopback address. Accepting runs on a background thread, and each
        /// accepted request is queued to the thread pool.
        /// </summary>
        public void Start(int port)
        {
            _listener = new HttpListener();
            _listener.Prefixes.Add($"http://127.0.0.1:{port}/");
            _listener.Start();
            new Thread(() =>
            {
                while (_listener.IsListening)
                {
                    HttpListenerContext context;
                    // Once the listener is closed, for example by Stop, GetContext throws one of
                    // these two exceptions and the accept loop ends quietly.
                    try { context = _listener.GetContext(); }
                    catch (Exception e) when (e is HttpListenerException || e is ObjectDisposedException) { return; }
                    // context is a new local on each iteration, so each queued work item captures
                    // its own request.
                    ThreadPool.QueueUserWorkItem(_ => HttpRuntime.ProcessRequest(new ListenerWorkerRequest(context, port)));
                }
            }) { IsBackground = true }.Start();
        }

        public void Stop() => _listener.Close();

        /// <summary>
        /// Returning null gives the remote object an unlimited lease, so the proxy held by Main
        /// does not expire while the site runs.
        /// </summary>
        public override object InitializeLifetimeService() => null;

        private static void Main(string[] args)
        {
            // The optional first argument is the port and must be an integer, otherwise int.Parse
            // throws.
            var port = args.Length > 0 ? int.Parse(args[0]) : 8080;
            // The site root is the parent of the executable's directory.
            var site = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ".."));
            Create(site).Start(port);
            Console.WriteLine($"门户站点 {site} 运行于 http://127.0.0.1:{port}/Default.aspx ，按 Ctrl+C 停止");
            var stopped = new ManualResetEvent(false);
            // Cancelling the event keeps Ctrl+C from killing the process and instead releases the
            // wait below, so Main returns normally.
            Console.CancelKeyPress += (sender, e) => { e.Cancel = true; stopped.Set(); };
            stopped.WaitOne();
        }
    }

    /// <summary>
    /// 把 HttpListener 的一个请求（方法、请求头、Cookie、表单）交给 ASP.NET，并把应答写回
    /// </summary>
    internal class ListenerWorkerRequest : SimpleWorkerRequest
    {
        private readonly HttpListenerContext _context;
        private readonly int _port;
        private readonly byte[] _body;

        /// <summary>
        /// An empty path maps to Default.aspx. The page is passed without its leading slash and the
        /// query without its '?', and output goes to TextWriter.Null because responses are written
        /// through the overrides below.
        /// </summary>
        public ListenerWorkerRequest(HttpListenerContext context, int port)
            : base(context.Request.Url.AbsolutePath.TrimStart('/') is var page && page != "" ? page : "Default.aspx", context.Request.Url.Query.TrimStart('?'), TextWriter.Null)
        {
            _context = context;
            _port = port;
            // The whole body is buffered up front so GetPreloadedEntityBody can hand it over at
            // once, as IsEntireEntityBodyIsPreloaded reports.
            using (var body = new MemoryStream())
            {
                context.Request.InputStream.CopyTo(body);
                _body = body.ToArray();
            }
        }

        public override string GetHttpVerbName() => _context.Request.HttpMethod;

        public override string GetServerName() => "localhost";

        public override int GetLocalPort() => _port;

        public override string GetRemoteAddress() => _context.Request.RemoteEndPoint.Address.ToString();

        /// <summary>
        /// The Host header is replaced by localhost and the listening port, matching GetServerName;
        /// the other known headers come from the incoming request.
        /// </summary>
        public override string GetKnownRequestHeader(int index) => index == HeaderHost ? $"localhost:{_port}" : _context.Request.Headers[GetKnownRequestHeaderName(index)];

        public override string[][] GetUnknownRequestHeaders() => _context.Request.Headers.AllKeys.Where(name => GetKnownRequestHeaderIndex(name) < 0)
            .Select(name => new[] { name, _context.Request.Headers[name] }).ToArray();

        public override byte[] GetPreloadedEntityBody() => _body;

        public override bool IsEntireEntityBodyIsPreloaded() => true;

        public override void SendStatus(int statusCode, string statusDescription) => _context.Response.StatusCode = statusCode;

        public override void SendKnownResponseHeader(int index, string value)
        {
            // Content-Length goes to ContentLength64 instead of a raw header, and
            // Transfer-Encoding is dropped, leaving the framing to HttpListener.
            if (index == HeaderContentLength)
                _context.Response.ContentLength64 = long.Parse(value);
            else if (index != HeaderTransferEncoding)
                _context.Response.Headers.Add(GetKnownResponseHeaderName(index), value);
        }

        public override void SendUnknownResponseHeader(string name, string value) => _context.Response.Headers.Add(name, value);

        public override void SendResponseFromMemory(byte[] data, int length) => _context.Response.OutputStream.Write(data, 0, length);

        public override void FlushResponse(bool finalFlush) => _context.Response.OutputStream.Flush();

        /// <summary>
        /// Closing the response completes the request for the client.
        /// </summary>
        public override void EndOfRequest() => _context.Response.Close();
    }
}
