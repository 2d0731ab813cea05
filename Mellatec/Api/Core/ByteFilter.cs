/*
 * Converts a required byte field, throwing code 12 with the field name and raw text when
 * DataTypeHelper does not accept it as a byte; the shorter overload reports in "EN".
 */
using Mellatec.Utilities.Configuration;
using Mellatec.Utilities.Helpers;

namespace Mellatec.Api.Core
{
    public class ByteFilter
    {
        public static byte RequireByte(string input, string fieldName)
        {
            return RequireByte(input, fieldName, "EN");
        }

        public static byte RequireByte(string input, string fieldName, string language)
        {
            if (!DataTypeHelper.IsByte(input))
                throw new MellatecException(300, (int)LogicLayerError.ApiPortal, 12, language, fieldName, input);
            return DataTypeHelper.GetByte(input);
        }
    }
}
