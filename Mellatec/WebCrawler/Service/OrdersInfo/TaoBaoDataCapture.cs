/*
 * Logs a buyer into Taobao through a hosted WinForms WebBrowser, copies that browser's session
 * cookies out of wininet, and then replays them in plain HTTP requests to scrape order lists,
 * payment details and shipping data from Taobao and 1688. The constructor wires browser events on
 * the UI thread. The DocumentCompleted handler fills the login form; once the browser reaches the
 * my-Taobao page it stores _cookie, raises LoginSuccessful and opens the 1688 order list, where
 * _albbCookie is captured in turn. The order methods read those two cookie fields, so login must
 * finish before they return data. Pages are parsed from JSON embedded in script blocks or from
 * HTML via HtmlAgilityPack, with fixed or random sleeps between consecutive requests.
 */
using HtmlAgilityPack;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using Mellatec.Api.Domain;
using Mellatec.Api.Enums;
using Mellatec.Utilities.Helpers;
using Mellatec.WebCrawler.Service.GoodsInfo;

namespace Mellatec.WebCrawler.Service.OrdersInfo
{
    /// <summary>
    /// 淘宝 数据采集
    /// </summary>
    public class TaoBaoDataCapture
    {
        /// <summary>
        /// Taobao cookie string taken from the browser when the my-Taobao page loads; it stays null
        /// until then, and CheckIsLoginPage treats null or empty as not logged in. Being public, it
        /// can also be assigned directly, for instance when the parameterless constructor is used
        /// and no browser login runs.
        /// </summary>
        public string _cookie = null;
        /// <summary>
        /// Cookie string for 1688, captured when the browser lands on the 1688 order list after the
        /// Taobao login. Every 1688 order request and the 1688 goods lookups send it.
        /// </summary>
        public string _albbCookie = null;
        /// <summary>
        /// Credentials typed into the login form by BrowserInvoke; if either is empty, the form is
        /// left for the user to fill by hand.
        /// </summary>
        string _userName;
        string _pwd;
        /// <summary>
        /// Compared by exact equality against the completed URL in BrowserInvoke, but by
        /// containment in btnLogin_Click, so a login URL carrying an extra query string triggers
        /// the click path but not the autofill path.
        /// </summary>
        private string _loginUrl = "https://login.taobao.com/member/login.jhtml";
        /// <summary>
        /// Target of the first GET in the Taobao list methods and the Referer sent on most later
        /// Taobao requests.
        /// </summary>
        private string _orderUrl = "https://buyertrade.taobao.com/trade/itemlist/list_bought_items.htm?spm=a1z08.2.1997525045.2.QnzkbR";
        /// <summary>
        /// BrowserInvoke matches this with the scheme removed, so a completed page on either http
        /// or https counts as the 1688 order list.
        /// </summary>
        private string _albbOrderUrl = "http://trade.1688.com/order/buyer_order_list.htm";
        /// <summary>
        /// Arriving on this page is treated as a successful Taobao login.
        /// </summary>
        private string _my_taobao = "https://i.taobao.com/my_taobao.htm";
        /// <summary>
        /// One shared instance for the randomised pauses, so successive Next calls keep producing
        /// varied delays instead of re-seeding each time.
        /// </summary>
        private Random random = new Random();
        /// <summary>
        /// Assigned on the background task in the constructor and then used by the event handlers
        /// and CheckIsLoginPage.
        /// </summary>
        WebBrowser _browser;

