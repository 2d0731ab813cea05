/*
 * Returns a MessageFormat template, which MessageTranslator renders per language with
 * ToString(language).
 */
using Mellatec.Api.Domain;

namespace Mellatec.Server.Services.Contracts
{
    /// <summary>
    /// 消息格式服务
    /// </summary>
    public interface IMessageFormatService
    {
        MessageFormat GetMessageFormat(int main_code, int function_id, int sub_code);
    }
}
