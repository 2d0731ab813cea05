/*
 * Renders the help-center side menu as an inline script followed by seven titled lists of links,
 * each pointing to About.aspx?Id= plus an enum value. Labels are Chinese keys translated through
 * Translator.Engine into the current language. On page load the script copies the Id query
 * parameter into the hidden hfMenuCurr input and adds class curr to the link whose data-v equals
 * it. The highlighted entry therefore follows the URL rather than the HelpMenu value written on
 * the server.
 */
using System.Text;
using System.Web.UI;
using Mellatec.Passport.Client;
using Mellatec.Portal.ApiClient.Helpers;
using Mellatec.Portal.Model.Enums;

namespace Mellatec.Portal.Utils.Controller
{
    [System.ComponentModel.DefaultProperty("Text"), System.Web.UI.ToolboxData("<{0}:PelbeRexHelpCenterMenu runat=server></{0}:PelbeRexHelpCenterMenu>")]
    public class PelbeRexHelpCenterMenu : System.Web.UI.WebControls.WebControl
    {
        /// <summary>
        /// 当前语言
        /// </summary>
        public string Language
        {
            get
            {
                // Not cached: GetHtml reads this property once per GetText call, 28 times per
                // render.
                return LanguageFilter.GetLanguage();
            }
        }

        /// <summary>
        /// The default until HelpMenu is set; it only seeds the hidden hfMenuCurr value.
        /// </summary>
        private PelbeRexHelpCenterMenuEnums helpMenu = PelbeRexHelpCenterMenuEnums.代购基本费用;
        /// <summary>
        /// 当前菜单
        /// </summary>
        public PelbeRexHelpCenterMenuEnums HelpMenu
        {
            // Write-only. The seeded value is overwritten on the client by the Id query value; a
            // missing parameter yields null, so no link is highlighted.
            set { helpMenu = value; }
        }

        Translator trans = Translator.Engine;