        #region  获取cookie方法
        /// <summary>
        /// 为IE设置cookie。
        /// </summary>
        /// <param name="url">指定IE的url</param>
        /// <param name="lpszCookieName">cookie的名称</param>
        /// <param name="lpszCookieData">cookie的数值</param>
        [DllImport("wininet.dll", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern int InternetSetCookieEx(string lpszURL, string lpszCookieName, string lpszCookieData, //设置Cookie
        int dwFlags, //调用InternetErrorDlg时if (iError == (int)ErrorCode.ERROR_INTERNET_FORCE_RETRY)时调用的Internet对话框相关。为0会弹出“400 Bad Request”类型对话框。此处统一设为0。为null则直接弹出Internet连接错误对话框
        IntPtr dwReserved);

        /// <summary>
        /// 取得IE的cookie。
        /// </summary>
        /// <param name="url">访问的url</param>
        /// <param name="pchCookieName">GetCookie关联的url的cookie名称</param>
        /// <param name="pchCookieData">GetCookieEx返回的cookie字符串</param>
        /// <param name="pcchCookieData">返回的cookie的长度</param>
        /// <param name="dwFlags">调用InternetErrorDlg时if (iError == (int)ErrorCode.ERROR_INTERNET_FORCE_RETRY)时调用的Internet对话框相关。为0会弹出“400 Bad Request”类型对话框。此处统一设为0。为null则直接弹出Internet连接错误对话框</param>
        /// <param name="lpReserved">保留为NULL</param>
        /// <returns></returns>
        [DllImport("wininet.dll", CharSet = CharSet.Auto, SetLastError = true)]
        static extern bool InternetGetCookieEx(
            string pchURL,
            string pchCookieName,
            StringBuilder pchCookieData,
            ref uint pcchCookieData,
            int dwFlags,
            IntPtr lpReserved);
        #endregion

        #region 登录事件代码
        /// <summary>
        /// Creates an instance without a browser or event wiring; the public cookie fields must be
        /// assigned before the order methods can fetch anything.
        /// </summary>
        public TaoBaoDataCapture()
        {
        }

        /// <summary>
        /// Runs the setup on a thread-pool task and marshals every control access through
        /// browser.Invoke, because WinForms controls may only be touched on the thread that created
        /// them. Invoke blocks until the delegate has run, so the fields below are assigned only
        /// after navigation has started and the handlers are attached.
        /// </summary>
        public TaoBaoDataCapture(WebBrowser browser, Button btnLogin, string userName = "", string pwd = "")
        {
            System.Threading.Tasks.Task.Factory.StartNew(() =>
            {
                browser.Invoke(new MethodInvoker(delegate
                {
                    browser.Navigate(_loginUrl);
                    // Subscribing after Navigate is still in time: DocumentCompleted is raised
                    // from the UI message loop, which cannot run while this delegate is executing
                    // on that same thread.
                    browser.DocumentCompleted += browser_DocumentCompleted;
                    // Stops script-error dialogs from the login pages from interrupting the
                    // automated flow.
                    browser.ScriptErrorsSuppressed = true;
                    // btnLogin is optional; with null there is no manual trigger, and logging in
                    // relies on the user or on the autofill alone.
                    if (btnLogin != null)
                    {
                        btnLogin.Click += btnLogin_Click;
                    }
                }));

                // These assignments happen on the task thread, not the UI thread.
                _browser = browser;
                _userName = userName;
                _pwd = pwd;
            });
        }

        /// <summary>
        /// When the browser is not on the login page, this sets loginFlag and navigates there, so
        /// BrowserInvoke fills and submits the form once the page completes. Otherwise it waits two
        /// seconds and clicks the J_SubmitStatic button. CheckIsLoginPage also calls it with null
        /// arguments, which is harmless because neither argument is read.
        /// </summary>
        void btnLogin_Click(object sender, EventArgs e)
        {
            // Containment test, so a login URL carrying a query string still counts as being on
            // the login page.
            if (_browser.Url.ToString().IndexOf(_loginUrl) == -1)
            {
                loginFlag = true;
                _browser.Navigate(_loginUrl);
                return;
            }
            // This pause blocks whichever thread raised the click; from the button, that is the UI
            // thread.
            System.Threading.Thread.Sleep(2000);
            HtmlElement submit = _browser.Document.GetElementById("J_SubmitStatic");
            // If the submit button is missing, nothing is clicked and no error is raised.
            if (submit != null)
            {
                submit.InvokeMember("click");
            }
        }

        /// <summary>
        /// One-shot request to auto-submit on the next login-page load. btnLogin_Click sets it, and
        /// BrowserInvoke clears it before clicking, so a later reload of the login page does not
        /// submit again.
        /// </summary>
        bool loginFlag = false;

        /// <summary>
        /// Forwards every completed document to BrowserInvoke; frames and redirects raise this
        /// event too, and each one runs through the URL checks there.
        /// </summary>
        void browser_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            BrowserInvoke(e);
        }

        /// <summary>
        /// Runs three independent URL checks on the UI thread: autofill on the login page, cookie
        /// capture and the success callback on the my-Taobao page, and 1688 cookie capture on the
        /// 1688 order list. They are separate ifs rather than else-ifs, but a given URL normally
        /// satisfies only one of them.
        /// </summary>
        private void BrowserInvoke(WebBrowserDocumentCompletedEventArgs e)
        {
            _browser.Invoke(new MethodInvoker(delegate
            {
                // Exact string equality; a login URL with additional parameters skips the
                // autofill.
                if (e.Url.ToString() == _loginUrl)
                {
                    // Returning here ends the whole delegate, including the loginFlag auto-submit,
                    // so with no stored credentials even a button-triggered login must be finished
                    // by hand.
                    if (string.IsNullOrEmpty(_userName) || string.IsNullOrEmpty(_pwd))
                    {
                        return;
                    }
                    HtmlElement txtUserName = _browser.Document.GetElementById("TPL_username_1");
                    HtmlElement txtPwd = _browser.Document.GetElementById("TPL_password_1");
                    if (txtUserName != null)
                    {
                        // The value is set between Focus and RemoveFocus, so the page's focus and
                        // blur handlers run around the change just as they would for typed input.
                        txtUserName.Focus();
                        txtUserName.SetAttribute("value", _userName);
                        txtUserName.RemoveFocus();
                    }
                    if (txtPwd != null)
                    {
                        txtPwd.Focus();
                        txtPwd.SetAttribute("value", _pwd);
                        txtPwd.RemoveFocus();
                    }
                    // Auto-submit only when btnLogin_Click had to navigate here first; an ordinary
                    // load of the login page only fills the fields.
                    if (loginFlag)
                    {
                        loginFlag = false;
                        HtmlElement submit = _browser.Document.GetElementById("J_SubmitStatic");
                        if (submit != null)
                        {
                            // Two-second pause on the UI thread before the click, which freezes
                            // the browser for that time.
                            System.Threading.Thread.Sleep(2000);
                            submit.InvokeMember("click");
                        }
                    }
                }
                // Containment test, so the my-Taobao URL with any query string counts as a
                // successful login.
                if (e.Url.ToString().IndexOf(_my_taobao) != -1)
                {
                    // 登录成功
                    _cookie = GetCookies(_my_taobao);
                    // The nickname comes from the element's value attribute; if the element is
                    // missing, the fixed placeholder text below is what LoginSuccessful receives.
                    HtmlElement nicknameHtmlElement = _browser.Document.GetElementById("mtb-nickname");
                    string loginName = "没有得到用户名";
                    if (nicknameHtmlElement != null)
                    {
                        loginName = nicknameHtmlElement.GetAttribute("value");
                    }
                    // Raised only when a handler is attached; without one, login still proceeds to
                    // the 1688 step.
                    if (LoginSuccessful != null)
                    {
                        // 将淘宝登录信息回调
                        LoginSuccessful.Invoke(new Info() { Name = loginName });
                    }
                    // Opening the 1688 list right after the Taobao login lets the next
                    // DocumentCompleted for that URL capture _albbCookie from the same signed-in
                    // browser.
                    _browser.Navigate(_albbOrderUrl);
                }
                if (e.Url.ToString().IndexOf(_albbOrderUrl.Replace("http://", "")) != -1)
                {
                    // 登录成功
                    _albbCookie = GetCookies(_albbOrderUrl);
                }
            }));
        }

        /// <summary>
        /// 暴露获取WebBrowser获取到的Cookie委托事件
        /// </summary>
        public event Msg TaoBaoLoginInfo;

        /// <summary>
        /// 暴露当登录成功后委托事件
        /// </summary>
        public event Msg LoginSuccessful;

        /// <summary>
        /// Reads every cookie wininet holds for the URL in one call, starting with a 256-character
        /// buffer. When that is too small, InternetGetCookieEx fails and writes the required size
        /// into datasize, and a second call is made with a buffer of that size. For example, a
        /// 900-character cookie string fails first, datasize becomes the size the API reports, and
        /// the retry succeeds. A failed retry returns null.
        /// </summary>
        static string GetCookies(string url)
        {
            uint datasize = 256;
            StringBuilder cookieData = new StringBuilder((int)datasize);
            // The same flag value is passed on both calls, so the retry reads exactly the cookie
            // set the first call measured.
            if (!InternetGetCookieEx(url, null, cookieData, ref datasize, 0x2000, IntPtr.Zero))
            {
                if (datasize < 0)
                    return null;

                // Reallocates using the size the failed call reported, then asks again.
                cookieData = new StringBuilder((int)datasize);
                if (!InternetGetCookieEx(url, null, cookieData, ref datasize, 0x00002000, IntPtr.Zero))
                    return null;
            }
            // wininet returns the cookies as one "name=value; name=value" string, which is sent
            // unchanged as the Cookie header on later requests.
            return cookieData.ToString();
        }
        #endregion

        /// <summary>
        /// Single callback signature shared by TaoBaoLoginInfo and LoginSuccessful; only Info
        /// carries data.
        /// </summary>
        public delegate void Msg(Info info);

        #region 异常处理
        /// <summary>
        /// 检测是否回到了登录页
        /// </summary>
        /// <param name="html"></param>
        /// <returns></returns>
        private bool CheckIsLoginPage(string html)
        {
            // Returns true when the Taobao session cannot be used. With no cookie at all, it
            // raises TaoBaoLoginInfo with an empty Info and returns true without parsing anything.
            // Otherwise it looks for the login form's password field in the fetched HTML. If
            // found, it tries a browser re-login, waits two seconds and checks the browser's own
            // document. If the form is still there, it raises the event and returns true. Any
            // exception, such as a null _browser, is swallowed and leads to false.
            if (string.IsNullOrEmpty(_cookie))
            {
                if (TaoBaoLoginInfo != null)
                {
                    TaoBaoLoginInfo(new Info());
                }
                return true;
            }
            HtmlAgilityPack.HtmlDocument doc = new HtmlAgilityPack.HtmlDocument();
            doc.LoadHtml(html);
            // A password input with this id in a response that was meant to be the order list
            // means the site served its login form instead.
            if (doc.GetElementbyId("TPL_password_2") != null)
            {
                try
                {
                    // Re-runs the browser login path: it either clicks submit or navigates to the
                    // login page and lets BrowserInvoke submit.
                    btnLogin_Click(null, null);
                    System.Threading.Thread.Sleep(2000);
                    // This checks the live browser document, not the HTML passed in, so the result
                    // reflects whether the re-login left the browser on the form.
                    if (_browser.Document.GetElementById("TPL_password_2") != null)
                    {
                        if (TaoBaoLoginInfo != null)
                        {
                            TaoBaoLoginInfo(new Info());
                        }
                        return true;
                    }
                }
                catch (Exception) { }
            }
            // False means the caller goes on to parse the page.
            return false;
        }

        /// <summary>
        /// 访问受限
        /// </summary>
        /// <param name="html"></param>
        /// <returns></returns>
        private bool AccessRestrictions(string html)
        {
            // True when the page contains the site's access-restricted text; the check is a plain
            // substring search on the raw HTML.
            if (html.IndexOf("访问受限了") == -1)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 异常处理，删除掉不合法的数据
        /// </summary>
        /// <param name="endDate"></param>
        private void RemoveListData(DateTime endDate)
        {
            // Drops orders created before endDate from the static tbList field. A null or empty
            // list is left alone, and any exception is swallowed.
            try
            {
                if (tbList != null && tbList.Count > 0)
                {
                    tbList.RemoveAll(d => d.CreatedOn < endDate);
                }
            }
            catch { }
        }
        #endregion

        /// <summary>
        /// Static, so one list is shared by every instance. RemoveListData prunes this field.
        /// </summary>
        private static List<TaobaoOrder> tbList = new List<TaobaoOrder>();

        #region 获取单个订单信息,订单支付信息，订单物流信息
        /// <summary>
        /// 获取单个订单信息
        /// </summary>
        /// <param name="orderId">订单号</param>
        /// <returns></returns>
        public TaobaoOrder GetOrderInfo(string orderId, MallTypeToSyncEnum type)
        {
            // Dispatches on the mall type: 淘宝 searches the Taobao list endpoint, 阿里 searches the
            // 1688 list page, and any other value leaves model null. The enum member's name is
            // stored in MallType, for example "淘宝". Any exception from either lookup is swallowed
            // and turns into null.
            try
            {
                TaobaoOrder model = null;
                if (type == MallTypeToSyncEnum.淘宝)
                {
                    model = GetTaoBaoOrderInfo(orderId);
                }
                else if (type == MallTypeToSyncEnum.阿里)
                {
                    model = GetAlBBOrderInfo(orderId);
                }
                if (model != null)
                {
                    // Enum ToString yields the member name, so MallType holds 淘宝 or 阿里 as text.
                    model.MallType = type.ToString();
                }
                return model;
            }
            catch (Exception)
            {
            }
            return null;
        }

        /// <summary>
        /// 获取单个订单支付信息
        /// </summary>
        /// <param name="orderId">订单号</param>
        /// <param name="type">类型</param>
        /// <returns></returns>
        public TaobaoOrder GetOrderPay(string orderId, MallTypeToSyncEnum type)
        {
            // Every type other than 阿里 goes to the Taobao detail page. GetTBPay returns an empty
            // TaobaoOrder rather than null when a verification page appears, so that case
            // continues below and still gets MallType. Null is returned only when the detail page
            // matched neither script layout. For 1688 the logistics-tab data is appended to
            // Trades.
            TaobaoOrder orderDetail = new TaobaoOrder();
            orderDetail = type == MallTypeToSyncEnum.阿里 ? GetALBBPay(orderId) : GetTBPay(orderId);
            if (orderDetail == null)
            {
                return null;
            }

            if (type == MallTypeToSyncEnum.阿里)
            {
                // GetALBBPay does not fill Trades, so the list has to be created before AddRange.
                if (orderDetail.Trades == null)
                {
                    orderDetail.Trades = new List<TaobaoLogisticsInfo>();
                }
                // Opens the 1688 order detail page on its logistics tab; GetALBBWuLiuList parses
                // whichever of its two markups appears there.
                string OrderDetailUrl = string.Format("https://trade.1688.com/order/new_step_order_detail.htm?orderId={0}&#logisticsTabTitle", orderId);
                orderDetail.Trades.AddRange(GetALBBWuLiuList(OrderDetailUrl));
            }
            orderDetail.MallType = type.ToString();
            return orderDetail;
        }

        /// <summary>
        /// 获取订单Json
        /// </summary>
        /// <param name="html"></param>
        /// <returns></returns>
        JObject GetOrderJson(string html)
        {
            // Regex captures, lazily, everything between "var data =" and the next closing script
            // tag, which is the order-list object the page embeds. The text is parsed with
            // Json.NET. A missing match gives null, and so does a top-level value that is not an
            // object, because of the as-cast.
            var mc = LinkConst.ObtainTheMatchingString(@"var data =([\s\S]*?)</script>", html);
            if (mc != null && mc.Count > 0)
            {
                return JsonConvert.DeserializeObject(mc[0].Groups[1].Value) as JObject;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// 获取淘宝买家订单信息(批量同步时使用该接口)
        /// </summary>
        /// <param name="startDate">>= startDate</param>
        /// <param name="endDate"> <= endDate</param>
        /// <returns></returns>
        public List<TaobaoOrder> GetTaoBaoBuyerList(DateTime startDate, DateTime endDate)
        {
            // Fetches the first list page, then loops: it reads the paging values, walks
            // mainOrders from newest to oldest (the paging request sends queryOrder=desc), skips
            // orders newer than endDate, and stops the whole sync at the first order older than
            // startDate. For example, with startDate at day 10 and endDate at day 30, a page with
            // orders from days 35, 25 and 8 skips the first, adds the second and stops at the
            // third. Each kept order triggers a detail fetch after a 10 to 14 second pause.
            List<TaobaoOrder> tbList = new List<TaobaoOrder>();
            string homeUrl = "https://www.taobao.com";
            string orderUrl = _orderUrl;
            string url = orderUrl;
            HttpHelper http = new HttpHelper();
            HttpItem item = new HttpItem()
            {
                URL = url,
                Method = "get",
                Referer = homeUrl,
                Cookie = _cookie,
                Allowautoredirect = true
            };
            string html = http.GetHtml(item).Html;
            if (CheckIsLoginPage(html))
            {
                // On a login page the empty list is returned; TaoBaoLoginInfo has already been
                // raised by the check when a handler is attached.
                return tbList;
            }
            if (html.Length > 0)
            {
                JObject json = GetOrderJson(html);
                if (json != null)
                {
                    // Defaults used only if the JSON has no page object; otherwise the values are
                    // replaced from the page.
                    int pageSize = 15;
                    int currentPage = 1;
                    int pageEnd = 0;
                    bool flag = true;
                    while (flag)
                    {
                        // The first page (embedded HTML data) and later pages (async JSON) share
                        // this shape, which lets one loop body handle both.
                        JObject pageJobj = json["page"] as JObject;
                        if (pageJobj != null)
                        {
                            currentPage = pageJobj["currentPage"].Value<int>();
                            pageEnd = pageJobj["totalPage"].Value<int>();
                            pageSize = pageJobj["pageSize"].Value<int>();
                        }
                        foreach (var item1 in json["mainOrders"] as JArray)
                        {
                            var order = item1 as JObject;
                            if (order == null)
                            {
                                // A non-object entry ends this page's scan, but paging continues
                                // unless flag was cleared.
                                break;
                            }
                            DateTime createOn = order["orderInfo"]["createTime"].Value<DateTime>();
                            // Relies on newest-first ordering: the first order older than
                            // startDate clears flag, which also stops paging below.
                            if (startDate > createOn)
                            {
                                flag = false;
                                break;
                            }
                            if (createOn > endDate)
                            {
                                continue;
                            }
                            TaobaoOrder model = GetTBOrder(order);
                            // random.Next(10, 15) yields 10 to 14, so each order waits 10 to 14
                            // seconds before its detail page is requested.
                            System.Threading.Thread.Sleep(random.Next(10, 15) * 1000);
                            //获取付款信息
                            TaobaoOrder model1 = GetTBPay(model.OrderNo) ?? new TaobaoOrder();
                            model.PaymentTime = model1.PaymentTime;
                            // The list's creation time is used, overriding anything the detail
                            // fetch set.
                            model.CreatedOn = createOn;
                            model.ZFBTranNo = model1.ZFBTranNo;
                            tbList.Add(model);
                        }

                        #region 异步翻页
                        // Stops after the last page has been processed or once an order older than
                        // startDate has been seen.
                        if (currentPage == pageEnd || !flag)
                        {
                            break;
                        }
                        currentPage++;
                        Thread.Sleep(1000);
                        string postUrl = "https://buyertrade.taobao.com/trade/itemlist/asyncBought.htm?action=itemlist/BoughtQueryAction&event_submit_do_query=1&_input_charset=utf8";
                        // pageNum is the page being requested and prePageNo the one just read;
                        // pageSize comes from the last page object. After page 1 with pageSize 15
                        // this sends pageNum=2, pageSize=15 and prePageNo=1.
                        string postData = string.Format("buyerNick=&dateBegin=&dateEnd=&logisticsService=&options=0&orderStatus=&pageNum={0}&pageSize={1}&queryBizType=&queryOrder=desc&rateStatus=&refund=&sellerNick=&prePageNo={2}", currentPage, pageSize, currentPage - 1);
                        // The Referer stays the original list URL on every page, not the previous
                        // async URL.
                        item = new HttpItem()
                        {
                            URL = postUrl,
                            Method = "post",
                            Host = "buyertrade.taobao.com",
                            Referer = url,
                            Cookie = _cookie,
                            Allowautoredirect = true,
                            Postdata = postData,
                            Accept = "application/json, text/javascript, */*; q=0.01",
                            ContentType = "application/x-www-form-urlencoded; charset=UTF-8"
                        };
                        HttpResult result = http.GetHtml(item);
                        if (result.StatusCode != HttpStatusCode.OK)
                        {
                            break;
                        }
                        // The async endpoint answers with JSON directly, so no script extraction
                        // is needed before the next pass.
                        json = JsonConvert.DeserializeObject(result.Html) as JObject;
                        #endregion
                    }
                }
            }
            return tbList;
        }

        /// <summary>
        /// 获取淘宝订单
        /// </summary>
        /// <param name="orderId"></param>
        /// <returns></returns>
        private TaobaoOrder GetTaoBaoOrderInfo(string orderId)
        {
            // Looks up one order by posting its id as the search keyword in both title fields of
            // the async list query, first over http and then over https if the status is not OK.
            // The first mainOrders entry is used as the result; its id is not compared with
            // orderId. Null comes back on a second non-OK status or an empty result.
            string postUrl = "http://buyertrade.taobao.com/trade/itemlist/asyncBought.htm?action=itemlist/BoughtQueryAction&event_submit_do_query=1&_input_charset=utf8";
            string postData = string.Format("pageNum=1&pageSize=15&action=itemlist%2FBoughtQueryAction&auctionTitle={0}&itemTitle={0}&prePageNo=1&buyerNick=&dateBegin=0&dateEnd=0&lastStartRow=&logisticsService=&options=0&orderStatus=&queryBizType=&queryOrder=desc&rateStatus=&refund=&sellerNick=", orderId);
            HttpHelper http = new HttpHelper();
            HttpItem item = new HttpItem()
            {
                URL = postUrl,
                Method = "post",
                Host = "buyertrade.taobao.com",
                Referer = _orderUrl,
                Cookie = _cookie,
                Allowautoredirect = true,
                Postdata = postData,
                Accept = "application/json, text/javascript, */*; q=0.01",
                ContentType = "application/x-www-form-urlencoded; charset=UTF-8",
                Expect100Continue = false
            };
            // These headers make the POST look like the page's own XMLHttpRequest, matching what
            // the list page sends when it pages.
            item.Header.Add("X-Requested-With", "XMLHttpRequest");
            item.Header.Add("Accept-Language", "zh-CN,zh;q=0.8,en-US;q=0.5,en;q=0.3");
            item.Header.Add("Accept-Encoding", "gzip, deflate");
            HttpResult result = http.GetHtml(item);
            if (result.StatusCode != HttpStatusCode.OK)
            {
                // The retry reuses the same item, so headers, body and cookie are unchanged; only
                // the scheme differs.
                postUrl = "https://buyertrade.taobao.com/trade/itemlist/asyncBought.htm?action=itemlist/BoughtQueryAction&event_submit_do_query=1&_input_charset=utf8";
                item.URL = postUrl;
                result = http.GetHtml(item);
                if (result.StatusCode != HttpStatusCode.OK)
                {
                    return null;
                }
            }
            JObject json = JsonConvert.DeserializeObject(result.Html) as JObject;
            if (json != null)
            {
                JArray mainOrders = json["mainOrders"] as JArray;
                if (mainOrders != null && mainOrders.Count > 0)
                {
                    JObject jObj = mainOrders[0] as JObject;

                    #region 获取信息
                    // CreatedOn is set here because GetTBOrder does not read the creation time.
                    DateTime createOn = jObj["orderInfo"]["createTime"].Value<DateTime>();
                    TaobaoOrder model = GetTBOrder(jObj);
                    model.CreatedOn = createOn;
                    return model;
                    #endregion
                }
            }
            return null;
        }

        /// <summary>
        /// 获取淘宝物流信息
        /// </summary>
        /// <param name="orderId">订单号</param>
        /// <returns></returns>
        public TaobaoLogisticsInfo GetTaoBaoLogisticsInfo(string orderId)
        {
            // Reads the tracking company, number and ship date from the order detail page, which
            // appears in one of two script layouts. Any parse failure returns null. GetTBOrder
            // adds this result to Trades without checking, so a null entry can end up there.
            TaobaoLogisticsInfo trade = new TaobaoLogisticsInfo();
            string orderDetailUrl = "https://trade.taobao.com/trade/detail/trade_item_detail.htm?bizOrderId=";
            HttpHelper httpHelper = new HttpHelper();
            HttpItem httpItem = new HttpItem()
            {
                URL = orderDetailUrl + orderId,
                Referer = _orderUrl,
                Cookie = _cookie,
                Allowautoredirect = true,
            };

            string html = httpHelper.GetHtml(httpItem).Html;
            try
            {
                // The first layout embeds its data as "var detailData =" followed by a JSON
                // object.
                string html1 = SubStringHelper.GetSubMidStr(html, "var detailData =", "</script>");
                string cpName = "";
                string mailNo = "";
                string date = "";
                if (!string.IsNullOrEmpty(html1))
                {
                    // Later list entries with logistics overwrite earlier ones, so the last
                    // shipped line decides the company and number.
                    foreach (var item in (JsonConvert.DeserializeObject(html1) as JObject)["orders"]["list"].ToList())
                    {
                        if (item["logistic"] != null)
                        {
                            cpName = item["logistic"]["content"].First["companyName"].ToString();
                            mailNo = item["logistic"]["content"].First["mailNo"].ToString();
                        }
                    }
                    // This layout gives no ship date, so the time of the fetch is recorded
                    // instead.
                    date = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                }
                else
                {
                    // The other layout embeds JSON as a JavaScript string inside JSON.parse; the
                    // wrapper is removed and the escapes undone. For example,
                    // JSON.parse('{\"a\":\"x\/y\"}'); becomes {"a":"x/y"}.
                    html1 = SubStringHelper.GetSubMidStr(html, " var data =", "</script>").Replace(" JSON.parse('", "").Replace("');", "")
                        .Replace("\\\"", "\"").Replace("\\/", "/").Replace("\\\\\"", "");
                    var arr = JsonConvert.DeserializeObject(html1) as JObject;
                    cpName = arr["deliveryInfo"]["logisticsName"].ToString();
                    mailNo = arr["deliveryInfo"]["logisticsNum"].ToString();
                    foreach (var item in (IEnumerable<JToken>)arr["orderBar"]["nodes"])
                    {
                        // The node whose text contains 卖家发货 carries the ship date; if several
                        // match, the last one wins.
                        if (item["text"].ToString().Contains("卖家发货"))
                        {
                            date = item["date"].ToString();
                        }
                    }
                    // No matching node leaves date empty, so the fetch time is used instead.
                    if (date == "")
                    {
                        date = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                    }
                }
                // A tracking number containing the em dash is treated as a placeholder: company
                // and number stay unset, but the date is still recorded.
                if (!mailNo.Contains("—"))
                {
                    trade.LogisticsCompany = cpName;
                    trade.TrackingNumber = mailNo;
                }

                trade.Date = date;
                return trade;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// 在买家订单列表中逐页查找指定的淘宝订单
        /// </summary>
        /// <param name="orderId">订单号</param>
        /// <returns></returns>
        private TaobaoOrder GetTaoBaoOrderInfoFor(string orderId)
        {
            // Pages through the buyer's order list until an entry's id equals orderId, then maps
            // it with GetTBOrder and sets CreatedOn from the list. It uses the same first-page and
            // async-paging sequence as GetTaoBaoBuyerList, but with no date filter and no payment
            // fetch. It returns null on a login page, after the last page without a match, or on a
            // non-OK paging response.
            string homeUrl = "https://www.taobao.com";
            string orderUrl = _orderUrl;
            HttpHelper http = new HttpHelper();
            HttpItem item = new HttpItem()
            {
                URL = orderUrl,
                Method = "get",
                Referer = homeUrl,
                Cookie = _cookie,
                Allowautoredirect = true
            };
            string html = http.GetHtml(item).Html;
            if (CheckIsLoginPage(html))
            {
                return null;
            }
            if (html.Length > 0)
            {
                JObject json = GetOrderJson(html);
                if (json != null)
                {
                    int pageSize = 15;
                    int currentPage = 1;
                    int pageEnd = 0;
                    while (true)
                    {
                        JObject pageJobj = json["page"] as JObject;
                        if (pageJobj != null)
                        {
                            currentPage = pageJobj["currentPage"].Value<int>();
                            pageEnd = pageJobj["totalPage"].Value<int>();
                            pageSize = pageJobj["pageSize"].Value<int>();
                        }
                        foreach (var item1 in json["mainOrders"] as JArray)
                        {
                            var order = item1 as JObject;
                            if (order == null)
                            {
                                break;
                            }
                            // Both ids are trimmed, so stray whitespace from either the page or
                            // the caller does not prevent a match.
                            if (order["id"].Value<string>().Trim() == orderId.Trim())
                            {
                                DateTime createOn = order["orderInfo"]["createTime"].Value<DateTime>();
                                TaobaoOrder model = GetTBOrder(order);
                                model.CreatedOn = createOn;
                                return model;
                            }
                        }

                        #region 异步翻页
                        // Reaching the reported last page without a match ends the search.
                        if (currentPage == pageEnd)
                        {
                            break;
                        }
                        currentPage++;
                        Thread.Sleep(1000);
                        string postUrl = "https://buyertrade.taobao.com/trade/itemlist/asyncBought.htm?action=itemlist/BoughtQueryAction&event_submit_do_query=1&_input_charset=utf8";
                        string postData = string.Format("buyerNick=&dateBegin=&dateEnd=&logisticsService=&options=0&orderStatus=&pageNum={0}&pageSize={1}&queryBizType=&queryOrder=desc&rateStatus=&refund=&sellerNick=&prePageNo={2}", currentPage, pageSize, currentPage - 1);
                        item = new HttpItem()
                        {
                            URL = postUrl,
                            Method = "post",
                            Host = "buyertrade.taobao.com",
                            Referer = orderUrl,
                            Cookie = _cookie,
                            Allowautoredirect = true,
                            Postdata = postData,
                            Accept = "application/json, text/javascript, */*; q=0.01",
                            ContentType = "application/x-www-form-urlencoded; charset=UTF-8"
                        };
                        HttpResult result = http.GetHtml(item);
                        if (result.StatusCode != HttpStatusCode.OK)
                        {
                            break;
                        }
                        json = JsonConvert.DeserializeObject(result.Html) as JObject;
                        #endregion
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// 解析订单列表中的单个淘宝订单
        /// </summary>
        /// <param name="order">订单json</param>
        /// <returns></returns>
        private TaobaoOrder GetTBOrder(JObject order)
        {
            // Maps one mainOrders JSON object into a TaobaoOrder. Missing statusInfo, payInfo or
            // seller blocks leave those fields empty. Freight is "0" when postFees is absent, and
            // SupportCard is set when the icons text mentions credit-card payment. Each sub-order
            // becomes an ItemInfo. If the status operations include a logistics link, the
            // logistics page is fetched, and when that yields nothing the order detail page is
            // used instead.
            string orderNo = "";
            string orderState = "";
            string freight = "";
            string sumPrice = "";
            string shopName = "";
            List<ItemInfo> itemInfos = new List<ItemInfo>();
            orderNo = order["id"].Value<string>();
            JObject statusInfo = order["statusInfo"] as JObject;
            if (statusInfo != null)
            {
                orderState = statusInfo["text"].Value<string>();
            }
            bool supportCard = false;
            JObject payInfo = order["payInfo"] as JObject;
            if (payInfo != null)
            {
                sumPrice = payInfo["actualFee"].Value<string>();
                // Only the first postFees entry is read.
                freight = payInfo["postFees"] == null ? "0" : payInfo["postFees"][0]["value"].Value<string>();
                // The icons token is serialised to text and searched, so the phrase can sit
                // anywhere inside it.
                if (payInfo["icons"] != null && payInfo["icons"].ToString().Contains("支持信用卡支付"))
                {
                    supportCard = true;
                }
            }
            JObject seller = order["seller"] as JObject;
            if (seller != null)
            {
                shopName = seller["shopName"].Value<string>();
            }
            JArray subOrders = order["subOrders"] as JArray;
            if (subOrders != null)
            {
                foreach (var sub in subOrders)
                {
                    JObject subOrder = sub as JObject;
                    JObject itemInfo = subOrder["itemInfo"] as JObject;
                    ItemInfo info = new ItemInfo();
                    // The title, line total and quantity are required on each sub-order; a missing
                    // key throws out of this method.
                    info.ProductName = itemInfo["title"].Value<string>();
                    info.Price = subOrder["priceInfo"]["realTotal"].Value<string>();
                    info.Quantity = subOrder["quantity"].Value<int>();
                    itemInfos.Add(info);
                }
            }
            TaobaoOrder model = new TaobaoOrder()
            {
                OrderNo = orderNo,
                OrderState = orderState,
                SumPrice = sumPrice,
                Freight = freight,
                ShopName = shopName,
                ItemInfos = itemInfos,
                SupportCard = supportCard
            };
            JArray operations = statusInfo["operations"] as JArray;
            // Operations are searched only when there are at least two, so an order showing a
            // single action gets no Trades from here.
            if (operations != null && operations.Count > 1)
            {
                for (int i = 0; i < operations.Count; i++)
                {
                    if (operations[i]["text"] != null && operations[i]["text"].Value<string>().IndexOf("物流") != -1)
                    {
                        // The URL is prefixed with "http:", which assumes the JSON gives it in the
                        // scheme-relative "//host/..." form; HTML-escaped ampersands are turned
                        // back into plain ones.
                        string logisticsUrl = "http:" + operations[i]["url"].Value<string>();
                        logisticsUrl = logisticsUrl.Replace("&amp;", "&");
                        model.Trades = GetTaoBaoWuLiuList(logisticsUrl, model.OrderNo);
                        // An empty result from the logistics page falls back to the order detail
                        // page, giving a single entry.
                        if (model.Trades.Count == 0)
                        {
                            // 物流页无数据时从订单详情页获取
                            model.Trades.Add(GetTaoBaoLogisticsInfo(model.OrderNo));
                        }
                        // Only the first operation whose text mentions 物流 is followed.
                        break;
                    }
                }
            }
            return model;
        }

        /// <summary>
        /// 获取淘宝订单支付信息（支付宝交易号、付款时间、金额、物流）
        /// </summary>
        /// <param name="orderId">订单号</param>
        /// <returns></returns>
        private TaobaoOrder GetTBPay(string orderId)
        {
            // Fetches the Taobao order detail page and fills ZFBTranNo, PaymentTime, OrderState,
            // Freight, SumPrice, AmountDetails and at most one Trades entry. When a verification
            // page comes back and TaoBaoLoginInfo has a handler, that handler gets NeedToVerify
            // with the page URL and an empty order is returned. Otherwise the "var data =" layout
            // is tried first, then "var detailData =". If neither is found, the result is null.
            string orderDetailUrl = "https://trade.taobao.com/trade/detail/trade_item_detail.htm?bizOrderId=";
            TaobaoOrder model = new TaobaoOrder();
            model.OrderNo = orderId;
            HttpHelper http = new HttpHelper();
            HttpItem item = new HttpItem()
            {
                URL = orderDetailUrl + orderId,
                Referer = _orderUrl,
                Cookie = _cookie,
                Allowautoredirect = true
            };
            string html = http.GetHtml(item).Html;
            // Both block-page checks depend on a subscriber; without one, parsing goes ahead on
            // the block page and falls through to null.
            if (html.IndexOf("对不起，系统繁忙，请提交验证码后继续") != -1 && TaoBaoLoginInfo != null)
            {
                TaoBaoLoginInfo(new Info() { NeedToVerify = true, VerifyUrl = orderDetailUrl + orderId });
                return new TaobaoOrder();
            }
            if (html.IndexOf("亲，小二正忙，滑动一下马上回来") != -1 && TaoBaoLoginInfo != null)
            {
                TaoBaoLoginInfo(new Info() { NeedToVerify = true, VerifyUrl = orderDetailUrl + orderId });
                return new TaobaoOrder();
            }
            string json = "";
            string cpName = "";
            string mailNo = "";
            string date = "";
            json = SubStringHelper.GetSubMidStr(html, "var data =", "</script>");
            if (!string.IsNullOrEmpty(json))
            {
                // This layout wraps the JSON in a JSON.parse string literal, so the literal is cut
                // out and its escaped quotes and slashes undone before parsing.
                json = SubStringHelper.GetSubMidStr(json, " JSON.parse('", "');");
                json = json.Replace("\\\"", "\"").Replace("\\/", "/").Replace("\\\\\"", "").Trim();
                JObject data = JsonConvert.DeserializeObject(json) as JObject;
                // Payment facts are name/value rows in the second line group of orderInfo. They
                // are picked out by label text, so the order of rows does not matter.
                foreach (var line in data["mainOrder"]["orderInfo"]["lines"][1]["content"] as JArray)
                {
                    JObject content = line as JObject;
                    if (content["value"]["name"].ToString().Contains("支付宝交易号"))
                    {
                        model.ZFBTranNo = content["value"]["value"].Value<string>();
                    }
                    if (content["value"]["name"].ToString().Contains("付款时间"))
                    {
                        model.PaymentTime = content["value"]["value"].Value<DateTime>();
                    }
                }
                string orderState = data["mainOrder"]["statusInfo"]["text"].ToString();
                // The status prefix and a fixed trailing seller-contact hint are removed so only
                // the status text remains.
                model.OrderState = orderState.Replace("当前订单状态：", "").Replace("您可以通过阿里旺旺联系卖家确认发货时间", "");
                string freight = "";
                if (data["mainOrder"]["postFee"] != null)
                {
                    // The first content value of the first postFee group, with the currency sign
                    // stripped; "￥10.00" becomes "10.00".
                    freight = data["mainOrder"]["postFee"][0]["content"][0]["value"].ToString().Replace("￥", "").Trim();
                }
                string sumPrice = data["mainOrder"]["payInfo"]["actualFee"]["value"].ToString().Replace("￥", "").Trim();
                model.Freight = freight;
                model.SumPrice = sumPrice;
                // Every fee row is kept in AmountDetails with its name and its value minus the
                // currency sign.
                foreach (var fee in data["mainOrder"]["payInfo"]["feeMess"] as JArray)
                {
                    model.AmountDetails.Add(new AmountDetail() { Name = fee["name"].ToString(), Value = fee["value"].ToString().Replace("￥", "").Trim() });
                }
                // The delivery block is read only when a logistics name exists; otherwise Trades
                // is left as it was.
                if (data["deliveryInfo"]["logisticsName"] != null)
                {
                    cpName = data["deliveryInfo"]["logisticsName"].ToString();
                    mailNo = data["deliveryInfo"]["logisticsNum"].ToString();
                    JToken nodes = data["orderBar"]["nodes"];
                    // The default date is the fetch time, replaced by the date of any node whose
                    // text mentions 卖家发货 and which has a date.
                    date = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                    foreach (var node in (IEnumerable<JToken>)nodes)
                    {
                        if (node["text"].ToString().Contains("卖家发货") && node["date"] != null)
                        {
                            date = node["date"].ToString();
                        }
                    }
                    if (!string.IsNullOrEmpty(mailNo))
                    {
                        TaobaoLogisticsInfo trade = new TaobaoLogisticsInfo();
                        // An em dash in either value marks a hidden number. The trace query then
                        // overwrites both, possibly with empty strings, and its exceptions
                        // propagate out of this method.
                        if (mailNo.Contains("—") || cpName.Contains("—"))
                        {
                            GetTraceInfoForAPI(orderId, out mailNo, out cpName);
                        }
                        trade.LogisticsCompany = cpName;
                        trade.TrackingNumber = mailNo;
                        trade.Date = date;
                        // Trades is replaced by a single entry rather than appended to.
                        model.Trades = new List<TaobaoLogisticsInfo>();
                        model.Trades.Add(trade);
                    }
                }
                return model;
            }

            // Second layout: plain JSON after "var detailData =", with the same unescaping
            // applied.
            json = SubStringHelper.GetSubMidStr(html, "var detailData =", "</script>");
            if (!string.IsNullOrEmpty(json))
            {
                json = json.Replace("\\\"", "\"").Replace("\\/", "/").Replace("\\\\\"", "").Trim();
                JObject detailData = JsonConvert.DeserializeObject(json) as JObject;
                // Finds the first basic list whose text contains the trade-number label, then
                // reads the trade number and payment time from its content[1].moreList rows.
                foreach (var list in detailData["basic"]["lists"] as JArray)
                {
                    if (list.ToString().IndexOf("支付宝交易号") != -1)
                    {
                        JObject listObj = list as JObject;
                        foreach (var more in listObj["content"][1]["moreList"] as JArray)
                        {
                            if (more.ToString().IndexOf("支付宝交易号") != -1)
                            {
                                JObject moreObj = more as JObject;
                                model.ZFBTranNo = moreObj["content"][0]["text"].Value<string>();
                            }
                            if (more.ToString().IndexOf("付款时间") != -1)
                            {
                                JObject moreObj = more as JObject;
                                model.PaymentTime = moreObj["content"][0]["text"].Value<DateTime>();
                            }
                        }
                        break;
                    }
                }
                // Each row of the first amount group has a label and a money text. Freight takes
                // the value of a 快递 row and SumPrice that of a 实付款 row, but only when the value
                // parses as a decimal; every row is added to AmountDetails regardless.
                JArray counts = detailData["amount"]["count"][0] as JArray;
                string freight = "";
                string sumPrice = "";
                foreach (var count in counts)
                {
                    JToken countData = count["content"][0]["data"];
                    string name = countData["titleLink"]["text"].ToString();
                    string value = countData["money"]["text"].ToString().Replace("￥", "").Trim();
                    if (name.Contains("快递") && DataTypeHelper.IsDecimal(value))
                    {
                        freight = value;
                    }
                    if (name.Contains("实付款") && DataTypeHelper.IsDecimal(value))
                    {
                        sumPrice = value;
                    }
                    model.AmountDetails.Add(new AmountDetail() { Name = name, Value = value });
                }
                model.Freight = freight;
                model.SumPrice = sumPrice;
                // The last entry with logistics sets company and number, and the last entry with a
                // status sets OrderState.
                foreach (var order in detailData["orders"]["list"].ToList())
                {
                    if (order["logistic"] != null)
                    {
                        cpName = order["logistic"]["content"].First["companyName"].ToString();
                        mailNo = order["logistic"]["content"].First["mailNo"].ToString();
                    }
                    if (order["status"] != null)
                    {
                        model.OrderState = order["status"][0]["statusInfo"][0]["text"].ToString();
                    }
                }
                // This layout gives no ship date, so the fetch time is used.
                date = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                if (!string.IsNullOrEmpty(mailNo))
                {
                    TaobaoLogisticsInfo trade = new TaobaoLogisticsInfo();
                    if (mailNo.Contains("—") || cpName.Contains("—"))
                    {
                        GetTraceInfoForAPI(orderId, out mailNo, out cpName);
                    }
                    trade.LogisticsCompany = cpName;
                    trade.TrackingNumber = mailNo;
                    trade.Date = date;
                    model.Trades = new List<TaobaoLogisticsInfo>();
                    model.Trades.Add(trade);
                }
                return model;
            }
            // Neither script marker was found, so the caller gets null; GetOrderPay then returns
            // null as well.
            return null;
        }

        /// <summary>
        /// 通过（交易无线相关接口）解决物流单号显示
        /// </summary>
        /// <param name="orderid"></param>
        /// <param name="mailNo"></param>
        /// <param name="cpName"></param>
        public void GetTraceInfoForAPI(string orderid, out string mailNo, out string cpName)
        {
            // Queries the logistics trace endpoint by trade id and takes mailNo and cpName from
            // the first detailList entry when success is true. Both outputs start as empty
            // strings, so a false success or missing keys leaves them empty. Parse errors, missing
            // detailList or a non-boolean success are rethrown wrapped with the same message, and
            // no caller in GetTBPay's chain catches them.
            mailNo = "";
            cpName = "";
            string orderDetailUrl = "https://detail.i56.taobao.com/call/queryTrace.do?dimension=TRADE_ID&tradeId=";
            HttpHelper httpHelper = new HttpHelper();
            HttpItem httpItem = new HttpItem()
            {
                URL = orderDetailUrl + orderid,
                Referer = _orderUrl,
                Cookie = _cookie,
                Allowautoredirect = true,
            };
            string html = httpHelper.GetHtml(httpItem).Html;
            // The same unescaping as the detail pages is applied before parsing.
            html = html.Replace("\\\"", "\"").Replace("\\/", "/").Replace("\\\\\"", "").Trim();
            try
            {
                JObject jobject = JsonConvert.DeserializeObject(html) as JObject;

                // bool.Parse on the token text accepts "True" and "true" and throws on anything
                // else, which ends up in the rethrow.
                if (bool.Parse(jobject["success"].ToString()))
                {
                    if (jobject["detailList"][0]["mailNo"] != null)
                    {
                        mailNo = jobject["detailList"][0]["mailNo"].ToString();
                    }
                    if (jobject["detailList"][0]["cpName"] != null)
                    {
                        cpName = jobject["detailList"][0]["cpName"].ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message, ex);
            }
        }
        #endregion 

        #region 专用于主界面投诉单【查看】
        /// <summary>
        ///获取淘宝物流
        /// </summary>
        /// <param name="url"></param>
        /// <param name="orderId"></param>
        /// <returns></returns>
        private List<TaobaoLogisticsInfo> GetTaoBaoWuLiuList(string url, string orderId)
        {
            // Waits one second, fetches the logistics page and returns an empty list on a non-OK
            // status or when the page's tradeId names a different order. The "var list =" JSON, up
            // to the first semicolon, becomes the trace entries. The tracking number comes from
            // the mailNo input or from the 运单号码 label, and the company from the 物流公司 label. Both
            // are stamped onto every entry, so with no entries they are discarded and the caller
            // falls back.
            System.Threading.Thread.Sleep(1000);
            List<TaobaoLogisticsInfo> tlList = new List<TaobaoLogisticsInfo>();
            HttpHelper http = new HttpHelper();
            HttpItem item = new HttpItem()
            {
                URL = url,
                Method = "get",
                Referer = _orderUrl,
                Cookie = _cookie,
                Allowautoredirect = true
            };
            HttpResult result = http.GetHtml(item);
            if (result.StatusCode != HttpStatusCode.OK)
            {
                return tlList;
            }
            string html = result.Html;
            string tempTradeId = SubStringHelper.GetSubMidStr(html, "var tradeId=", ";");
            // An empty tradeId is accepted; only a present and different id rejects the page.
            if (!string.IsNullOrEmpty(tempTradeId) && tempTradeId != orderId)
            {
                return tlList;
            }
            string temp = "";
            // The ref overload writes the extracted text into temp, which was reset first so an
            // absent marker leaves it empty.
            SubStringHelper.GetSubMidStr(html, "var list =", ";", ref temp);
            if (temp.Length > 0)
            {
                tlList = JsonConvert.DeserializeObject<List<TaobaoLogisticsInfo>>(temp);
            }

            HtmlAgilityPack.HtmlDocument doc = new HtmlAgilityPack.HtmlDocument();
            doc.LoadHtml(html);
            HtmlNode inputHtmlNode = doc.DocumentNode.SelectSingleNode("//*/input[@name='mailNo']");
            string mailNo = "";
            string logisticsCompany = "";

            if (inputHtmlNode != null)
            {
                // The hidden input is preferred; the labelled span below is used only when the
                // input is absent.
                mailNo = inputHtmlNode.Attributes["value"].Value;
            }
            else
            {
                temp = "";
                SubStringHelper.GetSubMidStr(html, "<label class=\"label\">运单号码：</label>", "</span>", ref temp);
                temp = temp.Replace("<span class=\"em\">", "").Trim();
                if (temp.Length > 0)
                {
                    mailNo = temp;
                }
            }

            temp = "";
            SubStringHelper.GetSubMidStr(html, "<label class=\"label\">物流公司：</label>", "<label class=\"label\">", ref temp);
            // Two-step cut: first the block between the company label and the next label, then the
            // span text inside it, with temp serving as both input and output.
            SubStringHelper.GetSubMidStr(temp, "<span class=\"em\">", "</span>", ref temp);
            if (temp.Length > 0)
            {
                logisticsCompany = temp.Trim();
            }

            // 赋值物流公司，运单号
            tlList.ForEach(d =>
            {
                // Every entry gets the same company and number, since the page shows only one
                // shipment header.
                d.LogisticsCompany = logisticsCompany;
                d.TrackingNumber = mailNo;
            });
            return tlList;
        }
        #endregion

        #region 按地址区段获取阿里巴巴订单
        private TaobaoOrder GetAlBBOrderInfo(string orderId)
        {
            // Searches the 1688 order list for the id and parses only the first listed order. Each
            // field has a fallback XPath for a second markup. orderId is overwritten with the
            // number shown on the page. Logistics come from the first link mentioning 物流 in either
            // of two cells. Null comes back on a non-OK status or an empty list; a missing
            // required node throws, which GetOrderInfo catches.
            string postUrl = string.Format("http://trade.1688.com/order/buyer_order_list.htm?page=1&orderIdSearch={0}&productName=&sellerLoginId=&tradeStatus=&startDate=&endDate=&quickDateSearchHit=&tradeTypeSearch=&bizTypeSearch=", orderId);
            HttpHelper http = new HttpHelper();
            HttpItem item = new HttpItem()
            {
                URL = postUrl,
                Method = "get",
                Referer = _albbOrderUrl,
                Cookie = _albbCookie,
                Allowautoredirect = true
            };
            HttpResult result = http.GetHtml(item);
            if (result.StatusCode != HttpStatusCode.OK)
            {
                return null;
            }

            string html = result.Html;
            HtmlAgilityPack.HtmlDocument doc = new HtmlAgilityPack.HtmlDocument();
            doc.LoadHtml(html);
            HtmlNodeCollection orderHtmlNodes = doc.DocumentNode.SelectNodes("//*[@id='listBox']/ul/li");
            if (orderHtmlNodes != null && orderHtmlNodes.Count > 0)
            {
                string orderState = "";
                string freight = "0";
                string sumPrice = "";

                HtmlNode htmlOrder = orderHtmlNodes[0];
                // 获取下单时间
                HtmlNode tNode = htmlOrder.SelectSingleNode("./*//span[@class='date']");
                // Fallback for markup where the date span also carries the col class.
                if (tNode == null)
                    tNode = htmlOrder.SelectSingleNode("./*//span[@class='date col']");
                // The 下单时间 label is stripped and the rest parsed with the current culture.
                var createdOn = System.Convert.ToDateTime(tNode.InnerText.Replace("下单时间：", ""));
                //获取订单号
                HtmlNode onNode = htmlOrder.SelectSingleNode("./*//span[@class='title-order']");
                // Positional fallback for markup without the title-order class.
                if (onNode == null)
                    onNode = htmlOrder.SelectSingleNode("./div[1]/div/div[2]/span[2]");
                orderId = onNode.InnerText.Replace("订单号：", "").Trim();
                //获取订单状态
                HtmlNode osNode = htmlOrder.SelectSingleNode("./*//td[@class='s7']");
                if (osNode == null)
                    osNode = htmlOrder.SelectSingleNode("./*//td[@class='s7']/div[@class='order-status-text']");

                // The cell text is trimmed, so surrounding markup whitespace does not reach
                // OrderState.
                orderState = osNode.InnerText.Trim();
                // The order total is read from the title attribute of the total block, not its
                // visible text.
                sumPrice = htmlOrder.SelectSingleNode("./*//div[@class='total']").Attributes["title"].Value;
                HtmlNode freightNode = htmlOrder.SelectSingleNode("./*//div[@class='fare']");
                if (freightNode != null)
                {
                    // The 运费 label is stripped from the title; freight stays "0" when there is no
                    // fare block.
                    freight = freightNode.Attributes["title"].Value.Replace("运费", "");
                }
                TaobaoOrder model = new TaobaoOrder()
                {
                    OrderNo = orderId,
                    OrderState = orderState,
                    SumPrice = sumPrice,
                    Freight = freight,
                    CreatedOn = createdOn
                };

                // The logistics link sits in the highlighted s10 cell in one markup and inside the
                // status cell in the other.
                HtmlNodeCollection logisticsNodes = htmlOrder.SelectNodes("./*//td[@class='s10 yellow']/div/a");
                if (logisticsNodes == null)
                {
                    logisticsNodes = htmlOrder.SelectNodes("./*//td[@class='s7']/*/a");
                }
                if (logisticsNodes != null)
                {
                    for (int j = 0; j < logisticsNodes.Count; j++)
                    {
                        if (logisticsNodes[j].InnerText.IndexOf("物流") != -1)
                        {
                            // The href is requested as given, so it must be an absolute URL.
                            string logisticsUrl = logisticsNodes[j].Attributes["href"].Value;
                            model.Trades = GetALBBWuLiuList(logisticsUrl);
                            break;
                        }
                    }
                }

                return model;
            }
            return null;
        }

        /// <summary>
        /// 按订单查询（1688）
        /// </summary>
        /// <param name="orderId"></param>
        /// <returns></returns>
        private TaobaoOrder GetALBBPay(string orderId)
        {
            // Tries the http detail page first and refetches over https when the trade-number
            // label is absent. ZFBTranNo is the text between that label and the closing list item.
            // PaymentTime is the text after the 付款 step div with inner div tags removed, or, if
            // that marker is missing, the text after the 等待卖家发货 step. A failed TryParse leaves
            // DateTime.MinValue.
            string url = "http://trade.1688.com/order/new_step_order_detail.htm?orderId=" + orderId;
            string zfb = "";
            DateTime paymentTime = DateTime.MinValue;
            HttpHelper http = new HttpHelper();
            HttpItem item = new HttpItem()
            {
                URL = url,
                Referer = _albbOrderUrl,
                Cookie = _albbCookie,
                Allowautoredirect = true
            };

            string htmlAlibaba = http.GetHtml(item).Html;
            string temp = string.Empty;
            //获取支付宝交易号
            if (htmlAlibaba.IndexOf("支付宝交易号：") == -1)
            {
                url = "https://trade.1688.com/order/new_step_order_detail.htm?orderId=" + orderId;
                item = new HttpItem()
                {
                    URL = url,
                    Referer = _albbOrderUrl,
                    Cookie = _albbCookie,
                    Allowautoredirect = true
                };

                htmlAlibaba = http.GetHtml(item).Html;
            }

            // If the https page also lacks the label, the extraction gives nothing and zfb stays
            // empty.
            temp = SubStringHelper.GetSubMidStr(htmlAlibaba, @"支付宝交易号：", "</li>");
            if (!string.IsNullOrEmpty(temp))
            {
                zfb = temp.Trim();
            }
            //获取付款时间
            temp = SubStringHelper.GetSubMidStr(htmlAlibaba, "付款</div>", "</div>");
            if (!string.IsNullOrEmpty(temp))
            {
                // For "付款</div><div class="t">T</div>" the captured text is "<div class="t">T",
                // and the Regex leaves "T" to parse.
                DateTime.TryParse(Regex.Replace(temp, "<div([\\s\\S]*?)>", ""), out paymentTime);
            }
            else
            {
                var match = LinkConst.ObtainTheMatchingString(@"等待卖家发货([\s\S]*?)</div>([\s\S]*?)</div>", htmlAlibaba);
                if (match != null && match.Count > 0)
                {
                    // Group 2 is the text between the first and second closing div after 等待卖家发货,
                    // which holds that step's time.
                    temp = match[0].Groups[2].Value;
                    temp = Regex.Replace(temp, "<div([\\s\\S]*?)>", "");
                    DateTime.TryParse(temp, out paymentTime);
                }
            }
            // Only the number, payment time and trade number are set; GetOrderPay adds MallType
            // and Trades.
            return new TaobaoOrder() { OrderNo = orderId, PaymentTime = paymentTime, ZFBTranNo = zfb };

        }

        /// <summary>
        /// 获取阿里巴巴买家订单列表 
        /// </summary>
        /// <param name="endDate"> 到达结束日期</param>
        /// <returns></returns>
        public List<TaobaoOrder> GetAlBBBuyerList(DateTime endDate)
        {
            // Walks the 1688 order list page by page, newest first, and stops the whole sync at
            // the first order created before endDate, so endDate here acts as the lower bound.
            // Each order's detail page is fetched after a 5 to 10 second pause for its trade
            // number and payment time, and the first 物流 link gives Trades. The next page comes
            // from the pager's next link, with the previous URL as Referer.
            List<TaobaoOrder> albbList = new List<TaobaoOrder>();
            // Used only as the first Referer; it carries no scheme.
            string homeUrl = "www.1688.com/";
            string orderUrl = _albbOrderUrl;
            string url = orderUrl;
            HttpHelper http = new HttpHelper();
            HttpItem item = new HttpItem()
            {
                URL = url,
                Method = "get",
                Referer = homeUrl,
                Cookie = _albbCookie,
                Allowautoredirect = true
            };
            HttpResult result = http.GetHtml(item);
            string html = result.Html;
            if (html.Length > 0)
            {
                HtmlAgilityPack.HtmlDocument doc = new HtmlAgilityPack.HtmlDocument();
                bool flag = true;
                int pageEnd = 1;
                int currentPage = 1;
                while (flag)
                {
                    doc.LoadHtml(html);
                    // The pager block is required: the total page count is cut from its "<span>共 …
                    // 页" text. For "<span>共&nbsp;3&nbsp;页" the entities are removed and pageEnd
                    // becomes 3.
                    HtmlNode pageHtmlNode = doc.DocumentNode.SelectSingleNode("//*/div[@class='page1']");
                    string pagStr = pageHtmlNode.InnerHtml;
                    string temp = "";
                    SubStringHelper.GetSubMidStr(pagStr, "<span>共", "页", ref temp);
                    temp = temp.Replace("&nbsp;", "").Trim();
                    pageEnd = Convert.ToInt32(temp);

                    HtmlNodeCollection htmlNodeCollection = doc.DocumentNode.SelectNodes("//*[@id='listBox']/ul/li[@class='item-active']");
                    // No active order items means nothing more to read, so paging ends.
                    if (htmlNodeCollection == null)
                    {
                        break;
                    }
                    if (htmlNodeCollection != null)
                    {
                        foreach (HtmlNode htmlOrder in htmlNodeCollection)
                        {
                            string orderId = "";
                            string orderState = "";
                            string freight = "0";
                            string zfb = "";
                            string sumPrice = "";
                            DateTime paymentTime = DateTime.MinValue;

                            #region 按日期筛选
                            DateTime createonDate = Convert.ToDateTime(htmlOrder.SelectSingleNode("./*//span[@class='date']").InnerText.Replace("下单时间：", "").Trim());
                            // The first order older than endDate clears flag, which also stops
                            // paging once this page's loop exits.
                            if (createonDate < endDate)
                            {
                                flag = false;
                                break;
                            }
                            #endregion

                            orderId = htmlOrder.SelectSingleNode("./*//span[@class='title-order']").InnerText.Replace("订单号：", "").Trim();
                            orderState = htmlOrder.SelectSingleNode("./*//td[@class='s7']").InnerText.Trim();
                            sumPrice = htmlOrder.SelectSingleNode("./*//div[@class='total']").Attributes["title"].Value;
                            HtmlNode freightNode = htmlOrder.SelectSingleNode("./*//div[@class='fare']");
                            //运费
                            if (freightNode != null)
                            {
                                freight = freightNode.Attributes["title"].Value.Replace("运费", "");
                            }

                            // The braces below are a plain block, not a conditional, so every
                            // order's detail page is fetched.
                            HtmlNode statusNode = htmlOrder.SelectSingleNode("./*//a[@class='bannerOrderDetail']");
                            {
                                string oUrl = statusNode.Attributes["href"].Value;
                                // random.Next(5, 11) yields 5 to 10, so consecutive detail
                                // requests are spaced 5 to 10 seconds apart.
                                System.Threading.Thread.Sleep(random.Next(5, 11) * 1000);
                                item = new HttpItem()
                                {
                                    URL = oUrl,
                                    Referer = _albbOrderUrl,
                                    Cookie = _albbCookie,
                                    Allowautoredirect = true
                                };

                                string htmlOrderInfo = http.GetHtml(item).Html;
                                //获取支付宝交易号
                                temp = "";
                                SubStringHelper.GetSubMidStr(htmlOrderInfo, "<li>支付宝交易号：", "</li>", ref temp);
                                if (!StringHelper.IsNullOrWhiteSpace(temp))
                                {
                                    zfb = temp.Trim();
                                }

                                //获取付款时间
                                temp = "";
                                SubStringHelper.GetSubMidStr(htmlOrderInfo, "付款</div>", "</div>", ref temp);
                                if (!string.IsNullOrEmpty(temp))
                                {
                                    // A failed TryParse leaves paymentTime at DateTime.MinValue.
                                    DateTime.TryParse(Regex.Replace(temp, "<div([\\s\\S]*?)>", ""), out paymentTime);
                                }

                            }
                            TaobaoOrder model = new TaobaoOrder()
                            {
                                OrderNo = orderId,
                                OrderState = orderState,
                                SumPrice = sumPrice,
                                Freight = freight,
                                ZFBTranNo = zfb,
                                PaymentTime = paymentTime,
                                CreatedOn = createonDate
                            };
                            // Only the highlighted s10 cell is searched here, unlike
                            // GetAlBBOrderInfo, which also looks in the status cell.
                            HtmlNodeCollection logisticsNodes = htmlOrder.SelectNodes("./*//td[@class='s10 yellow']/div/a");
                            if (logisticsNodes != null)
                            {
                                for (int j = 0; j < logisticsNodes.Count; j++)
                                {
                                    if (logisticsNodes[j].InnerText.IndexOf("物流") != -1)
                                    {
                                        string logisticsUrl = logisticsNodes[j].Attributes["href"].Value;
                                        model.Trades = GetALBBWuLiuList(logisticsUrl);
                                        break;
                                    }
                                }
                            }
                            albbList.Add(model);
                        }
                        #region 翻页
                        // Ends after the reported last page or once an order older than endDate
                        // has been seen.
                        if (currentPage == pageEnd || !flag)
                        {
                            break;
                        }
                        currentPage++;
                        System.Threading.Thread.Sleep(1000);
                        HtmlNode nextPageNode = pageHtmlNode.SelectSingleNode("./*//a[@class='next']");
                        // The page just read becomes the Referer, and the pager's next link the
                        // new URL.
                        homeUrl = orderUrl;
                        orderUrl = nextPageNode.Attributes["href"].Value;
                        item = new HttpItem()
                        {
                            URL = orderUrl,
                            Method = "get",
                            Referer = homeUrl,
                            Cookie = _albbCookie,
                            Allowautoredirect = true
                        };
                        result = http.GetHtml(item);
                        html = result.Html;
                        #endregion
                    }
                }
            }
            return albbList;
        }

        /// <summary>
        /// 获取阿里巴巴物流
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        private List<TaobaoLogisticsInfo> GetALBBWuLiuList(string url)
        {
            // Waits one second, fetches the 1688 logistics view and returns at most one entry,
            // always marked 已发货. Markup with a companyId input gives the tracking number from its
            // billNO attribute, and company and date from spans after their labels. Markup without
            // it uses dt/dd pairs and returns an empty list when the tracking-number label is
            // missing. A non-OK status also gives an empty list.
            System.Threading.Thread.Sleep(1000);
            List<TaobaoLogisticsInfo> tlList = new List<TaobaoLogisticsInfo>();
            HttpHelper http = new HttpHelper();
            HttpItem item = new HttpItem()
            {
                URL = url,
                Method = "get",
                Referer = _albbOrderUrl,
                Cookie = _albbCookie,
                Allowautoredirect = true
            };
            HttpResult result = http.GetHtml(item);
            if (result.StatusCode != HttpStatusCode.OK)
            {
                return tlList;
            }
            string html = result.Html;
            string temp = string.Empty;
            HtmlAgilityPack.HtmlDocument doc = new HtmlAgilityPack.HtmlDocument();
            doc.LoadHtml(html);
            HtmlNode packingListNode = doc.DocumentNode.SelectSingleNode("//*/input[@class='companyId']");
            TaobaoLogisticsInfo trade = new TaobaoLogisticsInfo();
            // The shipped text is set up front, because any page reaching the list below has
            // shipment data.
            trade.Text = "已发货";
            if (packingListNode == null)
            {
                if (html.IndexOf("<dt>运单号码：</dt>") == -1)
                {
                    return tlList;
                }
                // The dd opening tag is stripped from the cut text, leaving the plain value.
                temp = SubStringHelper.GetSubMidStr(html, "<dt>运单号码：</dt>", "</dd>");
                //获取运单号
                if (!string.IsNullOrEmpty(temp))
                {
                    trade.TrackingNumber = temp.Replace("<dd>", "").Trim();
                }

                temp = SubStringHelper.GetSubMidStr(html, "<dt>物流公司：</dt>", "</dd>");
                if (!string.IsNullOrEmpty(temp))
                {
                    trade.LogisticsCompany = temp.Replace("<dd>", "").Trim();
                }

                temp = SubStringHelper.GetSubMidStr(html, "<dt>发货时间：</dt>", "</dd>");
                if (!string.IsNullOrEmpty(temp))
                {
                    trade.Date = temp.Replace("<dd>", "").Trim();
                }
                tlList.Add(trade);
                return tlList;
            }
            // The tracking number is an attribute on the companyId input in this markup.
            trade.TrackingNumber = packingListNode.Attributes["billNO"].Value;
            temp = SubStringHelper.GetSubMidStr(html, "物流公司：</span>", "</span>");
            if (!string.IsNullOrEmpty(temp))
            {
                // Inner span opening tags are removed so only the company text remains.
                temp = Regex.Replace(temp, "<span([\\s\\S]*?)>", "");
                trade.LogisticsCompany = temp.Trim();
            }

            temp = SubStringHelper.GetSubMidStr(html, "发货时间：</span>", "</span>");
            if (!StringHelper.IsNullOrWhiteSpace(temp))
            {
                temp = Regex.Replace(temp, "<span([\\s\\S]*?)>", "");
                trade.Date = temp.Trim();
            }
            tlList.Add(trade);

            return tlList;
        }

        #endregion

        /// <summary>
        /// 匹配商品信息
        /// </summary>        
        public TaoBaoAndTmallPrice GetGoodsInfo(string sku_id, string url, string qty = "")
        {
            // The URL kind decides the source: both 1688 kinds (desktop and mobile) go to
            // GoodsForAlibaba with the 1688 cookie and quantity, and every other kind goes to
            // GoodsForTB without a cookie. Exceptions from either become a result with IsError set
            // and the message; CheckUrl runs outside the try, so its exceptions reach the caller.
            ItemUrl type = LinkConst.CheckUrl(url);
            try
            {
                TaoBaoAndTmallPrice model = new TaoBaoAndTmallPrice();
                if (type == ItemUrl.阿里巴巴手机端 || type == ItemUrl.阿里巴巴)
                {
                    model = GoodsForAlibaba.GetALiGoodsInfo(url, sku_id, _albbCookie, qty);
                }
                else
                {
                    model = GoodsForTB.APIGetGoodsInfo(url, sku_id);
                }
                return model;
            }
            catch (Exception ex)
            {
                return new TaoBaoAndTmallPrice { IsError = true, ErrorMsg = ex.Message };
            }
        }
        /// <summary>
        /// 阿里巴巴商品
        /// </summary>
        /// <param name="outid"></param>
        /// <returns></returns>
        public TaoBaoItem GetALBBGoods(string outid)
        {
            // The offer URL is built from the id and fetched with the 1688 cookie.
            string url = string.Format("http://detail.1688.com/offer/{0}.html", outid);
            return GoodsForAlibaba.GetALBBGoods(url, _albbCookie);
        }

        /// <summary>
        /// 阿里巴巴商品明细
        /// </summary>
        /// <param name="outid"></param>
        /// <returns></returns>
        public Product GetALBBGoodsDetails(string outid)
        {
            // Same offer URL as GetALBBGoods, but the detailed product parse is requested.
            string url = string.Format("http://detail.1688.com/offer/{0}.html", outid);
            return GoodsForAlibaba.GetALBBGoodsDetails(url, _albbCookie);
        }
    }
}
