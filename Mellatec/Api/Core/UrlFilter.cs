/*
 * Accepts a URL field only when StringExtension.IsUrlFormat does, otherwise throwing code 13 with
 * the field name and value; the two-argument overload reports in "EN".
 */
using Mellatec.Utilities.Configuration;
using Mellatec.Utilities.Helpers;

namespace Mellatec.Api.Core
{
    public class UrlFilter
    {
        public static void RequireUrl(string url, string filedName)
        {
            RequireUrl(url, filedName, "EN");
        }

        public static void RequireUrl(string url, string filedName, string language)
        {
            if (!StringExtension.IsUrlFormat(url))
                throw new MellatecException(300, (int)LogicLayerError.ApiPortal, 13, language, filedName, url);
        }
    }
}
