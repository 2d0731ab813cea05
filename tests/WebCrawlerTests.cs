/*
 * Exercises the crawler service against the shop sites configured for the tests. The areas covered
 * are URL classification and parsing, page fetching, currency conversion, search-page crawling,
 * proxy-list caching, order-time product checks and buyer order lookups. xUnit builds a new
 * instance for every test, so the constructor runs before each one. Tests that need different
 * appSettings run their code in a second AppDomain through DomainWithSettings. That code stores
 * its results in the domain's data slots, which the test reads back before unloading the domain.
 */
using System;
using System.Configuration;
using System.Linq;
using System.Net;
using Mellatec.Api.Enums;
using Mellatec.WebCrawler.Service;
using Mellatec.WebCrawler.Service.CatWebCrawler;
using Mellatec.WebCrawler.Service.OrdersInfo;
using Mellatec.WebCrawler.Service.ProxyIp;
using Xunit;

namespace Mellatec.Tests
{
    /// <summary>
    /// 022 爬虫：商城网站由替身服务 stubs/ 的 ShopHost 应答（tests/App.config 的 HttpHostMap）
    /// </summary>
    public class WebCrawlerTests
    {
        /// <summary>
        /// Buyer puts this value in _cookie, and the HTML-page tests pass it directly as the cookie
        /// argument of GoodsForTB; AlibabaCookie goes into _albbCookie for the 1688 calls.
        /// </summary>
        private const string TaobaoCookie = "_tb_token_=e3b1f; cookie2=1c2d";
        private const string AlibabaCookie = "__cn_logon__=true; cookie2=9f8e";

        public WebCrawlerTests()
        {
            // Runs once per test, because xUnit creates a fresh class instance for each Fact.
            StubHosts.Start();
        }

        /// <summary>
        /// Each call returns a new capture object carrying both cookies, so tests share no capture
        /// state.
        /// </summary>
        private static TaoBaoDataCapture Buyer() => new TaoBaoDataCapture { _cookie = TaobaoCookie, _albbCookie = AlibabaCookie };

        [Fact]
        public void UrlKinds_AndUrlParts()
        {
            Assert.Equal(ItemUrl.淘宝, LinkConst.CheckUrl("https://item.taobao.com/item.htm?id=6001"));
            Assert.Equal(ItemUrl.天猫, LinkConst.CheckUrl("https://detail.tmall.com/item.htm?id=4001"));
            // This host also contains the plain Tmall detail host, yet it must classify as 天猫超市,
            // so CheckUrl has to test the more specific form first.
            Assert.Equal(ItemUrl.天猫超市, LinkConst.CheckUrl("https://chaoshi.detail.tmall.com/item.htm?id=1"));
            Assert.Equal(ItemUrl.京东, LinkConst.CheckUrl("https://item.jd.com/100012.html"));
            Assert.Equal(ItemUrl.阿里巴巴, LinkConst.CheckUrl("https://detail.1688.com/offer/8001.html"));
            Assert.Equal(ItemUrl.阿里巴巴手机端, LinkConst.CheckUrl("https://m.1688.com/offer/8001.html"));
            Assert.Equal(ItemUrl.LAZADA, LinkConst.CheckUrl("https://www.lazada.co.th/products/i1.html"));
            // Any text appended to the TianmaoJieKou6 prefix is recognised as that interface.
            Assert.Equal(ItemUrl.天猫接口6, LinkConst.CheckUrl(LinkConst.TianmaoJieKou6 + "{}"));
            Assert.Equal(ItemUrl.淘宝手机端, LinkConst.CheckUrl("https://h5.m.taobao.com/awp/core/detail.htm?id=1"));
            Assert.Equal(ItemUrl.NULL, LinkConst.CheckUrl("https://www.example.com/item/1"));

            // The URL sends its key as ID but is read back with "id", and a bare flag with no "="
            // maps to an empty string; LocalPath is stored beside the query keys.
            var parameters = LinkConst.GetUrlParameter("https://Item.Taobao.com/item.htm?ID=6001&spm=a1&flag");
            Assert.Equal(("/item.htm", "6001", ""), (parameters["LocalPath"], parameters["id"], parameters["flag"]));
            // An empty input yields null, not an empty match collection, so callers must check
            // before indexing.
            Assert.Null(LinkConst.ObtainTheMatchingString("id=(\\d+)", ""));
            // An uppercase pattern matches lowercase text, so the match ignores case.
            Assert.Equal("6001", LinkConst.ObtainTheMatchingString("ID=(\\d+)", "a?id=6001")[0].Groups[1].Value);

            // The id is found whether it sits between other parameters or ends the query; the last
            // case reads it from the i7002.htm path form, which has no query.
            Assert.Equal("6001", GoodsForTB.GetId("https://item.taobao.com/item.htm?spm=a1&id=6001&ns=1"));
            Assert.Equal("6001", GoodsForTB.GetId("https://item.taobao.com/item.htm?spm=a1&id=6001"));
            Assert.Equal("4001", GoodsForTB.GetId("https://detail.tmall.com/item.htm?id=4001"));
            Assert.Equal("7002", GoodsForTB.GetId("https://h5.m.taobao.com/i7002.htm"));
        }

