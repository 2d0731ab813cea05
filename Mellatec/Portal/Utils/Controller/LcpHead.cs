/*
 * Renders the site's page header as one HTML string: script and stylesheet includes, a top bar
 * with the service phone, social login icons and account links, a logo and app-download block, and
 * the main navigation bar. The public string fields hold every link target and the static-asset
 * base path, so a page can change them before rendering. Login state is read from the passport
 * context when the control is created, and it decides which top-bar links appear. All markup is
 * built in a StringBuilder inside Render and written to the output in a single call.
 */
using System.Text;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.ComponentModel;
using Mellatec.Passport.Client;
using Mellatec.Framework.Entities;
namespace Mellatec.Portal.Utils.Controller
{
    [DefaultProperty("Text"), ToolboxData("<{0}:LcpHead runat=server></{0}:LcpHead>")]
    public partial class LcpHead : WebControl
    {
        /// <summary>
        /// Base URL for static assets. Every script, stylesheet and image path below is this value
        /// with a file name appended directly, so it must end where a file name can follow.
        /// </summary>
        public string _path = PathHelper.GetLCPPath() + PathHelper.LcpStatic,
                      _homePage = "/",
                      _realChampion = "/ShareTraderExpert.aspx",
                      tradingInfo = "/TradeBroadcast.aspx",
                      shareShiPan = "/s",
                      idustryNews = "/IdustryNews.aspx",
                      shareSimulation = "/vs",
                      login = "/user/login.aspx",
                      reg = "/user/PhoneRegister.aspx",
                      personal = "/user/UserZone.aspx",
                      logout = "/user/logout.aspx",
                      message = "/user/MyMessage.aspx",
                      retrievePass = "/user/RetrieveLoginAccount.aspx",
                      my_bank = "/bank/CustomerFundDetail.aspx",
                      android = "/User/PhoneApp.aspx",
                      iPhone = "/User/PhoneApp.aspx",
                      serviceTelephone = "400-000-0000",
                      aboutUs = "/help.aspx?index=0";
        /// <summary>
        /// Evaluated once when the control instance is constructed, not at render time; Render uses
        /// it to choose between guest links and signed-in links.
        /// </summary>
        public bool _isLogin = PassportContext.Current.User.IsAuthenticated;

