using Mellatec.Utilities.Helpers;

namespace Mellatec.Api.Core
{
    public class UrlFilter
    {
        public static void RequireUrl(string email, string filedName)
        {
            RequireUrl(email, filedName, "EN");
        }

        public static void RequireUrl(string email, string filedName, string language)
        {
            if (!StringExtension.IsUrlFormat(email))
                throw new MellatecException(300, 255, 13, language, filedName, email);
        }
    }
}
