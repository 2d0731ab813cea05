/*
 * Checks an optional flag field: null or empty passes, "0" and "1" pass, and anything else, such
 * as "2" or "true", throws code 11 naming the field and value.
 */
using Mellatec.Utilities.Configuration;
using Mellatec.Utilities.Helpers;

namespace Mellatec.Api.Core
{
    public class BitFilter
    {
        public static void RequireBitNullable(string bit, string fieldName)
        {
            RequireBitNullable(bit, fieldName, "EN");
        }

        public static void RequireBitNullable(string bit, string fieldName, string language)
        {
            if (!string.IsNullOrEmpty(bit) && bit != "0" && bit != "1")
                throw new MellatecException(300, (int)LogicLayerError.ApiPortal, 11, language, fieldName, bit);
        }
    }
}
