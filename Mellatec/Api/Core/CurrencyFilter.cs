/*
 * Requires a currency code that is non-empty (code 2) and exactly three characters long (code 16);
 * only length is checked, so "USD" and "123" both pass while "US" throws.
 */
using Mellatec.Utilities.Configuration;
using Mellatec.Utilities.Helpers;

namespace Mellatec.Api.Core
{
    public class CurrencyFilter
    {
        public static void RequireCurrencyCode(string input, string fieldName)
        {
            RequireCurrencyCode(input, fieldName, "EN");
        }

        public static void RequireCurrencyCode(string input, string fieldName, string language)
        {
            StringFilter.RequireString(input, fieldName, language);
            if (input.Length != 3)
                throw new MellatecException(300, (int)LogicLayerError.ApiPortal, 16, language, fieldName, input);
        }
    }
}
