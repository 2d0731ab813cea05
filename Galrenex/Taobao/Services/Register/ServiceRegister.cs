/*
 * Do maps three service interfaces to implementing classes through Kernel.AddService:
 * authentication, purchase and multilingual product services.
 */
using Mellatec;
using Mellatec.Server.Services.Contracts;
using Mellatec.Taobao.Services;

namespace Galrenex.Taobao.Services.Register
{

    /// <summary>
    /// 程序
    /// </summary>
    public class ServiceRegister
    {
        /// <summary>
        /// 启动
        /// </summary>
        public static void Do()
        {
            Kernel.AddService<ITaobaoAuthService, TaobaoAuthService>();
            Kernel.AddService<ITaobaoPurchaseService, TaobaoPurchaseService>();
            // The multilingual product interface maps to a class that lacks the Taobao prefix its
            // interface has.
            Kernel.AddService<ITaobaoProductMultilingualService, DORNEVELProductMultilingualService>();
        }
    }
}
