/*
 * Input validators for API parameters. Each takes the raw string, the field name and the message
 * language, then either returns the parsed value or throws code 300 of the ApiPortal layer with
 * one sub-code per rule. RequireString is the emptiness check that the length, boolean and
 * combined string checks run first. Type and format tests are delegated to DataTypeHelper and
 * string extension methods.
 */
using Mellatec.Api;
using Mellatec.Api.Domain;
using Mellatec.Cache.Contracts;
using Mellatec.Utilities.Configuration;
using Mellatec.Utilities.Helpers;
using System;

namespace Mellatec.Portal.ApiClient.Helpers
{
    /// <summary>
    /// ParametersFilter
    /// </summary>
    public class ParametersFilter
    {
        /// <summary>
        /// 验证URL格式
        /// </summary>
        /// <param name="str"></param>
        /// <param name="fieldName"></param>
        /// <param name="language"></param>
        /// <returns></returns>
        public static void RequireUrl(string str, string fieldName, string language)
        {
            if (!str.IsUrlFormat()) throw new MellatecException(300, (int)LogicLayerError.ApiPortal, 13, language, fieldName, str);
        }

        public static long RequireLong(string str, string fieldName, string language)
        {
            if (!DataTypeHelper.IsLong(str)) throw new MellatecException(300, (int)LogicLayerError.ApiPortal, 3, language, fieldName, str);
            // IsLong has just accepted the string, so GetLongNull is expected to yield a value
            // here.
            return DataTypeHelper.GetLongNull(str).Value;
        }

        public static int RequireInt32(string str, string fieldName, string language)
        {
            if (!DataTypeHelper.IsInt(str)) throw new MellatecException(300, (int)LogicLayerError.ApiPortal, 5, language, fieldName, str);
            return DataTypeHelper.GetInt(str);
        }

        public static Guid RequireGuid(string str, string fieldName, string language)
        {
            if (!DataTypeHelper.IsGuid(str)) throw new MellatecException(300, (int)LogicLayerError.ApiPortal, 10, language, fieldName, str);
            return DataTypeHelper.GetGuid(str);
        }

        public static void RequireEmail(string str, string fieldName, string language)
        {
            if (!str.IsValidEmail()) throw new MellatecException(300, (int)LogicLayerError.ApiPortal, 14, language, fieldName, str);
        }

        public static DateTime RequireDate(string str, string fieldName, string language)
        {
            if (!str.IsDateFormat()) throw new MellatecException(300, (int)LogicLayerError.ApiPortal, 7, language, fieldName);
            // The time part is dropped, e.g. a value at 13:45 returns the same day at 00:00;
            // parsing follows the current culture.
            return DateTime.Parse(str).Date;
        }

        public static DateTime RequireDateTime(string str, string fieldName, string language)
        {
            if (!str.IsDateFormat()) throw new MellatecException(300, (int)LogicLayerError.ApiPortal, 8, language, fieldName);
            // Same format test as RequireDate, but the time is kept and the sub-code is 8 instead
            // of 7.
            return DateTime.Parse(str);
        }

        public static byte RequireByte(string str, string fieldName, string language)
        {
            if (!DataTypeHelper.IsByte(str)) throw new MellatecException(300, (int)LogicLayerError.ApiPortal, 12, language, fieldName, str);
            // Zero is rejected with the same sub-code 12 as a non-byte string.
            if (byte.Parse(str) == 0) throw new MellatecException(300, (int)LogicLayerError.ApiPortal, 12, language, fieldName, str);
            return DataTypeHelper.GetByte(str);
        }

        public static bool RequireBoolean(string str, string fieldName, string language)
        {
            RequireString(str, fieldName, language);
            // Matching ignores case: "TRUE" and "1" give true, "False" and "0" give false, and
            // anything else, such as "yes", throws sub-code 1.
            str = str.ToLower();
            if (str == "true" || str == "1") return true;
            if (str == "false" || str == "0") return false;
            throw new MellatecException(300, (int)LogicLayerError.ApiPortal, 1, language, fieldName, str);
        }

        public static decimal RequireDecimal(string str, string fieldName, string language)
        {
            if (!DataTypeHelper.IsDecimal(str)) throw new MellatecException(300, (int)LogicLayerError.ApiPortal, 4, language, fieldName, str);
            return DataTypeHelper.GetDecimal(str);
        }

        public static void RequireDecimal(string str, string fieldName, string language, decimal minValue)
        {
            // The minimum is inclusive: with minValue 0, "0" passes and "-0.01" throws sub-code 9.
            // A non-decimal string still fails first, with sub-code 4.
            if (RequireDecimal(str, fieldName, language) < minValue)
                throw new MellatecException(300, (int)LogicLayerError.ApiPortal, 9, language, fieldName, minValue);
        }

        public static void RequireString(string str, string fieldName, string language)
        {
            if (string.IsNullOrEmpty(str)) throw new MellatecException(300, (int)LogicLayerError.ApiPortal, 2, language, fieldName);
        }

        /// <summary>
        /// 最小长度控制
        /// </summary>
        /// <param name="str"></param>
        /// <param name="fieldName"></param>
        /// <param name="minLength"></param>
        /// <param name="language"></param>
        public static void CheckMinLength(string str, string fieldName, int minLength, string language)
        {
            RequireString(str, fieldName, language);
            // Length counts UTF-16 chars, e.g. minLength 3 rejects "ab" with sub-code 21.
            if (str.Length < minLength)
                throw new MellatecException(300, (int)LogicLayerError.ApiPortal, 21, language, fieldName, str, minLength);
        }

        /// <summary>
        /// 最大长度控制
        /// </summary>
        /// <param name="str"></param>
        /// <param name="fieldName"></param>
        /// <param name="maxLength"></param>
        /// <param name="language"></param>
        public static void CheckMaxLength(string str, string fieldName, int maxLength, string language)
        {
            RequireString(str, fieldName, language);
            // Unlike the minimum check, this error carries the limit but not the value, e.g.
            // maxLength 5 rejects "abcdef" with sub-code 6.
            if (str.Length > maxLength)
                throw new MellatecException(300, (int)LogicLayerError.ApiPortal, 6, language, fieldName, maxLength);
        }

        public static void RequireString(string str, string fieldName, string language, int minLength, int maxLength)
        {
            // Empty input fails here with sub-code 2 even when minLength is 0; the two length
            // helpers then repeat the same emptiness check.
            RequireString(str, fieldName, language);
            CheckMinLength(str, fieldName, minLength, language);
            CheckMaxLength(str, fieldName, maxLength, language);
        }
    }
}
