/*
 * Builds the storefront page header. GetHtml writes a fixed top bar into the caller's
 * StringBuilder, with the language switcher, sign-in or user name, an account menu, help and
 * logout links. Unless ShowRow is set, it then writes a logo, search box and cart block. GetScript
 * and GetStyle instead add controls straight to page.Header: three script tags, a stylesheet, and
 * keyword and description meta tags chosen by Country and Language. Labels pass through GetText,
 * and values such as Path, Country, Language, User and CartCount are not declared in this class.
 * The top bar refreshes CartCount for signed-in users before the cart block prints it.
 */
using System;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Mellatec.Api;
using Mellatec.Api.Request;
using Mellatec.Api.Response;
using Mellatec.Configuration;
using Mellatec.Portal.ApiClient;
using Mellatec.Portal.Model;
using Mellatec.Portal.Model.Enums;
using Mellatec.Server.Services;
using Mellatec.Utilities;

namespace Mellatec.Portal.Utils
{
    public class HeadHtmlNew : HeadAttribute
    {
        /// <summary>
        /// The call order sets the markup order. It also matters because GetTopRow refreshes
        /// CartCount, which GetLogoHtml then prints in the cart block.
        /// </summary>
        public override void GetHtml(StringBuilder sb)
        {
            GetTopRow(sb);
            GetLogoHtml(sb);
        }

