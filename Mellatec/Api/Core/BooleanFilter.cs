/*
 * Parses a required boolean field, throwing code 2 through StringFilter when it is null or empty.
 */
using Mellatec.Utilities.Configuration;
using Mellatec.Utilities.Helpers;

namespace Mellatec.Api.Core
{
    public class BooleanFilter
    {
        public static bool RequireBoolean(string input, string fieldName)
        {
            return RequireBoolean(input, fieldName, "EN");
        }

        public static bool RequireBoolean(string input, string fieldName, string language)
        {
            StringFilter.RequireString(input, fieldName, language);
            // Lowercasing lets "TRUE" and "True" through; "1" and "0" are also accepted, while
            // anything else such as "yes" throws code 1.
            input = input.ToLower();
            if (input == "true" || input == "1") return true;
            if (input == "false" || input == "0") return false;
            throw new MellatecException(300, (int)LogicLayerError.ApiPortal, 1, language, fieldName, input);
        }
    }
}
