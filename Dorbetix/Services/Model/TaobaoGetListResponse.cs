/*
 * Models the item search response: BaseReponse<T> wraps TaobaoGetListData, which holds one page of
 * item summaries along with the page number and page size it reports.
 */
using System.Net.Http;
using Dorbetix.Services.DORNEVELDomain;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Dorbetix.Services.Model
{
    public class TaobaoGetListResponse : BaseReponse<TaobaoGetListData>
    {

    }

    public class TaobaoGetListData
    {
        /// <summary>
        /// The JSON key data maps to a property named PageData, which shares its name with its
        /// element type.
        /// </summary>
        [JsonProperty("data")]
        public PageData[] PageData { get; set; }

        [JsonProperty("pageNo")]
        public long PageNo { get; set; }

        [JsonProperty("pageSize")]
        public long PageSize { get; set; }
    }

    public class PageData
    {
        /// <summary>
        /// Inventory is non-nullable, so a missing count reads 0.
        /// </summary>
        [JsonProperty("inventory")]
        public long Inventory { get; set; }

        [JsonProperty("itemId")]
        public long ItemId { get; set; }

        [JsonProperty("mainImageUrl")]
        public string MainImageUrl { get; set; }

        [JsonProperty("multiLanguageInfo")]
        public MultiLanguagePageInfo MultiLanguageInfo { get; set; }

        /// <summary>
        /// Price is a string in search results, while TaobaoGetInfoData.Price is a long, so
        /// comparing the two needs parsing first.
        /// </summary>
        [JsonProperty("price")]
        public string Price { get; set; }

        [JsonProperty("shopName")]
        public string ShopName { get; set; }

        [JsonProperty("tags")]
        public string[] Tags { get; set; }

        [JsonProperty("title")]
        public string Title { get; set; }
    }

    public class MultiLanguagePageInfo
    {
        [JsonProperty("language")]
        public string Language { get; set; }

        [JsonProperty("title")]
        public string Title { get; set; }
    }

}
