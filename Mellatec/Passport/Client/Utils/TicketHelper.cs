/*
 * Passes a language code through to XmlResourceReader's culture lookup, so unknown codes give
 * en-US.
 */
using Mellatec.MultiLanguage;

namespace Mellatec.Passport.Client.Utils
{
    public static class TicketHelper
    {
        public static string GetAvailableCulture(string language)
        {
            return XmlResourceReader.GetAvailableCulture(language);
        }
    }
}
