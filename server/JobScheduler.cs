/*
 * Gives each IAsyncWorker its own System.Threading timer, which fires at once and then every
 * IntevalSecondes. On a tick that falls inside the job's time window, the job is run in a new
 * BackgroundWorker. Progress reports and errors are logged through ServerSide.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using Mellatec.Server.Services.Contracts;
using Mellatec.Trace;

namespace Mellatec.Server
{
    /// <summary>
    /// 定时执行后台工作（IAsyncWorker），并记录其进度
    /// </summary>
    public static class JobScheduler
    {
        /// <summary>
        /// Keeping the timers in a static list keeps them referenced, so they are not
        /// garbage-collected and keep firing.
        /// </summary>
        private static readonly List<Timer> _timers = new List<Timer>();

        /// <summary>
        /// 每个工作每 IntevalSecondes 秒检查一次，在时间段内且上次已结束时执行
        /// </summary>
        public static void Start(IEnumerable<IAsyncWorker> jobs)
        {
            foreach (var job in jobs)
            {
                _timers.Add(new Timer(state =>
                {
                    // A null BackgroundWorker counts as not busy. An interval of 0 gives a period
                    // of 0, so the timer fires only once.
                    if (IsInWindow(DateTime.Now.TimeOfDay, job.FromTime, job.EndTime) && job.BackgroundWorker?.IsBusy != true)
                        RunWorker(job);
                }, null, 0, job.IntevalSecondes * 1000));
            }
        }

        /// <summary>
        /// 时间是否在 from 至 end 之间；24:00 即零点，from 晚于 end 时跨过零点，二者相同时为全天
        /// </summary>
        public static bool IsInWindow(TimeSpan now, TimeSpan from, TimeSpan end)
        {
            // For example, from 22:00 to 06:00 gives start > stop, so 23:00 and 05:00 are inside
            // and 12:00 is not. 24:00 becomes 00:00. With equal values the second test is always
            // true.
            var start = TimeSpan.FromTicks(from.Ticks % TimeSpan.TicksPerDay);
            var stop = TimeSpan.FromTicks(end.Ticks % TimeSpan.TicksPerDay);
            return start < stop ? now >= start && now < stop : now >= start || now < stop;
        }

        /// <summary>
        /// 在后台进程中执行一次工作
        /// </summary>
        public static BackgroundWorker RunWorker(IAsyncWorker job)
        {
            var bw = new BackgroundWorker { WorkerReportsProgress = true };
            bw.ProgressChanged += (sender, e) => ServerSide.Instance.Info($"[{job.Name}] {e.ProgressPercentage}% {e.UserState}");
            // An exception thrown by Run is caught by BackgroundWorker and reaches
            // RunWorkerCompleted as e.Error.
            bw.DoWork += (sender, e) => job.Run(bw);
            bw.RunWorkerCompleted += (sender, e) =>
            {
                if (e.Error != null)
                    ServerSide.Instance.Error($"[{job.Name}] 执行出错", e.Error);
            };
            bw.RunWorkerAsync();
            return bw;
        }
    }
}
