/*
 * Extracts the text between two markers. The public overloads all go through the out-parameter
 * version, which reports success and leaves result as "" on failure.
 */
namespace Mellatec.Utilities.Helpers
{
    /// <summary>
    /// 截取两段文字之间的内容
    /// </summary>
    public static class SubStringHelper
    {
        /// <summary>
        /// begin 之后到其后第一个 end 之前的内容；end 为空串时取到末尾；找不到时为空串
        /// </summary>
        public static string GetSubMidStr(string source, string begin, string end)
        {
            GetSubMidStr(source, begin, end, out string result);
            return result;
        }

        public static bool GetSubMidStr(string source, string begin, string end, ref string result)
        {
            // The ref result is overwritten, with "" when a marker is not found.
            return GetSubMidStr(source, begin, end, out result, false);
        }

        public static bool GetSubMidStr(string source, string begin, string end, out string result, bool unused = false)
        {
            result = "";
            var start = (source ?? "").IndexOf(begin);
            if (start < 0) return false;
            start += begin.Length;
            // The search for end starts after begin, and only the first begin counts. For "a[b]c"
            // with begin "[" and end "]": start is 2, stop is 3, and the result is "b".
            var stop = end == "" ? source.Length : source.IndexOf(end, start);
            if (stop < 0) return false;
            result = source.Substring(start, stop - start);
            return true;
        }
    }
}
