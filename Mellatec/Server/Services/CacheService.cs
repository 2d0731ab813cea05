/*
 * Read-through cache on MemoryCache.Default. Dictionary entries come from SQL, and website app
 * secrets come from the Passport database. Each result is kept for one hour after it is first
 * loaded, with an absolute expiry.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Runtime.Caching;
using Mellatec.Cache.Contracts;
using Mellatec.Data.SqlClient;

namespace Mellatec.Server.Services
{
    /// <summary>
    /// 缓存服务的进程内实现：字典项取自 basic.Dictionaries，缓存 1 小时
    /// </summary>
    public class CacheService : ICacheService
    {
        public List<DictionaryEntry> GetDictionary(Dictionaries dictionary_name, string language)
        {
            // The key combines the enum's numeric value and the language, so dictionary 3 in CN
            // becomes "Dictionaries:3:CN" and each language is cached separately.
            string cache_key = string.Format("Dictionaries:{0}:{1}", (int)dictionary_name, language);
            if (MemoryCache.Default.Get(cache_key) is List<DictionaryEntry> cached)
                return cached;
            var entries = DB.GetData("SELECT Id, Name FROM basic.Dictionaries WHERE DictionaryId = @DictionaryId AND Language = @Language ORDER BY Id", DB.DataBase.Base,
                    new[] { new SqlParameter("@DictionaryId", (int)dictionary_name), new SqlParameter("@Language", language) })
                .Rows.Cast<DataRow>()
                .Select(r => new DictionaryEntry { Id = (int)r["Id"], Name = r["Name"].ToString() })
                .ToList();
            // An empty list is cached as well, so a dictionary with no rows is not queried again
            // until the hour ends.
            MemoryCache.Default.Set(cache_key, entries, DateTimeOffset.Now.AddHours(1));
            return entries;
        }

        public Api.Domain.FrontWebsite GetWebsiteSecret(string app_key)
        {
            string cache_key = "WebsiteSecret:" + app_key;
            // The "WebsiteSecret:" prefix keeps these entries apart from other keys in the shared
            // MemoryCache.Default.
            if (MemoryCache.Default.Get(cache_key) is Api.Domain.FrontWebsite cached)
                return cached;
            using (var db = new Data.Passport.SqlClient.PassportEntities())
            {
                var website = db.FrontWebsites.Where(w => w.AppKey == app_key && w.DeletionStateCode == 0)
                    .Select(w => new Api.Domain.FrontWebsite { WebsiteId = w.WebsiteId, WebsiteName = w.WebsiteName, Country = w.CountryCode, HostName = w.HomePage, AppKey = w.AppKey, AppSecret = w.AppSecret })
                    .FirstOrDefault();
                // When no row matches with DeletionStateCode 0, nothing is cached, so every such
                // lookup reaches the database again.
                if (website != null)
                    MemoryCache.Default.Set(cache_key, website, DateTimeOffset.Now.AddHours(1));
                return website;
            }
        }
    }
}
