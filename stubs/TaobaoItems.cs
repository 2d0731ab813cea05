// 淘宝商品的替身数据（data/taobao.json）：DAJI、Dorbetix 与淘宝全球 IOP 三个替身共用的商品，
// 给出接口形式的商品详情（驼峰命名；IOP 用 Snake 转成下划线命名）与按关键词、排序、分页的搜索。
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;

namespace Mellatec.Stubs
{
    public class TaobaoItems
    {
        public JObject Data { get; }

        public TaobaoItems(string dataPath)
        {
            Data = JObject.Parse(File.ReadAllText(dataPath));
        }

        public JObject Item(string itemId) => (JObject)Data["items"].FirstOrDefault(i => (string)i["itemId"] == itemId);

        /// <summary>
        /// 商品详情：中文标题与规格，language 不是中文时另附英文（multiLanguageInfo）；没有 SKU 的商品只有一个 skuId 为 0 的 SKU
        /// </summary>
        public JObject Detail(JObject item, string language)
        {
            var english = language != "zh";
            JArray Properties(JToken sku, bool en) => new JArray(sku["props"].Select(p => new JObject(new JProperty("propId", p[0]), new JProperty("propName", p[en ? 2 : 1]),
                new JProperty("valueId", p[3]), new JProperty("valueName", p[en ? 5 : 4]))));
            var skus = item["skus"].Any()
                ? item["skus"].Select(s => new JObject(new JProperty("skuId", s["skuId"]), new JProperty("price", s["price"]), new JProperty("promotionPrice", s["promotionPrice"]),
                    new JProperty("quantity", s["quantity"]), new JProperty("picUrl", s["picUrl"]), new JProperty("properties", Properties(s, false))))
                : new[] { new JObject(new JProperty("skuId", 0), new JProperty("price", item["price"]), new JProperty("promotionPrice", item["promotionPrice"]), new JProperty("quantity", item["stock"]), new JProperty("properties", new JArray())) };
            return new JObject(new JProperty("itemId", item["itemId"]), new JProperty("title", item["title"]), new JProperty("description", item["description"]),
                new JProperty("shopId", item["shopId"]), new JProperty("shopName", item["shopName"]), new JProperty("price", item["price"]), new JProperty("promotionPrice", item["promotionPrice"]),
                new JProperty("itemResource", "taobao"), new JProperty("picUrls", item["picUrls"]), new JProperty("skuList", new JArray(skus)),
                new JProperty("propertyImageList", new JArray(item["propertyImages"].Select(p => new JObject(new JProperty("properties", p["properties"]), new JProperty("imageUrl", p["imageUrl"]))))),
                new JProperty("multiLanguageInfo", new JObject(new JProperty("language", english ? "en" : "zh"), new JProperty("title", item[english ? "titleEn" : "title"]),
                    new JProperty("skuProperties", new JArray(item["skus"].Select(s => new JObject(new JProperty("skuId", s["skuId"]), new JProperty("properties", Properties(s, english)))))))));
        }

        /// <summary>
        /// 标题（中文或英文）含关键词每个词的商品，按价格或销量排序（PRICE_ASC/PRICE_DESC/SALE_QTY_ASC/SALE_QTY_DESC），第 pageNo 页
        /// </summary>
        public JArray Search(string keyword, string sort, int pageNo, int pageSize, string language)
        {
            var words = keyword.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            var found = Data["items"].Where(i => words.All(w => ((string)i["title"] + " " + (string)i["titleEn"]).IndexOf(w, StringComparison.OrdinalIgnoreCase) >= 0));
            var key = sort != null && sort.StartsWith("PRICE") ? "promotionPrice" : "sold";
            if (sort != null)
                found = sort.EndsWith("DESC") ? found.OrderByDescending(i => (long)i[key]) : found.OrderBy(i => (long)i[key]);
            return new JArray(found.Skip((pageNo - 1) * pageSize).Take(pageSize).Select(i => new JObject(new JProperty("itemId", i["itemId"]), new JProperty("title", i["title"]),
                new JProperty("mainImageUrl", i["picUrls"][0]), new JProperty("price", ((long)i["promotionPrice"] / 100m).ToString("0.00")), new JProperty("shopName", i["shopName"]),
                new JProperty("inventory", i["skus"].Any() ? i["skus"].Sum(s => (long)s["quantity"]) : (long)i["stock"]),
                new JProperty("multiLanguageInfo", new JObject(new JProperty("language", language), new JProperty("title", i[language == "zh" ? "title" : "titleEn"]))))));
        }

        /// <summary>
        /// 把属性名由驼峰命名改为下划线命名（itemId → item_id）
        /// </summary>
        public static JToken Snake(JToken token)
        {
            if (token is JObject o)
                return new JObject(o.Properties().Select(p => new JProperty(Regex.Replace(p.Name, "([a-z0-9])([A-Z])", "$1_$2").ToLower(), Snake(p.Value))));
            if (token is JArray a)
                return new JArray(a.Select(Snake));
            return token;
        }
    }
}
