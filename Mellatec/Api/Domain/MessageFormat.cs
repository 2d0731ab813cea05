/*
 * Holds one message template per language, keyed by main code, function id and sequence number.
 * ToString(language) picks the template for a language code, and ErrorCollection looks records up
 * by these keys.
 */
namespace Mellatec.Api.Domain
{
    /// <summary>
    /// 消息格式（各语言的模板）
    /// </summary>
    public class MessageFormat
    {
        /// <summary>
        /// MainCode, FunctionId and SequenceNo together identify a template; ErrorCollection passes
        /// its sub code as the third key.
        /// </summary>
        public int MainCode { get; set; }
        public int FunctionId { get; set; }
        public int SequenceNo { get; set; }
        public string CnFormat { get; set; }
        public string EnFormat { get; set; }
        public string ThFormat { get; set; }
        public string KhFormat { get; set; }
        public string VnFormat { get; set; }
        public string IdFormat { get; set; }
        public string PEFormat { get; set; }
        public bool IsNeedEmailNotification { get; set; }

        /// <summary>
        /// 指定语言的模板，未知语言取英文
        /// </summary>
        public string ToString(string language)
        {
            // Null-conditional, so a null language gives null and falls to the English template.
            // Matching ignores case, so "th" returns ThFormat, while an unknown code such as "fr"
            // returns EnFormat. This overload does not override object.ToString().
            switch (language?.ToUpper())
            {
                case "CN": return CnFormat;
                case "TH": return ThFormat;
                case "KH": return KhFormat;
                case "VN": return VnFormat;
                case "ID": return IdFormat;
                case "PE": return PEFormat;
                default: return EnFormat;
            }
        }
    }
}
