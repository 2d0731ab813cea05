// 1688 开放平台 SDK（com.alibaba.*）的替身：参数类只有代码所调用的 get/set 方法，字段按接口的 JSON 名读写。
using Newtonsoft.Json;

namespace com.alibaba.trade.param
{
    public class AlibabaTradeFastAddress
    {
        [JsonProperty] private string fullName, address, postCode, mobile, provinceText, cityText, areaText;

        public void setFullName(string value) => fullName = value;
        public void setAddress(string value) => address = value;
        public void setPostCode(string value) => postCode = value;
        public void setMobile(string value) => mobile = value;
        public void setProvinceText(string value) => provinceText = value;
        public void setCityText(string value) => cityText = value;
        public void setAreaText(string value) => areaText = value;
    }

    public class AlibabaTradeFastCargo
    {
        [JsonProperty] private long? offerId;
        [JsonProperty] private string specId;
        [JsonProperty] private double? quantity;

        public void setOfferId(long value) => offerId = value;
        public void setSpecId(string value) => specId = value;
        public void setQuantity(double value) => quantity = value;
    }

    public class AlibabaCreateOrderPreviewResult
    {
        [JsonProperty] private long[] postFeeByDescOfferList;
        [JsonProperty] private AlibabaCreateOrderPreviewResultModel[] orderPreviewResuslt;

        public long[] getPostFeeByDescOfferList() => postFeeByDescOfferList;
        public AlibabaCreateOrderPreviewResultModel[] getOrderPreviewResuslt() => orderPreviewResuslt;
    }

    public class AlibabaCreateOrderPreviewResultModel
    {
        [JsonProperty] private AlibabaCreateOrderPreviewResultCargoModel[] cargoList;
        [JsonProperty] private long? sumCarriage, sumPayment;

        public AlibabaCreateOrderPreviewResultCargoModel[] getCargoList() => cargoList;
        public long? getSumCarriage() => sumCarriage;
        public long? getSumPayment() => sumPayment;
    }

    public class AlibabaCreateOrderPreviewResultCargoModel
    {
        [JsonProperty] private long? offerId;
        [JsonProperty] private string specId;
        [JsonProperty] private double? finalUnitPrice;

        public long? getOfferId() => offerId;
        public string getSpecId() => specId;
        public double? getFinalUnitPrice() => finalUnitPrice;
    }

    public class AlibabaTradeCrossResult
    {
        [JsonProperty] private string orderId;
        [JsonProperty] private long? postFee, totalSuccessAmount;

        public string getOrderId() => orderId;
        public long? getPostFee() => postFee;
        public long? getTotalSuccessAmount() => totalSuccessAmount;
    }

    public class AlibabaTradeCreateCrossOrderModel
    {
        [JsonProperty] private string orderId;
        [JsonProperty] private long? postFee, totalSuccessAmount;

        public string getOrderId() => orderId;
        public long? getPostFee() => postFee;
        public long? getTotalSuccessAmount() => totalSuccessAmount;
    }

    public class AlibabaOpenplatformTradeModelTradeInfo
    {
    }
}

namespace com.alibaba.logistics.param
{
    public class AlibabaLogisticsOpenPlatformLogisticsOrder
    {
    }
}

namespace com.alibaba.product.param
{
    public class AlibabaProductProductInfo
    {
        [JsonProperty] private string categoryName;

        public string getCategoryName() => categoryName;
    }

    public class AlibabaCbuOverseasModelsProcurementOverseasProcureOffer
    {
    }
}

namespace com.alibaba.p4p.param
{
    public class AlibabaCpsOpenOfferDTO
    {
        [JsonProperty] private string title, imgUrl;
        [JsonProperty] private long? offerId;
        [JsonProperty] private double? price;

        public string getTitle() => title;
        public long? getOfferId() => offerId;
        public string getImgUrl() => imgUrl;
        public double? getPrice() => price;
    }
}

namespace com.alibaba.fenxiao.param
{
    public class JxhyProductGetPageListQueryResult
    {
        [JsonProperty] private string title, imgUrl;
        [JsonProperty] private long? itemId, minPrice, maxPrice;

        public string getTitle() => title;
        public long? getItemId() => itemId;
        public string getImgUrl() => imgUrl;
        public long? getMinPrice() => minPrice;
        public long? getMaxPrice() => maxPrice;
    }

    public class LinkProductResult
    {
    }

    public class ComAlibabaCbuLandingpageAccessInfoModelLpAuthTokenModel
    {
    }
}
