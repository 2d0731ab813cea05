/*
 * Defines the outcome record that each check returns, plus three factory methods that fill in
 * Name, Status, Description, an optional Exception and a Data map for the Healthy, Degraded and
 * Unhealthy cases. None of the factories sets DurationMs; the registry fills it in after running a
 * check.
 */
using System;
using System.Collections.Generic;

namespace Mellatec.HealthCheck
{
    /// <summary>
    /// 单个健康检查结果
    /// </summary>
    public class HealthCheckResult
    {
        /// <summary>
        /// 检查项名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 检查状态
        /// </summary>
        public HealthStatus Status { get; set; }

        /// <summary>
        /// 检查描述
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// 异常信息（如果有）
        /// </summary>
        public Exception Exception { get; set; }

        /// <summary>
        /// 检查耗时（毫秒）
        /// </summary>
        public long DurationMs { get; set; }

        /// <summary>
        /// 附加数据
        /// </summary>
        public Dictionary<string, object> Data { get; set; }

        public HealthCheckResult()
        {
            // Starts non-null so code adding entries needs no null check, although a caller can
            // still assign null through the setter.
            Data = new Dictionary<string, object>();
        }

        /// <summary>
        /// Takes no exception parameter, so results built here always have a null Exception.
        /// </summary>
        public static HealthCheckResult Healthy(
            string name,
            string description = null,
            Dictionary<string, object> data = null)
        {
            // The passed dictionary is stored as is, not copied, so later changes by the caller
            // show up in the result; null is replaced by a new empty map.
            return new HealthCheckResult
            {
                Name = name,
                Status = HealthStatus.Healthy,
                Description = description,
                Data = data ?? new Dictionary<string, object>()
            };
        }

        public static HealthCheckResult Degraded(
            string name,
            string description = null,
            Exception exception = null,
            Dictionary<string, object> data = null)
        {
            return new HealthCheckResult
            {
                Name = name,
                Status = HealthStatus.Degraded,
                Description = description,
                Exception = exception,
                Data = data ?? new Dictionary<string, object>()
            };
        }

        /// <summary>
        /// The registry treats this status as the worst, so one such result makes the whole report
        /// Unhealthy.
        /// </summary>
        public static HealthCheckResult Unhealthy(
            string name,
            string description = null,
            Exception exception = null,
            Dictionary<string, object> data = null)
        {
            return new HealthCheckResult
            {
                Name = name,
                Status = HealthStatus.Unhealthy,
                Description = description,
                Exception = exception,
                Data = data ?? new Dictionary<string, object>()
            };
        }
    }
}
