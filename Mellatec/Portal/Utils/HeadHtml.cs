/*
 * Builds the storefront page header as HTML and registers its scripts, styles and SEO meta tags on
 * the ASP.NET page header. GetHtml writes everything into the caller's StringBuilder: the top row
 * through GetTopRow inside a wrapper div, then an empty placeholder div, then the logo, search
 * tabs, hot keywords and cart badge through GetLogoHtml. GetTopRow sets the inherited CartCount
 * for signed-in users and GetLogoHtml later prints it, so that call order matters. GetScript and
 * GetStyle add controls straight to page.Header, and GetStyle also calls BindSEO, which picks
 * keyword and description meta content from Country and Language.
 */
using System;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Mellatec.Api.Domain;
using Mellatec.Api.Response;
using Mellatec.Api.Response.Items;
using Mellatec.Portal.ApiClient.Helpers;
using Mellatec.Portal.Model;
using Mellatec.Portal.Model.Enums;

namespace Mellatec.Portal.Utils
{
    /// <summary>
    /// 前台头部
    /// </summary>
    public class HeadHtml : AbstractBasePage.HeadAttribute
    {
        /// <summary>
        /// 绘制html
        /// </summary>
        public override void GetHtml(StringBuilder sb)
        {
            // The top row is the only content inside the head-fix div; the empty head-placeholder
            // div is written after it as a sibling, not inside it.
            sb.AppendFormat("<div class=\"head-fix\" >");

            this.GetTopRow(sb);

            sb.Append("</div>");
            sb.Append("<div class=\"head-placeholder\"></div>");
            // Runs after GetTopRow because the cart badge it writes uses CartCount, which
            // GetTopRow assigns only when the user is authenticated; for anonymous users CartCount
            // keeps whatever value the base class gives it.
            this.GetLogoHtml(sb);
        }

