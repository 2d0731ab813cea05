/*
 * Validates that a numeric string parameter is the id of an entry in a cached, language-specific
 * dictionary and returns it as a byte. On failure, the thrown error lists every valid id and name.
 * The nullable variant lets null or empty values through as null.
 */
using System.Text;
using Mellatec.Api;
using Mellatec.Api.Domain;
using Mellatec.Cache.Contracts;
using Mellatec.Utilities.Configuration;
using Mellatec.Utilities.Helpers;

namespace Mellatec.Portal.ApiClient.Helpers
{
    /// <summary>
    /// 字典值校验
    /// </summary>
    public class DictionaryValueFilter
    {
        /// <summary>
        /// 字典校验
        /// </summary>
        /// <param name="filed_name"></param>
        /// <param name="value"></param>
        /// <param name="language"></param>
        /// <param name="dictionary_name"></param>
        public static byte? CheckDictionaryNullable(string filed_name, string value, Dictionaries dictionary_name, string language)
        {
            if (!string.IsNullOrEmpty(value))
                return CheckDictionary(filed_name, value, dictionary_name, language);
            return null;
        }

        /// <summary>
        /// 字典校验
        /// </summary>
        /// <param name="filed_name"></param>
        /// <param name="value"></param>
        /// <param name="language"></param>
        /// <param name="dictionary_name"></param>
        public static byte CheckDictionary(string filed_name, string value, Dictionaries dictionary_name, string language)
        {
            ParametersFilter.RequireString(value, filed_name, language);

            ParametersFilter.RequireInt32(value, filed_name, language);

            // Entries are scanned in cache order, stopping at the first id equal to the parsed
            // value. Each entry passed over is added to the hint, so the hint is complete only
            // when nothing matches, which is the only case that uses it.
            var entries = Kernel.GetService<ICacheService>().GetDictionary(dictionary_name, language);
            var flag = false;
            var sb = new StringBuilder();
            foreach (var entry in entries)
            {
                if (entry.Id == DataTypeHelper.GetInt(value))
                {
                    flag = true;
                    break;
                }
                sb.AppendFormat("{0}--{1}；", entry.Id, entry.Name);
            }
            if (!flag)
            {
                // E.g. entries 1 A and 2 B with value "3" give the hint "1--A；2--B" and error 20.
                var tip = sb.ToString().TrimEnd('；');
                throw new MellatecException(300, (int)LogicLayerError.ApiPortal, 20, language, filed_name, value, dictionary_name, tip);
            }
            // The value has already parsed as an int and matched an id; an id outside 0 to 255
            // makes byte.Parse throw OverflowException.
            return byte.Parse(value);
        }
    }
}
