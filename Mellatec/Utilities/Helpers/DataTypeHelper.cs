/*
 * String checks paired with conversions. The Is methods test with TryParse and do not throw. The
 * Get methods parse and throw on bad text, unless they take a default or return null.
 */
using System;

namespace Mellatec.Utilities.Helpers
{
    /// <summary>
    /// 字符串到基本类型的判断与转换
    /// </summary>
    public static class DataTypeHelper
    {
        public static bool IsByte(string input) => byte.TryParse(input, out _);

        public static byte GetByte(string input) => byte.Parse(input);

        public static bool IsInt(string input) => int.TryParse(input, out _);

        public static int GetInt(string input) => int.Parse(input);

        /// <summary>
        /// Falls back to defaultValue on null, empty, non-numeric or out-of-range text, so ("abc",
        /// 7) gives 7.
        /// </summary>
        public static int GetInt(string input, int defaultValue) => int.TryParse(input, out var value) ? value : defaultValue;

        public static bool IsLong(string input) => long.TryParse(input, out _);

        /// <summary>
        /// Unparsable text gives null here, not an exception.
        /// </summary>
        public static long? GetLongNull(string input) => long.TryParse(input, out var value) ? value : (long?)null;

        public static bool IsDecimal(string input) => decimal.TryParse(input, out _);

        public static decimal GetDecimal(string input) => decimal.Parse(input);

        public static bool IsGuid(string input) => Guid.TryParse(input, out _);

        public static Guid GetGuid(string input) => Guid.Parse(input);
    }
}
