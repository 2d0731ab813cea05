/*
 * Builds Elasticsearch connection settings from AppSettings and turns the index-list setting into
 * name/value pairs.
 */
using System.Collections.Generic;
using System.Configuration;
using System.Linq;

namespace Mellatec.Configuration.ESearch
{
    /// <summary>
    /// Elasticsearch 设置：AppSettings ESearchUrl、ESearchUserName、ESearchPassWord，
    /// ESearchIndexNames 为“名称=索引;名称=索引”
    /// </summary>
    public class ESearchConfig
    {
        public string Url { get; set; }
        public string UserName { get; set; }
        public string PassWord { get; set; }
        public List<ESearchIndexName> DynamicIndexNames { get; set; }

        /// <summary>
        /// Each call reads configuration anew. For "a=x; b = y;c" the split gives "a=x", " b = y"
        /// and "c". "c" has no '=' and is dropped, and the other two become (a, x) and (b, y) after
        /// trimming. A missing setting becomes "", which yields an empty list rather than null.
        /// </summary>
        public static ESearchConfig GetConfig() => new ESearchConfig
        {
            Url = ConfigurationManager.AppSettings["ESearchUrl"],
            UserName = ConfigurationManager.AppSettings["ESearchUserName"],
            PassWord = ConfigurationManager.AppSettings["ESearchPassWord"],
            DynamicIndexNames = (ConfigurationManager.AppSettings["ESearchIndexNames"] ?? "").Split(';').Where(p => p.Contains("="))
                .Select(p => p.Split('=')).Select(p => new ESearchIndexName { Name = p[0].Trim(), Value = p[1].Trim() }).ToList()
        };
    }

    /// <summary>
    /// 索引的名称与其在 Elasticsearch 中的索引名
    /// </summary>
    public class ESearchIndexName
    {
        public string Name { get; set; }
        public string Value { get; set; }
    }
}
