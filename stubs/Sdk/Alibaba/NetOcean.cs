// 1688 开放平台 SDK 封装（NetOceanSDKLib）的替身：令牌类型、物流同步事件与其扩展信息、换取的令牌。
using Newtonsoft.Json;

namespace NetOceanSDKLib
{
    public enum AliTokenType
    {
        中国版ISV
    }

    /// <summary>
    /// 跨境物流同步事件
    /// </summary>
    public enum SyncCode
    {
        收货, 问题件, 质检, 签收, 组提发货, 同步发货工厂, 入仓
    }

    public enum WMS_PACKAGE_ACCEPT_TYPE { }
    public enum WMS_PROBLEM_RECEIVE_TYPE { }
    public enum WMS_QC_TYPE { }
    public enum WMS_SIGN_UP_TYPE { }
    public enum WMS_SHIP_TYPE { }

    /// <summary>
    /// 以刷新令牌换得的访问令牌
    /// </summary>
    public class AuthorizationToken
    {
        [JsonProperty] private string access_token;

        public string getAccess_token() => access_token;
    }
}

namespace NetOceanSDKLib.Domain
{
    public class PartlyFailedReason
    {
    }

    public class WmsPackageAcceptEXT
    {
        public string FacilityName { get; set; }
        public string CourierName { get; set; }
        public string ShopmentId { get; set; }
        public float? Weight { get; set; }
        public float? Length { get; set; }
        public float? Width { get; set; }
        public float? Height { get; set; }
        public int? RejectReason { get; set; }
    }

    public class WmsProblemEXT
    {
    }

    public class WmsQCEXT
    {
        public long[] PartlyPassOfferList { get; set; }
        public PartlyFailedReason[] PartlyFailedReasonList { get; set; }
        public int FailedReason { get; set; }
    }

    public class WmsSignUp
    {
        public long CrossborderPkgId { get; set; }
        public long DeliveryShipmentId { get; set; }
        public string SignupCity { get; set; }
        public long[] PartlyPassOfferList { get; set; }
        public PartlyFailedReason[] PartlyFailedReasonList { get; set; }
    }

    public class WmsFacilityShipEXT
    {
        public long CrossborderShipmentId { get; set; }
        public long CrossborderPkgId { get; set; }
        public string CrossborderLPName { get; set; }
    }

    public class WmsFcShipEXT
    {
        public long CrossborderShipmentId { get; set; }
        public long CrossborderPkgId { get; set; }
        public string FcName { get; set; }
    }

    public class WmsWarehouseEXT
    {
        public long CrossborderShipmentId { get; set; }
        public long CrossborderPkgId { get; set; }
        public string WarehouseName { get; set; }
    }
}
