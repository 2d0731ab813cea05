// 1688 开放平台 SDK 跨境多语言（com.alibaba.fenxiao.crossborder.param）的替身：商品详情、列表页与其中的商品。
using Newtonsoft.Json;

namespace com.alibaba.fenxiao.crossborder.param
{
    public class ProductSearchQueryProductDetailModelProductDetailModel
    {
        [JsonProperty] private string categoryName, subject, subjectTrans, status, sellerOpenId, description;
        [JsonProperty] private long? categoryId;
        [JsonProperty] private int? minOrderQuantity, batchNumber;
        [JsonProperty] private ProductSkuInfo[] productSkuInfos;
        [JsonProperty] private object productAttribute;
        [JsonProperty] private ProductSaleInfo productSaleInfo;
        [JsonProperty] private ProductImage productImage;

        public string getCategoryName() => categoryName;
        public string getSubject() => subject;
        public string getSubjectTrans() => subjectTrans;
        public string getStatus() => status;
        public string getSellerOpenId() => sellerOpenId;
        public string getDescription() => description;
        public long? getCategoryId() => categoryId;
        public int? getMinOrderQuantity() => minOrderQuantity;
        public int? getBatchNumber() => batchNumber;
        public ProductSkuInfo[] getProductSkuInfos() => productSkuInfos;
        public object getProductAttribute() => productAttribute;
        public ProductSaleInfo getProductSaleInfo() => productSaleInfo;
        public ProductImage getProductImage() => productImage;
    }

    public class ProductSaleInfo
    {
        [JsonProperty] private ProductUnitInfo unitInfo;
        [JsonProperty] private ProductPriceRange[] priceRangeList;

        public ProductUnitInfo getUnitInfo() => unitInfo;
        public ProductPriceRange[] getPriceRangeList() => priceRangeList;
    }

    public class ProductUnitInfo
    {
        [JsonProperty] private string unit, transUnit;

        public string getUnit() => unit;
        public string getTransUnit() => transUnit;
    }

    public class ProductPriceRange
    {
        [JsonProperty] private string price;
        [JsonProperty] private int? startQuantity;

        public string getPrice() => price;
        public int? getStartQuantity() => startQuantity;
    }

    public class ProductImage
    {
        [JsonProperty] private string[] images;

        public string[] getImages() => images;
    }

    public class ProductSkuInfo
    {
        [JsonProperty] private int? amountOnSale;
        [JsonProperty] private string specId, price, consignPrice;
        [JsonProperty] private ProductSkuAttribute[] skuAttributes;

        public int? getAmountOnSale() => amountOnSale;
        public string getSpecId() => specId;
        public string getPrice() => price;
        public string getConsignPrice() => consignPrice;
        public ProductSkuAttribute[] getSkuAttributes() => skuAttributes;
    }

    public class ProductSkuAttribute
    {
        [JsonProperty] private long? attributeId;
        [JsonProperty] private string attributeName, attributeNameTrans, value, valueTrans, skuImageUrl;

        public long? getAttributeId() => attributeId;
        public string getAttributeName() => attributeName;
        public string getAttributeNameTrans() => attributeNameTrans;
        public string getValue() => value;
        public string getValueTrans() => valueTrans;
        public string getSkuImageUrl() => skuImageUrl;
    }

    /// <summary>
    /// 商品列表的一页
    /// </summary>
    public class ProductSearchPageModel
    {
        [JsonProperty] private ProductSearchItemModel[] data;

        public ProductSearchItemModel[] getData() => data;
    }

    public class ProductSearchItemModel
    {
        [JsonProperty] private string imageUrl, subject, subjectTrans;
        [JsonProperty] private long? offerId;
        [JsonProperty] private ProductPriceInfo priceInfo;

        public string getImageUrl() => imageUrl;
        public string getSubject() => subject;
        public string getSubjectTrans() => subjectTrans;
        public long? getOfferId() => offerId;
        public ProductPriceInfo getPriceInfo() => priceInfo;
    }

    public class ProductPriceInfo
    {
        [JsonProperty] private string price;

        public string getPrice() => price;
    }
}
