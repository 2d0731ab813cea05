/*
 * Renders the member info box for PassportContext's current user. It shows the avatar from
 * /user/UserIcon.aspx, the HTML-encoded native name, a greeting chosen by server hour, a level
 * bar, and links to complete the profile or raise account security. When ShowLink is true it adds
 * four quick links to addresses, coupons, balance and bank cards. Labels are translated into the
 * language LanguageFilter returns.
 */
using System;
using System.ComponentModel;
using System.Text;
using System.Web;
using System.Web.UI;
using Mellatec.Api.Response;
using Mellatec.Passport.Client;
using Mellatec.Portal.ApiClient.Helpers;
using Mellatec.Portal.Model.Enums;
using Mellatec.Portal.Utils.Controller;

namespace Mellatec.Portal.Utils.Controller
{
    [DefaultProperty("Text"), ToolboxData("<{0}:PelbeRexUserPanel runat=server></{0}:PelbeRexUserPanel>")]
    public class PelbeRexUserPanel : System.Web.UI.WebControls.WebControl
    {
        /// <summary>
        /// Shared by GetHtml and GetRegardsStr.
        /// </summary>
        public Translator _trans = Translator.Engine;
        /// <summary>
        /// 当前语言
        /// </summary>
        public string Language
        {
            get
            {
                return LanguageFilter.GetLanguage();
            }
        }
        /// <summary>
        /// Off by default, so quick links appear only when a page sets ShowLink before rendering.
        /// </summary>
        private bool showLink = false;
        /// <summary>
        /// 显示快捷链接
        /// </summary>
        public bool ShowLink
        {
            set { showLink = value; }
        }
        /// <summary>
        /// 输出内容
        /// </summary>
        /// <param name="writer"></param>
        protected override void Render(HtmlTextWriter writer)
        {
            StringBuilder strSb = new StringBuilder();
            GetHtml(strSb);
            writer.Write(strSb.ToString());
        }

        private void GetHtml(StringBuilder sb)
        {
            var user = PassportContext.Current.User;

            // A format string with no placeholders, so the URL is used unchanged.
            var imgUrl = string.Format("/user/UserIcon.aspx");
            var regardsStr = GetRegardsStr(user);

            //链接
            var url个人资料 = "/user/CustomerInformation.aspx";
            var url安全设置 = "/user/CustomerSecureInfo.aspx";
            var url收货地址 = "/user/MyAddresses.aspx";
            var url优惠券 = "/bank/Coupon.aspx";
            var url我的余额 = "/bank/ChargeDraw.aspx";
            var url我的银行卡 = "/user/MybankAccounts.aspx";

            //翻译
            regardsStr = _trans.GetText(regardsStr, Language);
            string 用户等级_03 = _trans.GetText("用户等级", Language);
            string 资料完整度_03 = _trans.GetText("资料完整度", Language);
            string 立即完善_03 = _trans.GetText("立即完善", Language);
            string 账户安全等级_03 = _trans.GetText("账户安全等级", Language);
            string 立即提升_03 = _trans.GetText("立即提升", Language);

            string 我的收货地址_03 = _trans.GetText("我的收货地址", Language);
            string 我的优惠券_03 = _trans.GetText("我的优惠券", Language);
            string 我的余额_03 = _trans.GetText("我的余额", Language);
            string 我的银行卡_03 = _trans.GetText("我的银行卡", Language);

            sb.Append("<div class='u-info'>");

            sb.AppendFormat(@"<dl>
                                <dt>
                                    <span class='b-w'>
                                        <span class='b-n'>
                                            <img src='{0}' width='92' height='92' />
                                        </span>
                                    </span>
                                </dt>", imgUrl);

            // Only the name is HTML-encoded, since it comes from the user record; the greeting is
            // inserted as the translator returns it.
            sb.AppendFormat(@"<dd>
                                    <span class='u-name'>{0}</span> <span class='u-regards'>{1}</span>
                              </dd>", HttpUtility.HtmlEncode(user.NativeName), regardsStr);

            sb.AppendFormat(@"<dd>
                                    <p class='float-left'>{0}：</p>
                                    <span class='float-left u-bar'>
                                        <span class='u-plan'></span>
                                        <span class='u-bar-font'>225/1000</span>
                                    </span>
                               </dd>", 用户等级_03);

            // {4} and {5} are the two URLs, placed after the four labels in the argument list.
            sb.AppendFormat(@"<dd>
                                    <ul class='u-ziliao'>
                                        <li>{0}：</li>
                                        <li><a href='{4}'>{1}</a></li>
                                        <li>{2}：</li>
                                        <li><a href='{5}'>{3}</a></li>
                                    </ul>
                                </dd>
                            </dl>", 资料完整度_03, 立即完善_03, 账户安全等级_03, 立即提升_03, url个人资料, url安全设置);
            if (showLink)
            {

                // {0}–{3} are labels and {4}–{7} the URLs in the same order, so moving one
                // argument pairs a label with the wrong link.
                sb.AppendFormat(@"<ul class='u-link'>
                                <li><a href='{4}'>{0}</a></li>
                                <li><a href='{5}'>{1}</a></li>
                                <li><a href='{6}'>{2}</a></li>
                                <li><a href='{7}'>{3}</a></li>
                            </ul>", 我的收货地址_03, 我的优惠券_03, 我的余额_03, 我的银行卡_03, url收货地址, url优惠券, url我的余额, url我的银行卡);
            }
            sb.Append("</div>");
        }

        /// <summary>
        /// 按当前时间获取问候语
        /// </summary>
        /// <param name="user"></param>
        /// <returns></returns>
        public string GetRegardsStr(Mellatec.Framework.Entities.User user)
        {
            var greeting = new[]{  _trans.GetText("上午好", Language) + "！",
                _trans.GetText("中午好", Language) + "！",
                _trans.GetText("下午好", Language)+"！",
                _trans.GetText("晚上好", Language)+"！"
            };
            int now = DateTime.Now.Hour;
            if (now >= 6 && now < 12)
                return greeting[0];
            if (now >= 12 && now < 13)
                return greeting[1];
            if (now >= 13 && now < 19)
                return greeting[2];
            else
                return greeting[3];
        }
    }
}
