/*
 * Reports warehouse and logistics events for an order back to the platform, one method per event:
 * package receipt, problem parcel, quality check, sign-up, facility, factory and warehouse
 * shipment. The constructor loads one fixed agent account from ErpEntities and keeps its session
 * key as the token for every call made through the instance. Each method joins the customer codes
 * into a comma-separated string and builds the event-specific extension object. It then passes
 * these, with the order id, the event's SyncCode, the time and the numeric value of the type enum,
 * to LogisticsUtils.SyncLogisticsInfo, and returns that call's result.
 */
using System;
using Mellatec.Api;
using Mellatec.Api.Domain;
using Mellatec.Data.SqlClient;
using Mellatec.Server.Services.Contracts;
using NetOceanSDKLib;
using System.Linq;
using NetOceanSDKLib.Domain;

namespace Mellatec.Alibaba.Proxy.Service
{
    public class AlibabaSyncLogisticsService : IAlibabaSyncLogisticsService
    {
        private string token;
        private string refreshtoken;
        /// <summary>
        /// The token is read once here, so a token changed in the database later is not seen by an
        /// existing instance. If the account row is absent, First throws and the service cannot be
        /// constructed.
        /// </summary>
        public AlibabaSyncLogisticsService()
        {
            using (var erp = new ErpEntities())
            {
                var account = erp.MallAgentAccounts.First(p=>p.AccountId== 1160478);
                token = account.SessionKey;
                refreshtoken = account.RefreshToken;
            }
        }

        /*
        *   同步订单包裹的质检结果
        *   @oderid:订单ID
        *   @customerids:订单关联签约客户编码
        *   @type:收货类型
        *   @time:收货时间
        *   @@facilityName:分拣带点名称
        *   @courierName:派件快递公司名称
        *   @@shipmentId:运单号
        *   @@weight:重量，单位kg
        *   @@length:长，单位cm
        *   @@width:宽单位cm
        *   @@height:高，单位cm
        *   @@rejectReason:签收拒收原因
        */
        public bool SyncPackageAccept(long orderid, string[] customerids, WMS_PACKAGE_ACCEPT_TYPE type, DateTime time, string facilityName, 
            string courierName, string shipmentId, float? weight, float? length, float? width, float? height, int? rejectReason)
        {
            // Customer codes are sent as one string: ["A","B"] becomes "A,B" and an empty array
            // becomes "". A null array makes string.Join throw ArgumentNullException.
            var customerid = string.Join(",", customerids);//多客户编码
            var logistics = new LogisticsUtils(token);
            var ext = new WmsPackageAcceptEXT
            {
                FacilityName = facilityName,
                CourierName = courierName,
                ShopmentId = shipmentId,
                Weight = weight,
                Length = length,
                Width= width,
                Height= height,
                RejectReason = rejectReason
            };
            // The type enum goes over as its integer value, alongside SyncCode.收货 that names the
            // event.
            return logistics.SyncLogisticsInfo<WmsPackageAcceptEXT>(orderid, SyncCode.收货, time, (int)type, ext, customerid);
        }

        /*
         * 	同步末端物流问题件回传
         * 	@orderid:订单ID
         *  @customerids:订单关联签约客户编码
         *  @type：方式
         */
        public bool SyncProblem(long orderid, string[] customerids, DateTime time, WMS_PROBLEM_RECEIVE_TYPE type)
        {
            var customerid = string.Join(",", customerids);//多客户编码
            var logistics = new LogisticsUtils(token);
            // The problem event carries an empty extension object; only the order, time, type and
            // customer codes describe it.
            var ext = new WmsProblemEXT
            {
            };
            return logistics.SyncLogisticsInfo<WmsProblemEXT>(orderid, SyncCode.问题件, time, (int)type, ext, customerid);
        }

        /*
        * 同步质检结果接口
        * @orderid:订单ID
        * @customerids:订单关联签约客户编码
        * @type:质检类型
        * @time：质检时间
        * @partlyPassOfferList: 部分通过offer记录
        * @partlyFailedReasonList： 部分通过offer失败原因
        * @failedReason：未通过
        */
        public bool SyncQC(long orderid, string[] customerids, WMS_QC_TYPE type, DateTime time, long[] offerids, PartlyFailedReason[] failedlist, int failedreason)
        {
            var customerid = string.Join(",", customerids);//多客户编码
            var logistics = new LogisticsUtils(token);
            // Quality check details are passed through as given: the partly passed offer IDs,
            // their failure reasons and an overall failure reason code.
            var ext = new WmsQCEXT
            {
                PartlyPassOfferList = offerids,
                PartlyFailedReasonList = failedlist,
                FailedReason = failedreason
            };
            return logistics.SyncLogisticsInfo<WmsQCEXT>(orderid, SyncCode.质检, time, (int)type, ext, customerid);
        }

