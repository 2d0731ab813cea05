/*
 * Holds the passport's permission, account-state and multi-login enums nested in one class.
 */
namespace Mellatec.Passport.Core
{

    public class Enum
    {
        /// <summary>
        /// 权限
        /// </summary>
        public enum Rights
        {
            /// <summary>
            /// 登录系统的右限.
            /// </summary>
            Login = 0,

            /// <summary>
            /// Every Rights member has an explicit number from 0 to 16, so a new member needs an
            /// unused value.
            /// </summary>
            Application_List = 1,
            Application_Modify = 2,
            Application_Delete = 3,

            User_List = 4,
            User_Modify = 5,
            User_Delete = 6 ,

            Organization_List=7,
            Organization_Modify=8,
            Organization_Delete =9,

            Template_List=10,
            Template_Modify=11,
            Template_Delete = 12,

            接收系统出错时的通知邮件=13,

            编辑第三方字段1 = 14,

            仓库管理列表 = 15,

            前台网站管理列表=16,

        }

        /// <summary>
        /// These values are implicit: Activating is 0, Enabled 1 and Disabled 2.
        /// </summary>
        public enum AccountStateCode
        {
            Activating,
            Enabled,
            Disabled,
        }

        /// <summary>
        /// Numbering starts at 1, so the default value 0 matches no member.
        /// </summary>
        public enum MultiLoginType
        {
            单设备登录=1,//单设备登录。 同一个应用程序来说
            多设备登录=2,
        }


    }


}
