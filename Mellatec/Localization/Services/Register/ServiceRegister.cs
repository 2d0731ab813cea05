/*
 * Registers MessageFormatService once as the shared singleton IMessageFormatService in the
 * kernel's Castle Windsor container.
 */
using Castle.MicroKernel.Registration;
using Mellatec.Server.Services.Contracts;

namespace Mellatec.Localization.Services.Register
{
    public class ServiceRegister
    {
        /// <summary>
        /// 应用层直接调用,初始化共享服务
        /// 自动注册到内核
        /// 仅用于特殊的单例服务
        /// </summary>
        public static void Do()
        {
            // The check makes repeated calls to Do register nothing more.
            if (!Kernel.Instance.ServicesContainer.Kernel
                   .HasComponent(typeof(IMessageFormatService)))
            {
                // With singleton lifestyle, every resolve gets the same instance.
                Kernel.Instance.ServicesContainer?.Register(
                    Component.For<IMessageFormatService>()
                        .ImplementedBy<MessageFormatService>()
                        .LifestyleSingleton());
            }
        }
    }
}
