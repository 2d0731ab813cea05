/*
 * Drives the product, search, auth and purchase services resolved from Kernel, and also calls the
 * JalneNoManager client directly, all against the in-process stubs. xUnit builds a new instance
 * for each test, so the constructor starts the shared stub server and runs
 * Server.Program.RegisterServices again before every test. The purchase test reseeds account rows
 * through TestDb and works with two accounts whose calls return differently shaped codes. IopToken
 * ties the direct client calls to the orders created for account 3002.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JalneNo.Services;
using Mellatec.Api.Enums;
using Mellatec.Api.JalneNoDtos;
using Mellatec.Server.Services.Contracts;
using Xunit;

namespace Mellatec.Tests
{
    /// <summary>
    /// 020 淘宝服务（经 Kernel）与 009 淘宝全球客户端，对 DAJI、Dorbetix 与 IOP 的替身
    /// </summary>
    public class TaobaoServicesTests
    {
        /// <summary>
        /// Written as the SessionKey of account 3002 and also passed straight to JalneNoManager, so
        /// the direct client can read back orders the service created for that account.
        /// </summary>
        private const string IopToken = "50000601a07zRhtz9pFbWq1d2c3e4f5g6h7i8j9k0";

        public TaobaoServicesTests()
        {
            StubHosts.Start();
            Server.Program.RegisterServices();
        }

        /// <summary>
        /// Each call gets a fresh order id, MT followed by the first 10 hex digits of a new Guid.
        /// Every line carries the same Price 39.9 whatever the product, so a total that differs
        /// from quantity × 39.9 shows the service priced the line from product data.
        /// </summary>
        private static CreatePurchaseOrderInput Order(params (string ProductId, string SkuId, long Qty)[] lines) => new CreatePurchaseOrderInput
        {
            OrderId = "MT" + Guid.NewGuid().ToString("N").Substring(0, 10), Currency = "CNY", PlannedAmount = 200, Token = "1", Remark = "尽快发货",
            Address = new ReceiverAddressInput { Receiver = "王仓库", Telephone = "13800000000", Country = "CN", ProvinceName = "广东省", CityName = "广州市", DistrictName = "白云区", Address = "集运仓 3 号" },
            Lines = lines.Select(l => new CreatePurchaseOrderLineInput { ProductId = l.ProductId, SkuId = l.SkuId, Qty = l.Qty, Title = "商品 " + l.ProductId, Price = 39.9, ChannelType = "Taobao" }).ToList()
        };

        [Fact]
        public void ProductDetail_TitlesPriceImagesAndTheSkusInStock()
        {
            var service = Kernel.GetService<ITaobaoProductMultilingualService>();
            var item = service.GetProductDetials("652874391022");
            Assert.Equal(("夏季纯棉短袖T恤男", "Men's summer cotton T-shirt", "39.9", "棉语旗舰店", "https://img.alicdn.example/tee-main.jpg", 2), (item.ProductNameCN, item.ProductNameEN, item.RmbPrice, item.ShopName, item.MasterImg, item.Imgs.Count));
            // The SKUs are expected in exactly this order; 4880003 has its own price, 42.9, which
            // differs from the item price of 39.9.
            Assert.Equal(new[] { "4880001 黑色;M Black;M 39.9 25", "4880002 黑色;L Black;L 39.9 12", "4880003 白色;M White;M 42.9 8" }, item.SkuMap.Select(s => $"{s.OutSkuId} {s.CnTitle} {s.EnTitle} {s.RmbPrice} {s.StockQty}"));
            // ImgUrl?. turns a value without an image into an empty text after @, which is how the
            // sizes M and L appear; only the file name after the last slash is compared.
            Assert.Equal(new[] { "颜色分类/Color: 黑色=Black@tee-black.jpg, 白色=White@tee-white.jpg", "尺码/Size: M=M@, L=L@" },
                item.Skus.Select(a => $"{a.Name}/{a.AttributeEnName}: " + string.Join(", ", a.Values.Select(v => $"{v.Name}={v.AttributeValueEnName}@{v.ImgUrl?.Split('/').Last()}"))));
            var single = service.GetProductDetials("671203558814");
            // An item with no SKU variants is expected to give an empty SkuMap and a price at item
            // level.
            Assert.Equal(("25.9", 0), (single.RmbPrice, single.SkuMap.Count));
            // An id the stub does not know should give null rather than throw.
            Assert.Null(service.GetProductDetials("1"));
        }

        [Fact]
        public void Search_InTheOrderOfEachSort_AFailingReplyEmpty()
        {
            var service = Kernel.GetService<ITaobaoProductMultilingualService>();
            // Keeps the first three digits of each result id, which is enough to tell the three
            // stub items 652, 671 and 688 apart.
            string Ids(GoodsListSortType sort) => string.Join(",", service.GetProductList("T恤", 1, 10, sort).Select(i => i.OutId.Substring(0, 3)));
            // RMB_PRICE_ASC puts 671 (25.9) before 652 (39.9), and RMB_PRICE_DESC is expected to
            // be its exact reverse.
            Assert.Equal(("652,671,688", "671,652,688", "688,652,671", "688,652,671", "671,652,688"),
                (Ids(GoodsListSortType.Default), Ids(GoodsListSortType.RMB_PRICE_ASC), Ids(GoodsListSortType.RMB_PRICE_DESC), Ids(GoodsListSortType.SALE_QTY_ASC), Ids(GoodsListSortType.SALE_QTY_DESC)));
            var first = service.GetProductList("cotton", 1, 1, GoodsListSortType.Default).Single();
            // The search result formats the price as 39.90 with two decimals, while the detail
            // call gives 39.9.
            Assert.Equal(("Men's summer cotton T-shirt", "夏季纯棉短袖T恤男", "39.90", 1), (first.ProductEnName, first.ProductCnNmae, first.RMBPrice, first.MallId));
            // An empty keyword is the failing reply in the test name, and it is expected to give
            // an empty list, not an exception.
            Assert.Empty(service.GetProductList("", 1, 10, GoodsListSortType.Default));
        }

        [Fact]
        public void Tokens_FromACode_RefreshedFromTheRefreshToken_ABadCodeRefused()
        {
            var service = Kernel.GetService<ITaobaoAuthService>();
            var token = service.GenerateAccessToken("3_501234_Xk29QwLm");
            Assert.Equal(("buyer@mellatec.example", "2200781234", "86400"), (token.Account, token.AccountId, token.ExpiresIn));
            // A refresh must produce a different access token while keeping the same account.
            var refreshed = service.RefreshAccessToken(token.RefreshToken);
            Assert.NotEqual(token.AccessToken, refreshed.AccessToken);
            Assert.Equal("buyer@mellatec.example", refreshed.Account);
            // A second exchange of the same code is refused, so codes are single use. Failures are
            // expected as an AggregateException whose Message is the remote error text.
            Assert.Equal("Invalid authorization code", Assert.Throws<AggregateException>(() => service.GenerateAccessToken("3_501234_Xk29QwLm")).Message);
            // The earlier refresh already spent this refresh token, so reusing it is expected to
            // fail.
            Assert.Equal("The specified refresh token is invalid or expired", Assert.Throws<AggregateException>(() => service.RefreshAccessToken(token.RefreshToken)).Message);
        }

        [Fact]
        public void PurchaseOrders_PreviewCreatePayCancelAndGet_ForEachKindOfAccount()
        {
            // Account 3001 points at key row 1 (type 2, no session key), and account 3002 points
            // at key row 2 (type 3, session key IopToken).
            TestDb.Execute("DELETE FROM basic.MallAgentAccounts; DELETE FROM basic.Open1688KeyInfos;" +
                "INSERT INTO basic.Open1688KeyInfos (Id, AppKey, AppSecret, AccountTypeId, MasterAccountId) VALUES (1, 'dorbetix-mellatec', 's', 2, 3001), (2, '501234', 's', 3, 3002);" +
                $"INSERT INTO basic.MallAgentAccounts (AccountId, Open1688Id, SessionKey) VALUES (3001, 1, NULL), (3002, 2, '{IopToken}')");
            var service = Kernel.GetService<ITaobaoPurchaseService>();

            // Two lines of 652874391022 are expected to give a single fee entry, so fees are per
            // item id, not per line.
            var audit = service.PreviewOrderForAudit(Order(("652874391022", "4880001", 1), ("652874391022", "4880003", 1), ("688410275536", null, 1)));
            // The format :0.## drops trailing zeros, so a fee of 6.00 prints as 6.
            Assert.Equal(new[] { "652874391022:6", "688410275536:8" }, audit.FeeItems.Select(f => $"{f.ItemId}:{f.PostFee:0.##}"));

            var preview = service.PreviewPurchaseOrder(Order(("652874391022", "4880001", 2), ("688410275536", null, 1), ("671203558814", null, 3), ("999", null, 1)));
            Assert.Equal(new[] { "999 商品不存在或已下架" }, preview.UnavailableLines.Select(l => $"{l.ProductId} {l.ErrorMessage}"));
            // Worked example for the second order: 3 × 25.9 = 77.7 with a domestic fee of 0, even
            // though the input Price is 39.9. Math.Round to two places keeps floating-point sums
            // such as 3 × 25.9 from printing stray digits.
            Assert.Equal(new[] { "8:156.8 [652874391022×2=85.8, 688410275536×1=77]", "0:77.7 [671203558814×3=77.7]" },
                preview.Orders.Select(o => $"{o.DomesticShippingFee}:{o.EstimateAmount} [" + string.Join(", ", o.Lines.Select(l => $"{l.ProductId}×{l.Qty}={Math.Round(l.EstimateAmount.Value, 2)}")) + "]"));

            // Two orders on account 3001 are created; one is paid and the other cancelled, and
            // paying the cancelled one is then expected to return 409.
            var created = service.CreatePurchaseOrder(3001, Order(("652874391022", "4880002", 2)));
            var other = service.CreatePurchaseOrder(3001, Order(("671203558814", null, 1)));
            Assert.Equal("200", service.PayOrder(3001, created.PurchaseOrderId.ToString(), "付款").Code);
            Assert.Equal("200", service.CancelOrder(3001, other.PurchaseOrderId.ToString(), "不要了").Code);
            Assert.Equal("409", service.PayOrder(3001, other.PurchaseOrderId.ToString(), "付款").Code);
            var paid = service.GetPurchaseOrder(3001, created.PurchaseOrderId.ToString());
            // ActualAmount 85.8 equals 2 × 39.9 = 79.8 plus 6, the fee the audit preview gave for
            // this item.
            Assert.Equal(("Paid", 85.8, "652874391022 4880002 2 39.9"), (paid.Status, paid.ActualAmount, string.Join(";", paid.Lines.Select(l => $"{l.ProductId} {l.SkuId} {l.Qty} {l.Price}"))));
            Assert.NotNull(paid.Lines[0].OriginalOrderId);
            // 7100001 is a fixed order id that the stub already holds in transit; it is read with
            // true, and its Packages list is then checked.
            var shipped = service.GetPurchaseOrder(3001, "7100001", true);
            Assert.Equal(("InTransit", "中通快递 78541236987412 InTransit"), (shipped.Status, string.Join(";", shipped.Packages.Select(p => $"{p.Company} {p.TrackingNumber} {p.Status}"))));

            var global = service.CreatePurchaseOrder(3002, Order(("652874391022", "4880001", 1)));
            var globalOther = service.CreatePurchaseOrder(3002, Order(("688410275536", null, 1)));
            Assert.NotEqual(global.PurchaseOrderId, globalOther.PurchaseOrderId);
            // The order is read back through the client so the receiver fields can be compared
            // with the address passed in the input.
            var receiver = new JalneNoManager(IopToken).GetPurchaseOrderList(global.PurchaseOrderId.ToString()).Data.PurchaseOrders.Single().Receiver;
            Assert.Equal(("王仓库", "广东省", "广州市", "白云区", "集运仓 3 号", "13800000000"), (receiver.Name, receiver.Province, receiver.City, receiver.District, receiver.Address, receiver.Phone));
            // 4880004 is not among the item's SKUs in SkuMap, so the create call is expected to
            // fail with the remote message.
            Assert.Equal("SKU 4880004 of item 652874391022 does not exist or is out of stock", Assert.Throws<AggregateException>(() => service.CreatePurchaseOrder(3002, Order(("652874391022", "4880004", 1)))).Message);
            // For account 3002 a successful pay returns a null Code and a successful cancel
            // returns 0. Cancelling the paid order and paying the cancelled order return named
            // error codes instead.
            Assert.Null(service.PayOrder(3002, global.PurchaseOrderId.ToString(), "").Code);
            Assert.Equal("0", service.CancelOrder(3002, globalOther.PurchaseOrderId.ToString(), "不要了").Code);
            Assert.Equal("PurchaseOrderStatusError", service.CancelOrder(3002, global.PurchaseOrderId.ToString(), "不要了").Code);
            Assert.Equal("PAY_FAILED", service.PayOrder(3002, globalOther.PurchaseOrderId.ToString(), "").Code);
            var globalOrder = service.GetPurchaseOrder(3002, global.PurchaseOrderId.ToString());
            // The status comes back as the raw WAIT_SELLER_SEND_GOODS text, not the Paid value
            // seen for account 3001.
            Assert.Equal((global.PurchaseOrderId, "WAIT_SELLER_SEND_GOODS", "652874391022 4880001 1"), (globalOrder.PurchaseOrderId, globalOrder.Status, string.Join(";", globalOrder.Lines.Select(l => $"{l.ProductId} {l.SkuId} {l.Qty}"))));
        }

        [Fact]
        public void TaobaoGlobalCalls_Orders_Logistics_Fees_Items_AndImageSearch()
        {
            // The client is built directly from the seeded session key, without going through
            // Kernel or the account tables.
            var manager = new JalneNoManager(IopToken);
            var order = manager.GetPurchaseOrderList("2000000001").Data.PurchaseOrders.Single();
            Assert.Equal(("SHIPPED", "YT9988776655"), (order.Status, order.SubPurchaseOrders.Single().LogisticNumber));
            var logistics = manager.GetLogisticsDetail("2000000001001").Result.Data.PnmLogisticsDetails.Single();
            Assert.Equal(("圆通速递", 2), (logistics.LogisticsPartner.Single().Company, logistics.LogisticsTraces.Count));
            // Printed without a format string, these fees read 6.00 and 8.00; the audit preview
            // formats the same fees as 6 and 8.
            var fees = manager.GetProductLogisticPrice(new List<long> { 652874391022, 688410275536 }, new ReceiverAddressInput { Country = "CN", ProvinceName = "广东省", CityName = "广州市" });
            Assert.Equal(new[] { "652874391022:6.00", "688410275536:8.00" }, fees.Select(f => $"{f.MpId}:{f.PostFee}"));
            var detail = manager.GetProductsDetails(652874391022);
            // The raw PromotionPrice is 3990, a hundred times the 39.9 that the multilingual
            // service gives for the same item.
            Assert.Equal(("652874391022", "Men's summer cotton T-shirt", "3990"), (detail.ItemId, detail.MultiLanguageInfo.Title, detail.SkuList[0].PromotionPrice));
            // With a page size of 2 under PRICE_ASC, the cheaper 671203558814 comes first,
            // matching the ascending order at service level.
            Assert.Equal(new[] { 671203558814L, 652874391022L }, manager.GetProductList("T恤", 1, 2, "PRICE_ASC").PageData.Select(p => p.ItemId));
            // Only the returned ImageId is used, and it feeds the image search below.
            var imageId = manager.GetImageId("iVBORw0KGgoAAAANSUhEUgAAAAIAAAACCAIAAAD91JpzAAAADklEQVR4nGMQAQMGCAUABp4A8UKtZ7MAAAAASUVORK5CYII=").ImageId;
            Assert.Equal(new[] { "652874391022", "688410275536" }, manager.GetImgSearch(imageId).Select(p => p.ItemId));
            // For an item without variants, the order-side SkuList holds one entry whose SkuId is
            // "0".
            var product = manager.GetProductForOrder(671203558814);
            Assert.Equal(("纯棉T恤女 宽松", "T恤", "0"), (product.Title, product.CategoryName, product.SkuList.Single().SkuId));
            // A token the stub rejects makes the call fail with the remote message wrapped in an
            // AggregateException.
            Assert.Equal("The specified access token is invalid or expired", Assert.Throws<AggregateException>(() => new JalneNoManager("expired").GetProductsDetails(1)).Message);
        }
    }
}
