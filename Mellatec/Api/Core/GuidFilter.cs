/*
 * Converts a required Guid field through DataTypeHelper, throwing code 10 with the field name and
 * raw text when the text is not accepted as a Guid; the shorter overload reports in "EN".
 */
using System;
using Mellatec.Utilities.Configuration;
using Mellatec.Utilities.Helpers;

namespace Mellatec.Api.Core
{
    public class GuidFilter
    {
        public static Guid RequireGuid(string input, string fieldName)
        {
            return RequireGuid(input, fieldName, "EN");
        }

        public static Guid RequireGuid(string input, string fieldName, string language)
        {
            if (!DataTypeHelper.IsGuid(input))
                throw new MellatecException(300, (int)LogicLayerError.ApiPortal, 10, language, fieldName, input);
            return DataTypeHelper.GetGuid(input);
        }
    }
}
