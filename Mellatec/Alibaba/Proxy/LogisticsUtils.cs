/*
 * Reads an order's logistics records and pushes warehouse logistics events through the gateway,
 * using either the given app credentials or the configured app. When pushing an event, time is
 * formatted as yyyyMMddHHmmss without any time-zone conversion. ext is sent as JSON unless it is a
 * string. The reply's success flag is cast to bool, which throws if it is missing.
 */
using System;
using System.Collections.Generic;
using com.alibaba.logistics.param;
using NetOceanSDKLib;

namespace Mellatec.Alibaba.Proxy
{
    /// <summary>
    /// 1688 物流：订单的物流单，跨境仓物流事件的同步
    /// </summary>
    public class LogisticsUtils
    {
        private readonly AlibabaGateway _gateway;

        public LogisticsUtils(string token, string appKey, string appSecret)
        {
            _gateway = new AlibabaGateway(token, appKey, appSecret);
        }

        public LogisticsUtils(string token)
        {
            _gateway = new AlibabaGateway(token);
        }

        /// <summary>
        /// The logistics records are read from the result array.
        /// </summary>
        public List<AlibabaLogisticsOpenPlatformLogisticsOrder> GetLogisticsInfos(long orderId) =>
            _gateway.Call("com.alibaba.logistics", "alibaba.trade.getLogisticsInfos.buyerView", new { orderId })["result"].ToObject<List<AlibabaLogisticsOpenPlatformLogisticsOrder>>();

        /// <summary>
        /// 同步一个物流事件（code）及其扩展信息 ext，customerId 为订单的签约客户编码（逗号分隔）
        /// </summary>
        public bool SyncLogisticsInfo<T>(long orderId, SyncCode code, DateTime time, int type, T ext, string customerId) =>
            (bool)_gateway.Call("com.alibaba.logistics", "alibaba.cross.syncWmsLogistics", new { orderId, syncCode = code.ToString(), time = time.ToString("yyyyMMddHHmmss"), type, ext, customerIds = customerId })["success"];
    }
}
