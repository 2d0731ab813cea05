/*
 * Exercises the server's 1688 services from the Kernel container end to end. The constructor
 * starts the stub hosts, registers the server's services and rewrites the agent accounts and app
 * key rows in the ERP database. The tests then call IAlibabaService, IAlibabaDistributionService,
 * IAlibabaSyncLogisticsService and IAlibabaMultilingualService and compare their results with the
 * stub's data. Failures are checked by their message through Error. Several tests depend on the
 * order of calls inside them, such as reading an offer before and after pushing it, or cancelling
 * the same order twice.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using com.alibaba.trade.param;
using Mellatec.Api.Domain.Alibaba;
using Mellatec.Api.Enums;
using Mellatec.Server.Services.Contracts;
using NetOceanSDKLib;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Mellatec.Tests
{
    /// <summary>
    /// 010 的 1688 服务（经 Kernel），对 1688 开放平台网关的替身与 ERP 库中的账号
    /// </summary>
    public class AlibabaProxyTests
    {
        /// <summary>
        /// Session key of account 1160501 as inserted in the constructor, so calls that take a
        /// token act as that buyer.
        /// </summary>
        private const string Buyer = "tok-buyer-1160501";
        /// <summary>
        /// Order id that the order and logistics lookups expect the stub gateway to know; the sync
        /// test also reads its recorded events back by this id.
        /// </summary>
        private const long Order = 2868135792468;

        /// <summary>
        /// xUnit builds a new instance for every test, so this setup runs before each one.
        /// </summary>
        public AlibabaProxyTests()
        {
            StubHosts.Start();
            Server.Program.RegisterServices();
            // Rows are deleted before they are inserted, so a rerun, or a test that changed a
            // session key, starts again from the same accounts. Key rows 3 to 6 each bind an app
            // key to a master account, and only row 4 is marked as the overseas interface;
            // accounts point at them by Open1688Id. Account 1160503 gets a session key named as
            // expired together with a refresh token, and the orders test expects a preview through
            // it to still total 422.70. Is901 is set only on 1160530 and IsRebate only on 1160540.
            TestDb.Execute("DELETE FROM basic.MallAgentAccounts WHERE AccountId > 1000000; DELETE FROM basic.Open1688KeyInfos WHERE Id >= 3;" +
                "INSERT INTO basic.Open1688KeyInfos (Id, AppKey, AppSecret, AccountTypeId, MasterAccountId, IsOverseasInterface) VALUES " +
                "(3, '1688-purchase', 'purchase-secret-c3d4', 1, 1160501, false), (4, '1688-cross', 'cross-secret-g7h8', 1, 1160502, true), (5, '1688-intl', 'intl-secret-e5f6', 1, 1160520, false), (6, '1688-isv-mellatec', 'isv-secret-a1b2', 1, 1160478, false);" +
                "INSERT INTO basic.MallAgentAccounts (AccountId, Open1688Id, SessionKey, RefreshToken, ScopeTypeId, Is901, IsRebate) VALUES " +
                "(1160478, 6, 'tok-wms-1160478', NULL, NULL, false, false), (1160501, 3, 'tok-buyer-1160501', 'refresh-1160501', NULL, false, false), (1160502, 4, 'tok-cross-1160502', NULL, NULL, false, false), " +
                "(1160503, 3, 'tok-expired-1160503', 'refresh-1160503', NULL, false, false), (1160510, 3, 'tok-audit-1160510', NULL, 1, false, false), (1160520, 5, 'tok-intl-1160520', NULL, 2, false, false), " +
                "(1160530, 6, 'tok-fx-1160530', NULL, NULL, true, false), (1160540, 6, 'tok-rebate-1160540', NULL, NULL, false, true)");
        }

        /// <summary>
        /// Builds an order request with one fixed delivery address, customer C1001 and a remark;
        /// each tuple becomes one cargo, and SpecId may be null, as for offer 620001003 below.
        /// </summary>
        private static PreviewOrCreateOrderParam Param(params (long OfferId, string SpecId, int Quantity)[] cargos) => new PreviewOrCreateOrderParam
        {
            Address = new OrderAddress { FullName = "王仓库", Mobile = "13800000000", PostCode = "510000", ProvinceText = "广东省", CityText = "广州市", AreaText = "白云区", Address = "集运仓 3 号" },
            Cargos = cargos.Select(c => new OrderCargo { OfferId = c.OfferId, SpecId = c.SpecId, Quantity = c.Quantity }).ToList(),
            CustomerId = "C1001",
            Remark = "尽快发货"
        };

        /// <summary>
        /// Returns null when the action completes and the exception message when it throws, so an
        /// assertion on an expected message also fails, showing null, if no error occurs.
        /// </summary>
        private static string Error(Action action)
        {
            try { action(); return null; }
            catch (Exception e) { return e.Message; }
        }

        [Fact]
        public void Products_PushGetSearchCategoryTranslate_AndImageSearch()
        {
            var service = Kernel.GetService<IAlibabaService>();
            // Reading an offer before it is pushed is expected to fail; the push on the next line
            // is what lets the later reads of 620001001 return its category.
            Assert.Equal("Offer 620001001 has not been pushed", Error(() => service.GetProduct(Buyer, 620001001)));
            Assert.True(service.PushProduct(Buyer, new List<long> { 620001001 }));
            Assert.Equal("连衣裙", service.GetProduct(Buyer, 620001001).getCategoryName());
            Assert.True(service.PushProduct(Buyer, "C1001", new List<long> { 620001003 }));
            Assert.Equal("运动短裤", service.GetProduct(Buyer, "C1001", 620001003).getCategoryName());
            Assert.Equal(2, service.GetProductsList(Buyer, 1001, "连衣裙").Count);
            // Category 1031920 is expected to carry the same name that the pushed shorts report,
            // while 连衣裙 translates to dress.
            Assert.Equal(("运动短裤", "dress"), (service.GetCategoryName(Buyer, 1031920), service.Translate(Buyer, "连衣裙", "zh", "en")));
            // A phrase with no translation is an error, not an empty result.
            Assert.Equal("Cannot translate 袜子", Error(() => service.Translate(Buyer, "袜子", "zh", "en")));
            Assert.Equal(2, service.ImageSearch(1, "https://cbu01.alicdn.com/img/ibank/620001001-2.jpg").Count);
            Assert.EndsWith("offerId=620001003", service.GetSameProductsUrl("https://cbu01.alicdn.com/img/ibank/620001003-1.jpg"));
            // A token that belongs to no inserted account is expected to be rejected with the
            // invalid token message.
            Assert.Equal("Invalid access_token", Error(() => service.GetCategoryName("stolen-token", 1031920)));
        }

        [Fact]
        public void RefreshToken_SavedToTheAccount()
        {
            // Account 1160501 is one of the two accounts with a refresh token. The new session key
            // must differ from the old one and be written to the account row; the constructor puts
            // the old key back before the next test.
            var token = Kernel.GetService<IAlibabaService>().RefreshToken(1160501);
            Assert.StartsWith("tok-", token);
            Assert.NotEqual(Buyer, token);
            Assert.Equal(token, TestDb.Scalar<string>("SELECT SessionKey FROM basic.MallAgentAccounts WHERE AccountId = 1160501"));
        }

        [Fact]
        public void Orders_PreviewCreateCancelGetPayUrlAndLogistics()
        {
            var service = Kernel.GetService<IAlibabaService>();
            // Ten of spec b4a1-red-m of offer 620001001 and three of offer 620001003 without a
            // spec.
            var cargos = Param((620001001, "b4a1-red-m", 10), (620001003, null, 3));
            var preview = service.PreviewOrder(1160501, cargos);
            // Worked total: 10 × 35.5 = 355 plus 3 × 19.9 = 59.7 gives 414.70, and freight 8
            // brings the amount to pay to 422.70.
            Assert.Equal(("620001001:35.5, 620001003:19.9", 8m, 422.70m), (string.Join(", ", preview.Cargos.Select(c => $"{c.OfferId}:{c.Price}")), preview.Freight, preview.NeedPayAmount));
            // Offer 620001002 yields no preview, and the service is expected to return null rather
            // than throw.
            Assert.Null(service.PreviewOrder(1160501, Param((620001002, null, 1))));
            // The audit preview takes no account and is expected to reach the same total.
            Assert.Equal(422.70m, service.PreviewOrderForAudit(cargos).NeedPayAmount);
            Assert.Equal(422.70m, service.PreviewOrder(1160503, cargos).NeedPayAmount);

            // Account 1160501 uses key row 3, which is not the overseas interface, while 1160502
            // uses row 4, which is. Both orders are expected to charge freight 8; the cross
            // order's 78 leaves 70 for its two dresses.
            var fast = service.CreateAliOrder(1160501, cargos);
            var cross = service.CreateAliOrder(1160502, Param((620001001, null, 2)));
            Assert.Equal((8m, 422.70m, 8m, 78m), (fast.Freight, fast.NeedPayAmount, cross.Freight, cross.NeedPayAmount));
            var address = new AlibabaTradeFastAddress();
            address.setFullName("王仓库");
            var cargo = new AlibabaTradeFastCargo();
            cargo.setOfferId(620001003);
            cargo.setQuantity(1);
            // This overload takes the SDK parameter objects directly and returns the SDK result,
            // whose total is a long, here 2490, rather than a decimal.
            Assert.Equal(2490L, service.CreateAliOrder("YOUR_ALIBABA_ACCESS_TOKEN", address, new List<AlibabaTradeFastCargo> { cargo }, "").getTotalSuccessAmount());
            // These two cross-border calls differ only in the customer id: an empty string and
            // null are expected to fail with different messages.
            Assert.Equal("customerId is required for a cross-border order", Error(() => service.CreateAliOrder("YOUR_ALIBABA_ACCESS_TOKEN", "", address, new List<AlibabaTradeFastCargo> { cargo }, "")));
            Assert.Equal("Missing required parameter customerId", Error(() => service.CreateAliOrder("YOUR_ALIBABA_ACCESS_TOKEN", null, address, new List<AlibabaTradeFastCargo> { cargo }, "")));

            // The pay URL must end with the id of the order just created through 1160502,
            // requested with that account's session key.
            Assert.EndsWith("orderIdList=" + cross.OrderId, service.GetPayUrl("tok-cross-1160502", new List<long> { long.Parse(cross.OrderId) }));
            // Eleven order ids are one more than the limit of ten, so the request is expected to
            // be refused.
            Assert.Equal("单次获取付款链接的订单不能超过10个。", Error(() => service.GetPayUrl(Buyer, Enumerable.Range(1, 11).Select(i => (long)i).ToList())));
            // Cancelling works once; a second cancel of the same order is expected to fail with a
            // message that names its cancelled state.
            Assert.True(service.CancelOrder(1160501, long.Parse(fast.OrderId)));
            Assert.Equal($"Order {fast.OrderId} is cancel and cannot be cancelled", Error(() => service.CancelOrder(1160501, long.Parse(fast.OrderId))));
            // A known order is found and has exactly one logistics record, while an unknown order
            // id throws rather than returning null.
            Assert.NotNull(service.GetAliOrder(1160501, Order));
            Assert.Equal("Order 1 does not exist", Error(() => service.GetAliOrder(1160501, 1)));
            Assert.Single(service.GetLogisticsInfo(1160501, Order));
        }

        [Fact]
        public void Distribution_FenxiaoJxhyMergedCpsAndActivityToken()
        {
            var service = Kernel.GetService<IAlibabaService>();
            // Renders each item as OutId:RMBPrice in list order, so the assertions check the order
            // of the items as well as their prices.
            string Prices(IEnumerable<Mellatec.Api.Domain.Items.GoodsListItem> items) => string.Join(", ", items.Select(i => $"{i.OutId}:{i.RMBPrice}"));
            // With an empty keyword, the keyword query is expected to return only 620001001, while
            // the curated source query returns all three offers.
            Assert.Equal("620001001:29.5", Prices(service.GetFXPorductList(AlibabaEnums.FXQueryType.关键字, "", 1, 10)));
            Assert.Equal("620001001:29.5, 620001002:62, 620001003:19.9", Prices(service.GetFXPorductList(AlibabaEnums.FXQueryType.精选货源, "", 1, 10)));
            // A page of ten sock results is expected to be full, with 630000100 at 9.9 first.
            var socks = service.MergeProductList("袜子", 1, 10, null);
            Assert.Equal((10, "630000100:9.9"), (socks.Count, Prices(socks.Take(1))));
            // Passing category 1031910 keeps only the two dresses.
            Assert.Equal("620001001:29.5, 620001002:62", Prices(service.MergeProductList("连衣裙", 1, 10, 1031910)));

            var distribution = Kernel.GetService<IAlibabaDistributionService>();
            // The rebate account's token is expected to fill the requested page of five.
            Assert.Equal(5, distribution.GetProductsList("tok-rebate-1160540", 1, 5, "袜子", null, null).Count);
            Assert.Contains("offerId=630000200&mediaId=791033&mediaZoneId=810036", distribution.GetPromotionUrl("tok-rebate-1160540", 630000200));
            Assert.NotNull(service.GetErp1688ActivityUserToken("erp-user-7788"));
            // An unknown user token throws instead of giving null.
            Assert.Equal("Invalid user token", Error(() => service.GetErp1688ActivityUserToken("nobody")));
        }

        [Fact]
        public void LogisticsSync_EachEventStoredWithItsCustomers()
        {
            var sync = Kernel.GetService<IAlibabaSyncLogisticsService>();
            var time = new DateTime(2026, 12, 10, 9, 30, 0);
            var customers = new[] { "C1001", "C1002" };
            // Each Sync call records one event for the order and both customers. The seven calls
            // run in the same order as the SyncCode names, and the recorded list is compared in
            // that order.
            Assert.True(sync.SyncPackageAccept(Order, customers, (WMS_PACKAGE_ACCEPT_TYPE)1, time, "广州分拣点", "韵达快递", "4312889900123", 1.5f, 30, 20, 10, null));
            Assert.True(sync.SyncProblem(Order, customers, time, (WMS_PROBLEM_RECEIVE_TYPE)2));
            Assert.True(sync.SyncQC(Order, customers, (WMS_QC_TYPE)1, time, new long[] { 620001001 }, null, 0));
            Assert.True(sync.SyncSgin(Order, customers, (WMS_SIGN_UP_TYPE)1, time, 9001, 9002, "广州", null, null));
            Assert.True(sync.SyncWmsFacility(Order, customers, (WMS_SHIP_TYPE)1, time, 7001, 7002, "顺丰国际"));
            Assert.True(sync.SyncWmsFCShip(Order, customers, (WMS_SHIP_TYPE)1, time, 7001, 7002, "东莞工厂"));
            Assert.True(sync.SyncWmsWarehouse(Order, customers, (WMS_SHIP_TYPE)1, time, 7001, 7002, "曼谷仓"));
            // The recorded events are read from the stub at the AlibabaApiUrl setting with its
            // /openapi part removed, plus /synced for this order.
            var synced = JArray.Parse(new HttpClient().GetStringAsync($"{System.Configuration.ConfigurationManager.AppSettings["AlibabaApiUrl"].Replace("/openapi", "")}/synced?orderId={Order}").Result);
            Assert.Equal(new[] { "收货", "问题件", "质检", "签收", "组提发货", "同步发货工厂", "入仓" }, synced.Select(s => (string)s["syncCode"]));
            // Every event is expected to carry the customer ids joined by a comma, and the time as
            // year, month, day, hour, minute and second digits with no separators.
            Assert.All(synced, s => Assert.Equal(("C1001,C1002", "20261210093000"), ((string)s["customerIds"], (string)s["time"])));
            // The ext object keeps the extension's property names: the first event, the package
            // accept, holds the courier, and the seventh, the warehouse event, holds the warehouse
            // name.
            Assert.Equal(("韵达快递", "曼谷仓"), ((string)synced[0]["ext"]["CourierName"], (string)synced[6]["ext"]["WarehouseName"]));
        }

        [Fact]
        public void Multilingual_DetailListsAndImages()
        {
            var service = Kernel.GetService<IAlibabaMultilingualService>();
            // Requested in English, the dress is expected to show its English title and a price
            // range running from the lowest to the highest ladder price, 29.50 to 35.00 as the
            // ladder below shows. It also expects a minimum quantity of 2 and IsShelves false.
            var dress = service.GetProductDetials(620001001, "en");
            Assert.Equal(("Women's floral summer dress", "29.50-35.00", "连衣裙", "piece", 2, false), (dress.GoodsName, dress.RmbPrice, dress.DeclaredInfo.CategoryName, dress.ProUnit.EnName, dress.MinQuantity, dress.IsShelves));
            // The ladder tiers run from 2 to 9, from 10 to 49 and from 50 with no upper bound,
            // which prints as an empty end.
            Assert.Equal(new[] { "2-9:35.00", "10-49:32.00", "50-:29.50" }, dress.LadderPrices.Select(p => $"{p.StartQuantity}-{p.EndQuantity}:{p.RmbPrice}"));
            Assert.Equal(new[] { "b4a1-red-s 36.00 Red;S 100", "b4a1-red-m 35.50 Red;M 120" }, dress.SkuMap.Select(s => $"{s.OutSkuId} {s.RmbPrice} {s.EnTitle} {s.StockQty}"));
            // Attribute names come in English while their values keep the Chinese text, and Size
            // lists its values S and M in that order.
            Assert.Equal(new[] { "Color: 红色", "Size: S,M" }, dress.Skus.Select(a => $"{a.AttributeEnName}: " + string.Join(",", a.Values.Select(v => v.Name))));
            // In Spanish the shorts have a single price, 19.90, and no SKU entries.
            var shorts = service.GetProductDetials(620001003, "es");
            Assert.Equal(("Pantalones cortos deportivos", "19.90", 0), (shorts.GoodsName, shorts.RmbPrice, shorts.SkuMap.Count));
            Assert.Equal("c7d2-grey 48.00 Grey", service.GetProductDetials(620001004, "en").SkuMap.Select(s => $"{s.OutSkuId} {s.RmbPrice} {s.EnTitle}").Single());
            // An unknown offer gives null here, unlike GetAliOrder above, which throws.
            Assert.Null(service.GetProductDetials(1, "en"));

            // Keeps the part of OutId after its first seven characters, so 620001001 prints as 01.
            string Ids(IEnumerable<Mellatec.Api.Domain.Items.GoodsListItem> items) => string.Join(",", items.Select(i => i.OutId.Substring(7)));
            // Sorts by price and by sales in both directions; dresses 01 and 02 are expected in
            // opposite orders for ascending and descending.
            Assert.Equal(("01,02", "02,01", "01,02", "02,01"), (Ids(service.GetProductList("dress", 1, 10, GoodsListSortType.PriceAsc, "en")), Ids(service.GetProductList("dress", 1, 10, GoodsListSortType.PriceDesc, "en")),
                Ids(service.GetProductList("dress", 1, 10, GoodsListSortType.SaleQtyAsc, "en")), Ids(service.GetProductList("dress", 1, 10, GoodsListSortType.SaleQtyDesc, "en"))));
            // A keyword that only one English title contains yields that single item.
            Assert.Equal("Long chiffon dress", service.GetProductList("chiffon", 1, 10, GoodsListSortType.Default, "en").Single().ProductEnName);
            Assert.Equal("03,01", Ids(service.GetProductForSellerId("b2b-seller-01", "", 1, 10, "en", GoodsListSortType.PriceAsc)));
            Assert.Equal("02", Ids(service.GetRecommendForOfferId(620001001, 1, 10, "en")));
            // The id returned for the uploaded base64 image is passed straight to the image search
            // below.
            var imageId = service.GetImageIdForBase64("iVBORw0KGgoAAAANSUhEUgAAAAIAAAACCAIAAAD91JpzAAAADklEQVR4nGMQAQMGCAUABp4A8UKtZ7MAAAAASUVORK5CYII=");
            Assert.Equal("01,03", Ids(service.GetGoodsListItemForImage(imageId, 1, 10, "en")));
            // A loopback image URL is expected to be refused with an argument error for parameter
            // uri, whose message carries the parameter name on a new line.
            Assert.Equal("Image URL does not resolve to a public address." + Environment.NewLine + "Parameter name: uri", Error(() => service.GetImageIdForUrl("http://127.0.0.1:18090/alibaba/image.jpg")));
        }
    }
}
