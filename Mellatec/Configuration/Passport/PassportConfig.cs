/*
 * Reads the PassportTitle AppSetting into a new PassportConfig, and the private setter leaves
 * GetConfig as the only place it is assigned.
 */
using System.Configuration;

namespace Mellatec.Configuration.Passport
{
    /// <summary>
    /// Passport 中心配置（AppSettings）
    /// </summary>
    public class PassportConfig
    {
        public string PassportTitle { get; private set; }

        public static PassportConfig GetConfig()
        {
            return new PassportConfig { PassportTitle = ConfigurationManager.AppSettings["PassportTitle"] };
        }
    }
}
