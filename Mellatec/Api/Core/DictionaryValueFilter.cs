/*
 * Checks that a numeric code is one of the entries of a named dictionary fetched from the cache
 * service, and returns it as a byte.
 */
using System.Collections.Generic;
using System.Text;
using Mellatec.Api.Domain;
using Mellatec.Cache.Contracts;
using Mellatec.Utilities.Configuration;
using Mellatec.Utilities.Helpers;

namespace Mellatec.Api.Core
{
    public class DictionaryValueFilter
    {
        public static byte? CheckDictionaryNullable(string filed_name, string value, Dictionaries dictionary_name)
        {
            if (!string.IsNullOrEmpty(value))
                return CheckDictionary(filed_name, value, dictionary_name);
            return null;
        }

        public static byte CheckDictionary(string filed_name, string value, Dictionaries dictionary_name)
        {
            // Empty text throws code 2 and non-integer text code 5 before the cache is consulted.
            StringFilter.RequireString(value, filed_name, "EN");
            Int32Filter.RequireInt32(value, filed_name, "EN", false);
            List<DictionaryEntry> Dictionarys = Kernel.GetService<ICacheService>().GetDictionary(dictionary_name, "CN");

            bool match = false;
            var sb = new StringBuilder();
            foreach (var item in Dictionarys)
            {
                if (item.Id == DataTypeHelper.GetInt(value))
                {
                    match = true;
                    break;
                }
                else
                {
                    // Only entries passed over before a match are appended, so on a miss the text
                    // lists every entry; entries 1 A and 2 B with value "3" give "1--A；2--B" once
                    // the trailing separator is trimmed.
                    sb.AppendFormat("{0}--{1}；", item.Id, item.Name);
                }
            }
            if (!match)
            {
                string list = sb.ToString().TrimEnd('；');
                throw new MellatecException(300, (int)LogicLayerError.ApiPortal, 20, "EN", filed_name, value, dictionary_name, list);
            }
            // byte.Parse throws OverflowException for a matched id outside 0 to 255, such as 300.
            return byte.Parse(value);
        }
    }
}
