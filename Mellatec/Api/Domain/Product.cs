/*
 * Models a catalog product with its images, attribute map and SKUs. Each ProductSku carries a
 * price and stock and lists its spec values as ProductSkuItem entries. HasSKU tells whether the
 * Skus list applies.
 */
using System.Collections.Generic;

namespace Mellatec.Api.Domain
{
    /// <summary>
    /// 商品目录中的商品
    /// </summary>
    public class Product
    {
        public string ProductName { get; set; }
        public string ImageUrl { get; set; }
        public string OutId { get; set; }
        public string OutUrl { get; set; }
        public string ShopName { get; set; }
        public string Description { get; set; }
        public string Currency { get; set; }
        public long CategoryId { get; set; }
        public long ShopId { get; set; }
        public long MallId { get; set; }
        /// <summary>
        /// Weight and prices are decimal here, unlike the string prices of the collected item
        /// types.
        /// </summary>
        public decimal Weight { get; set; }
        /// <summary>
        /// Named as the lowest sale price; nothing in this class computes it from Skus, so whoever
        /// fills the product must set it.
        /// </summary>
        public decimal LowestSalePrice { get; set; }
        public bool HasSKU { get; set; }
        public List<ItemImg> ItemImgs { get; set; } = new List<ItemImg>();
        /// <summary>
        /// Keyed by Attributes instances, which define no Equals or GetHashCode, so keys compare by
        /// reference: two Attributes objects with the same AttributeName are two different keys.
        /// </summary>
        public Dictionary<Attributes, AttributesValue> Propertys { get; set; } = new Dictionary<Attributes, AttributesValue>();
        public List<ProductSku> Skus { get; set; } = new List<ProductSku>();
    }

    public class ProductSku
    {
        public string OutSkuId { get; set; }
        public decimal SalePrice { get; set; }
        public int Stock { get; set; }
        /// <summary>
        /// A text SKU code kept beside OutSkuId, the source's own id.
        /// </summary>
        public string SKU { get; set; }
        public List<ProductSkuItem> SkuItems { get; set; } = new List<ProductSkuItem>();
    }

    public class ProductSkuItem
    {
        public string AttributeName { get; set; }
        public string ValueName { get; set; }
        public string ImageUrl { get; set; }
        /// <summary>
        /// Free text slot on the SKU item with no stated format.
        /// </summary>
        public string TempValue { get; set; }
    }

    public class ItemImg
    {
        public string Url { get; set; }
    }

    /// <summary>
    /// 商品属性名
    /// </summary>
    public class Attributes
    {
        public string AttributeName { get; set; }
    }

    public class AttributesValue
    {
        public string AliasName { get; set; }
        public string ValueStr { get; set; }
    }
}
