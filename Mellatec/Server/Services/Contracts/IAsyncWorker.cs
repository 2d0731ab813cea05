using System;
using System.ComponentModel;

namespace Mellatec.Server.Services.Contracts
{
    /// <summary>
    /// 定时后台工作：在 FromTime 至 EndTime 之间每 IntevalSecondes 秒执行一次
    /// </summary>
    public interface IAsyncWorker
    {
        string Name { get; }
        TimeSpan FromTime { get; }
        TimeSpan EndTime { get; }
        int IntevalSecondes { get; }
        BackgroundWorker BackgroundWorker { get; }

        void Run(BackgroundWorker bw);
    }
}
