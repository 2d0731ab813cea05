/*
 * Converts required int fields, throwing code 5 with the field name and text when DataTypeHelper
 * rejects them; the shorter overload reports in "EN".
 */
using Mellatec.Utilities.Configuration;
using Mellatec.Utilities.Helpers;

namespace Mellatec.Api.Core
{
    public class Int32Filter
    {
        public static int RequireInt32(string number, string fieldName)
        {
            return RequireInt32(number, fieldName, "EN", false);
        }

        public static int RequireInt32(string number, string fieldName, string language, bool unusable)
        {
            if (!DataTypeHelper.IsInt(number))
                throw new MellatecException(300, (int)LogicLayerError.ApiPortal, 5, language, fieldName, number);
            return DataTypeHelper.GetInt(number);
        }

        /// <summary>
        /// This overload only validates, throwing with the caller's erroMsg as the message, and
        /// returns no value.
        /// </summary>
        public static void RequireInt32(string number, string fieldName, string erroMsg)
        {
            if (!DataTypeHelper.IsInt(number))
                throw new MellatecException(erroMsg);
        }
    }
}
