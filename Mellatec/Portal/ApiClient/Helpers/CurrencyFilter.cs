/*
 * Checks that a currency code is non-empty and exactly three characters, e.g. "USD" passes and
 * "US" throws error 16; the characters are not otherwise checked.
 */
using Mellatec.Api;
using Mellatec.Api.Domain;
using Mellatec.Cache.Contracts;
using Mellatec.Utilities.Configuration;

namespace Mellatec.Portal.ApiClient.Helpers
{
    /// <summary>
    /// CurrencyFilter
    /// </summary>
    public class CurrencyFilter
    {
        public static void RequireCurrencyCode(string input, string fieldName, string language)
        {
            ParametersFilter.RequireString(input, fieldName, language);
            if (input.Length != 3)
            {
                throw new MellatecException(300, (int)LogicLayerError.ApiPortal, 16, language, fieldName, input);
            }
        }
    }
}
