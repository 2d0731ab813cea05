using System.Linq;
using OneBoundCrawler.Domian;
using OneBoundCrawler.Request;
using Xunit;

namespace Mellatec.Tests
{
    /// <summary>
    /// 008 万邦数据网关的客户端（替身 stubs/OneBoundHost）
    /// </summary>
    public class OneBoundTests
    {
        public OneBoundTests()
        {
            StubHosts.Start();
        }

        [Fact]
        public void AlibabaItem_LadderPricesTwoLevelSkusAndImages()
        {
            var response = new AlibabaCrawlerData("PE").GetItem(610947572360);
            var item = response.GoodsSearchItem;
            Assert.Equal(("200", "Vestido de verano para mujer, floral rojo", "12.50", 2, "广州花语服饰"), (response.StateCode, item.GoodsName, item.RmbPrice, item.MinQuantity, item.ShopName));
            Assert.Equal(new[] { "https://cbu01.alicdn.com/img/ibank/dress-1.jpg", "https://cbu01.alicdn.com/img/ibank/dress-2.jpg" }, item.Imgs);
            Assert.Equal("https://cbu01.alicdn.com/img/ibank/dress-main.jpg", item.MasterImg);
            Assert.Equal(new[] { "2-49:15.00", "50-199:13.50", "200-:12.50" }, item.LadderPrices.Select(p => $"{p.StartQuantity}-{p.EndQuantity}:{p.RmbPrice}"));
            Assert.Equal(new[] { "颜色:红色,黑色", "尺码:S,M" }, item.Skus.Select(s => s.Name + ":" + string.Join(",", s.Values.Select(v => v.Name))));
            Assert.Equal(new[] { "0:0;1:0=15.00/120/dress-red", "0:0;1:1=15.00/80/dress-red", "0:1;1:0=12.50/0/dress-black", "0:1;1:1=16.00/35/dress-black" },
                item.SkuMap.Select(s => $"{s.Value}={s.RmbPrice}/{s.StockQty}/{s.ImgUrl.Split('/').Last().Replace(".jpg", "")}"));
            Assert.Equal(new[] { "红色:S=15.00#4479310000001,M=15.00#4479310000002", "黑色:S=12.50#4479310000003,M=16.00#4479310000004" },
                item.AliValues.Select(a => a.Value + ":" + string.Join(",", a.Values.Select(v => $"{v.Value}={v.RmbPrice}#{v.ValueId}"))));

            var shoes = new AlibabaCrawlerData("EN").GetItem(623581904417).GoodsSearchItem;
            Assert.Equal(("Men's breathable mesh sneakers", "8", 1, "jinjiang-shoes", 0), (shoes.GoodsName, shoes.RmbPrice, shoes.MinQuantity, shoes.ShopName, shoes.LadderPrices.Count));
            Assert.Equal(new[] { "0:1=shoe-white", "0:10=shoe-black" }, shoes.SkuMap.Select(s => $"{s.Value}={s.ImgUrl.Split('/').Last().Replace(".jpg", "")}"));

            var unknown = new AlibabaCrawlerData("EN").GetItem(1);
            Assert.Equal(("2000", "商品 1 不存在或已下架", null), (unknown.StateCode, unknown.Error_Msg, unknown.GoodsSearchItem));
            Assert.Throws<System.Net.WebException>(() => OneBoundCrawler.HttpClient.HttpClientRespose.Execute("http://127.0.0.1:1/onebound/alibaba/item_get/", "GET"));
        }

        [Fact]
        public void AlibabaSearch_ByEveryWordOfTheQuery()
        {
            var result = new AlibabaCrawlerData("EN").GetList("连衣裙 红色", 1);
            Assert.Equal("200", result.StateCode);
            Assert.Equal(new[] { 610947572360L }, result.item.Select(i => i.num_iid));
            Assert.Equal(new[] { 610947572360L, 635012877240L }, new AlibabaCrawlerData("EN").GetList("dress", 1).item.Select(i => i.num_iid));
        }

        [Fact]
        public void AlibabaRealUrl_FromAShareText()
        {
            var result = new AlibabaRealUrlUtils().GetRealUrl("【1688】女装连衣裙 https://m.1688.com/offer/635012877240.html?spm=a26g8 复制打开");
            Assert.Equal(("200", 635012877240L, "https://detail.1688.com/offer/635012877240.html"), (result.StateCode, result.num_iid, result.url));
            Assert.Equal("https://detail.1688.com/offer/635012877240.html", new AlibabaRealUrlUtils().GetRealUrl("https://detail.1688.com/offerDetail.html?spm=a2615.7691456&offerId=635012877240").url);
            Assert.Equal("2000", new AlibabaRealUrlUtils().GetRealUrl("没有链接的文字").StateCode);
        }

        [Fact]
        public void PinduoduoItem_KeepsTheSkusInStock()
        {
            var response = new PinduoduoCrawlerData().GetItemData(new PinduoduoItemGetRequest { num_iid = "112233445566" });
            var item = response.GoodsSearchItem;
            Assert.Equal(("200", "帆布鞋 学生 百搭", "帆布鞋旗舰店", "121446"), (response.StateCode, item.GoodsName, item.ShopName, item.MallId));
            Assert.Equal(2, item.Imgs.Count);
            Assert.Contains("canvas-black.jpg", item.Description);
            Assert.Equal(new[] { "颜色:白色,黑色", "尺码:38" }, item.Skus.Select(s => s.Name + ":" + string.Join(",", s.Values.Select(v => v.Name))));
            Assert.Equal(new[] { "90001=29.90/5/https://img.pddpic.com/goods/canvas-white.jpg", "90003=31.90/3/https://img.pddpic.com/goods/canvas-black.jpg" },
                item.SkuMap.Select(s => $"{s.OutSkuId}={s.RmbPrice}/{s.StockQty}/{s.ImgUrl}"));
        }
    }
}
