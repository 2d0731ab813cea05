/*
 * Process-wide Castle Windsor container behind static helpers. AddService registers a singleton
 * implementation and GetService resolves it, and both act on the single shared Instance.
 */
using Castle.MicroKernel.Registration;
using Castle.Windsor;

namespace Mellatec
{
    /// <summary>
    /// 服务容器（Castle Windsor）
    /// </summary>
    public sealed class Kernel
    {
        public static Kernel Instance { get; } = new Kernel();

        public IWindsorContainer ServicesContainer { get; } = new WindsorContainer();

        /// <summary>
        /// 注册单例服务，已注册则跳过
        /// </summary>
        public static void AddService<TService, TImpl>() where TService : class where TImpl : TService
        {
            // The first registration for a service type wins, and later calls naming another
            // implementation are ignored without error.
            if (!Instance.ServicesContainer.Kernel.HasComponent(typeof(TService)))
                Instance.ServicesContainer.Register(Component.For<TService>().ImplementedBy<TImpl>().LifestyleSingleton());
        }

        public static T GetService<T>()
        {
            return Instance.ServicesContainer.Resolve<T>();
        }
    }
}
