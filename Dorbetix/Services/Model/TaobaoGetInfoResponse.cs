/*
 * Holds JSON models for product SKUs and for the item-detail response, plus shared serializer
 * settings. Serialize.ToJson writes a PurchaseProductDto using Converter.Settings, which registers
 * the channel-type and product-status converters and an ISO date converter. TaobaoGetInfoReponse
 * wraps TaobaoGetInfoData in BaseReponse<T>. That data nests multi-language text, properties,
 * property images and a SKU list. Most numeric fields in the item-detail models are non-nullable
 * long, so missing keys read as 0.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using Dorbetix.Services.DORNEVELDomain;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Dorbetix.Services.Model
{
    /// <summary>
    /// Counts and prices here are nullable, so a missing availableCount or salePrice stays null
    /// instead of becoming 0. Status is a ProductStatus? enum, the type for which
    /// Converter.Settings registers ProductStatusConverter.
    /// </summary>
    public class PurchaseProductSkuDto
    {
        [JsonProperty("availableCount", NullValueHandling = NullValueHandling.Ignore)]
        public long? AvailableCount { get; set; }
    
        [JsonProperty("coverUrl")]
        public string CoverUrl { get; set; }
    
        [JsonProperty("domesticShippingFee")]
        public double? DomesticShippingFee { get; set; }
    
        [JsonProperty("imageUrls")]
        public List<string> ImageUrls { get; set; }
    
        [JsonProperty("marketPrice", NullValueHandling = NullValueHandling.Ignore)]
        public double? MarketPrice { get; set; }
    
        [JsonProperty("productSkuId")]
        public string ProductSkuId { get; set; }
    
        [JsonProperty("properties")]
        public List<PurchaseProductSkuPropertyDto> Properties { get; set; }
    
        [JsonProperty("salePrice", NullValueHandling = NullValueHandling.Ignore)]
        public double? SalePrice { get; set; }
    
        [JsonProperty("status", NullValueHandling = NullValueHandling.Ignore)]
        public ProductStatus? Status { get; set; }
    }
    
    public class PurchaseProductSkuPropertyDto
    {
        [JsonProperty("name")]
        public string Name { get; set; }
    
        [JsonProperty("value")]
        public string Value { get; set; }
    }
    
    public static class Serialize
    {
        /// <summary>
        /// Extension method, called as dto.ToJson(). It passes Converter.Settings so the registered
        /// converters apply, whereas BaseDto&lt;T&gt;.FromJson reads with default settings.
        /// </summary>
        public static string ToJson(this PurchaseProductDto self) => JsonConvert.SerializeObject(self, Dorbetix.Services.Model.Converter.Settings);
    }
    
    internal static class Converter
    {
        /// <summary>
        /// One static instance is shared by every caller, and its Converters list is mutable, so
        /// adding to it changes serialization for all users. MetadataPropertyHandling.Ignore treats
        /// keys such as $type as ordinary data. DateParseHandling.None keeps date-like strings as
        /// strings when parsed into untyped values. The IsoDateTimeConverter with AssumeUniversal
        /// reads a timestamp string that has no offset as UTC.
        /// </summary>
        public static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            MetadataPropertyHandling = MetadataPropertyHandling.Ignore,
            DateParseHandling = DateParseHandling.None,
            Converters =
            {
                ChannelTypeConverter.Singleton,
                ProductStatusConverter.Singleton,
                new IsoDateTimeConverter { DateTimeStyles = System.Globalization.DateTimeStyles.AssumeUniversal }
            }
        };
    }

    /// <summary>
    /// BaseReponse&lt;T&gt; supplies the response envelope and TaobaoGetInfoData the payload type
    /// inside it.
    /// </summary>
    public class TaobaoGetInfoReponse : BaseReponse<TaobaoGetInfoData>
    {

    }

    public class TaobaoGetInfoData
    {
        [JsonProperty("description")]
        public string Description { get; set; }

        /// <summary>
        /// ItemId is a long here, though TaobaoGetInfoRequest sends item_id as a string.
        /// </summary>
        [JsonProperty("itemId")]
        public long ItemId { get; set; }

        [JsonProperty("itemResource")]
        public string ItemResource { get; set; }

        /// <summary>
        /// Holds translated title and properties; SkuProperties carries translated property values
        /// per SkuId.
        /// </summary>
        [JsonProperty("multiLanguageInfo")]
        public MultiLanguageInfo MultiLanguageInfo { get; set; }

        [JsonProperty("picUrls")]
        public string[] PicUrls { get; set; }

        /// <summary>
        /// Price and PromotionPrice are non-nullable long, so an absent key reads 0 and a JSON null
        /// fails deserialization; no unit conversion is done here.
        /// </summary>
        [JsonProperty("price")]
        public long Price { get; set; }

        [JsonProperty("promotionPrice")]
        public long PromotionPrice { get; set; }

        [JsonProperty("properties")]
        public DataProperty[] Properties { get; set; }

        [JsonProperty("propertyImageList")]
        public PropertyImageList[] PropertyImageList { get; set; }

        [JsonProperty("shopId")]
        public long ShopId { get; set; }

        [JsonProperty("shopName")]
        public string ShopName { get; set; }

        [JsonProperty("skuList")]
        public SkuList[] SkuList { get; set; }

        [JsonProperty("tags")]
        public string[] Tags { get; set; }

        [JsonProperty("title")]
        public string Title { get; set; }
    }

    public class MultiLanguageInfo
    {
        [JsonProperty("language")]
        public string Language { get; set; }

        [JsonProperty("properties")]
        public MultiLanguageInfoProperty[] Properties { get; set; }

        [JsonProperty("skuProperties")]
        public SkuProperty[] SkuProperties { get; set; }

        [JsonProperty("title")]
        public string Title { get; set; }
    }

    public class MultiLanguageInfoProperty
    {
        [JsonProperty("propId")]
        public long PropId { get; set; }

        [JsonProperty("propName")]
        public string PropName { get; set; }

        [JsonProperty("valueId")]
        public long ValueId { get; set; }

        [JsonProperty("valueName")]
        public string ValueName { get; set; }
    }

    public class SkuProperty
    {
        [JsonProperty("properties")]
        public SkuPropertyProperty[] Properties { get; set; }

        [JsonProperty("skuId")]
        public long SkuId { get; set; }
    }

    public class SkuPropertyProperty
    {
        [JsonProperty("propId")]
        public long PropId { get; set; }

        [JsonProperty("propName")]
        public string PropName { get; set; }

        [JsonProperty("valueDesc")]
        public string ValueDesc { get; set; }

        [JsonProperty("valueId")]
        public long ValueId { get; set; }

        [JsonProperty("valueName")]
        public string ValueName { get; set; }
    }

    public class DataProperty
    {
        [JsonProperty("propId")]
        public long PropId { get; set; }

        [JsonProperty("propName")]
        public string PropName { get; set; }

        [JsonProperty("valueId")]
        public long ValueId { get; set; }

        [JsonProperty("valueName")]
        public string ValueName { get; set; }
    }

    public class PropertyImageList
    {
        [JsonProperty("imageUrl")]
        public string ImageUrl { get; set; }

        /// <summary>
        /// Properties here is one string, not an array like the other Properties fields, so any
        /// structure inside it is left unparsed.
        /// </summary>
        [JsonProperty("properties")]
        public string Properties { get; set; }
    }

    public class SkuList
    {
        [JsonProperty("picUrl")]
        public string PicUrl { get; set; }

        [JsonProperty("price")]
        public long Price { get; set; }

        [JsonProperty("promotionPrice")]
        public long PromotionPrice { get; set; }

        /// <summary>
        /// SKU properties reuse SkuPropertyProperty, the same type used by
        /// MultiLanguageInfo.SkuProperties.
        /// </summary>
        [JsonProperty("properties")]
        public SkuPropertyProperty[] Properties { get; set; }

        /// <summary>
        /// Quantity is non-nullable, so a SKU without a quantity key reads as 0 and cannot be told
        /// apart from a real 0.
        /// </summary>
        [JsonProperty("quantity")]
        public long Quantity { get; set; }

        [JsonProperty("skuId")]
        public long SkuId { get; set; }
    }

    /// <summary>
    /// Carries the same five JSON fields and types as SkuPropertyProperty.
    /// </summary>
    public class SkuListProperty
    {
        [JsonProperty("propId")]
        public long PropId { get; set; }

        [JsonProperty("propName")]
        public string PropName { get; set; }

        [JsonProperty("valueDesc")]
        public string ValueDesc { get; set; }

        [JsonProperty("valueId")]
        public long ValueId { get; set; }

        [JsonProperty("valueName")]
        public string ValueName { get; set; }
    }
}
