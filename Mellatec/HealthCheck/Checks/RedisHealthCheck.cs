/*
 * Checks a Redis connection through a caller-supplied async ping delegate and races it against a
 * delay, so a slow ping is reported without waiting for it to finish. A timeout gives Unhealthy
 * with an error entry, a ping returning true gives Healthy, and false gives Unhealthy. An
 * exception from the delegate, whether thrown directly or from its task, gives Unhealthy with the
 * exception attached. Every outcome records response_time_ms.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading.Tasks;

namespace Mellatec.HealthCheck.Checks
{
    /// <summary>
    /// Redis 健康检查
    /// </summary>
    public class RedisHealthCheck : IHealthCheck
    {
        /// <summary>
        /// Performs the actual connection test; this class never touches a Redis client itself.
        /// </summary>
        private readonly Func<Task<bool>> _pingFunc;
        private readonly int _timeoutMs;

        public string Name { get; }

        /// <summary>
        /// 创建 Redis 健康检查器
        /// </summary>
        /// <param name="name">检查器名称</param>
        /// <param name="pingFunc">Ping 函数，返回 true 表示连接正常</param>
        /// <param name="timeoutMs">超时时间（毫秒）</param>
        public RedisHealthCheck(string name, Func<Task<bool>> pingFunc, int timeoutMs = 5000)
        {
            if (string.IsNullOrWhiteSpace(name))
                throw new ArgumentException("检查器名称不能为空", nameof(name));

            Name = name;
            _pingFunc = pingFunc ?? throw new ArgumentNullException(nameof(pingFunc));
            _timeoutMs = timeoutMs;
        }

        public async Task<HealthCheckResult> CheckAsync()
        {
            var stopwatch = Stopwatch.StartNew();
            var data = new Dictionary<string, object>();

            try
            {
                // 使用超时控制
                var pingTask = _pingFunc();
                // The delay starts only after the delegate returns its task, so a delegate that
                // blocks before returning is not bounded by this timeout.
                var timeoutTask = Task.Delay(_timeoutMs);

                // For example, with timeoutMs 5000 and a ping taking 6000 ms, the delay finishes
                // first and the result is Unhealthy with "(>5000ms)" in the description.
                var completedTask = await Task.WhenAny(pingTask, timeoutTask);

                if (completedTask == timeoutTask)
                {
                    stopwatch.Stop();
                    data["response_time_ms"] = stopwatch.ElapsedMilliseconds;
                    data["error"] = "连接超时";

                    return HealthCheckResult.Unhealthy(
                        Name,
                        $"Redis 连接超时 (>{_timeoutMs}ms)",
                        data: data);
                }

                stopwatch.Stop();
                // The ping task has already completed here, so this await does not wait; it yields
                // the bool or rethrows the delegate's exception into the catch below.
                var isAlive = await pingTask;
                data["response_time_ms"] = stopwatch.ElapsedMilliseconds;

                if (isAlive)
                {
                    return HealthCheckResult.Healthy(
                        Name,
                        $"Redis 连接正常 ({stopwatch.ElapsedMilliseconds}ms)",
                        data);
                }
                else
                {
                    return HealthCheckResult.Unhealthy(
                        Name,
                        "Redis Ping 失败",
                        data: data);
                }
            }
            catch (Exception ex)
            {
                stopwatch.Stop();
                data["response_time_ms"] = stopwatch.ElapsedMilliseconds;
                data["error"] = ex.Message;

                return HealthCheckResult.Unhealthy(
                    Name,
                    $"Redis 检查异常: {ex.Message}",
                    ex,
                    data);
            }
        }
    }
}
