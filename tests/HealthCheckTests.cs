using System;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Mellatec.HealthCheck;
using Mellatec.HealthCheck.Checks;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Mellatec.Tests
{
    public class HealthCheckTests : IDisposable
    {
        private class FixedCheck : IHealthCheck
        {
            private readonly Func<HealthCheckResult> _answer;
            public FixedCheck(string name, Func<HealthCheckResult> answer) { Name = name; _answer = answer; }
            public string Name { get; }
            public Task<HealthCheckResult> CheckAsync() => Task.FromResult(_answer());
        }

        public HealthCheckTests() => HealthCheckRegistry.Clear();

        public void Dispose() => HealthCheckRegistry.Clear();

        private static FixedCheck Check(string name, HealthStatus status) => new FixedCheck(name, () =>
            status == HealthStatus.Healthy ? HealthCheckResult.Healthy(name)
            : status == HealthStatus.Degraded ? HealthCheckResult.Degraded(name) : HealthCheckResult.Unhealthy(name));

        [Fact]
        public async Task Report_TakesTheWorstStatus()
        {
            var empty = await HealthCheckRegistry.ExecuteAsync();
            Assert.Equal(HealthStatus.Healthy, empty.OverallStatus);
            Assert.Empty(empty.Results);

            HealthCheckRegistry.Register(Check("a", HealthStatus.Healthy));
            Assert.Equal(HealthStatus.Healthy, (await HealthCheckRegistry.ExecuteAsync()).OverallStatus);
            HealthCheckRegistry.Register(Check("b", HealthStatus.Degraded));
            Assert.Equal(HealthStatus.Degraded, (await HealthCheckRegistry.ExecuteAsync()).OverallStatus);
            HealthCheckRegistry.Register(Check("c", HealthStatus.Unhealthy));
            var report = await HealthCheckRegistry.ExecuteAsync();
            Assert.Equal(HealthStatus.Unhealthy, report.OverallStatus);
            Assert.Equal(new[] { "a", "b", "c" }, report.Results.Select(r => r.Name));
        }

        [Fact]
        public async Task Report_ThrowingCheckIsUnhealthy_AndNameIsRegisteredOnce()
        {
            HealthCheckRegistry.Register(new FixedCheck("boom", () => throw new InvalidOperationException("down")));
            Assert.Throws<InvalidOperationException>(() => HealthCheckRegistry.Register(Check("boom", HealthStatus.Healthy)));

            var result = (await HealthCheckRegistry.ExecuteAsync()).Results.Single();
            Assert.Equal(HealthStatus.Unhealthy, result.Status);
            Assert.Contains("down", result.Description);
            Assert.IsType<InvalidOperationException>(result.Exception);
        }

        [Fact]
        public async Task SystemCheck_ComparesMemoryWithThreshold()
        {
            var healthy = await new SystemHealthCheck(1000, 100000).CheckAsync();
            Assert.Equal(HealthStatus.Healthy, healthy.Status);
            Assert.True(healthy.Data.ContainsKey("cpu_usage_percent"));

            var degraded = await new SystemHealthCheck(1000, 0).CheckAsync();
            Assert.Equal(HealthStatus.Degraded, degraded.Status);
            Assert.Contains("内存", degraded.Description);
        }

        [Fact]
        public async Task UrlCheck_ComparesStatusCode()
        {
            var port = FreePort();
            var listener = new HttpListener();
            listener.Prefixes.Add($"http://127.0.0.1:{port}/");
            listener.Start();
            var serving = Task.Run(() =>
            {
                for (var i = 0; i < 2; i++)
                {
                    var context = listener.GetContext();
                    context.Response.StatusCode = context.Request.Url.AbsolutePath == "/ok" ? 200 : 404;
                    context.Response.Close();
                }
            });
            try
            {
                Assert.Equal(HealthStatus.Healthy, (await new UrlHealthCheck("ok", $"http://127.0.0.1:{port}/ok").CheckAsync()).Status);
                var missing = await new UrlHealthCheck("missing", $"http://127.0.0.1:{port}/missing").CheckAsync();
                Assert.Equal(HealthStatus.Degraded, missing.Status);
                Assert.Equal(404, missing.Data["actual_status_code"]);
                await serving;
            }
            finally
            {
                listener.Stop();
            }
            var closed = await new UrlHealthCheck("closed", $"http://127.0.0.1:{FreePort()}/").CheckAsync();
            Assert.Equal(HealthStatus.Unhealthy, closed.Status);
        }

        [Fact]
        public async Task RedisCheck_UsesThePingFunction()
        {
            Assert.Equal(HealthStatus.Healthy, (await new RedisHealthCheck("r", () => Task.FromResult(true)).CheckAsync()).Status);
            Assert.Equal(HealthStatus.Unhealthy, (await new RedisHealthCheck("r", () => Task.FromResult(false)).CheckAsync()).Status);
            var slow = await new RedisHealthCheck("r", async () => { await Task.Delay(2000); return true; }, 50).CheckAsync();
            Assert.Equal(HealthStatus.Unhealthy, slow.Status);
            Assert.Equal("连接超时", slow.Data["error"]);
            var thrown = await new RedisHealthCheck("r", () => throw new TimeoutException("no redis")).CheckAsync();
            Assert.Equal(HealthStatus.Unhealthy, thrown.Status);
            Assert.IsType<TimeoutException>(thrown.Exception);
        }

        [Fact]
        public async Task DatabaseCheck_OpensTheDatabase()
        {
            var connectionString = Data.SqlClient.DB.GetConnectionString("Base");
            Assert.Equal(HealthStatus.Healthy, (await new DatabaseHealthCheck("db", connectionString).CheckAsync()).Status);
            var closed = await new DatabaseHealthCheck("db", connectionString.Replace("Port=5432", "Port=" + FreePort()), timeoutSeconds: 2).CheckAsync();
            Assert.Equal(HealthStatus.Unhealthy, closed.Status);
        }

        [Fact]
        public void Helper_RegistersChecks_AndLogsInsteadOfThrowing()
        {
            HealthCheckHelper.RegisterStandardChecks();
            HealthCheckHelper.RegisterSystemCheck();
            HealthCheckHelper.RegisterUrlCheck("", "http://127.0.0.1/");
            HealthCheckHelper.RegisterUrlCheck("site", "");
            HealthCheckHelper.RegisterUrlCheck("site", "http://127.0.0.1/");
            Assert.Equal(new[] { "system", "site" }, HealthCheckRegistry.GetAll().Select(c => c.Name));
        }

        internal static int FreePort()
        {
            var socket = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
            socket.Start();
            var port = ((IPEndPoint)socket.LocalEndpoint).Port;
            socket.Stop();
            return port;
        }
    }
}
