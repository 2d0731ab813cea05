/*
 * Converts long fields, throwing code 3 with the field name and text when DataTypeHelper rejects
 * them, with variants that accept an absent value or return through an out parameter.
 */
using Mellatec.Utilities.Configuration;
using Mellatec.Utilities.Helpers;

namespace Mellatec.Api.Core
{
    public class Int64Filter
    {
        public static long RequireLong(string input, string fieldName)
        {
            return RequireLong(input, fieldName, "EN");
        }

        public static long RequireLong(string input, string fieldName, string language)
        {
            if (!DataTypeHelper.IsLong(input))
                throw new MellatecException(300, (int)LogicLayerError.ApiPortal, 3, language, fieldName, input);
            return DataTypeHelper.GetLongNull(input).Value;
        }

        public static long? RequireLongNull(string input, string fieldName)
        {
            // Null or empty counts as absent and returns null rather than throwing.
            if (string.IsNullOrEmpty(input))
                return null;
            else
                return RequireLong(input, fieldName);
        }

        public static void RequireLong(string input, string fieldName, out long output)
        {
            // For invalid text this call throws, so the conversion below runs only on valid input.
            if (!DataTypeHelper.IsLong(input))
                RequireLong(input, fieldName);
            output = DataTypeHelper.GetLongNull(input).Value;
        }
    }
}
