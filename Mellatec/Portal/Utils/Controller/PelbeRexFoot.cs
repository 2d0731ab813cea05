/*
 * Renders a site footer as one HTML string built in a StringBuilder. Render calls GetHtml,
 * GetGoogleScript and GetFrontSiteContactHtml in that order, then writes the result once. Field
 * initializers capture the asset path prefix, country code and language when the control is
 * constructed, and the country code picks the social icons, working-hours lines and analytics
 * script. When IsGetStyle is set, OnLoad adds icon and stylesheet links to the page header, and
 * GetHtml emits translated JavaScript message variables. The footer's customer-service script
 * opens a dialog whose content is copied from the hidden CustomerServiceDiv, which
 * GetFrontSiteContactHtml fills from a gateway API call.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Linq;
using Mellatec.Portal.ApiClient.Helpers;
using Mellatec.Api.Response;
using Mellatec.Api.Response.Basic;
using Mellatec.Portal.Utils;
using Mellatec.Web.UI.Pages;
using Mellatec.Portal.Model;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Mellatec.Passport.Client;
using Mellatec.Portal.Model.Enums;
using Mellatec.Api.Request.Basic;


namespace Mellatec.Portal.Utils.Controller
{
    /// <summary>
    /// Designer metadata: DefaultProperty names Text as the default property, and ToolboxData is
    /// the markup inserted when the control is dropped on a page.
    /// </summary>
    [DefaultProperty("Text")]
    [ToolboxData("<{0}:PelbeRexFoot runat=server></{0}:PelbeRexFoot>")]
    public class PelbeRexFoot : WebControl
    {
        /// <summary>
        /// Every asset URL is built by appending a relative part such as static/images/... straight
        /// onto this value, so it must end with a path separator for those URLs to resolve.
        /// </summary>
        string path = PathHelper.GetPelbeRexPath();
        /// <summary>
        /// Read once per control instance and compared with the codes ID, VN, KH, TH and MY; any
        /// other value takes the default branches.
        /// </summary>
        string country = AppKeyHelper.GetAppKey().Country;
        /// <summary>
        /// Captured once at construction; every GetText call translates into this language.
        /// </summary>
        string language = LanguageFilter.GetLanguage();
        Translator trans = Translator.Engine;
        /// <summary>
        /// Looks up the translation of a key for the captured language; every visible label in the
        /// footer goes through here.
        /// </summary>
        private string GetText(string key)
        {
            return trans.GetText(key, language);
        }
        /// <summary>
        /// Can be set from page markup but not read from outside. It gates both the header links
        /// added in OnLoad and the JavaScript variable block written by GetHtml and GetHtmlNew.
        /// </summary>
        public Boolean IsGetStyle { private get;set; }
        /// <summary>
        /// Does not call base.Render, so WebControl's own wrapping tag and attributes are not
        /// emitted; only the built string is output. The order matters: the click script written by
        /// GetHtml reads #CustomerServiceDiv only when clicked, and that div is appended afterwards
        /// by GetFrontSiteContactHtml.
        /// </summary>
        protected override void Render(HtmlTextWriter writer)
        {
            StringBuilder sb = new StringBuilder();
            GetHtml(sb, writer);
            GetGoogleScript(sb);
            GetFrontSiteContactHtml(sb);
            // The whole footer goes to the response in a single write after all sections have been
            // appended.
            writer.Write(sb.ToString());
            
        }
        /// <summary>
        /// Builds the main footer: a four-icon strip, three link columns, a contact column, a
        /// working-hours column and a bottom bar. Email and Company come from
        /// PathHelper.GetFootData, and the phone list comes from a separate JSON source.
        /// </summary>
        private void GetHtml(StringBuilder sb,HtmlTextWriter writer1)
        {
            var user= PassportContext.Current.User;
            FootData data = PathHelper.GetFootData();
            string img01 = path+ "static/images/dibu_03.png";
            string img02 = path + "static/images/dibu_07.png";
            string img03 = path + "static/images/dibu_09.png";
            string img04 = path + "static/images/dibu_11.png";
            
            // Placeholders {0} to {10} map in order to the eleven GetText arguments that follow,
            // so adding a variable means adding an argument at the matching index.
            if (IsGetStyle)
            {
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
                    var searchMsg='{10}';
                </script>
            ", GetText("成功添加"),
                 GetText("到购物车"),
                 GetText("没有查询到数据"),
                 GetText("请选择商品的属性"),
                 GetText("信息"),
                 GetText("确定"), GetText("取消"),
                 GetText("是否手动填写商品信息"),
                 GetText("粘贴需要代购的中国购物网站的商品网址"),
                 GetText("例子"),
                 GetText("请输入关键字查询商品"));
            }
            // b1 to b4 are the captions under the four icons; f1 to f7 are labels reused by the
            // later sections.
            string b1 =  GetText("便捷支付");
            string b2 =  GetText("专业配送");
            string b3 =  GetText("到达提醒");
            string b4 =  GetText("金牌服务");
            string f1 =  GetText("周一至周五");
            string f2 =  GetText("周六至周日");
            // Label, full-width colon and the configured address joined into one display string,
            // shown later in the hours column.
            string f3 = GetText("邮箱")+ "：" + data.Email;
            string f4 =  GetText("关于我们");
            string f5 =  GetText("帮助中心");
            string f6 =  GetText("如何下单");
            string f7 = GetText("跟随我们");
            // Format indices 0 to 3 are the image URLs and 4 to 7 are the captions, so each icon's
            // caption sits four places after its image.
            sb.AppendFormat(@"<div id=""foot-ico"" class='clear'>
                        <ul>
                            <li>
                                <img src=""{0}"" />
                                <span>{4}</span>
                            </li>
                            <li>
                                <img src=""{1}"" />
                                <span>{5}</span>
                            </li>
                            <li>
                                <img src=""{2}"" />
                                <span>{6}</span>
                            </li>
                            <li>
                                <img src=""{3}"" />
                                <span>{7}</span>
                            </li>
                        </ul>
                    </div>",
                   img01, img02, img03, img04,
                   b1,
                   b2,
                   b3,
                   b4);
            // Despite its name, trClass holds list-item HTML for the follow column. It stays empty
            // outside ID, so that column shows only its title there.
            string trClass = string.Empty;
            string footClass = string.Empty;
            //印尼要加多icon
            if (country == "ID")
            {
                // Only for ID, this centers the follow column's title to line up with the centered
                // icon row below it.
                footClass = "txt-center";
                trClass = string.Format(@"<li class='txt-center'>
                                            <a href='https://www.facebook.com/examplestore/' target='_blank' ><img src='{0}static/images/foot/facebook.png' /></a>
                                            <a href='https://twitter.com/examplestore' target='_blank' ><img src='{0}static/images/foot/twitter.png' /></a>
                                            <a href='https://plus.google.com/u/0/000000000000000000000' target='_blank' ><img src='{0}static/images/foot/google.png' /></a>
                                            <a href='https://www.instagram.com/examplestore/' target='_blank' ><img src='{0}static/images/foot/instagram.png' /></a>
                                        </li>", path);
            }
            // Opens the foot-content and main-width divs, which stay open through the following
            // columns and are closed near the end of this method.
            sb.AppendFormat(@"<div id=""foot-content"" class='clear'>
                            <div class=""main-width"">
                                <ul class=""foot-con"">
                                    <li class=""title"">{0}</li>
                                    <li><a href='#'>{1}</a></li>
                                    <li><a href='/AboutUs.aspx'>{2}</a></li>
                                </ul>", GetText("关于乐达"), GetText("加入乐达"), f4);
            // Service column: two of its links lead to the same order page, and the help link
            // carries a fixed Id query value.
            sb.AppendFormat(@"<ul class=""foot-con"">
                                    <li class=""title"">{0}</li>
                                    <li><a href='/PlaceAnOrder.aspx'>{1}</a></li>
                                    <li><a href='/PlaceAnOrder.aspx'>{2}</a></li>
                                    <li><a href='/HelpCenter.aspx?Id=CAFAADCC-763C-4D82-93F7-2BA33EC9054A'>{3}</a></li>
                                </ul>", GetText("服务支持"), f6, GetText("购物指南"), f5);
            // Follow column: {0} adds an extra class to the title and {2} inserts the
            // country-specific icon row, which may be empty.
            sb.AppendFormat(@"<ul class=""foot-con"">
                                    <li class=""title {0}"" >{1}</li>
                                    {2}
                                </ul>", footClass, f7, trClass);
            // Default hours are two lines, weekday and weekend. VN replaces them with one
            // unlabeled range, and ID keeps only the weekday line.
            string f8 = string.Format(@"<li>{0}：09:00-18:00</li>
                                           <li>{1}：08:00-17:00</li>", f1, f2);
            if (country == "VN")
            {
                f8 = "<li>08:30-18:00</li>";
            }
            else if (country == "ID")
            {
                f8 = string.Format("<li>{0}：09:00-18:00</li>", f1);
            }


            // An empty list used as a visual divider between the link columns and the contact
            // block.
            sb.Append("<ul class='foot-line'></ul>");
            sb.Append("<ul class='foot-font'>");
            sb.AppendFormat("<li class='title'>{0}</li>",GetText("联系方式"));
            sb.AppendFormat("<li class='title2'>{0}</li>",GetText(""));

            // Parses the JSON string from GetNewData and walks the children of its Tel property.
            // Each child needs name and phone; the name is translated and the phone is written as
            // is. For example, {"Tel":[{"name":"A","phone":"123"}]} yields <li>translated
            // A：123</li>. If Tel is missing, the indexer returns null and ToList throws
            // ArgumentNullException.
            JsonConvert.DeserializeObject<JObject>(PathHelper.GetNewData())["Tel"].ToList().ForEach(tel => sb.AppendFormat("<li>{0}：{1}</li>", GetText((string)tel["name"]), tel["phone"]));
            // The CustomerService id is the element the script below binds its click handler to.
            sb.AppendFormat("<li id='CustomerService' class='foot-phone' style='cursor:pointer;'>{0}</p></li>", GetText("客服热线电话"));
            sb.Append("</ul>");
            // jQuery click handler shared by three element ids. It opens a layer dialog whose
            // content is the inner HTML of #CustomerServiceDiv, read at click time, with a
            // translated title and a single translated button.
            sb.Append("<script type='text/javascript'>");
            sb.Append("$('#CustomerService,#CustomerService2,#CustomerService-nav').click(function(){");
            sb.Append("layer.open({");
            sb.Append("type: 1,");
            sb.AppendFormat(" title: '{0}',", GetText("客服热线电话"));
            sb.Append("closeBtn: 2,");
            sb.Append("area: ['550px', 'auto'],");
            sb.Append("maxHeight:'80%',");
            sb.Append("shift: 1,");
            sb.Append("resize:false,");
            sb.Append("content: $('#CustomerServiceDiv').html(),");
            sb.AppendFormat("btn: ['{0}']", GetText("返回"));
            sb.Append("});");
            sb.Append("})");
            sb.Append("</script>");
            // Right column: the hours lines chosen above, then the email line and the company
            // name.
            sb.Append("<ul class='foot-fontRight'>");
            sb.AppendFormat("<li class='title'>{0}</li>",GetText("工作时间"));
            sb.AppendFormat("{0}", f8);
            sb.AppendFormat("<li>{0}</li>", f3);
            sb.AppendFormat("<li>{0}</li>", data.Company);
            sb.Append("</ul>");
            // These two closes match the main-width and foot-content divs opened by the first
            // column block.
            sb.Append("</div>");
            sb.Append("</div>");
            // Bottom bar: indices 0 to 3 are link labels, 4 is the asset path for the certificate
            // badge, and 5 and 6 are its translated title and alt text.
            sb.AppendFormat(@"<div class=""foot-end main-width clear"">
                                <a href='/AboutUs.aspx'>{0}</a>
                                <span>|</span>
                                <a href='/HelpCenter.aspx?Id=CAFAADCC-763C-4D82-93F7-2BA33EC9054A'>{1}</a>
                                <span>|</span>
                                <a href='/user/UserAgreement.aspx'>{2}</a>
                                <span>|</span>
                                <a href='/HelpCenter.aspx?Id=CAFAADCC-763C-4D82-93F7-2BA33EC9054A'>{3}</a>

                                <p class='foot-copy'>
							                      &copy; GALRENEX All.Rights Reserved
						                        </p>
                                <p class='foot-copy'>
                                 <a href='http://kjyz.ebs.org.cn/en/Certificate/Indexld' target='_blank'><img src='{4}static/images/foot/vieid_140_50.png' title='{5}' alt='{6}' width='84' height='30' border='0'></a>
                                </p>
                            </div>", f4, GetText("加入我们"), GetText("服务协议"), f5, path, GetText("点击查看众信验证证书"), GetText("信验证"));
        }

        /// <summary>
        /// Alternative footer layout using ft- prefixed classes. It takes both phone lines from
        /// FootData.Tel1 and Tel2 instead of the JSON Tel list, and writes every row with separate
        /// Append calls.
        /// </summary>
        private void GetHtmlNew(StringBuilder sb)
        {
            var user = PassportContext.Current.User;
            FootData data = PathHelper.GetFootData();
            // Same translated JavaScript variable block as in GetHtml, gated by IsGetStyle, with
            // the same index-to-argument mapping.
            if (IsGetStyle)
            {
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
                    var searchMsg='{10}';
                </script>
            ", GetText("成功添加"),
                 GetText("到购物车"),
                 GetText("没有查询到数据"),
                 GetText("请选择商品的属性"),
              GetText("信息"),
                GetText("确定"), GetText("取消"),
                GetText("是否手动填写商品信息"),
                 GetText("粘贴需要代购的中国购物网站的商品网址"),
                 GetText("例子"),
                 GetText("请输入关键字查询商品"));
            }
            sb.Append(@"<div id=""ft-bk-a"" >");
            sb.Append(@"        <div class=""main-width clearfloat"">");
            sb.Append(@"            <ul class=""ft-con"">");
            sb.AppendFormat(@"                <li class=""ft-title"">{0}</li>",GetText("关于乐达"));
            sb.AppendFormat(@"                <li><a href='/user/CommonRegister.aspx'>{0}</a></li>", GetText("加入乐达"));
            sb.AppendFormat(@"                <li><a href='/AboutUs.aspx'>{0}</a></li>", GetText("关于我们"));
            sb.Append(@"            </ul>");
            sb.Append(@"            <ul class=""ft-con"">");
            sb.AppendFormat(@"                <li class=""ft-title"">{0}</li>",GetText("服务支持"));
            sb.AppendFormat(@"                <li><a href='/PlaceAnOrder.aspx'>{0}</a></li>", GetText("如何下单"));
            sb.AppendFormat(@"                <li><a href='/Purchase.aspx'>{0}</a></li>", GetText("购物指南"));
            sb.AppendFormat(@"                <li><a href='/HelpCenter.aspx'>{0}</a></li>", GetText("帮助中心"));
            sb.Append(@"            </ul>");
            sb.Append(@"            <ul class=""ft-con ft-w230"">");
            sb.AppendFormat(@"                <li class=""ft-title"">{0}</li>", GetText("追随我们"));
            // Social icon row is added only for ID; other countries get a follow column with a
            // title and no entries.
            if (country == "ID")
            {
                sb.AppendFormat(@"<li class='txt-center'>
                                    <a href='https://www.facebook.com/examplestore/' target='_blank' ><img src='{0}static/images/foot/facebook.png' /></a>
                                    <a href='https://twitter.com/examplestore' target='_blank' ><img src='{0}static/images/foot/twitter.png' /></a>
                                    <a href='https://plus.google.com/u/0/000000000000000000000' target='_blank' ><img src='{0}static/images/foot/google.png' /></a>
                                    <a href='https://www.instagram.com/examplestore/' target='_blank' ><img src='{0}static/images/foot/instagram.png' /></a>
                                </li>", path);
            }
            sb.Append(@"            </ul>");
            sb.Append(@"            <div class=""ft-line""></div>");
            sb.Append(@"            <ul class=""ft-font"">");
            // Both phone lines come straight from FootData without translation or labels.
            sb.AppendFormat(@"                <li class=""ft-mobile"">{0}</li>", data.Tel1);
            sb.AppendFormat(@"                <li class=""ft-mobile"">{0}</li>", data.Tel2);
            // Same hours rules as GetHtml: VN gets one unlabeled range, ID the weekday line, and
            // every other country both weekday and weekend lines.
            if(country == "VN")
            {
                sb.Append(@"<li>08:30-18:00</li>");
            }
            else if (country == "ID")
            {
                sb.AppendFormat(@"                <li>{0}：09:00-18:00</li>",GetText("周一至周五"));
            }
            else
            {
                sb.AppendFormat(@"                <li>{0}：09:00-18:00</li>", GetText("周一至周五"));
                sb.AppendFormat(@"                <li>{0}：08:00-17:00</li>", GetText("周六至周日"));
            }
            // Email line built from a translated label, a full-width colon and the configured
            // address.
            sb.AppendFormat(@"                <li>{0}：{1}</li>", GetText("邮箱"), data.Email);
            sb.AppendFormat(@"                <li>{0}</li>", data.Company);
            sb.Append(@"            </ul>");
            sb.Append(@"        </div>");
            sb.Append(@"    </div>");
            sb.Append(@"<div id=""ft-bk-b"">");
            sb.Append(@"        <div class=""ft-end main-width"">");
            sb.AppendFormat(@"            <a href=""/AboutUs.aspx"">{0}</a>", GetText("关于我们"));
            sb.Append(@"            <span>|</span>");
            sb.AppendFormat(@"            <a href=""/user/CommonRegister.aspx"">{0}</a>", GetText("加入我们"));
            sb.Append(@"            <span>|</span>");
            sb.AppendFormat(@"            <a href=""/user/UserAgreement.aspx"">{0}</a>", GetText("服务协议"));
            sb.Append(@"            <span>|</span>");
            sb.AppendFormat(@"            <a href=""/HelpCenter.aspx?Id=CAFAADCC-763C-4D82-93F7-2BA33EC9054A"">{0}</a>", GetText("帮助中心"));
            sb.Append(@"            <p class=""ft-copy"">");
            sb.Append(@"                © GALRENEX All.Rights Reserved");
            sb.Append(@"            </p>");
            sb.Append(@"            <p class=""ft-copy"">");
            sb.AppendFormat(@"               <a href='http://kjyz.ebs.org.cn/en/Certificate/Indexld' target='_blank'><img src='{0}static/images/foot/vieid_140_50.png' title='{1}' alt='{2}' width='84' height='30' border='0'></a>", path, GetText("点击查看众信验证证书"), GetText("信验证"));
            sb.Append(@"            </p>");
            sb.Append(@"        </div>");
            sb.Append(@"    </div>");
          

        }
        //增加谷歌统计
        private void GetGoogleScript(StringBuilder sb)
        {
            //柬埔寨
            if (country == "KH")
            {
                // Each country branch appends the standard analytics.js loader with its own
                // tracking id. Any country other than KH, VN, ID, TH and MY gets no analytics
                // script at all.
                sb.Append(@"<script>
                          (function(i,s,o,g,r,a,m){i['GoogleAnalyticsObject']=r;i[r]=i[r]||function(){
                          (i[r].q=i[r].q||[]).push(arguments)},i[r].l=1*new Date();a=s.createElement(o),
                          m=s.getElementsByTagName(o)[0];a.async=1;a.src=g;m.parentNode.insertBefore(a,m)
                          })(window,document,'script','//www.google-analytics.com/analytics.js','ga');

                          ga('create', 'UA-00000000-1', 'auto');
                          ga('send', 'pageview');
                        </script>");

            }

            //越南
            else if (country == "VN")
            {
                sb.Append(@"<script>
                          (function(i,s,o,g,r,a,m){i['GoogleAnalyticsObject']=r;i[r]=i[r]||function(){
                          (i[r].q=i[r].q||[]).push(arguments)},i[r].l=1*new Date();a=s.createElement(o),
                          m=s.getElementsByTagName(o)[0];a.async=1;a.src=g;m.parentNode.insertBefore(a,m)
                          })(window,document,'script','//www.google-analytics.com/analytics.js','ga');

                          ga('create', 'UA-00000000-2', 'auto');
                          ga('send', 'pageview');

                        </script>
                        ");
            }
            //印尼
            else if (country == "ID")
            {
                sb.Append(@"<script>
                          (function(i,s,o,g,r,a,m){i['GoogleAnalyticsObject']=r;i[r]=i[r]||function(){
                          (i[r].q=i[r].q||[]).push(arguments)},i[r].l=1*new Date();a=s.createElement(o),
                          m=s.getElementsByTagName(o)[0];a.async=1;a.src=g;m.parentNode.insertBefore(a,m)
                          })(window,document,'script','//www.google-analytics.com/analytics.js','ga');

                          ga('create', 'UA-00000000-3', 'auto');
                          ga('send', 'pageview');

                        </script>");
            }
            //泰国
            else if (country == "TH")
            {
                sb.Append(@"<script>
                          (function(i,s,o,g,r,a,m){i['GoogleAnalyticsObject']=r;i[r]=i[r]||function(){
                          (i[r].q=i[r].q||[]).push(arguments)},i[r].l=1*new Date();a=s.createElement(o),
                          m=s.getElementsByTagName(o)[0];a.async=1;a.src=g;m.parentNode.insertBefore(a,m)
                          })(window,document,'script','//www.google-analytics.com/analytics.js','ga');

                          ga('create', 'UA-00000000-4', 'auto');
                          ga('send', 'pageview');

                        </script>");
            }
            else if (country == "MY")
            {
                // MY branch; it is the last one, so an unmatched country leaves the builder
                // unchanged by this method.
                sb.Append(@"<script>
                              (function(i,s,o,g,r,a,m){i['GoogleAnalyticsObject']=r;i[r]=i[r]||function(){
                              (i[r].q=i[r].q||[]).push(arguments)},i[r].l=1*new Date();a=s.createElement(o),
                              m=s.getElementsByTagName(o)[0];a.async=1;a.src=g;m.parentNode.insertBefore(a,m)
                              })(window,document,'script','//www.google-analytics.com/analytics.js','ga');

                              ga('create', 'UA-00000000-5', 'auto');
                              ga('send', 'pageview');

                            </script>
                            ");
            }
        }

        /// <summary>
        /// 页头重复信息
        /// </summary>
        private void GetStyle()
        {
            // Adds the default stylesheet link to the page head; it is called from OnLoad after
            // the font link, so default.css comes after the font stylesheet.
            if (IsGetStyle)
            {
                HtmlLink linkDefault = new HtmlLink();
                linkDefault.Attributes.Add("rel", "stylesheet");
                linkDefault.Attributes.Add("href", string.Format("{0}static/style/default.css?v=1.4", path));
                // Page.Header is non-null only when the page's head element has runat=server;
                // without that, this line throws.
                Page.Header.Controls.Add(linkDefault);
            }
        }
        /// <summary>
        /// 向页头增加Css引用和图片引用
        /// </summary>
        /// <param name="e"></param>
        protected override void OnLoad(EventArgs e)
        {
            // The base call runs first so the Load event fires before the header links are added.
            base.OnLoad(e);
            if (IsGetStyle)
            {
                //重新加载下图标
                HtmlLink link1 = new HtmlLink();
                // Two links to the same favicon file, one with rel icon and one with rel shortcut
                // icon, added in that order.
                link1.Attributes.Add("type", "image/x-icon");
                link1.Attributes.Add("rel", "icon");
                link1.Attributes.Add("href", path + "static/images/ico/favicon.ico");
                Page.Header.Controls.Add(link1);

                HtmlLink link2 = new HtmlLink();
                link2.Attributes.Add("type", "image/x-icon");
                link2.Attributes.Add("rel", "shortcut icon");
                link2.Attributes.Add("href", path + "static/images/ico/favicon.ico");
                Page.Header.Controls.Add(link2);
                // Reads the language again rather than using the field; both values come from
                // LanguageFilter.GetLanguage.
                var lang = LanguageFilter.GetLanguage();
                //增加字体引用
                HtmlLink link3 = new HtmlLink();
                link3.Attributes.Add("rel", "stylesheet");
                // The font stylesheet name is built from the language code. For example, a
                // language of en gives {path}static/style/LanguageFont/enFont.css.
                link3.Attributes.Add("href", string.Format("{0}static/style/LanguageFont/{1}Font.css",path,lang));
                Page.Header.Controls.Add(link3);
                // Header order ends up as: icon, shortcut icon, language font, then default.css.
                GetStyle();
            }
        }

        private void GetFrontSiteContactHtml(StringBuilder sb)
        {
         

            #region 获取客服接口
            // The outer div is hidden; it is only a template whose HTML the click script copies
            // into the dialog.
            sb.Append("<div id='CustomerServiceDiv' style='display:none;text-align:center;font-size:16px;'>");
            sb.Append("<div style='background-color:#f2f2f2;height:100%;'>");
            // Each render builds a new request with a fresh UniqueId and TypeId 1, taking the app
            // key and country from AppKeyHelper and the language from LanguageFilter.
            var request = new GetFrontSiteContactRequest();
            request.App_Key = AppKeyHelper.GetAppKey().AppKey;
            request.UniqueId = Guid.NewGuid();
            request.Language = LanguageFilter.GetLanguage();
            request.CountryCode = AppKeyHelper.GetAppKey().Country;
            request.TypeId = 1;
            // A synchronous gateway call made on every render; the loop below reads response.List
            // directly, so the response and its List must be present.
            var response = ApiClient.DefaultApiClient.DoGet<GetFrontSiteContactResponse, GetFrontSiteContactRequest>(request, Model.Enums.ApiType.GatewayApi);

            // One card per organization. Colors alternate by index: even indices (0, 2, …) use the
            // orange icons and color, and odd indices use the green ones.
            for (int i = 0; i < response.List.Count; i++)
            {
                sb.Append("<div class='layui-card' style='width:95%;margin-left:18px;'>");
                if (i % 2 == 1)
                {
                    // The organization name goes through GetText, so names from the API are
                    // translated when a matching key exists. Image paths here are relative to the
                    // current page URL, not to the asset prefix.
                    sb.AppendFormat("<div class='layui-card-header' style='color:#2cc350;'><img style='width:26px;height:26px;' src='Images/CustomerService/bumen-green.png'>&nbsp;<span style='position:absolute;margin-top:2px;'>{0}:</span></div>", GetText(response.List[i].OrganizationName));
                }
                else
                {
                    sb.AppendFormat("<div class='layui-card-header' style='color:#ffa452;'><img style='width:26px;height:26px;' src='Images/CustomerService/bumen-orange.png'>&nbsp;<span style='position:absolute;margin-top:2px;'>{0}:</span></div>", GetText(response.List[i].OrganizationName));
                }
                sb.Append("<div class='layui-card-body'>");
                // Numbers are laid out three per row: a line break follows items j = 2, 5, 8, and
                // so on, that is after the 3rd, 6th and 9th entries.
                for (int j = 0; j < response.List[i].InfoList.Count; j++)
                {
                    string Br = "";
                    if ((j + 1) % 3 == 0)
                    {
                        Br = "<br />";
                    }
                    if (i % 2 == 1)
                    {
                        // The tel: link uses the number with spaces removed, while the visible
                        // text keeps them. For example, "012 345" displays as is and dials
                        // tel:012345. The format arguments are listed text, break, link, not in
                        // placeholder order.
                        sb.AppendFormat("<a href='tel:{2}' style='color:#2cc350;display:inline-block;width:158px;height:35px;'><img style='width:22px;height:22px;' src='Images/CustomerService/phone-green.png'>&nbsp;&nbsp;<span style='position:absolute;margin-top:2px;'>{0}</span></a>{1}", response.List[i].InfoList[j].AccountNo, Br,response.List[i].InfoList[j].AccountNo.Replace(" ", ""));
                    }
                    else
                    {
                        sb.AppendFormat("<a href='tel:{2}' style='color:#ffa452;display:inline-block;width:158px;height:35px;'><img style='width:22px;height:22px;' src='Images/CustomerService/phone-orange.png'>&nbsp;&nbsp;<span style='position:absolute;margin-top:2px;'>{0}</span></a>{1}", response.List[i].InfoList[j].AccountNo, Br, response.List[i].InfoList[j].AccountNo.Replace(" ", ""));
                    }

                }
                sb.Append("</div>");
                sb.Append("</div>");
            }
            // Closes the inner background div and the hidden outer div opened at the start of the
            // method.
            sb.Append("</div>");
            sb.Append("</div>");
            #endregion
        }

        /// <summary>
        /// Builds a second hidden block, CustomerServiceDiv11. Its content comes from the
        /// BasicDictionary endpoint with type_id=21 and the current language, called with the
        /// session key and customer from PageHelper.
        /// </summary>
        private void Test(StringBuilder sb)
        {
            var response2 = ApiClient.DefaultApiClient.DoGetResult<BasicDictionaryResponse>("api/BasicDictionary/?type_id=21&language=" + LanguageFilter.GetLanguage(), PageHelper.GetSKey(), PageHelper.Customer, Model.Enums.ApiType.GatewayApi);
            sb.Append("<div id='CustomerServiceDiv11' style='display:none;text-align:center;font-size:16px;'>");
            sb.Append("<div style='background-color:#f2f2f2;height:100%;'>");
            // Each dictionary entry becomes a padded block holding its translated Desc text.
            for (int i = 0; i < response2.BasicDictionaryList.Count; i++)
            {
                sb.Append("<div class='layui-col-md6' style='width:95%;margin-left:18px;'>");
                if (i % 2 == 1)
                {
                    sb.AppendFormat("<div style='padding:30px;'>{0}</div>", GetText(response2.BasicDictionaryList[i].Desc));
                }
                else
                {
                    sb.AppendFormat("<div style='padding:30px;'>{0}</div>", GetText(response2.BasicDictionaryList[i].Desc));
                }
                sb.Append("</div>");
            }
            sb.Append("</div>");
            sb.Append("</div>");
        }

    }
}
