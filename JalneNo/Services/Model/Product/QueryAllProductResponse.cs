/*
 * Defines the JSON shapes read from product responses: a product-with-SKUs payload and a keyword
 * search page, each mapped to property names through Newtonsoft JsonProperty attributes. The
 * manager deserializes the whole response into the outer class and returns its data member. Most
 * scalar fields, including prices and quantities, are kept as strings, while search items use long
 * for inventory and item id.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace JalneNo.Services.Model.Product
{
    /**
     * 商品信息查询(含sku)-响应参数
     */
    public class QueryAllProductResponse
    {
        /// <summary>
        /// Wraps the payload found under the response's data key; GetProductForOrder returns only
        /// this member.
        /// </summary>
        [JsonProperty("data")]
        public QueryAllProductData Data { get; set; }
    }

    /// <summary>
    /// Prices, quantities and ids are all strings here, so callers must parse them before doing
    /// arithmetic.
    /// </summary>
    public class QueryAllProductData
    {
        [JsonProperty("quantity")]
        public string Quantity { get; set; }
        
        [JsonProperty("mp_id")]
        public string MpId { get; set; }
        
        [JsonProperty("category_name")]
        public string CategoryName { get; set; }
        
        [JsonProperty("item_id")]
        public string ItemId { get; set; }
        
        [JsonProperty("item_type")]
        public string ItemType { get; set; }
        
        [JsonProperty("description")]
        public string Description { get; set; }
        
        [JsonProperty("pic_urls")]
        public List<string> PicUrls { get; set; }
        
        [JsonProperty("begin_amount")]
        public string BeginAmount { get; set; }
        
        [JsonProperty("shop_name")]
        public string ShopName { get; set; }
        
        [JsonProperty("title")]
        public string Title { get; set; }
        
        [JsonProperty("product_unit")]
        public string ProductUnit { get; set; }
        
        [JsonProperty("user_nick")]
        public string UserNick { get; set; }
        
        [JsonProperty("promotion_price")]
        public string PromotionPrice { get; set; }
        
        [JsonProperty("shop_id")]
        public string ShopId { get; set; }
        
        [JsonProperty("category_id")]
        public string CategoryId { get; set; }
        
        [JsonProperty("category_path")]
        public string CategoryPath { get; set; }
        
        [JsonProperty("price")]
        public string Price { get; set; }
        
        /// <summary>
        /// Each SKU carries its own price, stock and property list; Newtonsoft leaves this null if
        /// the key is missing from the response.
        /// </summary>
        [JsonProperty("sku_list")]
        public List<ProductSku> SkuList { get; set; }
        
        [JsonProperty("status")]
        public string Status { get; set; }
    }

    public class ProductSku
    {
        /// <summary>
        /// Both mp_skuId and sku_id are kept; the manager's order lines send a field named
        /// mp_skuId.
        /// </summary>
        [JsonProperty("mp_skuId")]
        public string MpSkuId { get; set; }
        
        [JsonProperty("quantity")]
        public string Quantity { get; set; }
        
        [JsonProperty("price")]
        public string Price { get; set; }
        
        [JsonProperty("postFee")]
        public string PostFee { get; set; }
        
        [JsonProperty("sku_id")]
        public string SkuId { get; set; }
        
        [JsonProperty("pic_url")]
        public string PicUrl { get; set; }
        
        [JsonProperty("promotion_price")]
        public string PromotionPrice { get; set; }
        
        /// <summary>
        /// Each entry holds a property id and name with one value id and name for this SKU.
        /// </summary>
        [JsonProperty("properties")]
        public List<ProductProperty> Properties { get; set; }
        
        [JsonProperty("status")]
        public string Status { get; set; }
    }

    public class ProductProperty
    {
        [JsonProperty("prop_name")]
        public string PropName { get; set; }
        
        [JsonProperty("prop_id")]
        public string PropId { get; set; }
        
        [JsonProperty("value_id")]
        public string ValueId { get; set; }
        
        [JsonProperty("value_name")]
        public string ValueName { get; set; }
    }
}

namespace JalneNo.Services
{
    /// <summary>
    /// The outer data key holds the page object rather than the items, so the items sit at
    /// data.data in the JSON.
    /// </summary>
    public class ItemSearchResponse
    {
        [JsonProperty("data")]
        public ItemSearchData PageData { get; set; }
    }

    public class ItemSearchData
    {
        [JsonProperty("data")]
        public PageData[] PageData { get; set; }
        
        /// <summary>
        /// Page number and size are read back as long, while the manager sends them from int
        /// values.
        /// </summary>
        [JsonProperty("page_no")]
        public long PageNo { get; set; }
        
        [JsonProperty("page_size")]
        public long PageSize { get; set; }
    }

    public class PageData
    {
        [JsonProperty("inventory")]
        public long Inventory { get; set; }
        
        [JsonProperty("item_id")]
        public long ItemId { get; set; }
        
        [JsonProperty("main_image_url")]
        public string MainImageUrl { get; set; }
        
        /// <summary>
        /// Holds a language code and a title alongside the item's own title field.
        /// </summary>
        [JsonProperty("multi_language_info")]
        public MultiLanguageInfo MultiLanguageInfo { get; set; }
        
        [JsonProperty("price")]
        public string Price { get; set; }
        
        [JsonProperty("shop_name")]
        public string ShopName { get; set; }
        
        [JsonProperty("tags")]
        public string[] Tags { get; set; }
        
        [JsonProperty("title")]
        public string Title { get; set; }
    }

    public class MultiLanguageInfo
    {
        [JsonProperty("language")]
        public string Language { get; set; }
        
        [JsonProperty("title")]
        public string Title { get; set; }
    }
}
