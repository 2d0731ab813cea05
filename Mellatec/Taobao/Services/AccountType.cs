namespace Mellatec.Taobao.Services
{
    /// <summary>
    /// 商家账号来源
    /// </summary>
    public enum AccountType
    {
        /// <summary>
        /// 禁货包
        /// </summary>
        Dorbetix = 2,
        /// <summary>
        /// 淘世界
        /// </summary>
        Jalneno = 3,
    }
}