        /// <summary>
        /// Writes the head-bk bar. The left side holds the language switcher and, for two
        /// countries, a phone number. The right side is a list of home, login or user name, a
        /// user-center menu, help, seller center, guide and, for signed-in users, logout, with
        /// separator items between them.
        /// </summary>
        private void GetTopRow(StringBuilder sb)
        {
            // Each label is looked up once through GetText, so the same localized string serves as
            // both the title attribute and the link text below.
            string login = GetText("登录");
            string reg = GetText("免费注册");
            string userCenter = GetText("用户中心");
            string myOrder = GetText("我的订单");
            string logout = GetText("退出");
            string myCoupon = GetText("我的优惠券");
            string helpPage = GetText("帮助中心");
            string guide = GetText("新手引导");
            string cart = GetText("购物车");
            string msg = GetText("消息通知");

            // Default markup for anonymous visitors: a login link, a separator and a register
            // link. Slots {0} and {2} take the page URLs and {1} and {3} take the labels, so each
            // label appears twice, as title and as text.
            string loginHtml = string.Format(@"<li title='{1}'>
                                                <a href='{0}'>{1}</a>
                                            </li>
                                            <li>|</li>
                                            <li title='{3}'>
                                                <a href='{2}'>{3}</a>
                                            </li>", base.LoginPage, login, base.RegPage, reg);
            string logoutHtml = string.Empty;
            // For signed-in users the login and register pair is replaced by one link to the user
            // center showing their name. The name is HTML-encoded because it comes from user data.
            // logoutHtml is filled only here, so for anonymous visitors it stays empty and appends
            // nothing at the end of the list.
            if (base.User.IsAuthenticated)
            {
                //获取客户购物车数量
                loginHtml = string.Format(@"<li title='{1}'><a href=""{0}"">{1}</a></li>", base.UserLoginCenter, HttpUtility.HtmlEncode(this.User.NativeName));
                // Stored in the inherited CartCount field, which GetLogoHtml reads when it writes
                // the cart badge.
                CartCount = PageHelper.GetCartCount();
                //退出
                logoutHtml =string.Format(@"<li>|</li>
                                          <li title='{1}'><a href='{0}'>{1}</a></li>",Logout,logout);
            }

            string TranslateHtml = PathHelper.GetLanguageHtml();
            int msgCount = 0;
            // The notification API is skipped when the lowercased request URL contains
            // customermessage.aspx, so on that page the count in the menu stays 0. For example,
            // /CustomerMessage.aspx?id=3 lowercases to a match and no call is made.
            if (System.Web.HttpContext.Current.Request.Url.ToString().ToLower().Contains("customermessage.aspx") == false)
            {
            // The request sends the session key and the current customer, and only ReadCount from
            // the response is used. Nothing here catches exceptions, so a failing call propagates
            // out of GetHtml.
            var res = ApiHelper.GetResult<CustomerNotificationResponse>("api/CustomerNotification/", base.User.SessionKey.ToString(),
    PageHelper.Customer, ApiType.Portal);
            msgCount = res.ReadCount;
            }
           //获取尾部文案
            var footdata= PathHelper.GetFootData();

            // Shared separator item that is appended between each pair of right-hand menu entries.
            string star = "<li>|</li>";
            sb.Append("<div class='head-bk'>");
            sb.Append("  <div class='main-width'>");
            sb.Append("   <div class='head-left'>");
            // Language switcher markup from PathHelper fills the left side before anything else.
            sb.Append(TranslateHtml);

            // Only these two country codes get the clickable phone span; every other country shows
            // just the language switcher.
            if (Country=="VN"|| Country == "KH")
            {
                sb.AppendFormat("<span style='cursor:pointer;' id='CustomerService2'>{0}：{1}</span>",GetText("电话"), footdata.Tel1);
            }
            

            sb.Append("   </div>");
            sb.Append("         <ul class='head-right'>");
            sb.AppendFormat("<li title='{0}'><a href='/'>{0}</a></li>", GetText("首页"));
            sb.Append(star);    //分割线
            sb.Append(loginHtml);

            //分割线
            sb.Append(star);
            // The user-center item wraps a login-dialog block of order, coupon and message links.
            // The message link shows msgCount in parentheses, for example "(0)" when the
            // notification call was skipped.
            sb.AppendFormat("             <li title='{0}' class='login-font'>", userCenter);
            sb.AppendFormat("           <a href='{0}'>{1}</a>", base.UserCenter, userCenter);
            sb.Append("                 <div class='login-dialog'>");
            sb.AppendFormat("               <a href='{0}'>{1}</a>", MyOrder, myOrder);
            sb.AppendFormat("               <a href='{0}'>{1}</a>", MyCoupon, myCoupon);
            sb.AppendFormat("               <a href='{0}'>{1}({2})</a>", MsgUrl, msg, msgCount);
            sb.Append("                 </div>");
            sb.Append("             </li>");
            //分割线
            sb.Append(star);
            sb.AppendFormat("       <li title='{1}'><a href='{0}'>{1}</a></li>", HelpPage, helpPage);
            //分割线
            sb.Append(star);
            // Seller-center item: an inline SVG badge followed by a red link that opens a fixed
            // external address in a new tab.
            sb.AppendFormat("<li title='{0}'>", GetText("卖家中心"));
            sb.Append("<svg width='34' height='17' class='W86QwR'><g fill='none' fill-rule='evenodd'><path d='M.796 2.905A2 2 0 0 1 2.798.911h28.995a2 2 0 0 1 2.003 1.994v12.012a2 2 0 0 1-2.003 1.994H2.798a2 2 0 0 1-2.002-1.994V2.905z' fill='#D0011B'></path><g fill='#fff'><path d='M25.81 10.976h.002c0 .823.31 1.359.931 1.609v.002a.847.847 0 0 1-.63 1.572l-.002.003c-1.332-.464-1.998-1.51-1.998-3.141h.004V4.856a.846.846 0 0 1 1.693 0v6.12zM29.516 10.976h.003c0 .823.31 1.359.93 1.609v.002a.847.847 0 0 1-.63 1.572l-.002.003c-1.332-.464-1.998-1.51-1.998-3.141h.004V4.856a.846.846 0 1 1 1.693 0v6.12zM20.78 7.574c.011-.413.418-.82.918-.82.507 0 .918.418.918.837V13.3c0 .419-.41.826-.918.826-.446 0-.818-.315-.9-.676a3.57 3.57 0 0 1-2.215.768c-1.999 0-3.689-1.644-3.689-3.673 0-2.028 1.69-3.756 3.689-3.756.826 0 1.588.295 2.197.786zm-.08 2.919a2.074 2.074 0 1 0-4.146 0 2.072 2.072 0 1 0 4.145 0z'></path><path d='M3.8 4.645a.824.824 0 0 1 .55-.759c.478-.17.94.18 1.138.587.578 1.19 1.772 2.121 3.374 2.144 1.602.022 2.436-.96 3.057-2.124.215-.403.708-.835 1.277-.607.386.155.539.45.532.732.003.03.005.06.005.09v8.612a.846.846 0 1 1-1.693 0V7.02c-.86.813-1.891 1.333-3.206 1.311a5.477 5.477 0 0 1-3.346-1.237v6.225a.846.846 0 0 1-1.693 0V4.74c0-.032.002-.064.006-.096z' fill-rule='nonzero'></path></g></g></svg>");
            sb.AppendFormat("<a style='color: red;' href='{0}'target='_blank'>{1}</a></li>", "https://seller.galrenex-kh.example/", GetText("卖家中心"));
            sb.Append(star);
            //分割线

            sb.AppendFormat("       <li title='{1}'><a href='{0}'>{1}</a></li>", GuideUrl, guide);
            // Empty for anonymous users, so the list then ends with the guide item.
            sb.Append(logoutHtml);

            sb.Append("         </ul>");
            sb.Append("  </div>");
            sb.Append("</div>");
        }

        /// <summary>
        /// Writes the logo, the two search tabs, the hot keywords and the cart badge, all inside
        /// one head-container div.
        /// </summary>
        private void GetLogoHtml(StringBuilder sb)
        {
            // The site key supplies WebsiteId for the hot-keyword request below.
            var webSite = AppKeyHelper.GetAppKey();
      
            // When ShowRow is true the whole logo, search and cart area is skipped and this method
            // appends nothing.
            if (!ShowRow)
            {
                // The logo path uses the same Path prefix as the script and stylesheet URLs.
                string logo = string.Format("{0}static/images/galrenex_logo.png", Path);
                sb.Append("<div class='main-width head-container clear'>");
                sb.AppendFormat(@" <div id='head-logo'>
                                        <a href='/'>
                                            <img alt='logo' src='{0}' /></a>
                                    </div>", logo);

                // Two tabs: the first, selected by default, has a URL-or-keyword input, an
                // image-upload button and links that call onOtherDetial with 1 to 6; the second
                // has a product-or-shop-name input. {0} and {7} are the placeholders, {8} and {9}
                // the tab titles, {1} the label before the source links and {2} to {6} then {10}
                // those links in order. The outer head-search div is left open here and closed
                // after the keywords.
                sb.AppendFormat(@"<div id='head-search'>
                              
                                    <div class='layui-tab'>
                                    <ul style='margin-left: -1px;margin-top: 50px;' class='layui-tab-title'>
                                       <li id='galrenex-dg' style='border-radius: 5px 5px 0 0;' class='layui-this ckmall'>{8}</li>
                                       <li id='galrenex-sc' style='border-radius: 5px 5px 0 0;'>{9}</li>
                                    </ul>
                                     <div class='layui-tab-content' style='padding:0px;margin-top: -1px;'>
                                       <div id='seach-dg' class='layui-tab-item layui-show'>

                                        <div class='input-bk'>
                                        <input type='text' placeholder='{0}' class='text' id='search-key' maxlength='500' autocomplete='off' />
                                        <a class='button' id='search-btn'></a>
                                         <div class='search-btn-bk'></div>
                                         <div class='search-btn-bk'></div>
                                         <div class='search-img-upload' id='Siupload'>
                                        <button type = 'button' class='layui-btn' id='JBB' style='height:48px; width:48px; opacity:0; filter: Alpha(opacity=0);'>上传图片</button>

                                       </div>
                                        </div>
                                        <div id='search2-btn'><img src='../images/translate.png'></div>
                                 <p class='shoppingWeb'>
                                {1}：<a href='javascript: void(0)' onclick='onOtherDetial(1)' target='_blank'>{2}</a>
                                <a href='javascript: void(0)' onclick='onOtherDetial(2)'>{3}</a>
                                <a href='javascript: void(0)' onclick='onOtherDetial(3)'>{4}</a>
                                <a href='javascript: void(0)' onclick='onOtherDetial(4)'>{5}</a>
                                <a href='javascript: void(0)' onclick='onOtherDetial(5)'>{6}</a>
                                <a href='javascript: void(0)' onclick='onOtherDetial(6)'>{10}</a>
                                 </p>
                                       </div>

                                       <div id='seach-sc' class='layui-tab-item'> 
                                        <div class='input-bk'>
                                        <input type='text' placeholder='{7}' class='text' id='mall-search-key' maxlength='500' autocomplete='off' />
                                        <a class='button' id='mall-search-btn'></a>
                                         <div class='search-btn-bk'></div>
                                         <div class='search-btn-bk'></div>
                                        
                                        </div>
                                            <p style='height:18px;'></p>
                                       </div>
                                     </div>
                             
                                   </div>
                                   
                                    
                                ", GetText("请输入商品Url或者关键字查询"), GetText("支持商家"),
                                    GetText("阿里巴巴"), GetText("淘宝"), GetText("天猫"), GetText("京东")
                                    , GetText("拼多多"), GetText("请输入商品名称或店铺名称查询")
                                    , GetText("海外购"), GetText("本地商城"), GetText("唯品会"));

                //热门搜索关键词
                try
                {
                    // Keywords are requested for this website and the current language. Any
                    // exception from the request or the loop below is caught, so the rest of the
                    // header still renders.
                    SearchKeysGetResponse keys = ApiHelper.GetResult<SearchKeysGetResponse>("api/SearchKeys?websiteid="+webSite.WebsiteId+"&language="+LanguageFilter.GetLanguage(), ApiType.Item);
                    sb.Append("<p class='keywords'>");
                    foreach (var item in keys.Keys)
                    {
                        // Each keyword links to MoreOtherProducts.aspx with key and value
                        // URL-encoded into the query, while the visible text is HTML-encoded. For
                        // example, the key "a b" goes into the query as key=a+b.
                        sb.AppendFormat("<a href='{0}'>{1}</a>", "/MoreOtherProducts.aspx?key=" + HttpUtility.UrlEncode(item.Key) + "&value=" + HttpUtility.UrlEncode(item.Value), HttpUtility.HtmlEncode(item.Key));
                    }
                    sb.Append("</p>");
                }
                catch (Exception ex)
                {
                    // On failure the exception message goes into a hidden input in place of the
                    // keyword list, so it is in the page source but not displayed.
                    sb.AppendFormat("<input type='hidden' value='{0}'/>", ex.Message);
                }
                // Closes the head-search div opened by the search markup above.
                sb.AppendFormat("</div>");
                // The whole cart block navigates to CartPage on click. The count span has the id
                // cartCount_top and shows CartCount as set by GetTopRow.
                sb.AppendFormat(@"<div id='head-cart' onclick=""location.href = '{0}'"">
                                    <div class=""cart-count"">
                                        <span id='cartCount_top'>{1}</span>
                                    </div>
                                </div>", CartPage, CartCount);
                // Closes the head-container div opened with the logo block.
                sb.Append("</div>");
            }
        }

        /// <summary>
        /// 获取脚本
        /// </summary>
        public override void GetScript()
        {
            // All script tags are gathered into one Literal, so they appear in the head in the
            // order appended: default, index, crawler, cookie plugin, layui, then the external
            // share script. Changing a v query value changes the URL, so a cached copy under the
            // old URL is not reused.
            StringBuilder sb = new StringBuilder();
            string defaultJs = Path + "static/Scripts/default.js?v=1.7";
            string indexJs = Path + "static/Scripts/index.js";
            string itemWebCrawlerJs = Path + "static/Scripts/itemWebCrawler.js?v=3.2";
            string cookie = Path + "static/Scripts/jquery.cookie.js";
            string layui = Path + "static/Scripts/layui/layui.all.js";
            sb.AppendFormat("<script src='{0}'></script>", defaultJs);
            sb.AppendFormat("<script src='{0}'></script>", indexJs);
            sb.AppendFormat("<script src='{0}'></script>", itemWebCrawlerJs);
            sb.AppendFormat("<script src='{0}'></script>", cookie);
            sb.AppendFormat("<script src='{0}'></script>", layui);
            // The external share script carries an async attribute, so the browser does not wait
            // for it before parsing the rest of the page.
            sb.Append("<script type ='text/javascript'"
        + "src ='https://platform-api.sharethis.com/js/sharethis.js#" +
       "property=YOUR_SHARETHIS_PROPERTY_ID&product=image-share-buttons'"
       + "async ='async'> </script>");
            // A Literal writes its Text as it is, so the tags above reach the page without
            // encoding.
            Literal lit = new Literal();
            lit.Text = sb.ToString();
            page.Header.Controls.Add(lit);
        }


        /// <summary>
        /// 获取样式
        /// </summary>
        public override void GetStyle()
        {
            // Two stylesheet links, the site's default.css and then the layui CSS, are appended to
            // the end of the header controls.
            HtmlLink link = new HtmlLink();
            HtmlLink layuilink = new HtmlLink();
            link.Attributes.Add("rel", "stylesheet");
            link.Attributes.Add("href", string.Format("{0}static/style/default.css?v=2.4", Path));
            layuilink.Attributes.Add("rel", "stylesheet");
            layuilink.Attributes.Add("href", string.Format("{0}static/Scripts/layui/css/layui.css", Path));
            page.Header.Controls.Add(link);
            page.Header.Controls.Add(layuilink);

            // The meta tags are added only through GetStyle, so a page that never calls it gets no
            // keywords or description meta tags from this class.
            BindSEO();
        }

        /// <summary>
        /// Picks keywords and description by Country first, then replaces them when Language is CN
        /// or EN. Any other language keeps the country's local-language text. A country outside ID,
        /// KH, VN and TH leaves both strings empty, which still produces two meta tags, just with
        /// empty content.
        /// </summary>
        void BindSEO()
        {
            HtmlMeta keywordsmeta = new HtmlMeta();
            HtmlMeta descriptionmeta = new HtmlMeta();
            string keywords = "";
            string description = "";
            // Example: Country "KH" with Language "EN" first sets the Khmer text, then replaces it
            // with the English text that names Cambodia.
            if (Country == "ID")
            {
                keywords = "produsen, eksportir, importir, grosir, pemasok, perdagangan internasional, perdagangan global, memimpin perdagangan, sumber, B2B, bisnis ke bisnis, B2B Marketplace, Cina, Indonesia";
                description = "galrenex-id.example adalah platform online grosir (B2B) lintas batas yang terbesar dari Cina ke Indonesia. Menawarkan sumber langsung layanan bisnis yang sesuai tanpa batas dan tidak ada perbedaan waktu. Terlebih lagi, menawarkan sumber daya besar tangan pertama grosir. Juga menyediakan produk dan layanan yang handal untuk grosir dan pengecer di Indonesia.";
                if (Language=="CN")
                {
                    keywords = "B2B网站,B2B平台,B2B电子商务网站,B2B电子商务平台,采购网,批发,采购,电子商务交易市场,商机,跨境电商,商务服务,购物,行业门户,企业供求,网上贸易,在线交易";
                    description = "万购印尼网(galrenex-id.example)是中国最大的跨境在线批发购物电子商城(B2B)平台，提供中国本土最直接的供应商资源和无国界、无时差、拉近距离的跨境商务对接服务，海量一手供应商资源，大量批发一手资源商品。为印尼批发商、零售商提供可靠的供应产品和服务。";
                }
                else if(Language =="EN")
                {
                    keywords = "manufacturer, exporter, importer, wholesaler, supplier, international trade, global trade, trade leads, sourcing, B2B, business to business, B2B Marketplace, China, Indonesia";
                    description = "galrenex-id.example is the largest cross-border online wholesale(B2B) platform from China to Indonesia. It offers direct resources from China,business matching services without borders and no time difference. What's more, offers large first-hand wholesale resources. It also provides a reliable products and services to wholesaler and retailer in Indonesia.";
                }
            }

            else if (Country == "KH")
            {
                keywords = " ក្រុមហ៊ុនផលិត, អ្នកនាំចេញ អ្នកនាំចូល, អ្នកលក់ដុំ, ក្រុមហ៊ុនផ្គត់ផ្គង់, ពាណិជ្ជកម្មអន្តរជាតិ, ពាណិជ្ជកម្មសកល, ការដឹកនាំពាណិជ្ជកម្ម, ប្រភពធនធាន, អាជីវកម្មដើម្បីពាណិជ្ជកម្ម, , ទីផ្សារអាជីវកម្មដើម្បីពាណិជ្ជកម្ម, ប្រទេសចិន, កម្ពុជ";
                description = "Galrenex-kh.example គឺជាក្រុមហ៊ុនដ៏ធំបំផុតលំដាប់ទីមួយក្នុងវិស័យផ្តល់សេវាទិញទំនិញបោះដុំ（B2B）ឆ្លងប្រទេស ពាណិជ្ជកម្មតាមអេឡិចត្រូនិកបែបទំនើប! ផ្តល់ជូនលោកអ្នកអាចទទួលបាននូវប្រភពដើមនៃអ្នកផ្គត់ផ្គង់បោះដុំ រោងចក្រផលិតផ្ទាល់ ដែលគ្មានដែនកំណត់ព្រំប្រទល់ប្រទេស មិនយឺតពេលវេលា ធ្វើអោយពាណិជ្ជកម្មឆ្លងប្រទេសកាន់តែជិត ការផ្គត់ផ្គង់ទំនិញបោះដុំសំបូរបែប សំរាប់អ្នកបោះដុំ និងអ្នកលក់រាយនៅប្រទេសកម្ពុជានិងមានទំនុកចិត្តបំផុតជាមួយយើងខ្ញុំ។";
                if (Language == "CN")
                {
                    keywords = "B2B网站,B2B平台,B2B电子商务网站,B2B电子商务平台,采购网,批发,采购,电子商务交易市场,商机,跨境电商,商务服务,购物,行业门户,企业供求,网上贸易,在线交易";
                    description = "万购柬埔寨(galrenex-kh.example)是中国最大的跨境在线批发购物电子商城(B2B)平台，提供中国本土最直接的供应商资源和无国界、无时差、拉近距离的跨境商务对接服务，海量一手供应商资源，大量批发一手资源商品。为柬埔寨批发商、零售商提供可靠的供应产品和服务。";
                }
                else if (Language == "EN")
                {
                    keywords = "manufacturer, exporter, importer, wholesaler, supplier, international trade, global trade, trade leads, sourcing, B2B, business to business, B2B Marketplace, China, Cambodia";
                    description = "galrenex-kh.example is the largest cross-border online wholesale(B2B) platform from China to Cambodia. It offers direct resources from China,business matching services without borders and no time difference. What's more, offers large first-hand wholesale resources. It also provides a reliable products and services to wholesaler and retailer in Cambodia.";
                }
            }
            else if (Country == "VN")
            {
                keywords = "Nhà sản xuất, nhà xuất khẩu, nhà nhập khẩu, nhà bán sỉ, nhà cung cấp, thương mại quốc tế, thương mại toàn cầu, thông tin cung ứng, mua sắm , B2B, doanh nghiệp với doanh nghiệp, thị trường B2B, Trung Quốc, Việt Nam";
                description = "Galrenex Việt Nam (galrenex-vn.example) là trang mạng (B2B) trung tâm mua sắm điện tử, bán sĩ trực tuyến xuyên biên giới lớn nhất của Trung Quốc, trang cung cấp nguồn hàng trực tiếp nhất, xuyên quốc gia từ các nhà cung cấp Trung Quốc, không chênh lệch thời gian, rút ngắn khoảng cách nối tiếp nghiệp vụ thương mại xuyên biên giới, sản phẩm phong phú bậc nhất và cũng là nhà cung cấp nguồn hàng tốt nhất. Là nguồn cung cấp và phục vụ các sản phẩm đáng tin cậy trong kinh doanh bán sỉ và lẻ Việt Nam";
                if (Language == "CN")
                {
                    keywords = "B2B网站,B2B平台,B2B电子商务网站,B2B电子商务平台,采购网,批发,采购,电子商务交易市场,商机,跨境电商,商务服务,购物,行业门户,企业供求,网上贸易,在线交易";
                    description = "万购越南(galrenex-vn.example)是中国最大的跨境在线批发购物电子商城(B2B)平台，提供中国本土最直接的供应商资源和无国界、无时差、拉近距离的跨境商务对接服务，海量一手供应商资源，大量批发一手资源商品。为越南批发商、零售商提供可靠的供应产品和服务。";
                }
                else if (Language == "EN")
                {
                    keywords = "manufacturer, exporter, importer, wholesaler, supplier, international trade, global trade, trade leads, sourcing, B2B, business to business, B2B Marketplace, China, Vietnam";
                    description = "galrenex-vn.example is the largest cross-border online wholesale(B2B) platform from China to Vietnam. It offers direct resources from China,business matching services without borders and no time difference. What's more, offers large first-hand wholesale resources. It also provides a reliable products and services to wholesaler and retailer in Vietnam.";
                }
            }
            else if (Country == "TH")
            {
                keywords = "โรงงาน, ผู้ส่งออก, ผู้นำเข้า, ผู้ค้าส่ง, supplier, ผู้ผลิต, การค้าระหว่างประเทศ,  การค้าโลก, ผู้นำทางการค้า, การจัดหา,  ธุรกิจต่อธุรกิจ, การตลาดธุรกิจ, จีน, ประเทศไทย";
                description = "บริษัทLODAประเทศไทย(galrenex-th.example)เป็นแหล่งจำหน่ายสินค้าจากประเทศจีนผ่านทางอิเล็คทรอนิค โดยจำหน่ายสินค้าแบบขายส่ง ซึ่งปัจจุบันนี้เราเป็นบริษัทจัดจำหน่ายสินค้าข้ามประเทศโดยผ่านทางช่องทางอิเล็คทรอนิคที่ใหญ่ที่สุด บริษัทLODAประเทศไทยสามารถจัดหาสินค้าจากโรงงานที่จีนให้ลูกค้าในประเทศไทยได้โดยตรงรวมถึงมีการบริการที่ดี รวมถึงแหล่งสินค้าขายส่งในที่เดียวกัน เรามีสินค้าหลากหลายจากเหล่งผลิตในจีนให้ลูกค้าเลือกสรรมากมาย สามารถประหยัดเวลาและลดขั้นตอนต่างๆในการสั่งซื้อสินค้า ทีมงานของบริษัทLODAประเทศไทยยังสามารถบริการให้ลูกค้าในไทยอย่างใกล้ชิดที่สุด ไม่ว่าเป็นบริษัทค้าส่งหรือค้าปลีก";
                if (Language == "CN")
                {
                    keywords = "B2B网站,B2B平台,B2B电子商务网站,B2B电子商务平台,采购网,批发,采购,电子商务交易市场,商机,跨境电商,商务服务,购物,行业门户,企业供求,网上贸易,在线交易";
                    description = "万购泰国(galrenex-th.example)是中国最大的跨境在线批发购物电子商城(B2B)平台，提供中国本土最直接的供应商资源和无国界、无时差、拉近距离的跨境商务对接服务，海量一手供应商资源，大量批发一手资源商品。为泰国批发商、零售商提供可靠的供应产品和服务。";
                }
                else if (Language == "EN")
                {
                    keywords = "manufacturer, exporter, importer, wholesaler, supplier, international trade, global trade, trade leads, sourcing, B2B, business to business, B2B Marketplace, China, Thailand";
                    description = "galrenex-th.example is the largest cross-border online wholesale(B2B) platform from China to Thailand. It offers direct resources from China,business matching services without borders and no time difference. What's more, offers large first-hand wholesale resources. It also provides a reliable products and services to wholesaler and retailer in Thailand.";
                }
            }

            // Each meta tag gets only Name and Content, which render as a name attribute and a
            // content attribute.
            keywordsmeta.Name = "keywords";
            keywordsmeta.Content = keywords;
            descriptionmeta.Name = "description";
            descriptionmeta.Content = description;
            // AddAt inserts at index 1 and then 2, placing keywords and then description right
            // after the header's first control and ahead of the stylesheet links. GetStyle has
            // already added two links, so the header holds at least two controls and both indexes
            // are in range.
            page.Header.Controls.AddAt(1, keywordsmeta);
            page.Header.Controls.AddAt(2, descriptionmeta);
        }

    }


}
