/*
 * Validates country code parameters with a non-empty, two-character check. An overload also
 * confirms that the code exists in the country table and returns its id.
 */
using System.Linq;
using Mellatec.Api;
using Mellatec.Api.Domain;
using Mellatec.Cache.Contracts;
using Mellatec.Utilities.Configuration;

namespace Mellatec.Portal.ApiClient.Helpers
{
    /// <summary>
    /// CountryFilter
    /// </summary>
    public class CountryFilter
    {
        public static void RequireCountryCode(string country_code, string filedName, string language)
        {
            ParametersFilter.RequireString(country_code, filedName, language);
            // Only the length is checked, e.g. "US" passes and "USA" fails with error 17; the
            // characters themselves are not examined.
            if (country_code.Length != 2)
            {
                throw new MellatecException(300, (int)LogicLayerError.ApiPortal, 17, language, filedName, country_code);
            }
        }

        public static void RequireCountryCode(string country_code, string filedName, string language,out long countryId)
        {
            RequireCountryCode(country_code, filedName, language);
            // Runs only after the format check passes. An unknown code throws error 18, so
            // countryId is assigned only on success.
            using (var db = new PelbeRex.Data.SqlClient.PelbeRex_DevelopeEntities()) {
                var country = db.Countries.FirstOrDefault(o => o.CountryCode == country_code);
                if (country == null) {
                    throw new MellatecException(300, (int)LogicLayerError.ApiPortal, 18, language, filedName, country_code);
                }
                countryId = country.CountryId;
            }
        }
    }
}
