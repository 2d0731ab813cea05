/*
 * Builds the site-wide page head and floating widgets for the current country and language. During
 * OnLoad the control creates its HeadAttribute, inserts favicon, touch-icon and language-font
 * links into the page header, and adds a Zopim live-chat script for KH, VN and ID. It then lets
 * the attribute add its own styles and scripts. During Render it first sends any pending language
 * cookie to the user's account, then writes translated JavaScript messages, the right-hand
 * navigation bar, the item popup markup and the attribute's own HTML. Every member relies on the
 * headAttribute field, so OnLoad must run before Render or GetText.
 */
using System;
using System.ComponentModel;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Mellatec.Portal.ApiClient.Helpers;
using Mellatec.Portal.Utils;

namespace Mellatec.Portal.Utils.Controller
{
    [DefaultProperty("Text"), ToolboxData("<{0}:PelbeRexHead runat=server></{0}:PelbeRexHead>")]
    public class PelbeRexHead : WebControl
    {
        /// <summary>
        /// 获取翻译结果
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        private string GetText(string key)
        {
            // Delegates to headAttribute, which is only assigned in OnLoad, so calling this
            // earlier throws a NullReferenceException.
            return headAttribute.GetText(key);
        }

        /// <summary>
        /// The getter is private and the value is only read in GetHeadAttribute, so it must be set
        /// before OnLoad for the head to see it.
        /// </summary>
        public bool ShowRow
        { private get; set; }

        /// <summary>
        /// Shared by OnLoad, Render, GetText and SetUserLanguage; each GetHeadAttribute call
        /// replaces it with a new HeadHtml instance.
        /// </summary>
        private HeadAttribute headAttribute;

        public HeadAttribute GetHeadAttribute()
        {
            headAttribute = new HeadHtml();
            // Only KH and ID keep the UserCenter value HeadHtml gave them; any other country, e.g.
            // "VN" or a null code, is pointed at the secure-info page.
            if (headAttribute.Country != "KH" && headAttribute.Country != "ID")
            {
                headAttribute.UserCenter = "/user/CustomerSecureInfo.aspx";
            }
            headAttribute.ShowRow = this.ShowRow;
            return headAttribute;
        }
        protected override void Render(HtmlTextWriter writer)
        {
            // Runs before any output is built, and reads headAttribute.User, so it also depends on
            // OnLoad having assigned the field.
            SetUserLanguage();
            StringBuilder strSb = new StringBuilder();
            GetCommonHtml(strSb);
            // The common markup goes first and the attribute appends its HTML to the same builder,
            // so everything reaches the writer in a single Write call.
            headAttribute.GetHtml(strSb);
            writer.Write(strSb.ToString());
        }

