using System;
using System.Threading;
using Mellatec.HealthCheck;

namespace Mellatec.Server
{
    /// <summary>
    /// 服务端启动程序：建立容器、注册服务与健康检查、输出健康报告，运行直到停止
    /// </summary>
    internal static class Program
    {
        private static void Main()
        {
            var kernel = Kernel.Instance;

            HealthCheckHelper.RegisterStandardChecks();
            var report = HealthCheckRegistry.ExecuteAsync().Result;
            Console.WriteLine($"健康状态: {report.OverallStatus} ({report.TotalDurationMs}ms)");
            foreach (var result in report.Results)
                Console.WriteLine($"  {result.Name}: {result.Status} {result.Description} ({result.DurationMs}ms)");

            var stopped = new ManualResetEvent(false);
            Console.CancelKeyPress += (sender, e) => { e.Cancel = true; stopped.Set(); };
            Console.WriteLine("运行中，按 Ctrl+C 停止");
            stopped.WaitOne();
        }
    }
}
