/*
 * Reads the AbroadWarehouseManagementRootPath AppSetting into a new Xb2bConfig on each GetConfig
 * call, and a missing key leaves the property null.
 */
using System.Configuration;

namespace Mellatec.Configuration.Xb2b
{
    /// <summary>
    /// 跨境业务配置（AppSettings）
    /// </summary>
    public class Xb2bConfig
    {
        public string AbroadWarehouseManagementRootPath { get; private set; }

        public static Xb2bConfig GetConfig()
        {
            return new Xb2bConfig { AbroadWarehouseManagementRootPath = ConfigurationManager.AppSettings["AbroadWarehouseManagementRootPath"] };
        }
    }
}
