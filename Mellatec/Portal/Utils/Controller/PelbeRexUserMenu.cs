/*
 * Renders the member-center side menu as four titled sections of links to fixed order, funds,
 * account and after-sales pages. The selected item comes only from MenuCurr. Its integer is
 * written into the hidden hfMenuCurr input, and a jQuery ready handler adds class curr to the link
 * whose data-v holds the same value. Labels are Chinese keys translated through Translator.Engine
 * into the language LanguageFilter returns.
 */
using System.Text;
using System.Web.UI;
using Mellatec.Passport.Client;
using Mellatec.Portal.ApiClient.Helpers;
using Mellatec.Portal.Model.Enums;
using Mellatec.Portal.Utils.Controller;

namespace Mellatec.Portal.Utils.Controller
{
    /// <summary>
    /// 用户中心菜单
    /// </summary>
    [System.ComponentModel.DefaultProperty("Text"), System.Web.UI.ToolboxData("<{0}:PelbeRexUserMenu runat=server></{0}:PelbeRexUserMenu>")]
    public class PelbeRexUserMenu : System.Web.UI.WebControls.WebControl
    {
        /// <summary>
        /// 当前语言
        /// </summary>
        public string Language
        {
            get
            {
                // Not cached: it is read once per GetText call, 21 times per render.
                return LanguageFilter.GetLanguage();
            }
        }

        /// <summary>
        /// The item highlighted when MenuCurr is never set.
        /// </summary>
        private PelbeRexUserMenuEnums menuCurr = PelbeRexUserMenuEnums.所有订单;
        /// <summary>
        /// 当前菜单
        /// </summary>
        public PelbeRexUserMenuEnums MenuCurr
        {
            // Write-only. A value that no emitted link carries in data-v leaves every item
            // unhighlighted.
            set { menuCurr = value; }
        }

        /// <summary>
        /// A public field, so a caller can replace the translator on one instance.
        /// </summary>
        public Translator _trans = Translator.Engine;