        /*
         * 同步签约海关
         * @orderid:订单ID
         * @customerids:订单关联签约客户编码
         * @type:签约类型
         * @time：签约时间
         * @crossborderPkgId：海关包裹号
         * @deliveryShipmentId：末端物流ID
         * @signupCity：海关入关地
         * @partlyPassOfferList: 部分通过offer记录
         * @partlyFailedReasonList： 部分通过offer失败原因
         * */
        public bool SyncSgin(long orderid, string[] customerids, WMS_SIGN_UP_TYPE type, DateTime time, long crossborderPkgId, long deliveryShipmentId, string signupCity, long[] offerids, PartlyFailedReason[] failedlist)
        {
            var customerid = string.Join(",", customerids);//多客户编码
            var logistics = new LogisticsUtils(token);
            // Sign-up uses SyncCode.签收 and carries the customs package id, delivery shipment id
            // and city, plus the same partly passed offer lists as SyncQC.
            var ext = new WmsSignUp
            {
                CrossborderPkgId = crossborderPkgId,
                DeliveryShipmentId = deliveryShipmentId,
                SignupCity = signupCity,
                PartlyPassOfferList = offerids,
                PartlyFailedReasonList = failedlist
            };
            return logistics.SyncLogisticsInfo<WmsSignUp>(orderid, SyncCode.签收, time, (int)type, ext, customerid);
        }

        /*
         * 同步仓库发货
         * @orderid:订单ID
         * @customerids:订单关联签约客户编码
         * @type:发货类型
         * @time：发货时间
         * @crossborderShipmentId：跨境运单ID
         * @crossborderPkgId：跨境包裹ID
         * @crossborderLPName：跨境物流公司名字
         * */
        public bool SyncWmsFacility(long orderid, string[] customerids, WMS_SHIP_TYPE type, DateTime time, long crossborderShipmentId, long crossborderPkgId, string crossborderLPName)
        {
            var customerid = string.Join(",", customerids);//多客户编码
            var logistics = new LogisticsUtils(token);
            // The three shipment methods share WMS_SHIP_TYPE and the shipment and package IDs.
            // They differ only in SyncCode and in the name field sent: logistics company, factory
            // or warehouse.
            var ext = new WmsFacilityShipEXT
            {
                CrossborderShipmentId = crossborderShipmentId,
                CrossborderPkgId = crossborderPkgId,
                CrossborderLPName = crossborderLPName
            };
            return logistics.SyncLogisticsInfo<WmsFacilityShipEXT>(orderid, SyncCode.组提发货, time, (int)type, ext, customerid);
        }

        /*
         * 同步发货工厂
         * @orderid:订单ID
         * @customerids:订单关联签约客户编码
         * @type:发货类型
         * @time：发货时间
         * @crossborderShipmentId：跨境运单ID
         * @crossborderPkgId：跨境包裹ID
         * @fcName：发货工厂名称
         * */
        public bool SyncWmsFCShip(long orderid, string[] customerids, WMS_SHIP_TYPE type, DateTime time, long crossborderShipmentId, long crossborderPkgId, string fcName)
        {
            var customerid = string.Join(",", customerids);//多客户编码
            var logistics = new LogisticsUtils(token);
            var ext = new WmsFcShipEXT
            {
                CrossborderShipmentId = crossborderShipmentId,
                CrossborderPkgId = crossborderPkgId,
                FcName = fcName
            };
            return logistics.SyncLogisticsInfo<WmsFcShipEXT>(orderid, SyncCode.同步发货工厂, time, (int)type, ext, customerid);
        }

        /*
         * 同步订单在国内仓库状态
         * @orderid:订单ID
         * @customerids:订单关联签约客户编码
         * @type:发货类型
         * @time：发货时间
         * @crossborderShipmentId：跨境运单ID
         * @crossborderPkgId：跨境包裹ID
         * @warehouseName：仓库名称
         * */
        public bool SyncWmsWarehouse(long orderid, string[] customerids, WMS_SHIP_TYPE type, DateTime time, long crossborderShipmentId, long crossborderPkgId, string warehouseName)
        {
            var customerid = string.Join(",", customerids);//多客户编码
            var logistics = new LogisticsUtils(token);
            var ext = new WmsWarehouseEXT
            {
                CrossborderShipmentId = crossborderShipmentId,
                CrossborderPkgId = crossborderPkgId,
                WarehouseName = warehouseName
            };
            return logistics.SyncLogisticsInfo<WmsWarehouseEXT>(orderid, SyncCode.入仓, time, (int)type, ext, customerid);
        }
    }
}
