/*
 * Models a product collected from a source mall, with its details, images, specs, SKUs, ladder
 * prices and declaration info. GoodsSkuItem lists each spec, such as colour, with its values.
 * GoodsSku gives one concrete combination of spec values with its own price and stock. AliGoodsSku
 * holds 1688's two-level form, in which each first-level value owns its second-level values.
 * GoodsListItem is the lighter row used in lists.
 */
using System.Collections.Generic;

namespace Mellatec.Api.Domain.Items
{
    /// <summary>
    /// 采集到的商品（详情、阶梯价、规格与 SKU）
    /// </summary>
    public class GoodsSearchItem
    {
        public string GoodsName { get; set; }
        public string ProductNameCN { get; set; }
        public string ProductNameEN { get; set; }
        public string OutID { get; set; }
        public string Url { get; set; }
        /// <summary>
        /// Prices in this file are strings, apart from LadderPrice, so callers must parse them
        /// before doing any arithmetic.
        /// </summary>
        public string RmbPrice { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// Minimum order quantity; it is an int, so it defaults to 0 when the source gives none.
        /// </summary>
        public int MinQuantity { get; set; }
        public string MallId { get; set; }
        public string MallName { get; set; }
        public string MasterImg { get; set; }
        public string ShopName { get; set; }
        public string CreatedByName { get; set; }
        public long CategoryId { get; set; }
        public DeclaredInfo DeclaredInfo { get; set; }
        /// <summary>
        /// 已下架
        /// </summary>
        public bool IsShelves { get; set; }
        public int? BatchNumber { get; set; }
        public Unit ProUnit { get; set; }
        /// <summary>
        /// All the list members start empty except AliValues, which is null unless the item came
        /// with 1688 two-level specs.
        /// </summary>
        public List<string> Imgs { get; set; } = new List<string>();
        public List<GoodsSkuItem> Skus { get; set; } = new List<GoodsSkuItem>();
        public List<GoodsSku> SkuMap { get; set; } = new List<GoodsSku>();
        public List<LadderPrice> LadderPrices { get; set; } = new List<LadderPrice>();
        public List<AliGoodsSku> AliValues { get; set; }
    }

    /// <summary>
    /// 一个 SKU：规格值组合（pid:vid;pid:vid）、价格与库存
    /// </summary>
    public class GoodsSku
    {
        public string OutSkuId { get; set; }
        /// <summary>
        /// The combination string described above; it identifies the spec values this SKU stands
        /// for.
        /// </summary>
        public string Value { get; set; }
        public string RmbPrice { get; set; }
        public string ImgUrl { get; set; }
        /// <summary>
        /// Stock for this single combination; the item itself keeps no overall stock figure.
        /// </summary>
        public int StockQty { get; set; }
        public string Title { get; set; }
        public string EnTitle { get; set; }
        public string CnTitle { get; set; }
    }

    /// <summary>
    /// 一个规格（如颜色）及其取值
    /// </summary>
    public class GoodsSkuItem
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string AttributeName { get; set; }
        public string AttributeEnName { get; set; }
        /// <summary>
        /// Position of the spec among the item's specs, for ordering.
        /// </summary>
        public int Index { get; set; }
        public List<SkuItemValue> Values { get; set; } = new List<SkuItemValue>();
    }

    public class SkuItemValue
    {
        public string Value { get; set; }
        public string Name { get; set; }
        public string ImgUrl { get; set; }
        public string RmbPrice { get; set; }
        /// <summary>
        /// ValueId is kept apart from Value and Name, which hold the value's raw form and its
        /// display text.
        /// </summary>
        public string ValueId { get; set; }
        public string AttributeValueName { get; set; }
        public string AttributeValueEnName { get; set; }
    }

    /// <summary>
    /// 1688 的两级规格：第一级的值及其下第二级的值
    /// </summary>
    public class AliGoodsSku
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Value { get; set; }
        public string ImgUrl { get; set; }
        /// <summary>
        /// Second-level values that belong under this first-level value.
        /// </summary>
        public List<SkuItemValue> Values { get; set; } = new List<SkuItemValue>();
    }

    /// <summary>
    /// 阶梯价：起批量（至 EndQuantity）的单价
    /// </summary>
    public class LadderPrice
    {
        public int StartQuantity { get; set; }
        public int? EndQuantity { get; set; }
        public decimal RmbPrice { get; set; }
    }

    /// <summary>
    /// 计量单位
    /// </summary>
    public class Unit
    {
        public string UnitName { get; set; }
        public string EnName { get; set; }
        public string CnName { get; set; }
    }

    /// <summary>
    /// 报关信息
    /// </summary>
    public class DeclaredInfo
    {
        public string CategoryName { get; set; }
    }

    /// <summary>
    /// 商品列表中的一项
    /// </summary>
    public class GoodsListItem
    {
        public string OutId { get; set; }
        public string GoodsName { get; set; }
        public string ProductEnName { get; set; }
        /// <summary>
        /// Field name kept as spelled, because renaming it would change any serialized field name.
        /// </summary>
        public string ProductCnNmae { get; set; }
        public string ImgUrl { get; set; }
        public string RMBPrice { get; set; }
        /// <summary>
        /// MallId is an int here but a string on GoodsSearchItem, so converting between the two
        /// needs a parse.
        /// </summary>
        public int MallId { get; set; }
        public bool IsSelf { get; set; }
    }
}
