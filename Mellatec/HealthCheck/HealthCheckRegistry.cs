/*
 * Keeps a process-wide list of checks behind a single lock, refuses a second check with the same
 * Name, and runs all registered checks concurrently to build a report. ExecuteAsync works on the
 * copy returned by GetAll, so registrations or clears made during a run do not affect it. Each
 * result is timed, an exception thrown by a check becomes an Unhealthy result, and the overall
 * status is the worst status among the results.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Linq;

namespace Mellatec.HealthCheck
{
    /// <summary>
    /// 健康检查注册表，管理所有健康检查器
    /// </summary>
    public static class HealthCheckRegistry
    {
        private static readonly object _lock = new object();
        private static readonly List<IHealthCheck> _healthChecks = new List<IHealthCheck>();

        /// <summary>
        /// 注册健康检查器
        /// </summary>
        public static void Register(IHealthCheck healthCheck)
        {
            if (healthCheck == null)
                throw new ArgumentNullException(nameof(healthCheck));

            lock (_lock)
            {
                // Names use ordinal, case-sensitive equality, so "System" and "system" can
                // coexist. The lookup and the add share one lock, so two concurrent registrations
                // of the same name cannot both succeed.
                if (_healthChecks.Any(h => h.Name == healthCheck.Name))
                {
                    throw new InvalidOperationException(
                        $"健康检查器 '{healthCheck.Name}' 已注册");
                }
                _healthChecks.Add(healthCheck);
            }
        }

        /// <summary>
        /// 批量注册健康检查器
        /// </summary>
        public static void RegisterRange(params IHealthCheck[] healthChecks)
        {
            // Checks are registered one at a time; if one is null or a duplicate, the ones before
            // it stay registered and the rest are skipped as the exception propagates.
            if (healthChecks == null || healthChecks.Length == 0)
                return;

            foreach (var healthCheck in healthChecks)
            {
                Register(healthCheck);
            }
        }

        /// <summary>
        /// 清除所有健康检查器
        /// </summary>
        public static void Clear()
        {
            lock (_lock)
            {
                _healthChecks.Clear();
            }
        }

        /// <summary>
        /// 获取所有已注册的健康检查器
        /// </summary>
        public static IReadOnlyList<IHealthCheck> GetAll()
        {
            lock (_lock)
            {
                // ToList copies the list under the lock, so callers can enumerate the snapshot
                // without holding the lock.
                return _healthChecks.ToList().AsReadOnly();
            }
        }

        /// <summary>
        /// 执行所有健康检查并生成报告
        /// </summary>
        public static async Task<HealthCheckReport> ExecuteAsync()
        {
            var report = new HealthCheckReport
            {
                Timestamp = DateTime.UtcNow
            };

            var healthChecks = GetAll();
            // With no checks the report is Healthy and its Results list is empty, because the
            // report constructor creates that list.
            if (healthChecks.Count == 0)
            {
                // 如果没有注册任何检查器，返回健康状态但不添加任何结果
                report.OverallStatus = HealthStatus.Healthy;
                report.TotalDurationMs = 0;
                return report;
            }

            // 并发执行所有检查
            var startTime = DateTime.UtcNow;
            var results = new List<HealthCheckResult>();

            // Select is lazy; Task.WhenAll enumerates it and starts each check in turn, so a check
            // that blocks before its first await delays the start of the checks after it.
            var tasks = healthChecks.Select(async check =>
            {
                var checkStartTime = DateTime.UtcNow;
                try
                {
                    var result = await check.CheckAsync();
                    // Overwrites any DurationMs the check set itself. If CheckAsync returns null,
                    // this line throws and the catch turns it into an Unhealthy result.
                    result.DurationMs = (long)(DateTime.UtcNow - checkStartTime).TotalMilliseconds;
                    return result;
                }
                catch (Exception ex)
                {
                    // On this path DurationMs stays 0, and the elapsed time is stored in data as
                    // duration_ms instead.
                    return HealthCheckResult.Unhealthy(
                        name: check.Name,
                        description: $"检查器执行异常: {ex.Message}",
                        exception: ex,
                        data: new Dictionary<string, object>
                        {
                            { "duration_ms", (long)(DateTime.UtcNow - checkStartTime).TotalMilliseconds }
                        });
                }
            });

            // WhenAll returns results in registration order, regardless of the order in which the
            // checks finish.
            results.AddRange(await Task.WhenAll(tasks));

            report.Results = results;
            // Because the checks run concurrently, this is roughly the time of the slowest check,
            // not the sum of all of them.
            report.TotalDurationMs = (long)(DateTime.UtcNow - startTime).TotalMilliseconds;

            // 计算整体状态
            if (results.Any(r => r.Status == HealthStatus.Unhealthy))
            {
                // The worst status wins: [Healthy, Degraded, Healthy] gives Degraded, and a single
                // Unhealthy makes the report Unhealthy regardless of the rest.
                report.OverallStatus = HealthStatus.Unhealthy;
            }
            else if (results.Any(r => r.Status == HealthStatus.Degraded))
            {
                report.OverallStatus = HealthStatus.Degraded;
            }
            else
            {
                report.OverallStatus = HealthStatus.Healthy;
            }

            return report;
        }
    }

    /// <summary>
    /// 健康检查报告
    /// </summary>
    public class HealthCheckReport
    {
        /// <summary>
        /// 整体状态
        /// </summary>
        public HealthStatus OverallStatus { get; set; }

        /// <summary>
        /// 检查时间（UTC）
        /// </summary>
        public DateTime Timestamp { get; set; }

        /// <summary>
        /// 总检查耗时（毫秒）
        /// </summary>
        public long TotalDurationMs { get; set; }

        /// <summary>
        /// 各检查器结果
        /// </summary>
        public List<HealthCheckResult> Results { get; set; }

        public HealthCheckReport()
        {
            // Non-null from the start, so the early return for an empty registry still yields an
            // enumerable list.
            Results = new List<HealthCheckResult>();
        }
    }
}
