/*
 * Validates country codes in two stages: a format check that the code is non-empty and exactly two
 * characters (code 17), and an optional database lookup that resolves it to a CountryId (code 18
 * when no row matches). The out overloads run the format check before opening a context, so a
 * wrong-length code never reaches the database. Overloads without a language report in "EN".
 */
using Mellatec.Utilities.Configuration;
using Mellatec.Utilities.Helpers;
using System.Linq;

namespace Mellatec.Api.Core
{
    public class CountryFilter
    {
        public static void RequireCountryCode(string country_code, string filedName)
        {
            RequireCountryCode(country_code, filedName, "EN");
        }

        public static void RequireCountryCode(string country_code, string filedName, string language)
        {
            StringFilter.RequireString(country_code, filedName, language);
            if (country_code.Length != 2)
                throw new MellatecException(300, (int)LogicLayerError.ApiPortal, 17, language, filedName, country_code);
        }


        public static void RequireCountryCode(string country_code, string filedName, out long countryId)
        {
            RequireCountryCode(country_code, filedName, "EN", out countryId);
        }

        public static void RequireCountryCode(string country_code, string filedName, string language, out long countryId)
        {
            RequireCountryCode(country_code, filedName, language);
            using (var db = new Data.SqlClient.ErpEntities())
            {
                var country = db.Countries.FirstOrDefault(o => o.CountryCode == country_code);
                if (country == null)
                    throw new MellatecException(300, (int)LogicLayerError.ApiPortal, 18, language, filedName, country_code);

                // countryId is set only on success; every failure leaves by exception.
                countryId = country.CountryId;
            }
        }
    }
}
