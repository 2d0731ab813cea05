/*
 * Reads a language-specific property from an entity by name through reflection.
 */
namespace Mellatec.Utilities.Helpers
{
    public static class ReflectHelper
    {
        /// <summary>
        /// 取实体的指定语言的值：CN 取 Cn{suffix}，EN 取 En{suffix}，其他取 {prefix}{suffix}；实体为空时返回空串
        /// </summary>
        public static string GetCertainLanguageValue(object entity, string language, string prefix, string suffix)
        {
            if (entity == null)
                return "";
            // With language TH, prefix "Th" and suffix "Name", this reads ThName; a missing
            // property or a null value gives "".
            string name = language == "CN" ? "Cn" + suffix : language == "EN" ? "En" + suffix : prefix + suffix;
            return entity.GetType().GetProperty(name)?.GetValue(entity)?.ToString() ?? "";
        }
    }
}
