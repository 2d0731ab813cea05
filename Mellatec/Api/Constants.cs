/*
 * Supplies the fixed user id and username recorded as creator whenever the program writes data by
 * itself.
 */
namespace Mellatec.Api
{
    /// <summary>
    /// 系统用户（程序自动写入数据时的创建人）
    /// </summary>
    public static class Constants
    {
        public const long SystemUserId = 1;
        public const string SystemUsername = "system";
    }
}
