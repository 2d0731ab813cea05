/*
 * Models a product scraped from a mall page for purchasing, with its spec groups, SKU price map,
 * images and blacklist flags. The SKU map appears both as raw JSON in SkuMap and parsed into
 * SkuMaps. TaoBaoSku groups spec values (Skus), and each TaoBaoSkuMap ties one SKU value string to
 * its price. TaoBaoAndTmallPrice carries the price, spec and stock check done at order time,
 * including error and sold-out flags.
 */
using System.Collections.Generic;
using Mellatec.Api.Enums;

namespace Mellatec.Api.Domain
{
    /// <summary>
    /// 采购商品（各商城页面抓取的结果）
    /// </summary>
    public class TaoBaoItem
    {
        public string ProductName { get; set; }
        public string ProductId { get; set; }
        public string ProductUrl { get; set; }
        public string Background { get; set; }
        /// <summary>
        /// Ids, prices and the category are strings here, so callers parse them as needed.
        /// </summary>
        public string CategoryId { get; set; }
        /// <summary>
        /// 目标币种价格
        /// </summary>
        public string Price { get; set; }
        /// <summary>
        /// 来源币种价格
        /// </summary>
        public string RmbPrice { get; set; }
        public string ShopId { get; set; }
        public string ShopName { get; set; }
        public string Currency { get; set; }
        /// <summary>
        /// SKU 映射（JSON）
        /// </summary>
        public string SkuMap { get; set; }
        public string Description { get; set; }
        public string DescriptionUrl { get; set; }
        public long MallId { get; set; }
        /// <summary>
        /// 采购源 1中国 2当地
        /// </summary>
        public int PurchasingSiteId { get; set; }
        /// <summary>
        /// Tells which mall or page type the item came from; see ProductSourceEnums.
        /// </summary>
        public ProductSourceEnums ProductSource { get; set; }
        public bool IsShelves { get; set; }
        /// <summary>
        /// Two separate blacklist flags, one of them only for the name.
        /// </summary>
        public bool IsBlacklist { get; set; }
        public bool IsNameBlacklist { get; set; }
        public bool Credibility { get; set; }
        /// <summary>
        /// All three lists start empty, so they can be added to without a null check.
        /// </summary>
        public List<string> Imgs { get; set; } = new List<string>();
        public List<TaoBaoSku> TaoBaoSkuList { get; set; } = new List<TaoBaoSku>();
        public List<TaoBaoSkuMap> SkuMaps { get; set; } = new List<TaoBaoSkuMap>();
    }

    /// <summary>
    /// 规格组
    /// </summary>
    public class TaoBaoSku
    {
        public string Name { get; set; }
        public List<Skus> Skus { get; set; } = new List<Skus>();
    }

    /// <summary>
    /// 规格值
    /// </summary>
    public class Skus
    {
        public string Name { get; set; }
        public string Value { get; set; }
        public string BackgroundUrl { get; set; }
    }

    public class TaoBaoSkuMap
    {
        public string OutSkuId { get; set; }
        /// <summary>
        /// The SKU's spec value string, which links a map entry to the spec values in
        /// TaoBaoSkuList.
        /// </summary>
        public string SkuValue { get; set; }
        public string Price { get; set; }
    }

    public class JDSkuMap
    {
        public string SkuId { get; set; }
        public string Price { get; set; }
        /// <summary>
        /// Carries a price both in the source currency and in RMB.
        /// </summary>
        public string RMBPrice { get; set; }
    }

    /// <summary>
    /// 阶梯价
    /// </summary>
    public class StepPrice
    {
        /// <summary>
        /// Name kept as spelled; it is the quantity from which Price applies.
        /// </summary>
        public int MixNum { get; set; }
        public decimal Price { get; set; }
    }

    /// <summary>
    /// 下单时商品的价格、规格与库存
    /// </summary>
    public class TaoBaoAndTmallPrice
    {
        /// <summary>
        /// When IsError is set, ErrorMsg explains it and the price fields should not be relied on.
        /// </summary>
        public bool IsError { get; set; }
        public string ErrorMsg { get; set; }
        public bool IsSoldOut { get; set; }
        /// <summary>
        /// Field name kept as spelled; it holds the freight.
        /// </summary>
        public decimal Feight { get; set; }
        public decimal OriginalPrice { get; set; }
        /// <summary>
        /// Both the original and the promotion price are kept, so callers choose which one to
        /// charge.
        /// </summary>
        public decimal PromotionPrice { get; set; }
        public string SkuId { get; set; }
        public string SkuTitle { get; set; }
        public string SkuValue { get; set; }
        public string SellType { get; set; }
    }
}
