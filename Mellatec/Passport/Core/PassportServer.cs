/*
 * Exposes the passport centre's own application id, parsed from the PassportApplicationId setting.
 */
using System;
using System.Configuration;

namespace Mellatec.Passport.Core
{
    /// <summary>
    /// Passport 中心自身（其应用 UniqueId 取自 AppSettings PassportApplicationId）
    /// </summary>
    public class PassportServer
    {
        public static PassportServer Instance { get; } = new PassportServer();

        public Guid ApplicationId
        {
            // Parsed on every read. A missing setting throws ArgumentNullException, and a
            // malformed one throws FormatException.
            get { return Guid.Parse(ConfigurationManager.AppSettings["PassportApplicationId"]); }
        }
    }
}
