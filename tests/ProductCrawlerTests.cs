/*
 * Runs each shop crawler over saved pages and JSON and pins what it extracts. Page loads a
 * fixture, and Item and Product choose the crawler class by site name and build it with fixed
 * arguments. Summary flattens a TaoBaoItem into one '|'-separated line, so a single InlineData
 * string fixes every field at once. The remaining tests probe order-time helpers, pages with parts
 * cut out, login pages, freight and promotion in detail JSON, a category tree and a cookie-gated
 * fetch.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Mellatec.Api.Domain;
using Mellatec.WebCrawler.Service.ProductWebCrawler;
using Xunit;

namespace Mellatec.Tests
{
    /// <summary>
    /// 022 各商城的页面爬虫：页面取自 tests/data/crawlers（及替身服务的数据），换算到泰铢、泰国加价（tests/App.config 的 rateJson）
    /// </summary>
    public class ProductCrawlerTests
    {
        public ProductCrawlerTests()
        {
            // Some tests fetch by URL rather than reading a file, so the hosts are started before
            // any crawler runs.
            StubHosts.Start();
        }

        /// <summary>
        /// Names starting with "shop/" resolve under data and all others under data/crawlers:
        /// "shop/1688-8001.html" is read from data/shop/1688-8001.html, and "jd.html" from
        /// data/crawlers/jd.html.
        /// </summary>
        private static string Page(string file) =>
            File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, file.StartsWith("shop/") ? "data" : "data/crawlers", file));

        /// <summary>
        /// Crawlers that take language, currency and country get "CN", "THB" and "TH"; the extra
        /// numeric arguments are passed as written. Any name not listed, such as "Ali", builds
        /// AliWebCrawlerService with no page at all, ignoring html and url, which is why that row
        /// is nearly empty.
        /// </summary>
        private static TaoBaoItem Item(string site, string html, string url)
        {
            switch (site)
            {
                case "Bigc": return new BigcWebCrawlerService(html, url, "CN", "THB", "TH", 6).Item;
                case "Central": return new CentralWebCrawlerService(html, url, "CN", "THB", "TH").Item;
                case "KARMART": return new KARMARTWebCrawlerService(html, url, "CN", "THB", "TH").Item;
                case "Konvy": return new KonvyWebCrawlerService(html, url, "CN", "THB", "TH", 6).Item;
                case "LAZADA": return new LAZADAWebCrawlerService(html, url, "CN", "THB", "TH").Item;
                case "Looksi": return new LooksiWebCrawlerService(html, url, "CN", "THB", "TH").Item;
                case "PowerBuy": return new PowerBuyWebCrawlerService(html, url, "CN", "THB", "TH").Item;
                case "Shopee": return new ShopeeWebCrawlerService(html, url, "CN", "THB", "TH").Item;
                case "Street": return new StreetWebCrawlerService(html, url, "CN", "THB", "TH").Item;
                case "THANN": return new THANNWebCrawlerService(html, url, "CN", "THB", "TH", 6).Item;
                case "Tops": return new TopsWebCrawlerService(html, url, "CN", "THB", "TH", 6).Item;
                case "AiLiYo": return new AiLiYoWebCrawlerService(html, url, "CN", "THB", "TH").Item;
                case "DangDang": return new DangDangWebCrawlerService(html, url, "CN", "THB", "TH", 6).Item;
                case "YiCaiShow": return new YiCaiShowWebCrawlerService(html, url, "CN", "THB", "TH").Item;
                case "YiShang": return new YiShangWebCrawlerService(html, url, "CN", "THB", "TH").Item;
                // Ruyibaoonline takes only a decimal besides page and URL, and its row's price is
                // exactly five times the source price (18.50 → 92.50).
                case "Ruyibaoonline": return new RuyibaoonlineWebCrawlerService(html, url, 5m).Item;
                case "RuyibaoonlineTmall": return new RuyibaoonlineTmallWebCrawlerService(html, url, "CN", "THB", "TH", 6).Item;
                case "JD": return new JDWebCrawlerService(html, url, "CN", "THB", "TH", 6).Item;
                case "YMX": return new YMXWebCrawlerService(html, url, "CN", "THB", "TH").Item;
                case "TaoTmall": return new TaoTmallWebCrawlerService(html, url, "CN", "THB", "TH", 6).Item;
                case "NewTaoTmall": return new NewTaoTmallWebCrawlerService(html, url, "CN", "THB", "TH", 6, 5m).Item;
                case "TaoBao": return new TaoBaoWebCrawlerService(html, url, "CN", "THB", "TH", 6).Item;
                case "TianMao": return new TianMaoWebCrawlerService(html, url, "CN", "THB", "TH", 6).Item;
                case "ALBB": return new ALBBWebCrawlerService(html, url, "CN", "THB", "TH", 6).Item;
                default: return new AliWebCrawlerService().Item;
            }
        }

        /// <summary>
        /// Product uses the shorter constructors; any name not listed falls through to
        /// YiShangWebCrawlerService.
        /// </summary>
        private static Product Product(string site, string html, string url)
        {
            switch (site)
            {
                case "ALBB": return new ALBBWebCrawlerService(html, url, 1m).Product;
                case "JD": return new JDWebCrawlerService(html, url).Product;
                case "TaoBao": return new TaoBaoWebCrawlerService(html, url).Product;
                case "TianMao": return new TianMaoWebCrawlerService(html, url).Product;
                case "NewTaoTmall": return new NewTaoTmallWebCrawlerService(html, url, 1m).Product;
                // For these four crawlers, Item is evaluated and thrown away before Product is
                // read on the same instance.
                case "AiLiYo": { var crawler = new AiLiYoWebCrawlerService(html, url); _ = crawler.Item; return crawler.Product; }
                case "YMX": { var crawler = new YMXWebCrawlerService(html, url); _ = crawler.Item; return crawler.Product; }
                case "YiCaiShow": { var crawler = new YiCaiShowWebCrawlerService(html, url); _ = crawler.Item; return crawler.Product; }
                default: { var crawler = new YiShangWebCrawlerService(html, url); _ = crawler.Item; return crawler.Product; }
            }
        }

        /// <summary>
        /// 名称|编号|主图|原币价|换算价|币种|店铺|商城|来源|可信|规格组|SKU 映射（没有 SkuMaps 时为 SkuMap 文本）
        /// </summary>
        private static string Summary(TaoBaoItem item) => string.Join("|", item.ProductName, item.ProductId, item.Background, item.RmbPrice, item.Price, item.Currency,
            item.ShopName, item.MallId, item.ProductSource, item.Credibility, string.Join(";", item.TaoBaoSkuList.Select(g => g.Name + ":" + string.Join(",", g.Skus.Select(s => s.Name)))),
            item.SkuMaps.Count > 0 ? string.Join(";", item.SkuMaps.Select(m => m.OutSkuId + "=" + m.Price)) : Regex.Replace(item.SkuMap ?? "", @"\s", ""));

        /// <summary>
        /// Rows follow Summary's field order, and an empty field shows as "||". Thai-shop rows
        /// convert at 1.2 times (Bigc 39.00 → 46.80, PowerBuy 15,990 → 19188.00), while the source
        /// text keeps its commas. Several RMB rows convert at six times (DangDang 89.00 → 534.00,
        /// JD 3999.00 → 23994.00), and a range converts end by end (59.00-62.00 → 354.00-372.00).
        /// TaoBao and TianMao keep the source price. The same mtop-5.json differs between TaoTmall
        /// and NewTaoTmall only in MallId and source.
        /// </summary>
        [Theory]
        [InlineData("Bigc", "bigc.html", "https://www.bigc.co.th/fish-sauce.html", "น้ำปลาแท้ 700 มล.||https://www.bigc.co.th/media/fish-sauce.jpg|39.00|46.80|THB|Bigc|23|B2CBigc|False||")]
        [InlineData("Central", "central.html", "https://www.central.co.th/bag.html", "กระเป๋าถือหนัง|CT-1001|https://www.central.co.th/img/bag.jpg|1290|1548.00|THB|Central|31|B2CCentral|False||")]
        [InlineData("KARMART", "karmart.html", "https://dev.karmarts.co.th/shop/index.php?route=product&product_id=2001", "ลิปสติก Cathy Doll|KM-2001|https://dev.karmarts.co.th/image/lip.jpg|159|190.80|THB|咔萌|111034|KARMART|False|สี:Red,Pink|")]
        [InlineData("Konvy", "konvy.html", "https://www.konvy.com/snail.html", "Snail White Cream 50ml||https://www.konvy.com/img/snail.jpg|590|708.00|THB|konvy|116066|Konvy|False||")]
        [InlineData("LAZADA", "lazada.html", "https://www.lazada.co.th/products/band.html", "Xiaomi Mi Band 8(需要给客服留言)||https://th-live.slatic.net/p/band.jpg|1,290.00|1548.00|THB|LAZADA|116075|LAZADA|False|Color Family:Black,需要给客服留言|")]
        [InlineData("Looksi", "looksi.html", "https://looksi.com/shirt.html", "Linen Shirt|LK-3001|https://looksi.com/img/shirt.jpg|890|1068.00|THB|looksi|116081|looksi|False|Size:S,M|")]
        [InlineData("PowerBuy", "powerbuy.html", "https://www.powerbuy.co.th/tv.html", "LG Smart TV 55|PB-4001|https://www.powerbuy.co.th/img/tv.jpg|15,990|19188.00|THB|PowerBuy|37|PowerBuy|False||")]
        [InlineData("Shopee", "shopee.html", "https://shopee.co.th/tote.html", "Cotton Tote Bag|SP-5001|https://cf.shopee.co.th/file/tote.jpg|199|238.80|THB|Shopee|19|LannaSho|False|Colour:Beige,Navy|")]
        [InlineData("Street", "street.html", "https://www.11street.co.th/sneakers.html", "Canvas Sneakers|ST-6001|https://cf.shopee.co.th/file/sneakers.jpg|990|1188.00|THB|Street|44|StreetSoho|False|Size:39,40|")]
        [InlineData("THANN", "thann.html", "https://www.thann.co.th/product/lotion", "Aromatic Wood Body Lotion||https://www.thann.co.th/img/lotion.jpg|1450|1740.00|THB|THANN|111037|Taoer|False||")]
        [InlineData("Tops", "tops.html", "https://www.tops.co.th/rice.html", "Jasmine Rice 5 kg||https://www.tops.co.th/img/rice.jpg|165.00|198.00|THB|Tops|23|Tops|False||")]
        [InlineData("AiLiYo", "ailiyo.html", "http://ailiyo.com/products/a105.html", "Lace Dress A-105|Lace Dress A-105|http://ailiyo.com/images/a105.jpg||768.00||AILIYO|0|_35|False|颜色:白色,黑色|")]
        [InlineData("DangDang", "dangdang.html", "http://product.dangdang.com/1300001.html", "纯棉衬衫|1300001|http://img3m.ddimg.cn/shirt.jpg|89.00|534.00|RMB|当当优品|13|DangDang|False|颜色:白色;尺码:M,L|[{\"SkuId\":\"1300002\",\"Price\":\"534.00\",\"Color\":\"白色\",\"Size\":\"M\",\"RmbPrice\":\"89.00\"},{\"SkuId\":\"1300003\",\"Price\":\"474.00\",\"Color\":\"白色\",\"Size\":\"L\",\"RmbPrice\":\"79.00\"}]")]
        [InlineData("YiCaiShow", "yicaishow.html", "http://www.yicaishow.com/shop_gmw1/products.aspx?sku=Y201", "雪纺连衣裙|Y201|http://www.yicaishow.com/upfile/y201.jpg||894.00||衣偲Show|0|YiCaiShow|False|颜色:粉色,米色|")]
        [InlineData("YiShang", "yishang.html", "http://www.91pf.net/detail.asp?id=301", "韩版卫衣|YS301|http://www.91pf.net/pic/ys301.jpg||270.00||易尚前线|0|YiShangQianXian|False|尺码:M,L;颜色:灰色,黑色|")]
        [InlineData("Ruyibaoonline", "ruyibaoonline.html", "http://www.ruyibaoonline.com/buyforme/l688/801", "保温杯|801|https://cbu01.alicdn.com/img/r801.jpg|18.50|92.50|RMB|永康杯业|15|RuyibaoonlineAlibaba|False|颜色:红色,蓝色;容量:350ml,500ml|")]
        [InlineData("RuyibaoonlineTmall", "ruyibaoonline-tmall.html", "http://www.ruyibaoonline.com/p/901", "羊毛围巾|901|https://img.alicdn.com/r901.jpg|57.4|344.40|RMB|天猫店铺|2|Ruyibaoonline|False|颜色:驼色,灰色|")]
        [InlineData("JD", "jd.html", "https://item.jd.com/100012.html", "机械键盘 K8|100012|//img14.360buyimg.com/n1/k8.jpg|3999.00|23994.00|RMB|键盘旗舰店|3|JD|False||")]
        [InlineData("JD", "jd-colours.html", "https://item.jd.com/100012.html", "机械键盘 K8|100012|//img14.360buyimg.com/n1/k8.jpg|3999.00|23994.00|RMB|键盘旗舰店|3|JD|False|颜色:黑色,白色|[{\"SkuId\":\"100012\",\"Price\":\"23994.00\",\"RMBPrice\":\"3999.00\"},{\"SkuId\":\"100013\",\"Price\":\"25194.00\",\"RMBPrice\":\"4199.00\"}]")]
        [InlineData("YMX", "ymx.html", "https://www.amazon.com/dp/B08KTZ8249", "Kindle Paperwhite|B08KTZ8249|https://m.media-amazon.com/images/I/kindle.jpg||5879.58||亚马逊|60|Amazon|False|Color:Black,Agave Green;Storage:8 GB,16 GB|{\"0_0\":\"B08KTZ8249\",\"1_1\":\"B08KTZ8250\"}")]
        [InlineData("TaoTmall", "mtop-5.json", "https://hws.m.taobao.com/cache/wdetail/5.0/?id=6101", "羊绒围巾|6101|https://img.alicdn.com/imgextra/m6101.jpg|299.00|1794.00|RMB|羊绒旗舰店|2|TaoTmallApi|False|颜色:黑色,白色|3001=299.00;3002=319.00")]
        [InlineData("NewTaoTmall", "mtop-5.json", "https://hws.m.taobao.com/cache/wdetail/5.0/?id=6101", "羊绒围巾|6101|https://img.alicdn.com/imgextra/m6101.jpg|299.00|1794.00|RMB|羊绒旗舰店|1|NewTaoBao|False|颜色:黑色,白色|3001=299.00;3002=319.00")]
        [InlineData("NewTaoTmall", "shop/mtop-6001.json", "https://acs.m.taobao.com/h5/mtop.taobao.detail.getdetail/6.0/?data={}", "纯棉短袖T恤|6001|//img.alicdn.com/imgextra/t6001.jpg|59.00-62.00|354.00-372.00|RMB|棉品小店|1|NewTaoBao|False|颜色:黑色,白色|9001=59.00;9002=62.00")]
        [InlineData("TaoBao", "taobao.html", "https://item.taobao.com/item.htm?id=5002", "纯棉卫衣|5002|https://img.alicdn.com/imgextra/t5002.jpg|45.00|45.00|RMB|卫衣工厂店|1|TaoBao|True|颜色:黑色,白色|5102=43.00;5103=45.00")]
        [InlineData("TianMao", "tmall.html", "https://detail.tmall.com/item.htm?id=4002", "桑蚕丝连衣裙|4002|https://img.alicdn.com/imgextra/m4002.jpg|259.00|259.00|RMB|丝绸旗舰店|2|TMALL2|True|尺码:S,M|4201=239.00;4202=259.00")]
        [InlineData("ALBB", "shop/1688-8001.html", "https://detail.1688.com/offer/8001.html", "纯棉袜子|8001|https://cbu01.alicdn.com/img/8001.jpg|13.00|78.00|RMB|义乌棉织厂|15|AliBaba1688Item|False|颜色:红色,蓝色;尺码:M,L|s11=75.00;s21=66.00;s12=78.00")]
        [InlineData("Ali", null, "https://s.1688.com/selloffer/offer_search.htm", "|||||RMB||1|_1688|False||")]
        public void Item_OfEachSite(string site, string file, string url, string expected)
        {
            // A null file name means an empty page, used by the catch-all row.
            Assert.Equal(expected, Summary(Item(site, file == null ? "" : Page(file), url)));
        }

        /// <summary>
        /// Fields are name, OutId, shop, currency, lowest sale price, image URLs, description,
        /// properties, and SKUs as "OutSkuId=SalePrice/Stock/SKU". Prices here are source prices:
        /// ALBB's lowest, 11.00, is its s21 SKU. YMX 139.99 matches 5879.58 in its Item row, 42
        /// times, while AiLiYo 128.00, YiCaiShow 149 and YiShang 45 match 768.00, 894.00 and
        /// 270.00, six times each.
        /// </summary>
        [Theory]
        [InlineData("ALBB", "shop/1688-8001.html", "https://detail.1688.com/offer/8001.html", "纯棉袜子|8001|义乌棉织厂|RMB|11.00|https://cbu01.alicdn.com/img/8001-1.jpg,https://cbu01.alicdn.com/img/8001-2.jpg|<p>精梳纯棉，透气吸汗</p>|材质=纯棉;产地=义乌|s11=12.50/30/颜色:红色;尺码:M;;s21=11.00/8/颜色:蓝色;尺码:M;;s12=13.00/30/颜色:红色;尺码:L;")]
        [InlineData("JD", "jd.html", "https://item.jd.com/100012.html", "机械键盘 K8|100012|键盘旗舰店|RMB|0|http://img13.360buyimg.com/n1/jfs/t1/k8-1.jpg,http://img13.360buyimg.com/n1/jfs/t1/k8-2.jpg|<div><img src=\"//img30.360buyimg.com/desc1.jpg\"></div>\"|连接方式=有线;轴体=青轴|100012=3999.00/0/")]
        [InlineData("TaoBao", "taobao.html", "https://item.taobao.com/item.htm?id=5002", "纯棉卫衣|5002|卫衣工厂店|RMB|45.00|https://img.alicdn.com/t5002-1_400x400.jpg|<p>全棉面料</p>|材质=棉;厚薄=常规|5102=43.00/10/颜色:黑色;;5103=45.00/0/颜色:白色;")]
        [InlineData("TianMao", "tmall.html", "https://detail.tmall.com/item.htm?id=4002", "桑蚕丝连衣裙|4002|丝绸旗舰店|RMB|239.00|https://img.alicdn.com/m4002-1_480x480.jpg,https://img.alicdn.com/m4002-2_480x480.jpg|<p>桑蚕丝</p>|面料=桑蚕丝|4201=239.00/3/尺码:S;;4202=259.00/2/尺码:M;")]
        [InlineData("NewTaoTmall", "shop/mtop-6001.json", "https://acs.m.taobao.com/h5/mtop.taobao.detail.getdetail/6.0/?data={}", "纯棉短袖T恤|6001|棉品小店|RMB|59.00|https://img.alicdn.com/imgextra/t6001.jpg|<p style=\"white-space: normal;\"><img alt=\"\" id=\"id\" class=\"\" src=\"https://img.alicdn.com/imgextra/t6001.jpg\" style=\"margin: 0px; padding: 0px; border: 0px; vertical-align: middle;\"/></p>|颜色=黑色;颜色=白色|")]
        [InlineData("AiLiYo", "ailiyo.html", "http://ailiyo.com/products/a105.html", "Lace Dress A-105|Lace Dress A-105|AILIYO||128.00||||")]
        [InlineData("YMX", "ymx.html", "https://www.amazon.com/dp/B08KTZ8249", "Kindle Paperwhite|B08KTZ8249|亚马逊||139.99||||")]
        [InlineData("YiCaiShow", "yicaishow.html", "http://www.yicaishow.com/shop_gmw1/products.aspx?sku=Y201", "雪纺连衣裙|Y201|衣偲Show||149||||")]
        [InlineData("YiShang", "yishang.html", "http://www.91pf.net/detail.asp?id=301", "韩版卫衣|YS301|易尚前线||45||||")]
        public void Product_OfEachSite(string site, string file, string url, string expected)
        {
            var product = Product(site, Page(file), url);
            // Every GUID in the description becomes "id" before comparing, which is why the
            // NewTaoTmall row reads id="id"; property names are trimmed.
            Assert.Equal(expected, string.Join("|", product.ProductName, product.OutId, product.ShopName, product.Currency, product.LowestSalePrice,
                string.Join(",", product.ItemImgs.Select(i => i.Url)), Regex.Replace(product.Description ?? "", "[0-9a-f]{8}(-[0-9a-f]{4}){3}-[0-9a-f]{12}", "id"),
                string.Join(";", product.Propertys.Select(p => p.Key.AttributeName.Trim() + "=" + p.Value.ValueStr)),
                string.Join(";", product.Skus.Select(s => s.OutSkuId + "=" + s.SalePrice + "/" + s.Stock + "/" + s.SKU))));
        }
    

        [Fact]
        public void OrderTimeChecks_OnTheItemPage()
        {
            // GetDefPrice gives 49.00 although the Item price is 45.00. IsItemPage and IsShelves
            // read true and false for a live page and are reversed for the not-found page.
            var taobao = new TaoBaoWebCrawlerService(Page("taobao.html"), "https://item.taobao.com/item.htm?id=5002");
            Assert.Equal((true, false, 49.00m), (taobao.IsItemPage(), taobao.IsShelves(), taobao.GetDefPrice()));
            // The SKU map is keyed by the property path text between semicolons.
            Assert.Equal("5103", (string)taobao.GetSkuMap()["skuMap"][";1627207:28320;"]["skuId"]);
            Assert.Equal(new[] { "黑色", "白色" }, taobao.GetItemSku().Single().Skus.Select(s => s.Name));
            // The promotion lookup takes cookie text, and for this path it yields 43.00, the price
            // SKU 5102 carries in the Item row.
            Assert.Equal("43.00", (string)taobao.GetPreferentialPrice(taobao.GetPreferentialJson("_tb_token_=1"))[";1627207:28341;"][0]["price"]);
            var gone = new TaoBaoWebCrawlerService(Page("shop/taobao-notfound.html"), "https://item.taobao.com/item.htm?id=5999");
            Assert.Equal((false, true), (gone.IsItemPage(), gone.IsShelves()));

            var tmall = new TianMaoWebCrawlerService(Page("tmall.html"), "https://detail.tmall.com/item.htm?id=4002");
            Assert.Equal((true, false, 299.00m), (tmall.IsItemPage(), tmall.IsShelves(), tmall.GetDefPrice()));
            Assert.Equal("4202", (string)tmall.GetSkuMap()["skuMap"][";20509:28315;"]["skuId"]);
            Assert.Equal("239.00", (string)tmall.GetPreferentialPrice()["skuMap"]["4201"]["promotionList"][0]["price"]);
            // A bare fragment holding the sold-out block is enough for IsShelves to be true.
            Assert.True(new TianMaoWebCrawlerService("<div id='J_Sold-out-recommend'>此商品已下架</div>", "https://detail.tmall.com/item.htm?id=4003").IsShelves());

            var alibaba = new ALBBWebCrawlerService(Page("shop/1688-8002.html"), "https://detail.1688.com/offer/8002.html", 1m);
            // Minimum quantity 10, with tiers of 2.50 from 10 pieces and 2.00 from 100; a page
            // without SKUs has a null SKU map.
            Assert.Equal((true, 10), (alibaba.IsItemPage(), alibaba.GetMixQty()));
            Assert.Equal(new[] { "10=2.50", "100=2.00" }, alibaba.GetDefPrice().Select(p => p.MixNum + "=" + p.Price));
            Assert.Null(alibaba.GetSkuMap());
            // With the same "30" and cookie, freight is "0" for 8002 and "12.00" for 8001.
            Assert.Equal("0", alibaba.GetProductFreight("30", "__cn_logon__=true"));
            var skus = new ALBBWebCrawlerService(Page("shop/1688-8001.html"), "https://detail.1688.com/offer/8001.html", 1m);
            // The key keeps the separator HTML-escaped, "红色&gt;L", as it stands in the page.
            Assert.Equal("s12", (string)skus.GetSkuMap()["sku"]["skuMap"]["红色&gt;L"]["specId"]);
            Assert.Equal("12.00", skus.GetProductFreight("30", "__cn_logon__=true"));
            Assert.Equal("2", (string)skus.GetProductDetailJson()["beginAmount"]);
            // A login page is not an item page.
            Assert.False(new ALBBWebCrawlerService(Page("shop/1688-login.html"), "https://detail.1688.com/offer/8001.html", 1m).IsItemPage());
        }

        [Fact]
        public void PagesWithAPartMissing_StillRead()
        {
            var street = Page("street.html");
            // With the tbody tags removed, the product code is still found.
            Assert.Equal("ST-6001", Item("Street", street.Replace("<tbody>", "").Replace("</tbody>", ""), "https://www.11street.co.th/sneakers.html").ProductId);
            // Without the price block the price reads "0" rather than throwing.
            Assert.Equal("0", Item("Street", street.Replace("m_price", "sold-out"), "https://www.11street.co.th/sneakers.html").Price);
            // Without the Size title, the group is kept with a null name.
            Assert.Null(Item("Street", street.Replace(" title=\"Size \"", ""), "https://www.11street.co.th/sneakers.html").TaoBaoSkuList.Single().Name);

            // Missing parts give a null name, no properties, or a "0" price instead of an
            // exception.
            Assert.Null(Item("JD", Page("jd.html").Replace("spec-n1", "spec-none"), "https://item.jd.com/100012.html").ProductName);
            Assert.Empty(Product("JD", Page("jd.html").Replace("parameter2", "parameter-none"), "https://item.jd.com/100012.html").Propertys);
            Assert.Equal("0", Item("YMX", Page("ymx.html").Replace("priceblock_ourprice", "price-none"), "https://www.amazon.com/dp/B08KTZ8249").Price);
            // An empty price table still yields one tier, 0=0.
            Assert.Equal(new[] { "0=0" }, new ALBBWebCrawlerService("<html><div id='mod-detail-price'><div class='d-content'><table></table></div></div></html>", "https://detail.1688.com/offer/8003.html", 1m).GetDefPrice().Select(p => p.MixNum + "=" + p.Price));

            // With itemId changed to 4001 and the description path to 4999, the SKU prices come
            // out as 299.00 and 269.00 instead of the unchanged page's 239.00 and 259.00, and the
            // description is empty.
            var tmall = Page("tmall.html").Replace("itemId=4002", "itemId=4001").Replace("/i7/4002/", "/i7/4999/");
            Assert.Equal("4201=299.00;4202=269.00", string.Join(";", Item("TianMao", tmall, "https://detail.tmall.com/item.htm?id=4002").SkuMaps.Select(m => m.OutSkuId + "=" + m.Price)));
            var tmallProduct = Product("TianMao", tmall, "https://detail.tmall.com/item.htm?id=4002");
            Assert.Equal(("4201=299.00;4202=269.00", ""), (string.Join(";", tmallProduct.Skus.Select(s => s.OutSkuId + "=" + s.SalePrice)), tmallProduct.Description));

            // The extra label cell, the missing 产地 value cell, the changed image id and the
            // renamed gallery container leave only 材质=纯棉, no description and no images.
            var alibaba = Product("ALBB", Page("shop/1688-8001.html").Replace("<tbody>", "").Replace("</tbody>", "").Replace("<td class=\"de-feature\">材质", "<td>说明</td><td class=\"de-feature\">材质")
                .Replace("<td class=\"de-value\">义乌</td>", "").Replace("icoss8001", "icoss8999").Replace("tab-content-container", "gallery-none"), "https://detail.1688.com/offer/8001.html");
            Assert.Equal(("材质=纯棉", "", 0), (string.Join(";", alibaba.Propertys.Select(p => p.Key.AttributeName + "=" + p.Value.ValueStr)), alibaba.Description, alibaba.ItemImgs.Count));
            var thann = Page("thann.html");
            // A changed title class leaves the name null; a missing image itemprop leaves
            // Background null but keeps the name.
            Assert.Null(Item("THANN", thann.Replace("entry-title", "page-title"), "https://www.thann.co.th/product/lotion").ProductName);
            var lotion = Item("THANN", thann.Replace("itemprop=\"image\"", ""), "https://www.thann.co.th/product/lotion");
            Assert.Equal(("Aromatic Wood Body Lotion", null), (lotion.ProductName, lotion.Background));
            // An empty group added to the SKU area adds no SKU, so the count stays at 2.
            Assert.Equal(2, Product("TaoBao", Page("taobao.html").Replace("<div class=\"tb-skin\">", "<div class=\"tb-skin\"><dl><dt>说明</dt></dl>"), "https://item.taobao.com/item.htm?id=5002").Skus.Count);
        }

        [Fact]
        public void LoginPage_IsRefused()
        {
            const string login = "<html><body><div id='J_Quick2Static'><input id='TPL_password_2'></div></body></html>";
            // The login markers make Product throw the same message for both crawlers.
            Assert.Equal("该页面已跳转到了登录页，无法抓取。", Assert.Throws<Exception>(() => new TaoBaoWebCrawlerService(login, "https://item.taobao.com/item.htm?id=5002").Product).Message);
            Assert.Equal("该页面已跳转到了登录页，无法抓取。", Assert.Throws<Exception>(() => new TianMaoWebCrawlerService(login, "https://detail.tmall.com/item.htm?id=4002").Product).Message);
        }

        [Fact]
        public void MtopFreightAndPromotion()
        {
            var url = "https://acs.m.taobao.com/h5/mtop.taobao.detail.getdetail/6.0/";
            var shirt = new NewTaoTmallWebCrawlerService(Page("shop/mtop-6001.json"), url, 1m);
            // Freight comes from the detail JSON, 8.00 for 6001 and 0 for 6002; of these three
            // files only 6003 has an activity.
            Assert.Equal(("8.00", false), (shirt.GetProductFreight(), shirt.GetProductActivity()));
            var soap = new NewTaoTmallWebCrawlerService(Page("shop/mtop-6002.json"), url, 1m);
            Assert.Equal(("0", false), (soap.GetProductFreight(), soap.GetProductActivity()));
            Assert.True(new NewTaoTmallWebCrawlerService(Page("shop/mtop-6003.json"), url, 1m).GetProductActivity());
            // Not-found data sets IsShelves on the item.
            Assert.True(new NewTaoTmallWebCrawlerService(Page("shop/mtop-notfound.json"), url, 1m).Item.IsShelves);
            // Product is read first, and Item afterwards still has its single image.
            _ = shirt.Product;
            Assert.Equal(1, shirt.Item.Imgs.Count);
            var broken = new NewTaoTmallWebCrawlerService("{\"data\":{\"trade\":{}}}", url, 1m);
            // With an empty trade block Item is null, and a second read is null as well rather
            // than throwing.
            Assert.Equal((null, null), (broken.Item, broken.Item));

            Assert.Equal("12.00", new TaoTmallWebCrawlerService(Page("mtop-5.json"), "https://hws.m.taobao.com/cache/wdetail/5.0/?id=6101").GetProductFreight());
            // The text after "::" in the ret message becomes ProductName, and IsShelves is set.
            var gone = new TaoTmallWebCrawlerService("{\"ret\":[\"ERRCODE_QUERY_DETAIL_FAIL::宝贝不存在\"],\"data\":{}}", "https://hws.m.taobao.com/cache/wdetail/5.0/?id=6199").Item;
            Assert.Equal((true, "宝贝不存在"), (gone.IsShelves, gone.ProductName));
        }

        [Fact]
        public void Amazon_CategoryTree_AndBestSellerList()
        {
            var amazon = new AmazonWebCrawlerService();
            // A single root is parsed from the saved home page, with three children whose sublists
            // are not null.
            var tree = amazon.GetAmazonCategory(Page("amazon-home.html")).Single();
            Assert.Equal("Electronics", tree.categoryname);
            Assert.Equal(new[] { "Accessories", "Camera", "Headphones" }, tree.sublist.Select(c => c.categoryname));
            Assert.All(tree.sublist, c => Assert.NotNull(c.sublist));

            // The list is fetched by URL; the second entry is ranked 51 and has an empty score.
            var list = amazon.GetAmazonCategoryProduct("https://www.amazon.com/zgbs/electronics/ref=zg_bs_nav_0");
            Assert.Equal("Electronics", list.category);
            Assert.Equal(new[] { "1|Echo Dot|$49.99|4.7 out of 5 stars|https://www.amazon.com/dp/B0A1", "51|USB-C Cable|$9.99||https://www.amazon.com/dp/B0A2" },
                list.productlist.Select(p => string.Join("|", p.ranking, p.name, p.price, p.score, p.href)));
            // Without the ref part the URL still yields both products, while a deeper category URL
            // yields null.
            Assert.Equal(2, amazon.GetAmazonCategoryProduct("https://www.amazon.com/zgbs/electronics").productlist.Count);
            Assert.Null(amazon.GetAmazonCategoryProduct("https://www.amazon.com/zgbs/electronics/281407/ref=zg_bs_nav_1"));
        }

        [Fact]
        public void Pinduoduo_WithCookie_AndTheLoginWall()
        {
            var url = "https://mobile.yangkeduo.com/goods.html?goods_id=9101";
            // With the access-token cookie the item is read in full, including its single SKU map.
            var item = new PddWebCrawlerService("PDDAccessToken=7d1f").GetItem(url);
            Assert.Equal(("收纳盒", "9101", "拼拼家居", "9.90", 121446L), (item.ProductName, item.ProductId, item.ShopName, item.RmbPrice, item.MallId));
            Assert.Equal("1:11", item.SkuMaps.Single().SkuValue);

            // Without a cookie GetItem returns null and IsShield is set.
            var anonymous = new PddWebCrawlerService("");
            Assert.Null(anonymous.GetItem(url));
            Assert.True(anonymous.IsShield);
        }
    }
}
