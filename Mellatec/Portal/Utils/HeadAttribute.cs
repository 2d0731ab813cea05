/*
 * Builds page-header data from the current request: country, language, site path, signed-in user,
 * cart count and fixed entry-page addresses. Subclasses write the markup through GetHtml, and may
 * override GetScript and GetStyle, which do nothing by default. Country, Language, Path and User
 * are computed again by their helpers on every access instead of being stored. GetText passes the
 * current Language to the shared Translator.
 */
using System.Text;
using System.Web;
using System.Web.UI;
using Mellatec.Framework.Entities;
using Mellatec.Passport.Client;
using Mellatec.Portal.ApiClient.Helpers;
using Mellatec.Web.UI.Pages;

namespace Mellatec.Portal.Utils
{
    /// <summary>
    /// 页头：站点、语言、登录用户与各入口地址，由子类绘制 html、脚本与样式
    /// </summary>
    public abstract class HeadAttribute
    {
        /// <summary>
        /// This is read once, when the object is constructed. The as cast leaves it null if the
        /// request's handler is not a Page.
        /// </summary>
        protected Page page = HttpContext.Current.Handler as Page;

        public string Country => AppKeyHelper.GetAppKey().Country;
        public string Language => LanguageFilter.GetLanguage();
        public string Path => PathHelper.GetPelbeRexPath();
        public User User => PassportContext.Current.User;
        public string UserCenter { get; set; } = "/user/UserCenter.aspx";
        public bool ShowRow { get; set; }
        public int CartCount { get; set; }
        public string LoginPage => "/Login.aspx";
        public string RegPage => "/Register.aspx";
        /// <summary>
        /// This reads UserCenter, so assigning UserCenter also changes this link.
        /// </summary>
        public string UserLoginCenter => UserCenter;
        public string Logout => "/Logout.aspx";
        public string MyOrder => "/user/MyOrders.aspx";
        public string MyCoupon => "/user/MyCoupons.aspx";
        public string MsgUrl => "/user/CustomerMessage.aspx";
        public string HelpPage => "/Help.aspx";
        public string GuideUrl => "/Guide.aspx";
        public string CartPage => "/ShoppingCart.aspx";

        public string GetText(string key) => Translator.Engine.GetText(key, Language);

        public abstract void GetHtml(StringBuilder sb);

        public virtual void GetScript()
        {
        }

        public virtual void GetStyle()
        {
        }
    }

    /// <summary>
    /// 带页头的页面
    /// </summary>
    public abstract class AbstractBasePage : BasePage
    {
        public abstract class HeadAttribute : Utils.HeadAttribute
        {
        }
    }
}
