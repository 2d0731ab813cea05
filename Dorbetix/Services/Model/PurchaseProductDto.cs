/*
 * Holds a purchased product's categories, plus two JSON converters that read and write ChannelType
 * and ProductStatus values, nullable or not, as their names.
 */
using System;
using System.Collections.Generic;
using Dorbetix.Services.DORNEVELDomain;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Dorbetix.Services.Model
{
    /// <summary>
    /// 采购商品
    /// </summary>
    public class PurchaseProductDto
    {
        [JsonProperty("categories")]
        public List<string> Categories { get; set; }
    }

    /// <summary>
    /// 渠道类型与其名称（如 "Taobao"）互转
    /// </summary>
    internal class ChannelTypeConverter : StringEnumConverter
    {
        /// <summary>
        /// A shared instance, so serializer settings can reuse one converter.
        /// </summary>
        public static readonly ChannelTypeConverter Singleton = new ChannelTypeConverter();

        /// <summary>
        /// Limiting CanConvert to ChannelType stops this converter from taking over other enums
        /// when it is registered in shared settings.
        /// </summary>
        public override bool CanConvert(Type t) => t == typeof(ChannelType) || t == typeof(ChannelType?);
    }

    /// <summary>
    /// 商品状态与其名称（如 "OnSale"）互转
    /// </summary>
    internal class ProductStatusConverter : StringEnumConverter
    {
        public static readonly ProductStatusConverter Singleton = new ProductStatusConverter();

        public override bool CanConvert(Type t) => t == typeof(ProductStatus) || t == typeof(ProductStatus?);
    }
}
