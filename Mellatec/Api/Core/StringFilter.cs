/*
 * Checks string fields for presence (code 2), minimum length (code 21) and maximum length (code
 * 6); the length overloads report in "EN".
 */
using Mellatec.Utilities.Configuration;

namespace Mellatec.Api.Core
{
    public class StringFilter
    {
        public static void RequireString(string input, string fieldName)
        {
            RequireString(input, fieldName, "EN");
        }

        public static void RequireString(string input, string fieldName, string language)
        {
            if (string.IsNullOrEmpty(input))
                throw new MellatecException(300, (int)LogicLayerError.ApiPortal, 2, language, fieldName);
        }

        public static void RequireString(string input, string filedName, int minLength)
        {
            RequireString(input, filedName, "EN");
            // Length counts UTF-16 chars, so minLength 3 rejects "ab" and accepts "abc".
            if (input.Length < minLength)
                throw new MellatecException(300, (int)LogicLayerError.ApiPortal, 21, "EN", filedName, input, minLength);
        }

        public static void RequireString(string input, string filedName, int minLength, int maxLength)
        {
            RequireString(input, filedName, "EN");
            // Runs presence, then minimum, then maximum, so an empty input reports code 2 before
            // any length error.
            RequireString(input, filedName, minLength);
            CheckMaxLength(input, filedName, maxLength, "EN");

        }
        /// <summary>
        /// 校验输入参数最大长度
        /// </summary>
        public static void CheckMaxLength(string input, string fieldName, int maxLength, string language)
        {
            // Null or empty passes, as only the upper bound is tested here; with maxLength 10 an
            // 11-character input throws code 6.
            if (!string.IsNullOrEmpty(input) && input.Length > maxLength)
                throw new MellatecException(300, (int)LogicLayerError.ApiPortal, 6, language, fieldName, maxLength);
        }
    }
}
