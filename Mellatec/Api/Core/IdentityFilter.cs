/*
 * Maps an app key and secret pair to an integer identity by exact comparison against two fixed
 * pairs.
 */
using Mellatec.Utilities.Helpers;

namespace Mellatec.Api.Core
{
    /// <summary>
    /// 验证用户或APP的身份
    /// </summary>
    public class IdentityFilter
    {
        /// <summary>
        /// 验证用户或APP的身份
        /// 当前处理为前端验证app_key和app_secret进行验证
        /// </summary>
        public static int CheckToken(string app_key, string app_secret)
        {
            return CheckToken(app_key, app_secret, "EN");
        }

        public static int CheckToken(string app_key, string app_secret, string language)
        {
            // The first pair yields 1 and the second 4; any other combination, including a right
            // key with a wrong secret, throws code 3.
            if (app_key == "<APP_KEY_1>" && app_secret == "<APP_SECRET_1>") return 1;
            else if (app_key == "<APP_KEY_2>" && app_secret == "<APP_SECRET_2>") return 4;
            else throw new MellatecException(300, 152, 3, language);
        }
    }
}
