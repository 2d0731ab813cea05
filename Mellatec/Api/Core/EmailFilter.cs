/*
 * Accepts an email field only when StringExtension.IsValidEmail does, otherwise throwing code 14
 * with the field name and value; the two-argument overload reports in "EN".
 */
using Mellatec.Utilities.Configuration;
using Mellatec.Utilities.Helpers;

namespace Mellatec.Api.Core
{
    public class EmailFilter
    {
        public static void RequireEmail(string email, string filedName)
        {
            RequireEmail(email, filedName, "EN");
        }

        public static void RequireEmail(string email, string filedName, string language)
        {
            if (!StringExtension.IsValidEmail(email))
                throw new MellatecException(300, (int)LogicLayerError.ApiPortal, 14, language, filedName, email);
        }
    }
}