        /// <summary>
        /// 输出内容
        /// </summary>
        /// <param name="writer"></param>
        protected override void Render(HtmlTextWriter writer)
        {
            StringBuilder strSb = new StringBuilder();
            GetScript(strSb);
            GetHtml(strSb);
            writer.Write(strSb.ToString());
        }
        private void GetScript(StringBuilder sb)
        {
            // Unlike the help-center menu, this script does not read the URL and uses only the
            // server-written value, e.g. 3 builds the selector a[data-v='3'].
            sb.Append(@"<script type='text/javascript'>
                        $(function(){
                            $('#u-panel li a[data-v=\'' + $('#hfMenuCurr').val() + '\']').addClass('curr');
                        })
                       </script>");
        }
        private void GetHtml(StringBuilder sb)
        {
            var user = PassportContext.Current.User;

            string menu第一行 = _trans.GetText("会员中心", Language);
            string menu第二行 = _trans.GetText("我的订单", Language);
            string menu第三行 = _trans.GetText("所有订单", Language);
            string menu第四行 = _trans.GetText("代购订单", Language);
            string menu第五行 = _trans.GetText("代付订单", Language);
            string menu第六行 = _trans.GetText("代运订单", Language);
            string menu第七行 = _trans.GetText("购物车", Language);
            string menu第八行 = _trans.GetText("我的资产", Language);
            string menu第九行 = _trans.GetText("充值提现", Language);
            string menu第十行 = _trans.GetText("收支明细", Language);
            string menu第十一行 = _trans.GetText("我的银行卡", Language);
            string menu第十二行 = _trans.GetText("我的优惠券", Language);
            string menu第十三行 = _trans.GetText("我的账户", Language);
            string menu第十四行 = _trans.GetText("个人资料", Language);
            string menu第十五行 = _trans.GetText("安全设置", Language);
            string menu第十六行 = _trans.GetText("地址管理", Language);
            string menu第十七行 = _trans.GetText("消息中心", Language);
            string menu第十八行 = _trans.GetText("售后服务", Language);
            string menu第十九行 = _trans.GetText("退换货记录", Language);
            string menu第二十行 = _trans.GetText("售后咨询", Language);
            string menu第二十一行 = _trans.GetText("投诉建议", Language);

            string url订单 = "/order/AllOrders.aspx";
            string url购物车 = "/cart/ShoppingCart.aspx";

            string url我的资产 = "/bank/ChargeDraw.aspx";
            string url收支明细 = "/bank/FundDetails.aspx";
            string url我的银行卡 = "/user/MybankAccounts.aspx";
            string url我的优惠券 = "/bank/Coupon.aspx";

            string url个人资料 = "/user/CustomerInformation.aspx";
            string url安全设置 = "/user/CustomerSecureInfo.aspx";

            // "#" keeps the browser on the current page, so these after-sales items do not
            // navigate.
            string url_退换货记录 = "#";
            string url_退换货咨询 = "#";
            string url_退换货申请 = "#";

            sb.Append("<div id=\"u-panel\">");
            // The enum is written as its integer because the client compares it as text with each
            // link's data-v.
            sb.AppendFormat("<input type='hidden' id='hfMenuCurr' value='{0}' />", (int)menuCurr);
            sb.AppendFormat("<p class=\"top-title\">{0}</p>", menu第一行);

            sb.AppendFormat("<p class='menu-title'>{0}</p><ul>", menu第二行);
            // Each item pairs a URL with the enum member a page would set as MenuCurr; the cart
            // item sits in the orders section but uses 购物车.
            sb.AppendFormat("<li><a href='{0}' data-v='{1}'>{2}</a></li>", url订单, (int)PelbeRexUserMenuEnums.所有订单, menu第三行);
            sb.AppendFormat("<li><a href='{0}' data-v='{1}'>{2}</a></li>", url购物车, (int)PelbeRexUserMenuEnums.购物车, menu第七行);
            sb.Append("</ul>");

            sb.AppendFormat("<p class='menu-title'>{0}</p><ul>", menu第八行);
            // Labelled 充值提现 but links to the same ChargeDraw page held in url我的资产.
            sb.AppendFormat("<li><a href='{0}' data-v='{1}'>{2}</a></li>", url我的资产, (int)PelbeRexUserMenuEnums.充值提现, menu第九行);
            sb.AppendFormat("<li><a href='{0}' data-v='{1}'>{2}</a></li>", url收支明细, (int)PelbeRexUserMenuEnums.收支明细, menu第十行);
            sb.AppendFormat("<li><a href='{0}' data-v='{1}'>{2}</a></li>", url我的银行卡, (int)PelbeRexUserMenuEnums.我的银行卡, menu第十一行);
            sb.AppendFormat("<li><a href='{0}' data-v='{1}'>{2}</a></li>", url我的优惠券, (int)PelbeRexUserMenuEnums.我的优惠券, menu第十二行);
            sb.Append("</ul>");

            sb.AppendFormat("<p class='menu-title'>{0}</p><ul>", menu第十三行);
            sb.AppendFormat("<li><a href='{0}' data-v='{1}'>{2}</a></li>", url个人资料, (int)PelbeRexUserMenuEnums.个人资料, menu第十四行);
            sb.AppendFormat("<li><a href='{0}' data-v='{1}'>{2}</a></li>", url安全设置, (int)PelbeRexUserMenuEnums.安全设置, menu第十五行);

            sb.Append("</ul>");

            sb.AppendFormat("<p class='menu-title'>{0}</p><ul>", menu第十八行);
            sb.AppendFormat("<li><a href='{0}' data-v='{1}'>{2}</a></li>", url_退换货记录, (int)PelbeRexUserMenuEnums.退换货记录, menu第十九行);
            sb.AppendFormat("<li><a href='{0}' data-v='{1}'>{2}</a></li>", url_退换货咨询, (int)PelbeRexUserMenuEnums.售后咨询, menu第二十行);
            sb.AppendFormat("<li><a href='{0}' data-v='{1}'>{2}</a></li>", url_退换货申请, (int)PelbeRexUserMenuEnums.投诉建议, menu第二十一行);
            sb.Append("</ul>");

            sb.Append("</div>");

        }
    }
}
