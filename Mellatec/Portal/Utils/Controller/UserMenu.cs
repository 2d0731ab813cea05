/*
 * Renders the account side menu for a signed-in user as three link groups: orders and shipping,
 * funds, and account settings. Labels are translated into the language captured when the control
 * is created, and the entry matching MenuCurr gets the curr class. Some entries appear only for
 * particular site countries read from the app key settings. Unless the current page is the message
 * page, an API call fetches the notification count and may add a marker to the messages link.
 */
using System.Text;
using Mellatec.Portal.Model;
using Mellatec.Passport.Client;
using Mellatec.Portal.Model.Enums;
using Mellatec.Api.Response;
using Mellatec.Framework.Entities;
using System.Web.UI.WebControls;
using System.ComponentModel;
using System.Web.UI;
using Mellatec.Api.Domain;
using Mellatec.Portal.ApiClient.Helpers;

namespace Mellatec.Portal.Utils.Controller
{
    [DefaultProperty("Text"), ToolboxData("<{0}:UserMenu runat=server></{0}:UserMenu>")]
    public partial class UserMenu : WebControl
    {
        /// <summary>
        /// Entry to highlight. It is only written through MenuCurr and compared in GetHtml; if it
        /// is never set, it keeps the enum's default value.
        /// </summary>
        private PelbeRexUserMenuEnums menuCurr;

        /// <summary>
        /// Has no getter, and it must be set before Render to take effect.
        /// </summary>
        public PelbeRexUserMenuEnums MenuCurr
        {
            set
            {
                menuCurr = value;
            }
        }
        /// <summary>
        /// Read once when the control is created and used for every label lookup.
        /// </summary>
        string language = LanguageFilter.GetLanguage();

        Translator trans = Translator.Engine;

        private string GetText(string key)
        {
            return trans.GetText(key, this.language);
        }

        /// <summary>
        /// Builds the menu with GetHtml and writes it in one call, so any exception while building
        /// leaves nothing written.
        /// </summary>
        protected override void Render(System.Web.UI.HtmlTextWriter writer)
        {
            StringBuilder sb = new StringBuilder();
            GetHtml(sb);
            writer.Write(sb.ToString());
        }

