/*
 * Number helpers: ToInt turns unparsable text into 0, and ToCurrencyFormat writes amounts in
 * invariant culture.
 */
using System.Globalization;

namespace Mellatec.Utilities.Helpers
{
    /// <summary>
    /// 数值转换与金额格式
    /// </summary>
    public static class MellatecConvert
    {
        public static int ToInt(string value) => int.TryParse(value, out var result) ? result : 0;

        /// <summary>
        /// 金额的纯数字文本：越南盾、印尼盾、瑞尔取整，其余两位小数
        /// </summary>
        public static string ToCurrencyFormat(decimal amount, string currencyCode)
        {
            var noDecimals = currencyCode == "VND" || currencyCode == "IDR" || currencyCode == "KHR";
            // Codes must match exactly, including case. For example, 1234.567 in VND gives "1235"
            // and in USD gives "1234.57".
            return amount.ToString(noDecimals ? "0" : "0.00", CultureInfo.InvariantCulture);
        }
    }
}