        /// <summary>
        /// 输出内容
        /// </summary>
        /// <param name="writer"></param>
        protected override void Render(HtmlTextWriter writer)
        {
            StringBuilder strSb = new StringBuilder();
            // The script is emitted before the menu, but its body runs in jQuery's ready handler,
            // so the elements exist by then; jQuery must be loaded earlier on the page.
            GetScript(strSb);
            GetHtml(strSb);
            writer.Write(strSb.ToString());
        }
        private void GetScript(StringBuilder sb)
        {
            // getQueryString matches name=value pairs in location.search case-insensitively, e.g.
            // "?id=12&x=1" yields "12" for "Id"; with no match it returns null.
            sb.Append(@"<script type='text/javascript'>
                        $(function(){
                            $('#hfMenuCurr').val(getQueryString('Id'));
                            $('#u-panel li a[data-v=\'' + $('#hfMenuCurr').val() + '\']').addClass('curr');
                        });

                        function getQueryString(name) {
                            var reg = new RegExp('(^|&)' + name + '=([^&]*)(&|$)', 'i');
                            var r = window.location.search.substr(1).match(reg);
                            if (r != null) return unescape(r[2]); return null;
                            }
                       </script>");
        }
        private void GetHtml(StringBuilder sb)
        {
            var user = PassportContext.Current.User;

            // The "第N行" numbering in these variable names does not follow the emitted order, which
            // is set by the Append calls below.
            string menu第一行 = trans.GetText("帮助中心", Language);
            string menu第二行 = trans.GetText("费用说明", Language);
            string menu第四行 = trans.GetText("支付教程", Language);
            string menu第八行 = trans.GetText("代购流程", Language);
            string menu第十五行 = trans.GetText("物流", Language);
            string menu第十九行 = trans.GetText("账户管理", Language);
            string menu第二十四行 = trans.GetText("注意事项", Language);
            string menu第二十八行 = trans.GetText("关于KH-Mall", Language);

            string menu第三行 = trans.GetText("代购基本费用", Language);

            string menu第五行 = trans.GetText("充值", Language);
            string menu第六行 = trans.GetText("提现", Language);

            string menu第九行 = trans.GetText("挑选商品", Language);
            string menu第十行 = trans.GetText("提交代购订单", Language);
            string menu第十一行 = trans.GetText("支付货款", Language);
            string menu第十二行 = trans.GetText("支付运费", Language);

            string menu第十六行 = trans.GetText("重量体积计算规则", Language);
            string menu第十七行 = trans.GetText("运费费用参照表", Language);
            string menu第十八行 = trans.GetText("验货与重新包装", Language);
            string menu第十三行 = trans.GetText("运单查询", Language);

            string menu第二十行 = trans.GetText("登录注册", Language);
            string menu第二十一行 = trans.GetText("密码管理", Language);
            string menu第二十二行 = trans.GetText("收货地址管理", Language);

            string menu第二十五行 = trans.GetText("收货", Language);
            string menu第二十六行 = trans.GetText("退换货", Language);
            string menu第二十七行 = trans.GetText("隐私声明", Language);
            string menu第二十三行 = trans.GetText("代购其他问题", Language);

            string menu第二十九行 = trans.GetText("公司简介", Language);
            string menu第三十行 = trans.GetText("联系我们", Language);
            // A relative URL, so it resolves against the current page's folder. Each link appends
            // the enum's integer, e.g. a value n gives About.aspx?Id=n. The same integer goes into
            // data-v so the client script can match it.
            string url = "About.aspx?Id=";

            sb.Append("<div id=\"u-panel\">");
            // Seeded from helpMenu, but the client script replaces it on load.
            sb.AppendFormat("<input type='hidden' id='hfMenuCurr' value='{0}' />", (int)helpMenu);
            sb.AppendFormat("<p class=\"top-title\">{0}</p>", menu第一行);

            // Each section is a title paragraph with a bullet image and an opening ul that a later
            // Append("</ul>") closes; a new item must be inserted between the two.
            sb.AppendFormat("<p class='menu-title'><img style='padding-right:5px;' src='/static/Images/yuandian.png'/>{0}</p><ul>", menu第二行);
            sb.AppendFormat("<li><a href='{0}' data-v='{1}'>{2}</a></li>", url + ((int)PelbeRexHelpCenterMenuEnums.代购基本费用).ToString(), (int)PelbeRexHelpCenterMenuEnums.代购基本费用, menu第三行);
            sb.Append("</ul>");

            sb.AppendFormat("<p class='menu-title'><img style='padding-right:5px;' src='/static/Images/yuandian.png'/>{0}</p><ul>", menu第四行);
            sb.AppendFormat("<li><a href='{0}' data-v='{1}'>{2}</a></li>", url + ((int)PelbeRexHelpCenterMenuEnums.充值).ToString(), (int)PelbeRexHelpCenterMenuEnums.充值, menu第五行);
            sb.AppendFormat("<li><a href='{0}' data-v='{1}'>{2}</a></li>", url + ((int)PelbeRexHelpCenterMenuEnums.提现).ToString(), (int)PelbeRexHelpCenterMenuEnums.提现, menu第六行);
            sb.Append("</ul>");

            sb.AppendFormat("<p class='menu-title'><img style='padding-right:5px;' src='/static/Images/yuandian.png'/>{0}</p><ul>", menu第八行);
            sb.AppendFormat("<li><a href='{0}'  data-v='{1}'>{2}</a></li>", url + ((int)PelbeRexHelpCenterMenuEnums.挑选商品).ToString(), (int)PelbeRexHelpCenterMenuEnums.挑选商品, menu第九行);
            sb.AppendFormat("<li><a href='{0}'  data-v='{1}'>{2}</a></li>", url + ((int)PelbeRexHelpCenterMenuEnums.提交代购订单).ToString(), (int)PelbeRexHelpCenterMenuEnums.提交代购订单, menu第十行);
            sb.AppendFormat("<li><a href='{0}'  data-v='{1}'>{2}</a></li>", url + ((int)PelbeRexHelpCenterMenuEnums.支付货款).ToString(), (int)PelbeRexHelpCenterMenuEnums.支付货款, menu第十一行);
            sb.AppendFormat("<li><a href='{0}'  data-v='{1}'>{2}</a></li>", url + ((int)PelbeRexHelpCenterMenuEnums.支付运费).ToString(), (int)PelbeRexHelpCenterMenuEnums.支付运费, menu第十二行);
            sb.Append("</ul>");

            sb.AppendFormat("<p class='menu-title'><img style='padding-right:5px;' src='/static/Images/yuandian.png'/>{0}</p><ul>", menu第十五行);

            sb.AppendFormat("<li><a href='{0}'  data-v='{1}'>{2}</a></li>", url + ((int)PelbeRexHelpCenterMenuEnums.重量体积计算规则).ToString(), (int)PelbeRexHelpCenterMenuEnums.重量体积计算规则, menu第十六行);
            sb.AppendFormat("<li><a href='{0}'  data-v='{1}'>{2}</a></li>", url + ((int)PelbeRexHelpCenterMenuEnums.运费费用参照表).ToString(), (int)PelbeRexHelpCenterMenuEnums.运费费用参照表, menu第十七行);
            sb.AppendFormat("<li><a href='{0}'  data-v='{1}'>{2}</a></li>", url + ((int)PelbeRexHelpCenterMenuEnums.验货与重新包装).ToString(), (int)PelbeRexHelpCenterMenuEnums.验货与重新包装, menu第十八行);
            // 运单查询 is listed in the 物流 section even though its variable number is lower.
            sb.AppendFormat("<li><a href='{0}'  data-v='{1}'>{2}</a></li>", url + ((int)PelbeRexHelpCenterMenuEnums.运单查询).ToString(), (int)PelbeRexHelpCenterMenuEnums.运单查询, menu第十三行);
            sb.Append("</ul>");

            sb.AppendFormat("<p class='menu-title'><img style='padding-right:5px;' src='/static/Images/yuandian.png'/>{0}</p><ul>", menu第十九行);
            sb.AppendFormat("<li><a href='{0}'  data-v='{1}'>{2}</a></li>", url + ((int)PelbeRexHelpCenterMenuEnums.登录注册).ToString(), (int)PelbeRexHelpCenterMenuEnums.登录注册, menu第二十行);
            sb.AppendFormat("<li><a href='{0}'  data-v='{1}'>{2}</a></li>", url + ((int)PelbeRexHelpCenterMenuEnums.密码管理).ToString(), (int)PelbeRexHelpCenterMenuEnums.密码管理, menu第二十一行);
            sb.AppendFormat("<li><a href='{0}'  data-v='{1}'>{2}</a></li>", url + ((int)PelbeRexHelpCenterMenuEnums.收货地址管理).ToString(), (int)PelbeRexHelpCenterMenuEnums.收货地址管理, menu第二十二行);
            sb.Append("</ul>");

            sb.AppendFormat("<p class='menu-title'><img style='padding-right:5px;' src='/static/Images/yuandian.png'/>{0}</p><ul>", menu第二十四行);
            sb.AppendFormat("<li><a href='{0}' data-v='{1}'>{2}</a></li>", url + ((int)PelbeRexHelpCenterMenuEnums.收货).ToString(), (int)PelbeRexHelpCenterMenuEnums.收货, menu第二十五行);
            sb.AppendFormat("<li><a href='{0}' data-v='{1}'>{2}</a></li>", url + ((int)PelbeRexHelpCenterMenuEnums.退换货).ToString(), (int)PelbeRexHelpCenterMenuEnums.退换货, menu第二十六行);
            sb.AppendFormat("<li><a href='{0}' data-v='{1}'>{2}</a></li>", url + ((int)PelbeRexHelpCenterMenuEnums.隐私声明).ToString(), (int)PelbeRexHelpCenterMenuEnums.隐私声明, menu第二十七行);
            // The text is the 代购其他问题 translation, while the Id and data-v come from the 其他问题 enum
            // member.
            sb.AppendFormat("<li><a href='{0}' data-v='{1}'>{2}</a></li>", url + ((int)PelbeRexHelpCenterMenuEnums.其他问题).ToString(), (int)PelbeRexHelpCenterMenuEnums.其他问题, menu第二十三行);

            sb.Append("</ul>");

            sb.AppendFormat("<p class='menu-title'><img style='padding-right:5px;' src='/static/Images/yuandian.png'/>{0}</p><ul>", menu第二十八行);
            sb.AppendFormat("<li><a href='{0}' data-v='{1}'>{2}</a></li>", url + ((int)PelbeRexHelpCenterMenuEnums.公司简介).ToString(), (int)PelbeRexHelpCenterMenuEnums.公司简介, menu第二十九行);
            sb.AppendFormat("<li><a href='{0}' data-v='{1}'>{2}</a></li>", url + ((int)PelbeRexHelpCenterMenuEnums.联系我们).ToString(), (int)PelbeRexHelpCenterMenuEnums.联系我们, menu第三十行);
            sb.Append("</ul>");

            // Closes u-panel; the script only looks for links inside #u-panel, so menu items must
            // stay within it.
            sb.Append("</div>");

        }
    }
}
