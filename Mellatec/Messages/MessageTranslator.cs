/*
 * Looks up the template for status, function and seq through the container's
 * IMessageFormatService, renders it for the language, and fills its placeholders from args with
 * string.Format.
 */
using Mellatec.Server.Services.Contracts;

namespace Mellatec.Messages
{
    /// <summary>
    /// 按 014 的消息模板（trade.MessageFormats）取某语言的消息
    /// </summary>
    public class MessageTranslator
    {
        public static MessageTranslator Instance { get; } = new MessageTranslator();

        public string GetMessage(int status, int function, int seq, string language, params object[] args)
        {
            return string.Format(Kernel.GetService<IMessageFormatService>().GetMessageFormat(status, function, seq).ToString(language), args);
        }
    }
}