        private void GetTopRow(StringBuilder sb)
        {
            // Every visible label goes through GetText with its source-language text as the key,
            // so the same markup serves each language.
            string loginText = GetText("登录");
            string regText = GetText("免费注册");
            string userText = GetText("用户中心");
            string orderText = GetText("我的订单");
            string logoutText = GetText("退出");
            string couponText = GetText("我的优惠券");
            string helpText = GetText("帮助中心");
            string cartText = GetText("购物车");
            string msgText = GetText("消息通知");
            // Divider reused between items. logoutHtml begins with one, so guests get no trailing
            // divider after the help link.
            string verticalLine = "<li class=\"head-line\">|</li>";

            // Guest default is a login link, a divider and a register link. The format slots are
            // filled out of order, and {4} is the divider.
            string loginHtml = string.Format(@"<li><a href='{0}'>{1}</a></li>{4}
                                            <li><a href='{2}'>{3}</a></li>", LoginPage, loginText, RegPage, regText, verticalLine);
            string logoutHtml = string.Empty;

            // For a signed-in user, the login and register pair is replaced by the user's name
            // linking to the user center, and a divider plus logout link is added after help.
            if (User.IsAuthenticated)
            {
                // NativeName is HTML-encoded because it is placed inside markup. The URLs and
                // labels elsewhere are inserted as they are.
                loginHtml = string.Format("<li><a href=\"{0}\">{1}</a></li>", UserCenter, HttpUtility.HtmlEncode(User.NativeName));
                logoutHtml = string.Format("{0}<li><a href='{1}'>{2}</a></li>", verticalLine, Logout, logoutText);

                // CartCount is refreshed only here. For guests it keeps whatever value it already
                // has when GetLogoHtml prints it.
                CartCount = PageHelper.GetCartCount(false);
            }

            // Language switcher markup comes from PathHelper and opens the left block.
            string countryHtml = PathHelper.GetLanguageHtml();

            int msgCount = 0;

            //当前页如果不是消息通知，则查询未读的消息
            if (!HttpContext.Current.Request.Url.ToString().ToLower().Contains("customermessage.aspx"))
            {
                // The URL test is case-insensitive because the whole URL is lower-cased first.
                // This call runs whenever that test passes, whether or not the user is signed in,
                // and passes the session key and customer. Its ReadCount is the number shown
                // beside the message link, and on the message page itself the link shows 0.
                msgCount = ApiHelper.GetResult<CustomerNotificationResponse>("api/CustomerNotification/", User.SessionKey.ToString(), PageHelper.Customer, ApiType.Portal).ReadCount;
            }

            // Only Tel1 of the footer data is used below.
            FootData footData = PathHelper.GetFootData();

            // Left side holds the language switcher and the optional phone; the right-hand list
            // holds the account links.
            sb.Append("<div id=\"head-fix\">");
            sb.Append("  <div class='main-width'>");
            sb.Append("   <div class='head-left'>");
            sb.Append(countryHtml);

            if (Country == "VN" || Country == "KH")//电话目前仅在越南，柬埔寨显示
            {
                sb.AppendFormat("<span>{0}：{1}</span>", GetText("电话"), footData.Tel1);
            }
            sb.Append("   </div>");

            sb.Append("         <ul class='head-right'>");
            sb.Append(loginHtml);
            sb.Append(verticalLine);
            // The user center item holds a dialog with order, coupon and message links. The
            // message count is shown in parentheses, so 3 unread gives msgText followed by (3).
            sb.Append("             <li class='login-font'>");
            sb.AppendFormat("           <a href='{0}'>{1}</a>", UserCenter, userText);
            sb.Append("                 <div class='login-dialog'>");
            sb.AppendFormat("               <a href='{0}'>{1}</a>", MyOrder, orderText);
            sb.AppendFormat("               <a href='{0}'>{1}</a>", MyCoupon, couponText);
            sb.AppendFormat("               <a href='{0}'>{1}({2})</a>", MsgUrl, msgText, msgCount);
            sb.Append("                 </div>");
            sb.Append("             </li>");
            sb.Append(verticalLine);
            sb.AppendFormat("       <li><a href='{0}'>{1}</a></li>", HelpPage, helpText);
            // Empty for guests, so help is then the last item.
            sb.Append(logoutHtml);
            sb.Append("         </ul>");
            sb.Append("  </div>");
            sb.Append("</div>");
        }
        private void GetLogoHtml(StringBuilder sb)
        {
            // The whole logo, search and cart block is left out when ShowRow is true.
            if (!ShowRow)
            {
                // Only CN gets its own logo file. Any other language, for example VN, falls back
                // to head_logo_EN.png under Path.
                string logoSrc = string.Format("{0}static/images/head/head_logo_{1}.png", Path, Language == "CN" ? Language : "EN");

                sb.Append("<div class='head-container'>");
                sb.Append("<div class='main-width clearfloat'>");
                sb.AppendFormat(@"<div id='head-logo'>
                                        <a href='/'>
                                            <img alt='logo' src='{0}' />
                                        </a>
                                    </div>", logoSrc);

                // Search area: a type selector, a dropdown of the two types, the keyword input and
                // the button.
                sb.Append("<div id='head-search'>");
                sb.Append("<div class='input-bk'>");
                // The initial search type follows Country: KH starts on data-id 1 and every other
                // country on 2. The two dropdown options carry the same ids.
                sb.AppendFormat("<div data-id='{0}' id=\"search-type\">", Country == "KH" ? 1 : 2);
                sb.Append("<span></span><em></em>");
                sb.Append("</div>");
                sb.Append("<div id=\"search-select\">");
                sb.AppendFormat("<a data-id='2'>{0}</a>", GetText("自营"));

                sb.AppendFormat("<a data-id='1'>{0}</a>", GetText("代购"));
                sb.Append("</div>");
                // The search input takes up to 500 characters, and browser autocomplete is
                // switched off.
                sb.AppendFormat(@"<input type='text' placeholder='{0}' id='search-key' maxlength='500' autocomplete='off' />
                                  <a id='search-btn'></a>
                                  <div class='search-btn-bk'></div>", GetText("请输入商品Url或者关键字查询"));
                sb.Append("</div>");
                //alibaba;taobao;天猫;京东;拼多多
                sb.AppendFormat(@"<p class='weblink'>
                                {0}：<a href='javascript: void(0)' onclick='onOtherDetial(1)' target='_blank'>{1}</a>
                                <a href='javascript: void(0)' onclick='onOtherDetial(2)'>{2}</a>
                                <a href='javascript: void(0)' onclick='onOtherDetial(3)'>{3}</a>
                                <a href='javascript: void(0)' onclick='onOtherDetial(4)'>{4}</a>
                                <a href='javascript: void(0)' onclick='onOtherDetial(5)'>{5}</a>
                            </p>"
                , GetText("支持商家"), GetText("阿里巴巴"), GetText("淘宝"), GetText("天猫"), GetText("京东"), GetText("拼多多"));
                sb.Append("</div>");

                sb.Append("<div id='head-cart'>");
                // The count sits in the element with id head-cartCount. It is the value GetTopRow
                // set for signed-in users.
                sb.AppendFormat(@"<a href='{0}'>
                                    <span>(<em id=""head-cartCount"">{1}</em>)</span>
                                </a>", CartPage, CartCount);

                sb.Append("</div>");
                sb.Append("</div>");
                sb.Append("</div>");
            }
        }

        /// <summary>
        /// Unlike GetHtml, this writes into page.Header rather than a passed builder, so the page
        /// needs a server-side head.
        /// </summary>
        public override void GetScript()
        {

            string defaultjs = Path + "static/Scripts/default2.0.js";
            string itemWebCrawlerjs = Path + "static/Scripts/itemWebCrawler.js?v=2.0";
            string jquerycookiejs = Path + "static/Scripts/jquery.cookie.js";

            // All three tags go into one Literal, so they keep this order in the head:
            // default2.0.js, then the crawler script, then the cookie script.
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("<script src='{0}'></script>", defaultjs);
            sb.AppendFormat("<script src='{0}'></script>", itemWebCrawlerjs);
            sb.AppendFormat("<script src='{0}'></script>", jquerycookiejs);

            Literal l = new Literal();
            l.Text = sb.ToString();

            page.Header.Controls.Add(l);
        }

        public override void GetStyle()
        {
            // The stylesheet is appended before BindSEO runs. This ensures the header already has
            // at least one control, which the AddAt(1, ...) call there needs.
            HtmlLink linkHead = new HtmlLink();
            linkHead.Attributes.Add("rel", "stylesheet");
            linkHead.Attributes.Add("href", string.Format("{0}static/style/default2.0.css", Path));
            page.Header.Controls.Add(linkHead);

            BindSEO();
        }

        /// <summary>
        /// Chooses meta text by Country, then Language. For ID, KH, VN and TH the local-language
        /// text is the default, replaced only when Language is CN or EN. For example, TH with CN
        /// gives the Chinese pair and TH with any other language keeps the local text. Any other
        /// country leaves both values empty, and the two meta tags are still added with empty
        /// content.
        /// </summary>
        private void BindSEO()
        {
            HtmlMeta keyword = new HtmlMeta();
            HtmlMeta description = new HtmlMeta();

            string keywordValue = string.Empty;
            string descriptionValue = string.Empty;

            if (Country == "ID")//印尼
            {
                keywordValue = "produsen, eksportir, importir, grosir, pemasok, perdagangan internasional, perdagangan global, memimpin perdagangan, sumber, B2B, bisnis ke bisnis, B2B Marketplace, Cina, Indonesia";
                descriptionValue = "galrenex.co.id adalah platform online grosir (B2B) lintas batas yang terbesar dari Cina ke Indonesia. Menawarkan sumber langsung layanan bisnis yang sesuai tanpa batas dan tidak ada perbedaan waktu. Terlebih lagi, menawarkan sumber daya besar tangan pertama grosir. Juga menyediakan produk dan layanan yang handal untuk grosir dan pengecer di Indonesia.";
                if (Language == "CN")
                {
                    keywordValue = "B2B网站,B2B平台,B2B电子商务网站,B2B电子商务平台,采购网,批发,采购,电子商务交易市场,商机,跨境电商,商务服务,购物,行业门户,企业供求,网上贸易,在线交易";
                    descriptionValue = "乐达印尼网(galrenex.co.id)是中国最大的跨境在线批发购物电子商城(B2B)平台，提供中国本土最直接的供应商资源和无国界、无时差、拉近距离的跨境商务对接服务，海量一手供应商资源，大量批发一手资源商品。为印尼批发商、零售商提供可靠的供应产品和服务。";
                }
                else if (Language == "EN")
                {
                    keywordValue = "manufacturer, exporter, importer, wholesaler, supplier, international trade, global trade, trade leads, sourcing, B2B, business to business, B2B Marketplace, China, Indonesia";
                    descriptionValue = "galrenex.co.id is the largest cross-border online wholesale(B2B) platform from China to Indonesia. It offers direct resources from China,business matching services without borders and no time difference. What's more, offers large first-hand wholesale resources. It also provides a reliable products and services to wholesaler and retailer in Indonesia.";

                }
            }
            else if (Country == "KH")//柬埔寨
            {
                keywordValue = " ក្រុមហ៊ុនផលិត, អ្នកនាំចេញ អ្នកនាំចូល, អ្នកលក់ដុំ, ក្រុមហ៊ុនផ្គត់ផ្គង់, ពាណិជ្ជកម្មអន្តរជាតិ, ពាណិជ្ជកម្មសកល, ការដឹកនាំពាណិជ្ជកម្ម, ប្រភពធនធាន, អាជីវកម្មដើម្បីពាណិជ្ជកម្ម, , ទីផ្សារអាជីវកម្មដើម្បីពាណិជ្ជកម្ម, ប្រទេសចិន, កម្ពុជ";
                descriptionValue = "Galrenex.com.kh គឺជាក្រុមហ៊ុនដ៏ធំបំផុតលំដាប់ទីមួយក្នុងវិស័យផ្តល់សេវាទិញទំនិញបោះដុំ（B2B）ឆ្លងប្រទេស ពាណិជ្ជកម្មតាមអេឡិចត្រូនិកបែបទំនើប! ផ្តល់ជូនលោកអ្នកអាចទទួលបាននូវប្រភពដើមនៃអ្នកផ្គត់ផ្គង់បោះដុំ រោងចក្រផលិតផ្ទាល់ ដែលគ្មានដែនកំណត់ព្រំប្រទល់ប្រទេស មិនយឺតពេលវេលា ធ្វើអោយពាណិជ្ជកម្មឆ្លងប្រទេសកាន់តែជិត ការផ្គត់ផ្គង់ទំនិញបោះដុំសំបូរបែប សំរាប់អ្នកបោះដុំ និងអ្នកលក់រាយនៅប្រទេសកម្ពុជានិងមានទំនុកចិត្តបំផុតជាមួយយើងខ្ញុំ។";
                if (Language == "CN")
                {
                    keywordValue = "B2B网站,B2B平台,B2B电子商务网站,B2B电子商务平台,采购网,批发,采购,电子商务交易市场,商机,跨境电商,商务服务,购物,行业门户,企业供求,网上贸易,在线交易";
                    descriptionValue = "乐达柬埔寨(galrenex.com.kh)是中国最大的跨境在线批发购物电子商城(B2B)平台，提供中国本土最直接的供应商资源和无国界、无时差、拉近距离的跨境商务对接服务，海量一手供应商资源，大量批发一手资源商品。为柬埔寨批发商、零售商提供可靠的供应产品和服务。";
                }
                else if (Language == "EN")
                {
                    keywordValue = "manufacturer, exporter, importer, wholesaler, supplier, international trade, global trade, trade leads, sourcing, B2B, business to business, B2B Marketplace, China, Cambodia";
                    descriptionValue = "galrenex.com.kh is the largest cross-border online wholesale(B2B) platform from China to Cambodia. It offers direct resources from China,business matching services without borders and no time difference. What's more, offers large first-hand wholesale resources. It also provides a reliable products and services to wholesaler and retailer in Cambodia.";

                }
            }
            else if (Country == "VN")//越南
            {
                keywordValue = "Nhà sản xuất, nhà xuất khẩu, nhà nhập khẩu, nhà bán sỉ, nhà cung cấp, thương mại quốc tế, thương mại toàn cầu, thông tin cung ứng, mua sắm , B2B, doanh nghiệp với doanh nghiệp, thị trường B2B, Trung Quốc, Việt Nam";
                descriptionValue = "Galrenex Việt Nam (galrenex.com.vn) là trang mạng (B2B) trung tâm mua sắm điện tử, bán sĩ trực tuyến xuyên biên giới lớn nhất của Trung Quốc, trang cung cấp nguồn hàng trực tiếp nhất, xuyên quốc gia từ các nhà cung cấp Trung Quốc, không chênh lệch thời gian, rút ngắn khoảng cách nối tiếp nghiệp vụ thương mại xuyên biên giới, sản phẩm phong phú bậc nhất và cũng là nhà cung cấp nguồn hàng tốt nhất. Là nguồn cung cấp và phục vụ các sản phẩm đáng tin cậy trong kinh doanh bán sỉ và lẻ Việt Nam";
                if (Language == "CN")
                {
                    keywordValue = "B2B网站,B2B平台,B2B电子商务网站,B2B电子商务平台,采购网,批发,采购,电子商务交易市场,商机,跨境电商,商务服务,购物,行业门户,企业供求,网上贸易,在线交易";
                    descriptionValue = "乐达越南(galrenex.com.vn)是中国最大的跨境在线批发购物电子商城(B2B)平台，提供中国本土最直接的供应商资源和无国界、无时差、拉近距离的跨境商务对接服务，海量一手供应商资源，大量批发一手资源商品。为越南批发商、零售商提供可靠的供应产品和服务。";
                }
                else if (Language == "EN")
                {
                    keywordValue = "manufacturer, exporter, importer, wholesaler, supplier, international trade, global trade, trade leads, sourcing, B2B, business to business, B2B Marketplace, China, Vietnam";
                    descriptionValue = "galrenex.com.vn is the largest cross-border online wholesale(B2B) platform from China to Vietnam. It offers direct resources from China,business matching services without borders and no time difference. What's more, offers large first-hand wholesale resources. It also provides a reliable products and services to wholesaler and retailer in Vietnam.";

                }
            }
            else if (Country == "TH")//泰国
            {
                keywordValue = "โรงงาน, ผู้ส่งออก, ผู้นำเข้า, ผู้ค้าส่ง, supplier, ผู้ผลิต, การค้าระหว่างประเทศ,  การค้าโลก, ผู้นำทางการค้า, การจัดหา,  ธุรกิจต่อธุรกิจ, การตลาดธุรกิจ, จีน, ประเทศไทย";
                descriptionValue = "บริษัทLODAประเทศไทย(galrenex.co.th)เป็นแหล่งจำหน่ายสินค้าจากประเทศจีนผ่านทางอิเล็คทรอนิค โดยจำหน่ายสินค้าแบบขายส่ง ซึ่งปัจจุบันนี้เราเป็นบริษัทจัดจำหน่ายสินค้าข้ามประเทศโดยผ่านทางช่องทางอิเล็คทรอนิคที่ใหญ่ที่สุด บริษัทLODAประเทศไทยสามารถจัดหาสินค้าจากโรงงานที่จีนให้ลูกค้าในประเทศไทยได้โดยตรงรวมถึงมีการบริการที่ดี รวมถึงแหล่งสินค้าขายส่งในที่เดียวกัน เรามีสินค้าหลากหลายจากเหล่งผลิตในจีนให้ลูกค้าเลือกสรรมากมาย สามารถประหยัดเวลาและลดขั้นตอนต่างๆในการสั่งซื้อสินค้า ทีมงานของบริษัทLODAประเทศไทยยังสามารถบริการให้ลูกค้าในไทยอย่างใกล้ชิดที่สุด ไม่ว่าเป็นบริษัทค้าส่งหรือค้าปลีก";
                if (Language == "CN")
                {
                    keywordValue = "B2B网站,B2B平台,B2B电子商务网站,B2B电子商务平台,采购网,批发,采购,电子商务交易市场,商机,跨境电商,商务服务,购物,行业门户,企业供求,网上贸易,在线交易";
                    descriptionValue = "乐达泰国(galrenex.co.th)是中国最大的跨境在线批发购物电子商城(B2B)平台，提供中国本土最直接的供应商资源和无国界、无时差、拉近距离的跨境商务对接服务，海量一手供应商资源，大量批发一手资源商品。为泰国批发商、零售商提供可靠的供应产品和服务。";
                }
                else if (Language == "EN")
                {
                    keywordValue = "manufacturer, exporter, importer, wholesaler, supplier, international trade, global trade, trade leads, sourcing, B2B, business to business, B2B Marketplace, China, Thailand";
                    descriptionValue = "galrenex.co.th is the largest cross-border online wholesale(B2B) platform from China to Thailand. It offers direct resources from China,business matching services without borders and no time difference. What's more, offers large first-hand wholesale resources. It also provides a reliable products and services to wholesaler and retailer in Thailand.";

                }
            }

            // The meta names are fixed, so only the content varies by country and language.
            keyword.Name = "keywords";
            keyword.Content = keywordValue;

            description.Name = "description";
            description.Content = descriptionValue;

            // The tags are inserted at fixed positions rather than appended, so they follow
            // whatever control is first in the header. AddAt throws when the index is greater than
            // the current count.
            page.Header.Controls.AddAt(1, keyword);
            // Inserting description at 2 after keywords went in at 1 keeps keywords directly
            // before description.
            page.Header.Controls.AddAt(2, description);
        }
    }
}
