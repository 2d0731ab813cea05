/*
 * Measures the current process rather than the whole machine. Memory figures, thread and handle
 * counts and uptime go into the data map first. CPU is then sampled through a performance counter
 * and checked against its threshold, and only after that is the working set checked against the
 * memory threshold. The first threshold exceeded returns Degraded, so high CPU hides a memory
 * overrun; otherwise the result is Healthy, and failures outside the CPU sampling become
 * Unhealthy.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading.Tasks;

namespace Mellatec.HealthCheck.Checks
{
    /// <summary>
    /// 系统健康检查（CPU、内存等）
    /// </summary>
    public class SystemHealthCheck : IHealthCheck
    {
        private readonly int _cpuThresholdPercent;
        /// <summary>
        /// Compared only with the working set; private and GC memory are recorded but never checked
        /// against it.
        /// </summary>
        private readonly long _memoryThresholdMB;

        public string Name => "system";

        /// <summary>
        /// 创建系统健康检查器
        /// </summary>
        /// <param name="cpuThresholdPercent">CPU 使用率阈值（%），default 80</param>
        /// <param name="memoryThresholdMB">内存使用率阈值（MB），default 1024</param>
        public SystemHealthCheck(int cpuThresholdPercent = 80, long memoryThresholdMB = 1024)
        {
            _cpuThresholdPercent = cpuThresholdPercent;
            _memoryThresholdMB = memoryThresholdMB;
        }

        public async Task<HealthCheckResult> CheckAsync()
        {
            // Task.Run moves the blocking counter reads and the 100 ms sleep off the caller's
            // thread, so CheckAsync can be awaited alongside the other checks.
            return await Task.Run(() =>
            {
                var data = new Dictionary<string, object>();
                var process = Process.GetCurrentProcess();

                try
                {
                    // Integer division truncates to whole megabytes: 1,572,864,000 bytes gives
                    // 1500, and 1,073,741,823 bytes gives 1023.
                    var workingSetMB = process.WorkingSet64 / 1024 / 1024;
                    var privateMemoryMB = process.PrivateMemorySize64 / 1024 / 1024;
                    var gcMemoryMB = GC.GetTotalMemory(false) / 1024 / 1024;

                    data["process_name"] = process.ProcessName;
                    data["process_id"] = process.Id;
                    data["working_set_mb"] = workingSetMB;
                    data["private_memory_mb"] = privateMemoryMB;
                    data["gc_memory_mb"] = gcMemoryMB;
                    data["thread_count"] = process.Threads.Count;
                    data["handle_count"] = process.HandleCount;
                    // Process.StartTime is in local time, which is why it is subtracted from
                    // DateTime.Now rather than UtcNow.
                    data["uptime_seconds"] = (long)(DateTime.Now - process.StartTime).TotalSeconds;

                    // CPU 使用率
                    try
                    {
                        using (var counter = new PerformanceCounter("Process", "% Processor Time", process.ProcessName, true))
                        {
                            // 第一次调用会返回 0，需要等待一小段时间再获取
                            counter.NextValue();
                            System.Threading.Thread.Sleep(100);
                            // The counter sums usage over all cores, so it is divided by the core
                            // count; a reading of 320 on 4 cores gives 80.
                            var cpuValue = counter.NextValue() / Environment.ProcessorCount;
                            data["cpu_usage_percent"] = Math.Round(cpuValue, 2);

                            // The comparison is strictly greater, so with the default 80 a value
                            // of exactly 80.00 passes. The Degraded return happens inside the
                            // using block, so the counter is disposed on the way out.
                            if (cpuValue > _cpuThresholdPercent)
                            {
                                return HealthCheckResult.Degraded(
                                    Name,
                                    $"CPU 使用率过高: {cpuValue:F2}% (阈值: {_cpuThresholdPercent}%)",
                                    data: data);
                            }
                        }
                    }
                    catch
                    {
                        // PerformanceCounter 可能不可用，忽略
                        data["cpu_usage_percent"] = "N/A";
                    }

                    // 内存检查
                    if (workingSetMB > _memoryThresholdMB)
                    {
                        // Reached only when CPU was within its threshold or unreadable; with the
                        // default 1024, a 1025 MB working set is Degraded and 1024 MB is not.
                        return HealthCheckResult.Degraded(
                            Name,
                            $"内存使用过高: {workingSetMB} MB (阈值: {_memoryThresholdMB} MB)",
                            data: data);
                    }

                    return HealthCheckResult.Healthy(
                        Name,
                        "系统资源正常",
                        data);
                }
                catch (Exception ex)
                {
                    return HealthCheckResult.Unhealthy(
                        Name,
                        $"系统资源检查异常: {ex.Message}",
                        ex,
                        data);
                }
            });
        }
    }
}