        protected override void Render(HtmlTextWriter output)
        {

            StringBuilder sb = new StringBuilder();
            // Asset includes are written first so the scripts and stylesheet come before all
            // header markup; the stylesheet URL carries a version query string.
            sb.AppendFormat(@"<script type='text/javascript' src='{0}md5.js'></script>
                              <script type='text/javascript' src='{0}jquery-cookie.js'></script>
                              <script type='text/javascript' src='{0}default.js'></script>
                              <link type='text/css' rel='stylesheet' href='{0}Master.css?v=1.8' />", _path);
            // Guest default for the top-right links is register and log in; it is replaced below
            // when the user is signed in.
            string topRight = string.Format(@"<li><a href='{0}'>[注册]</a></li>
                                          <li><a href='{1}'>[登录]</a></li>", reg, login);
            // WeChat and QQ login icons, shown only to guests; the QQ entry links straight to the
            // QQ OAuth authorize endpoint with a fixed redirect URI.
            string dspt = string.Format(@"<li><a href='/User/WeiXinLogin.aspx'><img class='logo3' data-val='wx' src='{0}images/wx.png' alt='示例平台-微信登录' title='示例平台-微信登录' /></a></li>", _path);
            dspt += string.Format(@"<li><a href='https://graph.qq.com/oauth2.0/authorize?client_id=YOUR_QQ_APP_ID&response_type=token&scope=all&redirect_uri=http%3A%2F%2Fwww.trading.example%2FRedirect_url.aspx'>
                                          <img class='logo3' data-val='qq' src='{0}images/qq.png' alt='示例平台-QQ登录' title='示例平台-QQ登录' /></a></li>", _path);
            if (_isLogin)
            {
                User user = PassportContext.Current.User;
                // Signed-in links are log out, messages, wallet and the personal zone. The
                // personal zone is labelled with the user's name, which is HTML-encoded because it
                // is user data placed inside markup.
                topRight = string.Format(@"<li><a href='{0}'>[退出]</a></li>
                                       <li><a href='{1}'>[消息]</a></li>
                                       <li><a href='{2}'>[我的钱包]</a></li>
                                       <li><a href='{3}'>[{4}]</a></li>"
                                       , logout, message, my_bank, personal, System.Web.HttpUtility.HtmlEncode(user.NativeName));
                // Signed-in users get no social login icons, so the top list then holds only the
                // bookmark link and the account links.
                dspt = "";
            }


            // Hidden field that exposes the images folder path (static path plus "images/") to
            // client-side code on the page.
            sb.AppendFormat("<input type=\"hidden\" id=\"hfPath\" value=\"{0}\" />", _path + "images/");
            #region 头部
            //head
            sb.Append("<div id='head-top'>");
            sb.Append("<div class='divWidth'>");

            sb.AppendFormat("<p>客服电话：{0}</p>", serviceTelephone);
            #region topLeft
            sb.Append("<ul>");
            // Top list order is the social logins (empty when signed in), then the bookmark link,
            // then the guest or signed-in links chosen above.
            sb.Append(dspt);
            sb.Append("<li><a href='javascript:void(0)' id='storeUp'>[收藏本站]</a></li>");
            sb.Append(topRight);
            sb.Append("</ul>");
            sb.Append("</div></div>");
            #endregion

            sb.Append("<div id='head-logo'>");
            #region logo
            sb.AppendFormat(@"<div class='logo'>
                                <a href='{0}'>
                                    <img src='{1}images/logo.png' alt='示例平台-logo' title='示例平台-logo' /></a>
                              </div>", _homePage, _path);
            sb.AppendFormat(@"<div class='slogan'></div>");
            sb.AppendFormat(@"<div class='app'>
                                <p>
                                    <a href='{0}'>
                                        <img src='{2}images/Android.png' alt='示例平台-安卓版' />Android版</a>
                                </p>
                                <p>
                                    <a href='{1}'>
                                        <img src='{2}images/iPhone.png' alt='示例平台-苹果版' /><span class='spac1-2'>iPhone版</span></a>
                                </p>
                            </div>", android, iPhone, _path);
            sb.AppendFormat(@"<div class='qr-codes'>
                                <img src='{0}images/wxgzh.png' alt='示例平台-微信公众号' title='示例平台-微信公众号' />
                                <img src='{0}images/app_download.png' alt='示例平台-手机app下载' title='示例平台-手机app下载' />
                             </div>", _path);
            #endregion
            sb.Append("</div>");

            sb.Append("<div class='clearL' id='strip'>");
            #region navigation

            sb.Append("<div class='divWidth' id='navigation'>");
            sb.Append("<ul>");
            sb.AppendFormat("<li class='item'><a class='itema' href='{0}'>首页</a></li>", _homePage);
            sb.AppendFormat("<li class='item'><a class='itema' href='{0}'>股票实盘</a></li>", shareShiPan);
            sb.AppendFormat("<li class='item'><a class='itema' href='{0}' target='_blank'>交易动态</a></li>", tradingInfo);
            sb.AppendFormat("<li class='item'><a class='itema' href='{0}'>冠军排行</a></li>", _realChampion);
            sb.AppendFormat("<li class='item'><a class='itema'  href='{0}'>行业资讯</a></li>", idustryNews);
            sb.AppendFormat("<li class='item'><a class='itema'  href='{0}'>关于我们</a></li>", aboutUs);
            sb.Append("</ul>");
            sb.Append("</div></div>");

            #endregion

            #endregion

            sb.Append("<div id='placeholder'></div>");
            // The whole header is written in one call, so nothing reaches the output if building
            // throws partway through.
            output.Write(sb.ToString());
        }
    }
}
