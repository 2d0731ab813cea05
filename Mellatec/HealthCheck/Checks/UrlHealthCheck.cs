/*
 * Probes a URL with an HTTP GET through one HttpClient shared by every instance, bounding each
 * request with its own cancellation timeout. A status equal to the expected code gives Healthy and
 * any other status gives Degraded. A cancellation is reported as an Unhealthy timeout, and
 * HttpRequestException or any other exception gives Unhealthy with the exception attached. Every
 * result carries url, expected_status_code and response_time_ms, plus actual_status_code when a
 * response arrived.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace Mellatec.HealthCheck.Checks
{
    /// <summary>
    /// URL 健康检查（通过 HTTP 请求检查服务可用性）
    /// </summary>
    public class UrlHealthCheck : IHealthCheck
    {
        /// <summary>
        /// Static, so all instances reuse one client; per-request limits therefore come from the
        /// token below rather than from the client's shared Timeout property.
        /// </summary>
        private static readonly HttpClient _httpClient = new HttpClient();
        private readonly string _url;
        private readonly int _timeoutSeconds;
        /// <summary>
        /// Compared by exact equality, so with OK expected, a 204 response still counts as
        /// Degraded.
        /// </summary>
        private readonly HttpStatusCode _expectedStatusCode;

        public string Name { get; }

        /// <summary>
        /// 创建 URL 健康检查器
        /// </summary>
        /// <param name="name">检查器名称</param>
        /// <param name="url">要检查的 URL</param>
        /// <param name="timeoutSeconds">超时时间（秒）</param>
        /// <param name="expectedStatusCode">期望的 HTTP 状态码，default 200</param>
        public UrlHealthCheck(
            string name,
            string url,
            int timeoutSeconds = 5,
            HttpStatusCode expectedStatusCode = HttpStatusCode.OK)
        {
            if (string.IsNullOrWhiteSpace(name))
                throw new ArgumentException("检查器名称不能为空", nameof(name));
            // Only emptiness is checked here; a URL that cannot be used fails inside GetAsync and
            // lands in the last catch.
            if (string.IsNullOrWhiteSpace(url))
                throw new ArgumentException("URL 不能为空", nameof(url));

            Name = name;
            _url = url;
            _timeoutSeconds = timeoutSeconds;
            _expectedStatusCode = expectedStatusCode;
        }

        public async Task<HealthCheckResult> CheckAsync()
        {
            var stopwatch = Stopwatch.StartNew();
            var data = new Dictionary<string, object>
            {
                { "url", _url },
                { "expected_status_code", (int)_expectedStatusCode }
            };

            try
            {
                // The source cancels itself after the configured seconds; 5 gives a 5000 ms limit
                // covering the whole request.
                using (var cts = new System.Threading.CancellationTokenSource(
                    TimeSpan.FromSeconds(_timeoutSeconds)))
                {
                    var response = await _httpClient.GetAsync(_url, cts.Token);
                    stopwatch.Stop();

                    data["actual_status_code"] = (int)response.StatusCode;
                    data["response_time_ms"] = stopwatch.ElapsedMilliseconds;

                    // Any non-matching status, including server errors, gives Degraded rather than
                    // Unhealthy; for example, expected 200 and actual 503 gives Degraded.
                    if (response.StatusCode == _expectedStatusCode)
                    {
                        return HealthCheckResult.Healthy(
                            Name,
                            $"URL 可访问，响应正常 ({stopwatch.ElapsedMilliseconds}ms)",
                            data);
                    }
                    else
                    {
                        return HealthCheckResult.Degraded(
                            Name,
                            $"URL 响应状态码不符合预期: 期望 {(int)_expectedStatusCode}, 实际 {(int)response.StatusCode}",
                            data: data);
                    }
                }
            }
            catch (TaskCanceledException)
            {
                // Every TaskCanceledException is reported as a timeout, including one raised by
                // the shared client's own Timeout; this clause must come before the general
                // Exception clause.
                stopwatch.Stop();
                data["response_time_ms"] = stopwatch.ElapsedMilliseconds;
                data["error"] = "请求超时";

                return HealthCheckResult.Unhealthy(
                    Name,
                    $"URL 请求超时 (>{_timeoutSeconds}s)",
                    data: data);
            }
            catch (HttpRequestException ex)
            {
                stopwatch.Stop();
                data["response_time_ms"] = stopwatch.ElapsedMilliseconds;
                data["error"] = ex.Message;

                return HealthCheckResult.Unhealthy(
                    Name,
                    $"URL 请求失败: {ex.Message}",
                    ex,
                    data);
            }
            catch (Exception ex)
            {
                stopwatch.Stop();
                data["response_time_ms"] = stopwatch.ElapsedMilliseconds;
                data["error"] = ex.Message;

                return HealthCheckResult.Unhealthy(
                    Name,
                    $"URL 检查异常: {ex.Message}",
                    ex,
                    data);
            }
        }
    }
}
