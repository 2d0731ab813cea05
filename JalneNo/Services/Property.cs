/*
 * Describes one product property with the same four JSON keys as ProductProperty plus a value_desc
 * field, all read as strings by Newtonsoft.
 */
using Newtonsoft.Json;

namespace JalneNo.Services
{
    /**
     * 商品属性
     */
    public class Property
    {
        [JsonProperty("prop_name")]
        public string PropName { get; set; }
        
        [JsonProperty("prop_id")]
        public string PropId { get; set; }
        
        [JsonProperty("value_id")]
        public string ValueId { get; set; }
        
        [JsonProperty("value_name")]
        public string ValueName { get; set; }
        
        [JsonProperty("value_desc")]
        public string ValueDesc { get; set; }
    }
}