        [Fact]
        public void PageFetch_Redirect_Charset_Cookies_AndUnreachableHost()
        {
            // The ref argument is updated to the address reached after the redirect, so callers
            // learn the final item URL.
            var url = "https://m.tb.cn/h.5001";
            var html = LinkConst.HttpGet("", ref url);
            Assert.Equal("https://item.taobao.com/item.htm?id=5001", url);
            // The Chinese title survives decoding, which checks that the page's charset is
            // honoured.
            Assert.Contains("手工皂-淘宝网", html);

            Assert.Contains("手工皂-淘宝网", LinkConst.GetTaoBaoItemHtmlByItemUrl("https://item.taobao.com/item.htm?id=5001", ""));
            // The out overload returns the cookie string set by the item page's response.
            LinkConst.GetTaoBaoItemHtmlByItemUrl("https://item.taobao.com/item.htm?id=5001", out string cookie);
            Assert.StartsWith("cna=Mw5dHx", cookie);

            var login = new CookieCollection { new Cookie("__cn_logon__", "true") };
            // The same offer page returns product content with the login cookie and the login page
            // when the collection is null.
            Assert.Contains("纯棉袜子", LinkConst.GetTaoBaoItemHtmlByItemUrl("https://detail.1688.com/offer/8001.html", "https://www.1688.com/", login));
            Assert.Contains("登录-1688", LinkConst.GetTaoBaoItemHtmlByItemUrl("https://detail.1688.com/offer/8001.html", "https://www.1688.com/", null));

            // Port 1 on loopback refuses connections; HttpGet must return non-empty text rather
            // than throw.
            var unreachable = "http://127.0.0.1:1/item.htm";
            Assert.NotEmpty(LinkConst.HttpGet(ref unreachable));

            var loop = "https://m.tb.cn/h.loop";
            // The short link redirects back to itself; the 20-second Wait makes an endless
            // redirect loop fail the test instead of hanging it.
            Assert.True(System.Threading.Tasks.Task.Run(() => LinkConst.HttpGet("", ref loop)).Wait(20000));
        }

        /// <summary>
        /// 在改过的配置下另起一个应用程序域，执行 callBack
        /// </summary>
        private static AppDomain DomainWithSettings(Action<KeyValueConfigurationCollection> change, CrossAppDomainDelegate callBack)
        {
            // The loaded exe config is copied and edited here; the current domain has already read
            // its settings, so only a new domain can see the changed values.
            var config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            change(config.AppSettings.Settings);
            var file = System.IO.Path.GetTempFileName();
            // Full mode with forceSaveAll writes every section, not only the changed one, so the
            // new domain gets a complete configuration file.
            config.SaveAs(file, ConfigurationSaveMode.Full, true);
            // Keeping ApplicationBase lets the new domain load the same assemblies; only
            // ConfigurationFile differs.
            var domain = AppDomain.CreateDomain("settings", null, new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory, ConfigurationFile = file });
            // DoCallBack runs synchronously, so the temporary file can be deleted right after; the
            // caller must read the data slots and unload the returned domain.
            domain.DoCallBack(callBack);
            System.IO.File.Delete(file);
            return domain;
        }

        /// <summary>
        /// 在去掉 rateJson 的配置下（如 server/App.config）取汇率
        /// </summary>
        private static void RateFromTheDatabase()
        {
            // Runs inside the second domain, which has its own static state, so services must be
            // registered there again before GetRate can reach the database.
            Server.Program.RegisterServices();
            // Only serializable values such as decimal and string are stored, because the test
            // domain reads them back across the domain boundary.
            AppDomain.CurrentDomain.SetData("rate", LinkConst.GetRate("THB", "TH").Rate);
            AppDomain.CurrentDomain.SetData("price", LinkConst.GetPrice("10", "THB", "TH", "TH"));
        }

