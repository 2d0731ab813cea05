/*
 * Renders a fixed floating side menu with two QQ chat links, a rules page, a FAQ page and two
 * entries that only run script. The markup is a constant string with no per-request data; GetHtml
 * appends it to a StringBuilder and Render writes it out once.
 */
using System.ComponentModel;
using System.Text;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Mellatec.Portal.Utils.Controller
{
    [DefaultProperty("Text"), ToolboxData("<{0}:MenuControl runat=server></{0}:MenuControl>")]
    public partial class MenuControl : WebControl
    {
        /// <summary>
        /// 获取html
        /// </summary>
        /// <param name="sb"></param>
        private void GetHtml(StringBuilder sb)
        {
            // Each entry's data-val names an image file, and the last two anchors use
            // javascript:void(0) so that clicking them does not navigate.
            sb.Append(@"<dl id='menuR'>
                            <dd class='float_q' data-val='move_qq.png'><a target='_blank' href='http://wpa.qq.com/msgrd?v=3&uin=10000001&site=qq&menu=yes'></a></dd>
                            <dd class='float_q' data-val='move_qq.png'>
                                <a target='_blank' href='http://wpa.qq.com/msgrd?v=3&uin=10000002&site=qq&menu=yes'></a>
                            </dd>
                            <dd class='float_j' data-val='move_cygz.png'><a target='_blank' href='/s/ShareRule.aspx'></a></dd>
                            <dd class='float_z' data-val='move_zxts.png'><a target='_blank' href='/user/FAQ.aspx'></a></dd>
                            <dd class='float_d' data-val='move_dhfw.png'><a href='javascript:void(0)'></a></dd>
                            <dd class='float_h'><a href='javascript:void(0)'></a></dd>
                        </dl>");
        }

        /// <summary>
        /// Builds through GetHtml and writes the result in one call.
        /// </summary>
        protected override void Render(HtmlTextWriter output)
        {
            StringBuilder sb = new StringBuilder();
            GetHtml(sb);
            output.Write(sb.ToString());
        }
    }
}
