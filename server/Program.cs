/*
 * Main runs startup in strict order on one thread. Services are registered before the health
 * checks, and the health report is awaited before the translation workers go to JobScheduler. The
 * thread then waits on a ManualResetEvent that only the Ctrl+C handler sets.
 */
using System;
using System.Threading;
using Mellatec.Basic.Contracts;
using Mellatec.Basic.Services;
using Mellatec.Cache.Contracts;
using Mellatec.HealthCheck;
using Mellatec.Server.Services;
using Mellatec.Server.Services.Contracts;
using Mellatec.Translation.Services;

namespace Mellatec.Server
{
    /// <summary>
    /// 服务端启动程序：建立容器、注册服务与健康检查、输出健康报告，按时执行后台工作，运行直到停止
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// 在容器中注册各部分的服务
        /// </summary>
        public static void RegisterServices()
        {
            // Cache and basic services are bound interface to implementation here, while every
            // other module registers its own services through its ServiceRegister.Do.
            Kernel.AddService<ICenterCacheService, CenterCacheService>();
            Kernel.AddService<ICacheService, CacheService>();
            Kernel.AddService<IBasicService, BasicService>();
            Localization.Services.Register.ServiceRegister.Do();
            Translation.Services.Register.ServiceRegister.Do();
            Galrenex.Taobao.Services.Register.ServiceRegister.Do();
            Alibaba.Proxy.Services.Register.ServiceRegister.Do();
        }

        private static void Main()
        {
            RegisterServices();

            HealthCheckHelper.RegisterStandardChecks();
            // Result blocks until the checks finish. A faulted task surfaces here as an
            // AggregateException and ends startup.
            var report = HealthCheckRegistry.ExecuteAsync().Result;
            Console.WriteLine($"健康状态: {report.OverallStatus} ({report.TotalDurationMs}ms)");
            foreach (var result in report.Results)
                Console.WriteLine($"  {result.Name}: {result.Status} {result.Description} ({result.DurationMs}ms)");

            JobScheduler.Start(new IAsyncWorker[] { new AutoTranslateAttributeValue(), new AutoTranslateAttributes(), new AutoTranslateCategory(), new AutoTranslateProducts() });

            var stopped = new ManualResetEvent(false);
            // Setting e.Cancel stops Ctrl+C from ending the process at once. The handler only sets
            // the event, so WaitOne returns and Main finishes.
            Console.CancelKeyPress += (sender, e) => { e.Cancel = true; stopped.Set(); };
            Console.WriteLine("运行中，按 Ctrl+C 停止");
            stopped.WaitOne();
        }
    }
}