        [Fact]
        public void Prices_FromRateJson_AndFromTheDatabase()
        {
            // These figures come from the rateJson setting in the test config.
            Assert.Equal(5.0m, LinkConst.GetRate("THB", "CN").Rate);
            Assert.Equal(0.1538m, LinkConst.GetRate("USD", "CN").Rate);
            // An empty source currency leaves the price unchanged.
            Assert.Equal(100m, LinkConst.GetTargetPrice("", "CN", 100m, "TH"));
            // The expected conversions here and below equal amount × rate × 1.2: 100 × 5 × 1.2 =
            // 600, 20 × 5 × 1.2 = 120.00, and in the database case 10 × 4.8 × 1.2 = 57.60.
            Assert.Equal(600m, LinkConst.GetTargetPrice("THB", "CN", 100m, "TH"));
            Assert.Equal("374500", LinkConst.GetPrice("100", "VND", "CN", "VN"));
            // An amount that does not parse gives "0" instead of an exception.
            Assert.Equal("0", LinkConst.GetPrice("abc", "THB", "CN", "TH"));
            Assert.Equal("120.00", LinkConst.GetPrice("20", 5m, "TH", "THB"));

            Server.Program.RegisterServices();
            // The database is reset and only the currency and exchange-rate INSERT statements are
            // cut out of seed.sql, which is found four directories above the binaries.
            TestDb.ResetErp();
            var seed = System.IO.File.ReadAllText(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../db/seed.sql"));
            TestDb.Execute(System.Text.RegularExpressions.Regex.Match(seed, @"INSERT INTO basic\.Currencies[^;]*;\s*INSERT INTO basic\.ExchangeRates[^;]*;").Value);
            // Removing rateJson forces GetRate onto the database path, which yields 4.8 for the
            // same pair.
            var domain = DomainWithSettings(settings => settings.Remove("rateJson"), RateFromTheDatabase);
            Assert.Equal((4.8m, "57.60"), ((decimal)domain.GetData("rate"), (string)domain.GetData("price")));
            AppDomain.Unload(domain);
        }

        [Fact]
        public void CategoryCrawl_ReadsEachSearchPage()
        {
            // Starting at offset s=120 with two pages gives three item URLs, a Tmall link among
            // them; a query with no results gives an empty list.
            var urls = new TaoBaoCatWebCrawler("https://s.taobao.com/search?q=%E8%A2%9C%E5%AD%90&s=120", 2).GetProductUrls();
            Assert.Equal(new[] { "https://item.taobao.com/item.htm?id=6001", "https://item.taobao.com/item.htm?id=6002", "https://detail.tmall.com/item.htm?id=6003" }, urls);
            Assert.Empty(new TaoBaoCatWebCrawler("https://s.taobao.com/search?q=%E5%B8%BD%E5%AD%90", 2).GetProductUrls());
            Assert.Equal(3, new TaoBaoCatWebCrawler("https://s.taobao.com/search?q=%E8%A2%9C%E5%AD%90", 3).GetProductUrls().Count);
        }

        [Fact]
        public void ProxyList_IpAndPort_Cached()
        {
            var proxies = GetProxyIp.GetProxyIpList();
            Assert.Equal(new[] { "203.0.113.10:8080", "203.0.113.11:3128" }, proxies);
            // The second call returns the same list instance, so the list is cached for the life
            // of the domain.
            Assert.Same(proxies, GetProxyIp.GetProxyIpList());

            // Because of that cache, the failing fetch runs in a new domain where HttpHostMap
            // points the proxy site at a missing path on the TranslateApiUrl host.
            var failing = DomainWithSettings(settings => settings["HttpHostMap"].Value = "www.kuaidaili.com=" + new Uri(new Uri(settings["TranslateApiUrl"].Value), "/shop/www.kuaidaili.com/gone"),
                () => AppDomain.CurrentDomain.SetData("proxies", GetProxyIp.GetProxyIpList().Count));
            // A failed proxy page yields an empty list, not an exception.
            Assert.Equal(0, (int)failing.GetData("proxies"));
            AppDomain.Unload(failing);
        }

        [Fact]
        public void OrderTimeCheck_TaobaoAndTmallThroughTheMtopApi()
        {
            var buyer = Buyer();
            // The first argument may be a SKU id (9002 gives back its property path) or a property
            // path (which gives back the SKU id 9001).
            var sku = buyer.GetGoodsInfo("9002", "https://item.taobao.com/item.htm?id=6001");
            Assert.Equal((false, "9002", "1627207:28320", 62m, 8m), (sku.IsError, sku.SkuId, sku.SkuValue, sku.OriginalPrice, sku.Feight));
            Assert.Equal("白色(1627207:28320),", sku.SkuTitle);
            Assert.Equal("9001", buyer.GetGoodsInfo("1627207:28341", "https://item.taobao.com/item.htm?id=6001").SkuId);
            // An id or path the item does not list produces the delisting message.
            Assert.Equal("商品没有找到对应SKU，判断下架。", buyer.GetGoodsInfo("9999", "https://item.taobao.com/item.htm?id=6001").ErrorMsg);
            // A multi-property path must match every pair; changing the second value finds
            // nothing.
            Assert.Equal("9401", buyer.GetGoodsInfo("1627207:28320;20509:28315", "https://item.taobao.com/item.htm?id=6004").SkuId);
            Assert.Equal("商品没有找到对应SKU，判断下架。", buyer.GetGoodsInfo("1627207:28320;20509:28317", "https://item.taobao.com/item.htm?id=6004").ErrorMsg);

            // With no SKU argument on an item without SKUs, the base price and a freight of 0 come
            // back.
            var plain = buyer.GetGoodsInfo("", "https://item.taobao.com/item.htm?id=6002");
            Assert.Equal((false, false, 35m, 0m), (plain.IsError, plain.IsSoldOut, plain.OriginalPrice, plain.Feight));

            var tmall = buyer.GetGoodsInfo("", "https://detail.tmall.com/item.htm?id=6003");
            // A Tmall item with a freight promotion is flagged as an error for CS review rather
            // than priced.
            Assert.Equal((true, "有运费活动，交给CS审核"), (tmall.IsError, tmall.ErrorMsg));

            // An item the API cannot find is reported as sold out.
            Assert.True(buyer.GetGoodsInfo("", "https://item.taobao.com/item.htm?id=6999").IsSoldOut);
        }

        [Fact]
        public void OrderTimeCheck_1688_MinimumQuantity_StepPrice_AndSku()
        {
            var buyer = Buyer();
            // The third argument is the quantity; 5 is below the minimum, while 50 and 100 select
            // different step prices.
            var below = buyer.GetGoodsInfo("", "https://detail.1688.com/offer/8002.html", "5");
            Assert.Equal((true, "不够起批量"), (below.IsSoldOut, below.ErrorMsg));
            Assert.Equal(2.50m, buyer.GetGoodsInfo("", "https://detail.1688.com/offer/8002.html", "50").OriginalPrice);
            Assert.Equal(2.00m, buyer.GetGoodsInfo("", "https://detail.1688.com/offer/8002.html", "100").OriginalPrice);

            // 1688 SKU titles are matched with the escaped "&gt;" separator exactly as the page
            // stores them.
            var sku = buyer.GetGoodsInfo("红色&gt;L", "https://detail.1688.com/offer/8001.html", "5");
            Assert.Equal((false, "红色&gt;L", 13.00m, 12.00m), (sku.IsError, sku.SkuTitle, sku.OriginalPrice, sku.Feight));
            Assert.Equal(11.00m, buyer.GetGoodsInfo("蓝色&gt;M", "https://detail.1688.com/offer/8001.html", "5").OriginalPrice);

            // A partial title matching more than one SKU goes to CS review, and a comma-joined
            // title matches none.
            var twoSkus = buyer.GetGoodsInfo("红色", "https://detail.1688.com/offer/8001.html", "5");
            Assert.Equal((true, "获取SKU数量超过1条，返回给CS审核。"), (twoSkus.IsError, twoSkus.ErrorMsg));
            var noSuchSku = buyer.GetGoodsInfo("蓝色,L", "https://detail.1688.com/offer/8001.html", "5");
            Assert.Equal((true, "商品没有找到对应SKU，判断下架。"), (noSuchSku.IsSoldOut, noSuchSku.ErrorMsg));
        }

        [Fact]
        public void OrderTimeCheck_HtmlPages()
        {
            // This path reads item HTML pages; an item without a promotion reports PromotionPrice
            // 0.
            var taobao = GoodsForTB.GetTBGoodsInfo("https://item.taobao.com/item.htm?id=5001", "", TaobaoCookie);
            Assert.Equal((25m, 22m, 6m, "限时打折"), (taobao.OriginalPrice, taobao.PromotionPrice, taobao.Feight, taobao.SellType));
            var noPromotion = GoodsForTB.GetTBGoodsInfo("https://item.taobao.com/item.htm?id=5003", "", TaobaoCookie);
            Assert.Equal((30m, 0m, 6m), (noPromotion.OriginalPrice, noPromotion.PromotionPrice, noPromotion.Feight));

            // For Tmall the second argument is a SKU id; SKU 4102 is reported as sold out.
            var tmall = GoodsForTB.GetTmallGoodsInfo("https://detail.tmall.com/item.htm?id=4001", "4101", TaobaoCookie);
            Assert.Equal((99m, 89m, 10m, "店铺优惠", "红色(1627207:3232483),"), (tmall.OriginalPrice, tmall.PromotionPrice, tmall.Feight, tmall.SellType, tmall.SkuTitle));
            Assert.True(GoodsForTB.GetTmallGoodsInfo("https://detail.tmall.com/item.htm?id=4001", "4102", TaobaoCookie).IsSoldOut);
            var noSkus = GoodsForTB.GetTmallGoodsInfo("https://detail.tmall.com/item.htm?id=4003", "", TaobaoCookie);
            Assert.Equal((59m, 49m, 6m, "限时优惠"), (noSkus.OriginalPrice, noSkus.PromotionPrice, noSkus.Feight, noSkus.SellType));

            // An id whose page redirects away from a detail page gives an error, not a sold-out
            // result.
            var gone = GoodsForTB.GetTBGoodsInfo("https://item.taobao.com/item.htm?id=5999", "", TaobaoCookie);
            Assert.Equal((true, "页面不是宝贝详情页，页面已重定向到其他页面"), (gone.IsError, gone.ErrorMsg));
        }

        [Fact]
        public void AlibabaItem_AndItsCatalogueProduct()
        {
            // Only _albbCookie is set, which is enough for the 1688 item and detail calls.
            var item = new TaoBaoDataCapture { _albbCookie = AlibabaCookie }.GetALBBGoods("8001");
            Assert.Equal(("纯棉袜子", "8001", "义乌棉织厂", 15L), (item.ProductName, item.ProductId, item.ShopName, item.MallId));
            Assert.Equal(new[] { "颜色", "尺码" }, item.TaoBaoSkuList.Select(s => s.Name));
            Assert.Equal(new[] { "s11", "s21", "s12" }, item.SkuMaps.Select(s => s.OutSkuId));

            var product = new TaoBaoDataCapture { _albbCookie = AlibabaCookie }.GetALBBGoodsDetails("8001");
            Assert.Equal("<p>精梳纯棉，透气吸汗</p>", product.Description);
            Assert.Equal(2, product.ItemImgs.Count);
            Assert.Equal("纯棉", product.Propertys.Single(p => p.Key.AttributeName == "材质").Value.ValueStr);
            // Each SKU string is built as name:value pairs, every pair ending in a semicolon.
            Assert.Equal("颜色:红色;尺码:L;", product.Skus.Single(s => s.OutSkuId == "s12").SKU);
        }

        [Fact]
        public void BuyerOrders_TaobaoAnd1688()
        {
            var buyer = Buyer();
            // Lookups take the mall type; an unknown order number and a capture without cookies
            // both yield null.
            var taobao = buyer.GetOrderInfo("3100001", MallTypeToSyncEnum.淘宝);
            Assert.Equal(("3100001", "卖家已发货", "128.00", "10.00", "棉品小店", "淘宝"), (taobao.OrderNo, taobao.OrderState, taobao.SumPrice, taobao.Freight, taobao.ShopName, taobao.MallType));
            Assert.Equal(new DateTime(2026, 12, 1, 10, 0, 0), taobao.CreatedOn);
            Assert.Equal(("SF1001", "顺丰速运", 2), (taobao.Trades[0].TrackingNumber, taobao.Trades[0].LogisticsCompany, taobao.Trades.Count));
            Assert.Null(buyer.GetOrderInfo("3199999", MallTypeToSyncEnum.淘宝));
            Assert.Null(new TaoBaoDataCapture().GetOrderInfo("3100001", MallTypeToSyncEnum.淘宝));

            var alibaba = buyer.GetOrderInfo("3300001", MallTypeToSyncEnum.阿里);
            Assert.Equal(("3300001", "等待买家确认收货", "256.00", "12.00", "阿里"), (alibaba.OrderNo, alibaba.OrderState, alibaba.SumPrice, alibaba.Freight, alibaba.MallType));
            Assert.Equal(new DateTime(2026, 12, 3, 10, 0, 0), alibaba.CreatedOn);
            Assert.Equal(("YD3001", "韵达快递", "2026-12-04 15:00:00"), (alibaba.Trades[0].TrackingNumber, alibaba.Trades[0].LogisticsCompany, alibaba.Trades[0].Date));

            // GetOrderPay adds the payment number, time and amount breakdown to the order data.
            var paid = buyer.GetOrderPay("3100001", MallTypeToSyncEnum.淘宝);
            Assert.Equal(("2026120122001100", new DateTime(2026, 12, 1, 10, 5, 0), "128.00", "10.00", "卖家已发货"), (paid.ZFBTranNo, paid.PaymentTime, paid.SumPrice, paid.Freight, paid.OrderState));
            Assert.Equal(new[] { "商品总价", "运费" }, paid.AmountDetails.Select(a => a.Name));
            Assert.Equal(("SF1001", "2026-12-02 09:00:00"), (paid.Trades.Single().TrackingNumber, paid.Trades.Single().Date));

            var alibabaPaid = buyer.GetOrderPay("3300001", MallTypeToSyncEnum.阿里);
            Assert.Equal(("2026120322001300", new DateTime(2026, 12, 3, 10, 30, 0), "YD3001"), (alibabaPaid.ZFBTranNo, alibabaPaid.PaymentTime, alibabaPaid.Trades.Single().TrackingNumber));

            var logistics = buyer.GetTaoBaoLogisticsInfo("3100001");
            Assert.Equal(("顺丰速运", "SF1001", "2026-12-02 09:00:00"), (logistics.LogisticsCompany, logistics.TrackingNumber, logistics.Date));

            // Tracking number and carrier come back through out parameters.
            buyer.GetTraceInfoForAPI("3100002", out var mailNo, out var cpName);
            Assert.Equal(("YT2002", "圆通速递"), (mailNo, cpName));
        }

        [Fact]
        public void BuyerOrderLists_OnePage()
        {
            var buyer = Buyer();
            // The first order in the range has no payment number, and exactly one other order
            // follows it.
            var orders = buyer.GetTaoBaoBuyerList(new DateTime(2026, 11, 25), new DateTime(2026, 12, 10));
            Assert.Equal(("3100003", null), (orders[0].OrderNo, orders[0].ZFBTranNo));
            var taobao = orders.Skip(1).Single();
            Assert.Equal(("3100001", "2026120122001100", new DateTime(2026, 12, 1, 10, 5, 0)), (taobao.OrderNo, taobao.ZFBTranNo, taobao.PaymentTime));

            // The 1688 list takes only a start time and returns a single order here.
            var alibaba = buyer.GetAlBBBuyerList(new DateTime(2026, 12, 1)).Single();
            Assert.Equal(("3300001", "2026120322001300", new DateTime(2026, 12, 3, 10, 0, 0), new DateTime(2026, 12, 3, 10, 30, 0), "YD3001"), (alibaba.OrderNo, alibaba.ZFBTranNo, alibaba.CreatedOn, alibaba.PaymentTime, alibaba.Trades.Single().TrackingNumber));
        }

        [Fact]
        public void PinduoduoItem_WithCookie_AndBehindTheLoginWall()
        {
            // new WebBrowser() 在没有 X 显示的 Mono 上抛出 "Could not open display"：登录不能运行，以公开的 _cookie 无界面抓取
            var capture = new PddDataCapture(null) { _cookie = "PDDAccessToken=7d1f" };
            // The capture is built with null and its public _cookie is set directly, so no browser
            // login is needed.
            var url = "https://mobile.yangkeduo.com/goods.html?goods_id=9101";
            var item = capture.GetItem(url, true);
            Assert.Equal(("收纳盒", "拼拼家居", "9.90", "https://img.pddpic.com/9101.jpg"), (item.ProductName, item.ShopName, item.RmbPrice, item.Background));
            Assert.Equal("1:11", item.SkuMaps.Single().SkuValue);
            Assert.Equal(new[] { "白色", "灰色" }, item.TaoBaoSkuList.Single().Skus.Select(s => s.Name));

            // Passing false for the second argument makes the same URL return null.
            Assert.Null(capture.GetItem(url, false));
        }
    }
}
