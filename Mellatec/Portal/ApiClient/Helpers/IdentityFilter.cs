/*
 * Checks a caller's app key and secret against two fixed pairs, returning 1 for the first pair and
 * 4 for the second. Anything else throws error 3 of group 152 with code 300, and the two-argument
 * overload reports that error in English.
 */
using Mellatec.Api;
using Mellatec.Api.Domain;
using Mellatec.Cache.Contracts;
using Mellatec.Utilities.Configuration;

namespace Mellatec.Portal.ApiClient.Helpers
{
    public class IdentityFilter
    {
        /// <summary>
        /// 检查token
        /// </summary>
        /// <param name="app_key"></param>
        /// <param name="app_secret"></param>
        /// <returns></returns>
        public static int CheckToken(string app_key, string app_secret)
        {
            return CheckToken(app_key, app_secret, "EN");
        }

        public static int CheckToken(string app_key, string app_secret, string language)
        {
            if (app_key == "CLIENT_APP_KEY_1" && app_secret == "CLIENT_APP_SECRET_1") {
                return 1;
            }

            if (app_key == "CLIENT_APP_KEY_2" && app_secret == "CLIENT_APP_SECRET_2") {
                return 4; 
            }

            throw new MellatecException(300, 152, 3, language);
        }
    }
}
