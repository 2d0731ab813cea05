using System.Threading.Tasks;

namespace Mellatec.HealthCheck
{
    /// <summary>
    /// 健康状态
    /// </summary>
    public enum HealthStatus
    {
        /// <summary>健康</summary>
        Healthy,
        /// <summary>降级</summary>
        Degraded,
        /// <summary>不健康</summary>
        Unhealthy
    }

    /// <summary>
    /// 健康检查接口
    /// </summary>
    public interface IHealthCheck
    {
        /// <summary>
        /// 检查项名称
        /// </summary>
        string Name { get; }

        /// <summary>
        /// 执行健康检查
        /// </summary>
        Task<HealthCheckResult> CheckAsync();
    }
}
