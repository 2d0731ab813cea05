/*
 * Maps culture names to language codes and reads a user's rights on one site from the passport
 * database.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mellatec.Data.Passport.SqlClient;
using Mellatec.MultiLanguage;

namespace Mellatec.Passport.Core
{
    /// <summary>
    /// 权限与语言
    /// </summary>
    public static class PermissionManager
    {
        /// <summary>
        /// 区域名称（如 zh-CN）对应的语言代码，未知时取 EN
        /// </summary>
        public static string GetAvailableLanguage(string cultureInfoName)
        {
            // Cultures is searched by value, ignoring case. When nothing matches, FirstOrDefault
            // returns a default pair whose Key is null, so the result becomes EN.
            return XmlResourceReader.Cultures.FirstOrDefault(o => string.Equals(o.Value, cultureInfoName, StringComparison.OrdinalIgnoreCase)).Key ?? "EN";
        }

        /// <summary>
        /// 用户在一个站点中的权限（Enum.Rights）
        /// </summary>
        public static List<int> GetPermissionOfSingleSite(Guid applicationId, int userId)
        {
            using (var db = new PassportEntities())
            {
                // Joins on the internal ApplicationId but filters by the site's UniqueId. Returns
                // the right ids in ascending order, or an empty list when the user has none there.
                return (from r in db.UserRights
                        join a in db.Applications on r.ApplicationId equals a.ApplicationId
                        where a.UniqueId == applicationId && r.UserId == userId
                        orderby r.RightId
                        select r.RightId).ToList();
            }
        }
    }
}
