/*
 * Renders an order progress bar as a one-row table of five translated steps. Each step whose enum
 * value is at or below Curr gets its "-c" CSS class, so every step up to the current one is styled
 * as reached.
 */
using System.ComponentModel;
using System.Text;
using System.Web.UI;
using Mellatec.Passport.Client;
using Mellatec.Portal.ApiClient.Helpers;
using Mellatec.Portal.Model.Enums;
using Mellatec.Portal.Utils.Controller;

namespace Mellatec.Portal.Utils.Controller
{
    /// <summary>
    /// 订单进度条
    /// </summary>
    [DefaultProperty("Text"), ToolboxData("<{0}:ProgressBarControl runat=server></{0}:ProgressBarControl>")]
    public class ProgressBarControl : System.Web.UI.WebControls.WebControl
    {
        /// <summary>
        /// Values rise from 1 to 5, so Curr &gt;= step marks a prefix of the steps; an unset Curr
        /// is 0 and marks none.
        /// </summary>
        public enum ProgressBarCurr { 购物车 = 1, 提交订单 = 2, 正在审核 = 3, 确认支付 = 4, 确认收货 = 5 };

        Translator trans = Translator.Engine;

        /// <summary>
        /// A field initializer, so the language is read once when the control is constructed, not
        /// on each render.
        /// </summary>
        string Language = LanguageFilter.GetLanguage();

        /// <summary>
        /// 当前步骤
        /// </summary>
        public ProgressBarCurr Curr { private get; set; }

        protected override void Render(HtmlTextWriter writer)
        {
            StringBuilder strSb = new StringBuilder();
            strSb.Append("<table class=\"progressBar\"><tr>");

            // For example, Curr = 正在审核 (3) gives the classes p1-c, p2-c, p3-c, p4 and p5.
            strSb.AppendFormat("<td class='{0}'>{1}</td>", Curr >= ProgressBarCurr.购物车 ? "p1-c" : "p1",GetText("购物车"));
            strSb.AppendFormat("<td class='{0}'>{1}</td>", Curr >= ProgressBarCurr.提交订单 ? "p2-c" : "p2", GetText("提交订单"));
            strSb.AppendFormat("<td class='{0}'>{1}</td>", Curr >= ProgressBarCurr.正在审核 ? "p3-c" : "p3",GetText("正在审核"));
            strSb.AppendFormat("<td class='{0}'>{1}</td>", Curr >= ProgressBarCurr.确认支付 ? "p4-c" : "p4", GetText("确认支付"));
            strSb.AppendFormat("<td class='{0}'>{1}</td>", Curr >= ProgressBarCurr.确认收货 ? "p5-c" : "p5",GetText("确认收货"));
            strSb.Append("</tr></table>");
            writer.Write(strSb.ToString());
        }

        /// <summary>
        /// 获取翻译结果
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        private string GetText(string key)
        {
            return trans.GetText(key, Language);
        }
    }
}
