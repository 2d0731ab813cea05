/*
 * String checks for date text (parsed with the current culture), email addresses and absolute http
 * or https URLs.
 */
using System;
using System.Text.RegularExpressions;

namespace Mellatec.Utilities.Helpers
{
    public static class StringExtension
    {
        /// <summary>
        /// 是否日期（时间）格式
        /// </summary>
        public static bool IsDateFormat(this string input) => DateTime.TryParse(input, out _);

        public static bool IsValidEmail(this string input) =>
            !string.IsNullOrEmpty(input) && Regex.IsMatch(input, @"^[\w.+-]+@[\w-]+(\.[\w-]+)+$");

        /// <summary>
        /// 是否 http/https 网址
        /// </summary>
        public static bool IsUrlFormat(this string input) =>
            Uri.TryCreate(input, UriKind.Absolute, out var uri) && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps);
    }
}
