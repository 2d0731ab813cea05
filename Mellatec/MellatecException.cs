/*
 * A business exception whose message is given directly, formatted from arguments, or looked up
 * from a message template by code and language. Only the code-taking constructors set ErrorCode.
 */
using System;
using Mellatec.Server.Services.Contracts;

namespace Mellatec
{
    /// <summary>
    /// 业务异常：消息取自消息模板（按语言），并以参数格式化
    /// </summary>
    public class MellatecException : Exception
    {
        public MellatecException(string message) : base(message)
        {
        }

        public MellatecException(string code, string message) : base(message)
        {
            ErrorCode = code;
        }

        /// <summary>
        /// Because args is params, a call with exactly two strings binds to the (code, message)
        /// constructor instead. That call is not formatted, and its first string becomes ErrorCode.
        /// </summary>
        public MellatecException(string format, params object[] args) : base(string.Format(format, args))
        {
        }

        /// <summary>
        /// The template comes from the IMessageFormatService that Kernel returns, rendered for the
        /// language and formatted with args. ErrorCode becomes, for example, 10.3.2 for the codes
        /// 10, 3 and 2.
        /// </summary>
        public MellatecException(int main_code, int function_id, int sub_code, string language, params object[] args)
            : base(string.Format(Kernel.GetService<IMessageFormatService>().GetMessageFormat(main_code, function_id, sub_code).ToString(language), args))
        {
            ErrorCode = $"{main_code}.{function_id}.{sub_code}";
        }

        /// <summary>
        /// 消息编号 main.function.sub
        /// </summary>
        public string ErrorCode { get; }
    }
}
