namespace Mellatec.Server.Services.Contracts
{
    /// <summary>
    /// 翻译服务
    /// </summary>
    public interface ITranslateService
    {
        /// <summary>
        /// 把中文翻译为指定语言（KM、EN、TH、VI、ID），翻译不了时返回 null
        /// </summary>
        string Fetch(string text, string language);
    }
}