        private void GetCommonHtml(StringBuilder sb)
        {
            // Thirteen GetText results fill {0}–{12} in argument order, with {12} used out of
            // sequence for tips2Msg. Each becomes a page-level JavaScript variable inside single
            // quotes. The template contains no literal braces; adding JavaScript with { or } here
            // would need them doubled for AppendFormat.
            sb.AppendFormat(@"
                <script type='text/javascript'>
                    var successAdd = '{0}';
                    var toCart='{1}';
                    var noDataMsg='{2}';
                    var selectSku='{3}';
                    var layer_title='{4}';
                    var layer_ok='{5}'
                    var layer_cancel='{6}';
                    var selfMsg='{7}'
                    var tipsMsg = '{8},<br/>{9}：https://detail.1688.com/offer/586266294486.html';
                    var tips2Msg ='{12}';
                    var searchMsg='{10}';
                    var skupromptMsg = '{11}'; 
                </script>
            ", GetText("成功添加"), GetText("到购物车"), GetText("没有查询到数据"), GetText("请选择商品的属性"), GetText("信息"), GetText("确认"), GetText("取消"), GetText("是否手动填写商品信息"), GetText("粘贴需要代购的中国购物网站的商品网址或者商品名称"), GetText("例子"), GetText("请输入关键字查询商品"), GetText("请留言输入购买商品的SKU"), GetText("Search Automatically  By Chinese "));

            sb.Append("<div class='rightNav'><ul>");

            // Has no placeholders, so AppendFormat outputs it unchanged; the customer-service item
            // is always the first list entry.
            sb.AppendFormat(@"<li style='cursor:pointer;' data-y='-434px' id='CustomerService-nav'></li>"

                );

            //添加通讯工具
            if (headAttribute.Country == "ID")
            {
                // ID gets three QR items, KH gets a hidden showH5 block plus one WeChat QR, and
                // every other country gets none. Paths are Path followed directly by "static/…",
                // so Path must end with a slash, e.g. "/" gives
                // "/static/Images/rightNav/bbmQrCode.png".
                sb.AppendFormat(@"<li data-y='-372px' id='bbm-nav'>
                                        <div class='qrCode'>
                                            <img src='{0}static/Images/rightNav/bbmQrCode.png'>
                                        </div>
                                    </li>", headAttribute.Path);

                sb.AppendFormat(@"<li data-y='0px' id='line-nav'>
                                        <div class='qrCode'>
                                            <img src='{0}static/Images/rightNav/lineQrCode.jpg'>
                                        </div>
                                    </li>", headAttribute.Path);
                sb.AppendFormat(@"<li data-y='-62px' id='weChat-nav'>
                                         <div class='qrCode'>
                                            <img src='{0}static/Images/rightNav/weChatQrCode.jpg'>
                                        </div>
                                    </li>", headAttribute.Path);
            }
            else if (headAttribute.Country == "KH")
            {
                sb.AppendFormat("<div id='showH5' style='display:none'><img style='width:200px; height:250px;margin-top: -50px;' src='{0}static/Images/手机.png'><br/></div>", headAttribute.Path);

                sb.AppendFormat(@"<li data-y='-62px' id='weChat-nav'>
                                         <div class='qrCode'>
                                            <img src='{0}static/Images/rightNav/KH_WeChatQrCode.jpg'>
                                        </div>
                                    </li>", headAttribute.Path);
            }

            // Closes the ul and the rightNav div, so country-specific items must be appended
            // before this; cart, help and back-to-top entries are common to all countries.
            sb.Append(@"<li data-y='-124px' id='cart-nav'><a href='/cart/ShoppingCart.aspx'></a></li>
                        <!-- <li data-y='-186px' id='server-nav' ><a href='javascript:ysf.open();'></a></li> -->
			            <li data-y='-248px' id='help-nav'><a href='/HelpCenter.aspx?Id=CAFAADCC-763C-4D82-93F7-2BA33EC9054A'></a></li>
			            <li data-y='-310px' id='backTop-nav'><a href='javascript:void(0)'></a></li>
		            </ul>	
	                 </div>");

            // Item popup: {0}–{3} are the translated labels for the message, remark, quantity and
            // add-to-cart button. The remark row is hidden, quantity accepts at most 6 characters,
            // and hfSkuMap is emitted empty.
            sb.AppendFormat(@"<div id='itemInfo'>
                                <div class='item-left'>
                                    <img width='300' height='300'  class='il-w'/>                             
                                </div>
                                <div class='item-right'>
                                    <div class='tb-skus'>
                                    </div>
                                    <dl>
                                        <dt>{0}：</dt>
                                        <dd>
                                            <input type='text' id='gx-remark' maxlength='800' />
                                        </dd>
                                    </dl>
                                    <dl style='display: none'>
                                        <dt>{1}：</dt>
                                        <dd>
                                            <input type='text' id='gx-memo' maxlength='800' />
                                        </dd>
                                    </dl>
                                    <dl>
                                        <dt>{2}：</dt>
                                        <dd>
                                            <input type='text' id='gx-num' maxlength='6' />
                                            <input type='button' id='i-btnJia' value=' ' />
                                            <input type='button' id='i-btnJian' value=' ' />
                                        </dd>
                                    </dl>
                                    <dl>
                                        <dt>&nbsp;</dt>
                                        <dd>
                                            <input type='button' value='{3}' id='addCart' />
                                        </dd>
                                    </dl>
                                    <p class='tb-credibility-msg'></p>
                                </div>
                                <div style='clear: both'>
                                </div>
                            </div>
                            <input id='hfSkuMap' type='hidden' />
                            ", GetText("给客服留言"), GetText("备注"), GetText("数量"), GetText("添加到购物车"));
        }
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Assigned first because every later step reads headAttribute's Path, Language,
            // Country or User.
            headAttribute = GetHeadAttribute();
            //设置网页图标
            var htmlLinkFavicon = new HtmlLink();
            htmlLinkFavicon.Attributes.Add("type", "image/x-icon");
            htmlLinkFavicon.Attributes.Add("rel", "icon");
            htmlLinkFavicon.Attributes.Add("href", headAttribute.Path + "static/images/ico/favicon.ico");
            // AddAt inserts at a fixed index of the header's control collection. It needs a
            // runat=server head with at least three existing controls, or it throws. Indices 3, 4
            // and 5 keep the favicon, touch icon and font link in that order.
            this.Page.Header.Controls.AddAt(3, htmlLinkFavicon);

            var htmlLinkAppleTouchIcon = new HtmlLink();
            htmlLinkAppleTouchIcon.Attributes.Add("href", headAttribute.Path + "static/images/logo_ico.png");
            htmlLinkAppleTouchIcon.Attributes.Add("rel", "apple-touch-icon");
            this.Page.Header.Controls.AddAt(4, htmlLinkAppleTouchIcon);

            var htmlLinkLanguageFont = new HtmlLink();
            htmlLinkLanguageFont.Attributes.Add("rel", "stylesheet");
            // The file name is the language code plus "Font.css", e.g. Path "/" and Language "en"
            // give "/static/style/LanguageFont/enFont.css".
            htmlLinkLanguageFont.Attributes.Add("href", string.Format("{0}static/style/LanguageFont/{1}Font.css",
                headAttribute.Path, headAttribute.Language));
            this.Page.Header.Controls.AddAt(5, htmlLinkLanguageFont);

            if (headAttribute.Country == "KH" || headAttribute.Country == "VN" || headAttribute.Country == "ID")
            {
                var sb = new StringBuilder();

                if (headAttribute.Country == "VN")
                {
                    // The three loader snippets differ only in the key in the script URL and in
                    // quote style; the leading window.$zopim|| check skips loading when the widget
                    // object already exists.
                    sb.Append("<script type=\"text/javascript\">window.$zopim||(function(d,s){var z=$zopim=function(c){z._.push(c)},$=z.s=d.createElement(s),e=d.getElementsByTagName(s)[0];z.set=function(o){z.set._.push(o)};z._=[];z.set._=[];$.async=!0;$.setAttribute(\"charset\",\"utf-8\");$.src=\"//v2.zopim.com/?YOUR_ZOPIM_KEY_VN\";z.t=+new Date;$.type=\"text/javascript\";e.parentNode.insertBefore($,e)})(document,\"script\");</script>");
                }
                else if (headAttribute.Country == "KH")
                {
                    sb.Append("<script type=\"text/javascript\">window.$zopim||(function(d,s){var z=$zopim=function(c){z._.push(c)},$=z.s=d.createElement(s),e=d.getElementsByTagName(s)[0];z.set=function(o){z.set._.push(o)};z._=[];z.set._=[];$.async=!0;$.setAttribute('charset','utf-8');$.src='//v2.zopim.com/?YOUR_ZOPIM_KEY_KH';z.t=+new Date;$.type='text/javascript';e.parentNode.insertBefore($,e)})(document,'script');</script>");
                }
                else if (headAttribute.Country == "ID")
                {
                    sb.Append("<script type=\"text/javascript\">window.$zopim||(function(d,s){var z=$zopim=function(c){z._.push(c)},$=z.s=d.createElement(s),e=d.getElementsByTagName(s)[0];z.set=function(o){z.set._.push(o)};z._=[];z.set._=[];$.async=!0;$.setAttribute(\"charset\",\"utf-8\");$.src=\"//v2.zopim.com/?YOUR_ZOPIM_KEY_ID\";z.t=+new Date;$.type=\"text/javascript\";e.parentNode.insertBefore($,e)})(document,\"script\");</script>");
                }

                // $zopim(fn) pushes fn onto the queue the loader created, so the department and
                // visitor settings run once the widget is ready; this must come after the loader
                // snippet that defines $zopim.
                sb.Append(@"<script>$zopim(function() {");

                // Clears the department filter and assigns the visitor to the country's
                // department, e.g. "KH" gives "KH-CS".
                sb.AppendFormat("$zopim.livechat.departments.filter('');$zopim.livechat.departments.setVisitorDepartment('{0}');", headAttribute.Country + "-CS");

                //识别登录客户信息
                if (headAttribute.User.IsAuthenticated)
                {
                    // The name shown combines the native name with the user id, e.g.
                    // "NativeName(UID:42)".
                    var obj = new
                    {
                        name = headAttribute.User.NativeName + "(UID:" + headAttribute.User.UserId.ToString() + ")",
                        email = headAttribute.User.Email,
                        phone = headAttribute.User.Mobile
                    };
                    string jsonContent = Newtonsoft.Json.JsonConvert.SerializeObject(obj,
                        new Newtonsoft.Json.JsonSerializerSettings
                        {
                            StringEscapeHandling = Newtonsoft.Json.StringEscapeHandling.EscapeHtml
                        });
                    sb.AppendFormat("$zopim.livechat.set({0});", jsonContent);
                }

                sb.Append("});</script>");

                var lt = new Literal();
                lt.Text = sb.ToString();
                this.Page.Header.Controls.Add(lt);
            }

            headAttribute.GetStyle();
            headAttribute.GetScript();
        }

        /// <summary>
        /// If the request carries the SetUserLanguage cookie and the user is logged in, the cookie
        /// value is posted as the culture to api/usersinfo with the session key. The response is
        /// unused and every exception is swallowed. The cookie is expired either way, so each
        /// choice is sent at most once, and an anonymous visitor's cookie is dropped unsent.
        /// </summary>
        protected void SetUserLanguage()
        {
            HttpRequest request = HttpContext.Current.Request;
            HttpResponse response = HttpContext.Current.Response;
            HttpCookie cookie = null;
            string cookieName = "SetUserLanguage";

            try
            {
                cookie = request.Cookies[cookieName];
                // Because this check is inside the try, a failure while reading headAttribute.User
                // is swallowed as well.
                if (headAttribute.User.IsAuthenticated && cookie != null)
                {
                    var result = ApiHelper.GetResult<Mellatec.Api.Response.UserUpdateResponse>(
                        "api/usersinfo/?culture=" + cookie.Value,
                        headAttribute.User.SessionKey.ToString(),
                        PageHelper.Customer,
                        Mellatec.Portal.Model.Enums.ApiType.Post);
                }
            }
            catch { }
            finally
            {
                if (cookie != null)
                {
                    // Setting an Expires 100 days in the past on a response cookie of the same
                    // name makes the browser delete it.
                    response.Cookies[cookieName].Expires = DateTime.Now.AddDays(-100);
                }
            }
        }
    }
}
