using System.Collections.Generic;

namespace Mellatec.Cache.Contracts
{
    /// <summary>
    /// 缓存服务
    /// </summary>
    public interface ICacheService
    {
        /// <summary>
        /// 字典项
        /// </summary>
        List<DictionaryEntry> GetDictionary(Dictionaries dictionary_name, string language);

        /// <summary>
        /// 按 AppKey 取前台网站（含 AppSecret）
        /// </summary>
        Api.Domain.FrontWebsite GetWebsiteSecret(string app_key);
    }

    /// <summary>
    /// 字典（取值为 basic.Dictionaries 的 DictionaryId）
    /// </summary>
    public enum Dictionaries
    {
    }

    public class DictionaryEntry
    {
        public int Id { get; set; }
        public string Name { get; set; }
    }
}
