/*
 * Checks a database by opening an Npgsql connection from the configured connection string with a
 * Timeout setting appended, then running one scalar test query and timing it. If the query
 * returns, the result is Healthy and carries the server, the database, the query result as text
 * and the elapsed milliseconds. Any exception gives an Unhealthy result with its message and the
 * time taken, and a SqlException also adds its Number as error_code.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Data.SqlClient;
using System.Threading.Tasks;

namespace Mellatec.HealthCheck.Checks
{
    /// <summary>
    /// 数据库健康检查（MS SQL Server）
    /// </summary>
    public class DatabaseHealthCheck : IHealthCheck
    {
        private readonly string _connectionString;
        private readonly string _testQuery;
        /// <summary>
        /// Used both for the connection Timeout keyword and for the command's CommandTimeout, so
        /// opening and querying may each wait up to this many seconds; the default is 5.
        /// </summary>
        private readonly int _timeoutSeconds;

        public string Name { get; }

        public DatabaseHealthCheck(string name, string connectionString, string testQuery = "SELECT 1", int timeoutSeconds = 5)
        {
            // Null, empty and whitespace-only names and connection strings are rejected here, so a
            // check never exists without them; testQuery and timeoutSeconds are not validated.
            if (string.IsNullOrWhiteSpace(name))
                throw new ArgumentException("检查器名称不能为空", nameof(name));
            if (string.IsNullOrWhiteSpace(connectionString))
                throw new ArgumentException("连接字符串不能为空", nameof(connectionString));

            Name = name;
            _connectionString = connectionString;
            _testQuery = testQuery;
            _timeoutSeconds = timeoutSeconds;
        }

        public async Task<HealthCheckResult> CheckAsync()
        {
            var stopwatch = Stopwatch.StartNew();
            var data = new Dictionary<string, object>();

            try
            {
                // 设置连接超时
                var connectionStringWithTimeout = $"{_connectionString};Timeout={_timeoutSeconds}";

                // With the default timeout, a connection string "A=1;B=2" becomes
                // "A=1;B=2;Timeout=5".
                using (var connection = new Npgsql.NpgsqlConnection(connectionStringWithTimeout))
                {
                    await connection.OpenAsync();

                    using (var command = connection.CreateCommand())
                    {
                        command.CommandText = _testQuery;
                        command.CommandTimeout = _timeoutSeconds;

                        // Only the first column of the first row is read; a query that returns no
                        // rows yields null and is still reported as Healthy.
                        var result = await command.ExecuteScalarAsync();

                        // 添加连接信息到数据
                        data["server"] = connection.DataSource;
                        data["database"] = connection.Database;
                        data["query_result"] = result?.ToString();
                        // The stopwatch keeps running on this path, so the value stored here and
                        // the one in the message are read separately and can differ slightly.
                        data["response_time_ms"] = stopwatch.ElapsedMilliseconds;

                        return HealthCheckResult.Healthy(
                            Name,
                            $"数据库连接正常 ({stopwatch.ElapsedMilliseconds}ms)",
                            data);
                    }
                }
            }
            catch (SqlException ex)
            {
                // Stopped first so the stored time covers the attempt up to the throw; the
                // exception itself is handed on in the result.
                stopwatch.Stop();
                data["error"] = ex.Message;
                data["error_code"] = ex.Number;
                data["response_time_ms"] = stopwatch.ElapsedMilliseconds;
                return HealthCheckResult.Unhealthy(
                    Name,
                    $"数据库连接失败: {ex.Message}",
                    ex,
                    data);
            }
            catch (Exception ex)
            {
                stopwatch.Stop();
                data["error"] = ex.Message;
                data["response_time_ms"] = stopwatch.ElapsedMilliseconds;
                return HealthCheckResult.Unhealthy(
                    Name,
                    $"数据库检查异常: {ex.Message}",
                    ex,
                    data);
            }
        }
    }
}
