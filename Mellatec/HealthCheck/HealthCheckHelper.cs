/*
 * Registers the common checks with HealthCheckRegistry from configuration and arguments, and no
 * public method lets an exception escape. Failures, including the registry's duplicate-name
 * rejections, are caught and written to Debug and Trace output. Database checks read their
 * connection strings from the application's connectionStrings configuration, and when nothing
 * usable is found they log a warning and register nothing. RegisterStandardChecks adds the system
 * check first and then the main database check.
 */
using System;
using System.Configuration;
using System.Diagnostics;
using System.Net;
using Mellatec.HealthCheck.Checks;

namespace Mellatec.HealthCheck
{
    /// <summary>
    /// 健康检查辅助类
    /// 提供便捷方法来注册常用的健康检查
    /// </summary>
    public static class HealthCheckHelper
    {
        /// <summary>
        /// 注册常用的系统和数据库健康检查
        /// </summary>
        /// <param name="systemCpuThreshold">系统CPU阈值（%），默认90%</param>
        /// <param name="systemMemoryThresholdMB">系统内存阈值（MB），默认2048MB</param>
        public static void RegisterStandardChecks(
            int systemCpuThreshold = 90,
            int systemMemoryThresholdMB = 2048)
        {
            // 注册系统健康检查
            RegisterSystemCheck(systemCpuThreshold, systemMemoryThresholdMB);

            // 注册主数据库健康检查（如果配置了连接字符串）
            RegisterDatabaseCheck();
        }

        /// <summary>
        /// 注册系统健康检查
        /// </summary>
        public static void RegisterSystemCheck(
            int cpuThreshold = 90,
            int memoryThresholdMB = 2048)
        {
            // SystemHealthCheck always uses the name "system", so a second call here is rejected
            // by the registry and only logged.
            try
            {
                HealthCheckRegistry.Register(
                    new SystemHealthCheck(cpuThreshold, memoryThresholdMB));
            }
            catch (Exception ex)
            {
                // 记录日志，但不抛出异常，避免影响应用启动
                LogError("注册系统健康检查失败", ex);
            }
        }

        /// <summary>
        /// 注册数据库健康检查
        /// </summary>
        /// <param name="connectionStringName">连接字符串名称，默认尝试常见的名称</param>
        /// <param name="customName">健康检查名称，默认 "database-main"</param>
        public static void RegisterDatabaseCheck(
            string connectionStringName = null,
            string customName = "database-main")
        {
            try
            {
                string connectionString = null;

                // An explicit name is used on its own with no fallback to the common names; an
                // unknown name yields null and leads to the warning below.
                if (!string.IsNullOrEmpty(connectionStringName))
                {
                    // 使用指定的连接字符串名称
                    connectionString = ConfigurationManager.ConnectionStrings[connectionStringName]?.ConnectionString;
                }
                else
                {
                    // 尝试常见的连接字符串名称
                    string[] commonNames = new[] { "Default", "MainDB", "DefaultConnection", "Main", "ApplicationServices" };
                    // Names are tried in order and the first entry with a non-empty string wins;
                    // if both MainDB and DefaultConnection exist, MainDB is used.
                    foreach (var name in commonNames)
                    {
                        var connStr = ConfigurationManager.ConnectionStrings[name];
                        if (connStr != null && !string.IsNullOrEmpty(connStr.ConnectionString))
                        {
                            connectionString = connStr.ConnectionString;
                            break;
                        }
                    }
                }

                // A whitespace-only string passes this test but is rejected by the
                // DatabaseHealthCheck constructor, and that exception is logged by the catch.
                if (!string.IsNullOrEmpty(connectionString))
                {
                    HealthCheckRegistry.Register(
                        new DatabaseHealthCheck(customName, connectionString));
                }
                else
                {
                    // 未找到连接字符串，记录警告但不抛出异常
                    LogWarning("未找到数据库连接字符串，跳过数据库健康检查");
                }
            }
            catch (Exception ex)
            {
                // Also catches ConfigurationErrorsException from a malformed configuration file,
                // and the duplicate-name error raised when this runs twice with the same
                // customName.
                LogError("注册数据库健康检查失败", ex);
            }
        }

        /// <summary>
        /// 注册从库数据库健康检查(支持主从分离)
        /// </summary>
        /// <param name="connectionStringName">从库连接字符串名称，默认 "ReplicaDB"</param>
        /// <param name="customName">健康检查名称，默认 "database-replica"</param>
        public static void RegisterReplicaDatabaseCheck(
            string connectionStringName = "ReplicaDB",
            string customName = "database-replica")
        {
            try
            {
                // Unlike RegisterDatabaseCheck, there is no list of fallback names here.
                var connectionString = ConfigurationManager.ConnectionStrings[connectionStringName]?.ConnectionString;

                if (!string.IsNullOrEmpty(connectionString))
                {
                    HealthCheckRegistry.Register(
                        new DatabaseHealthCheck(customName, connectionString));
                }
                else
                {
                    LogWarning($"未找到从库连接字符串 '{connectionStringName}'，跳过从库健康检查");
                }
            }
            catch (Exception ex)
            {
                LogError("注册从库健康检查失败", ex);
            }
        }

        /// <summary>
        /// 注册 URL 健康检查
        /// </summary>
        /// <param name="name">检查器名称</param>
        /// <param name="url">要检查的 URL</param>
        /// <param name="timeoutSeconds">超时时间（秒），默认5秒</param>
        public static void RegisterUrlCheck(
            string name,
            string url,
            int timeoutSeconds = 5)
        {
            try
            {
                // IsNullOrEmpty lets a whitespace-only name or URL through; the UrlHealthCheck
                // constructor rejects it instead, and both paths end in the same catch.
                if (string.IsNullOrEmpty(name))
                {
                    throw new ArgumentException("检查器名称不能为空", nameof(name));
                }

                if (string.IsNullOrEmpty(url))
                {
                    throw new ArgumentException("URL 不能为空", nameof(url));
                }

                // The expected status is fixed at 200; any other code requires constructing
                // UrlHealthCheck directly.
                HealthCheckRegistry.Register(
                    new UrlHealthCheck(
                        name: name,
                        url: url,
                        timeoutSeconds: timeoutSeconds,
                        expectedStatusCode: HttpStatusCode.OK));
            }
            catch (Exception ex)
            {
                // When name is null, it interpolates as empty text.
                LogError($"注册 URL 健康检查 '{name}' 失败", ex);
            }
        }

        /// <summary>
        /// 清除所有健康检查
        /// </summary>
        public static void ClearAll()
        {
            try
            {
                // Removes every registered check, including ones not added through this helper.
                HealthCheckRegistry.Clear();
            }
            catch (Exception ex)
            {
                LogError("清除健康检查失败", ex);
            }
        }

        /// <summary>
        /// 记录警告日志
        /// </summary>
        private static void LogWarning(string message)
        {
            Debug.WriteLine($"[HealthCheck] {message}");
            System.Diagnostics.Trace.TraceWarning($"[HealthCheck] {message}");
        }

        /// <summary>
        /// 记录错误日志
        /// </summary>
        private static void LogError(string message, Exception ex)
        {
            // Only the message is logged, without the stack trace or inner exceptions.
            // Debug.WriteLine calls exist only in DEBUG builds, and Trace output goes to whatever
            // listeners are configured.
            Debug.WriteLine($"[HealthCheck] {message}: {ex.Message}");
            System.Diagnostics.Trace.TraceError($"[HealthCheck] {message}: {ex.Message}");
        }
    }
}
