using Mellatec.Server.Services.Contracts;
using Mellatec.Alibaba.Proxy.Service;

namespace Mellatec.Alibaba.Proxy.Services.Register
{
    /// <summary>
    /// Classe responsável por registrar os serviços no DI.
    /// </summary>
    public class ServiceRegister
    {
        /// <summary>
        /// Método estático para realizar o registro dos serviços.
        /// </summary>
        public static void Do()
        {
            // Registrar o serviço principal do Alibaba
            Kernel.AddService<IAlibabaService, AlibabaService>();

            // Registrar o serviço de distribuição do Alibaba
            Kernel.AddService<IAlibabaDistributionService, AlibabaDistributionService>();

            // Registrar o serviço de sincronização de logística do Alibaba
            Kernel.AddService<IAlibabaSyncLogisticsService, AlibabaSyncLogisticsService>();
            
            // Register the Alibaba multilingual service, binding IAlibabaMultilingualService to
            // AlibabaMultilingualService, like the other Alibaba services registered in this
            // method.
            Kernel.AddService<IAlibabaMultilingualService,AlibabaMultilingualService>();
        }
    }
}
