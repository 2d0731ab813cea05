/*
 * Looks up error message templates by main code, function id and sub code through a shared
 * instance that delegates to the message format service.
 */
using Mellatec.Api.Domain;
using Mellatec.Server.Services.Contracts;

namespace Mellatec.Api
{
    /// <summary>
    /// 错误消息模板集合（按主代码、功能、子代码取消息格式）
    /// </summary>
    public class ErrorCollection
    {
        /// <summary>
        /// One shared instance is created on first use of the type; the indexer holds no state of
        /// its own.
        /// </summary>
        public static ErrorCollection Instance { get; } = new ErrorCollection();

        public MessageFormat this[string main_code, int function_id, int sub_code]
        {
            // main_code arrives as a string and goes through int.Parse, so a non-numeric value
            // throws FormatException. The service is resolved from Kernel on every access and
            // nothing is cached here.
            get { return Kernel.GetService<IMessageFormatService>().GetMessageFormat(int.Parse(main_code), function_id, sub_code); }
        }
    }
}
