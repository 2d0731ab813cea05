// 替身服务程序：代替本机无法访问的外部主机（HttpListener，127.0.0.1，端口取自参数，默认 8090）。
// 各主机的替身类按路径前缀接收请求，数据取自 data/。
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace Mellatec.Stubs
{
    public class StubServer : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();
        private readonly Dictionary<string, Func<HttpListenerContext, Tuple<int, string>>> _hosts;

        public StubServer(int port)
        {
            var data = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data");
            var translation = new TranslationHost(Path.Combine(data, "translation.json"));
            var taobao = new TaobaoItems(Path.Combine(data, "taobao.json"));
            _hosts = new Dictionary<string, Func<HttpListenerContext, Tuple<int, string>>>
            {
                { "/translate", context => translation.Answer(context.Request) },
                { "/shop/", new ShopHost(Path.Combine(data, "shop.json")).Answer },
                { "/portal/", new PortalApiHost(Path.Combine(data, "portal.json")).Answer },
                { "/onebound/", new OneBoundHost(Path.Combine(data, "onebound.json")).Answer },
                { "/daji/", new DajiHost(taobao).Answer },
                { "/dorbetix/", new DorbetixHost(taobao).Answer },
                { "/iop/rest/", new IopHost(taobao).Answer },
                { "/alibaba/", new AlibabaHost(Path.Combine(data, "alibaba.json")).Answer },
                { "/es", new ElasticsearchHost(Path.Combine(data, "elasticsearch.json")).Answer }
            };
            _listener.Prefixes.Add($"http://127.0.0.1:{port}/");
        }

        public void Start()
        {
            _listener.Start();
            Task.Run(() =>
            {
                while (_listener.IsListening)
                {
                    HttpListenerContext context;
                    try { context = _listener.GetContext(); }
                    catch (HttpListenerException) { return; }
                    catch (ObjectDisposedException) { return; }
                    var host = _hosts.FirstOrDefault(h => context.Request.Url.AbsolutePath.StartsWith(h.Key)).Value;
                    Tuple<int, string> answer;
                    try { answer = host == null ? Tuple.Create(404, "{\"error\":\"no such host\"}") : host(context); }
                    catch (Exception e) { answer = Tuple.Create(500, Newtonsoft.Json.JsonConvert.SerializeObject(new { error = e.Message })); }
                    if (answer == null)
                        continue;
                    var body = Encoding.UTF8.GetBytes(answer.Item2);
                    context.Response.StatusCode = answer.Item1;
                    context.Response.ContentType = "application/json; charset=utf-8";
                    context.Response.OutputStream.Write(body, 0, body.Length);
                    context.Response.Close();
                }
            });
        }

        public void Dispose()
        {
            _listener.Close();
        }

        private static void Main(string[] args)
        {
            var port = args.Length > 0 ? int.Parse(args[0]) : 8090;
            using (var server = new StubServer(port))
            {
                server.Start();
                Console.WriteLine($"替身服务运行于 http://127.0.0.1:{port}/ ，按 Ctrl+C 停止");
                var stopped = new ManualResetEvent(false);
                Console.CancelKeyPress += (sender, e) => { e.Cancel = true; stopped.Set(); };
                stopped.WaitOne();
            }
        }
    }
}
