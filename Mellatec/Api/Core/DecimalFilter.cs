/*
 * Validates decimal fields and reports failures as code 4, a caller-supplied message, or code 9
 * when a value is below a minimum.
 */
using Mellatec.Utilities.Configuration;
using Mellatec.Utilities.Helpers;

namespace Mellatec.Api.Core
{
    public class DecimalFilter
    {
        /// <summary>
        /// Null or empty returns null; any other text must parse as a decimal or throws code 4.
        /// </summary>
        public static decimal? RequireDecimalNull(string number, string fieldName)
        {
            if (!string.IsNullOrEmpty(number))
                return DecimalFilter.RequireDecimal(number, fieldName, "EN", false);
            return null;
        }

        public static decimal RequireDecimal(string number, string fieldName)
        {
            return RequireDecimal(number, fieldName, "EN", false);
        }

        public static decimal RequireDecimal(string number, string fieldName, string language, bool unusable)
        {
            if (!DataTypeHelper.IsDecimal(number))
                throw new MellatecException(300, (int)LogicLayerError.ApiPortal, 4, language, fieldName, number);
            return DataTypeHelper.GetDecimal(number);
        }

        /// <summary>
        /// Throws with erroMsg as the message instead of a coded one, and returns nothing.
        /// </summary>
        public static void RequireDecimal(string number, string fieldName, string erroMsg)
        {
            if (!DataTypeHelper.IsDecimal(number))
                throw new MellatecException(erroMsg);
        }

        /// <summary>
        /// Only compares against minValue, with no format check of its own; the test is strict, so
        /// with minValue 1 "1" passes and "0.5" throws code 9.
        /// </summary>
        public static void RequireDecimal(string number, string fieldName, decimal minValue, string language)
        {
            if (DataTypeHelper.GetDecimal(number) < minValue)
                throw new MellatecException(300, (int)LogicLayerError.ApiPortal, 9, language, fieldName, minValue);
        }
    }
}