        /// <summary>
        /// 获取html
        /// </summary>
        /// <param name="sb"></param>
        private void GetHtml(StringBuilder sb)
        {
            // Site settings and the passport user are read on each render; the user's session key
            // is needed for the notification request.
            FrontWebsite app = AppKeyHelper.GetAppKey();
            User user = PassportContext.Current.User;
            // Translated labels; the Chinese text is the lookup key.
            string all_order = GetText("所有订单"),
                   cart = GetText("购物车"),
                   my_box = GetText("我的箱子"),
                   service = GetText("售后服务"),
                   favorites = GetText("收藏夹"),
                   my_packageList = GetText("我的包裹"),
                   addr = GetText("收货地址"),
                   comment = GetText("我的评价"),
                   distribution = GetText("乐达配送"),
                   wareHouse = GetText("设置提货仓"),
                   fund = GetText("充值提现"),
                   fundDetail = GetText("明细"),
                   bank = GetText("我的银行卡"),
                   coupons = GetText("我的优惠券"),
                   userCenter = GetText("用户中心"),
                   info = GetText("个人资料"),
                   share = GetText("邀请好友"),
                   security = GetText("安全设置"),
                   manage = GetText("地址管理"),
                   afterSaleList = GetText("退换货记录"),
                   message = GetText("消息通知");
            string all_orderLink = "/order/AllOrder.aspx",
                   cartLink = "/cart/ShoppingCart.aspx",
                   wareHouseLink = "/order/SetWarehouse.aspx",
                   my_boxLink = "/order/boxlist.aspx",
                   distributionLink = "/order/Distribution.aspx",
                   commentLink = "/order/Mycomment.aspx",
                   my_packageLink = "/order/TransportPackageList.aspx",
                   addrLink = "/order/WarehouseAddress.aspx",
                   fundDetailLink = "/bank/ChargeDrawDetails.aspx",
                   fundLink = "/bank/UserFundDetails.aspx",
                   bankLink = "/user/MybankAccounts.aspx",
                   couponsLink = "/bank/UserCoupon.aspx",
                   infoLink = "/user/CustomerInformation.aspx",
                   shareLink = "/user/share.aspx",
                   securityLink = "/user/CustomerSecureInfo.aspx",
                   userCenterLink = "/user/UserCenter.aspx",
                   messageLink = "/user/CustomerMessage.aspx";
            // Attribute inserted into the link whose enum value equals menuCurr; every other link
            // gets an empty string.
            string curr = "class='curr'";
            sb.Append("<div id=\"u_panel\">");
            // First group: orders, cart, reviews, the KH-only shipping entries, pickup warehouse,
            // addresses and favorites.
            sb.Append("<ul id='first_ul'>");//first_ul
            sb.AppendFormat("<li><a href='{0}' {1}>{2}</a></li>", all_orderLink, menuCurr == PelbeRexUserMenuEnums.我的订单 ? curr : "", all_order);
            sb.AppendFormat("<li><a href='{0}' {1}>{2}</a></li>", cartLink, menuCurr == PelbeRexUserMenuEnums.购物车 ? curr : "", cart);
            sb.AppendFormat("<li><a href='{0}' {1}>{2}</a></li>", commentLink, menuCurr == PelbeRexUserMenuEnums.我的评价 ? curr : "", comment);
            // Box list, delivery and package list appear only for KH sites.
            if(app.Country == "KH")
            { 
                sb.AppendFormat("<li><a href='{0}' {1}>{2}</a></li>", my_boxLink, menuCurr == PelbeRexUserMenuEnums.我的箱子 ? curr : "", my_box);
                sb.AppendFormat("<li><a href='{0}' {1}>{2}</a></li>", distributionLink, menuCurr == PelbeRexUserMenuEnums.乐达配送 ? curr : "", distribution);
                sb.AppendFormat("<li><a href='{0}' {1}>{2}</a></li>", my_packageLink, menuCurr == PelbeRexUserMenuEnums.我的包裹 ? curr : "", my_packageList);
            }
            sb.AppendFormat("<li><a href='{0}' {1}>{2}</a></li>", wareHouseLink, menuCurr == PelbeRexUserMenuEnums.设置提货仓 ? curr : "", wareHouse);
            sb.AppendFormat("<li><a href='{0}' {1}>{2}</a></li>", addrLink, menuCurr == PelbeRexUserMenuEnums.我的地址 ? curr : "", addr);
            sb.AppendFormat("<li><a href='/UserFavorites.aspx' {0}>{1}</a></li>", menuCurr == PelbeRexUserMenuEnums.我的收藏 ? curr : "", favorites);
            sb.Append("</ul>");

            // Second group: recharge and withdrawal, fund details, bank accounts and coupons,
            // shown on every site.
            sb.Append("<ul>");//second_ul     
            sb.AppendFormat("<li><a href='{0}' {1}>{2}</a></li>", fundLink, menuCurr == PelbeRexUserMenuEnums.充值提现 ? curr : "", fund);
            sb.AppendFormat("<li><a href='{0}' {1}>{2}</a></li>", fundDetailLink, menuCurr == PelbeRexUserMenuEnums.资金明细 ? curr : "", fundDetail);
            sb.AppendFormat("<li><a href='{0}' {1}>{2}</a></li>", bankLink, menuCurr == PelbeRexUserMenuEnums.我的银行账户 ? curr : "", bank);
            sb.AppendFormat("<li><a href='{0}' {1}>{2}</a></li>", couponsLink, menuCurr == PelbeRexUserMenuEnums.优惠券 ? curr : "", coupons);
            sb.Append("</ul>");

            sb.Append("<ul>");//third_ul 
            // User center is listed only for ID and KH sites.
            if (app.Country == "ID" || app.Country == "KH")
            {
                sb.AppendFormat("<li><a href='{0}' {1}>{2}</a></li>", userCenterLink, menuCurr == PelbeRexUserMenuEnums.用户中心 ? curr : "", userCenter);
            }
            string numberMessageToRead = string.Empty;
            // The lowercased request URL is checked, so on the message page itself no count
            // request is made and no marker is shown.
            if (!System.Web.HttpContext.Current.Request.Url.ToString().ToLower().Contains("customermessage.aspx"))
            {
                //消息未读数
                var number = ApiHelper.GetResult<CustomerNotificationResponse>("api/CustomerNotification/",
                    user.SessionKey.ToString(),
                    PageHelper.Customer,
                    ApiType.Customer);

                // A positive ReadCount adds a red-dot image, while zero or less leaves the label
                // plain.
                if (number.ReadCount > 0)
                {
                    numberMessageToRead = "<em><img src='/static/images/red_d.png'></em>";
                }
            }
            sb.AppendFormat("<li><a href='{0}' {1}>{2}</a></li>", shareLink, menuCurr == PelbeRexUserMenuEnums.邀请好友 ? curr : "", share);
            // The marker string, which stays empty unless set above, follows the label inside the
            // link.
            sb.AppendFormat("<li><a href='{0}' {1}>{2}{3}</a></li>", messageLink, menuCurr == PelbeRexUserMenuEnums.消息中心 ? curr : "", message, numberMessageToRead);
            sb.AppendFormat("<li><a href='{0}' {1}>{2}</a></li>", infoLink, menuCurr == PelbeRexUserMenuEnums.个人信息 ? curr : "", info);
            sb.AppendFormat("<li><a href='{0}' {1}>{2}</a></li>", securityLink, menuCurr == PelbeRexUserMenuEnums.安全设置 ? curr : "", security);
            sb.Append("</ul>");
            sb.Append("</div>");
        }
    }
}
