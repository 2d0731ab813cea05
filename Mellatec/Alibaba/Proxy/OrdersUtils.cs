/*
 * Previews, creates, cancels and reads trade orders, and fetches a pay link, all through one
 * gateway. Each method maps its arguments to the API's parameter names, and address and cargo
 * objects are sent as JSON form fields. Each method reads a fixed part of the reply, so a reply
 * without that part throws when indexed or cast.
 */
using System.Collections.Generic;
using com.alibaba.trade.param;
using NetOceanSDKLib;

namespace Mellatec.Alibaba.Proxy
{
    /// <summary>
    /// 1688 订单：预览、快速下单与跨境下单、取消、详情、付款链接
    /// </summary>
    public class OrdersUtils
    {
        private readonly AlibabaGateway _gateway;

        public OrdersUtils(string token, string appKey, string appSecret)
        {
            _gateway = new AlibabaGateway(token, appKey, appSecret);
        }

        /// <summary>
        /// 用本系统的 ISV 应用（AppSettings AlibabaAppKey/AlibabaAppSecret）
        /// </summary>
        public OrdersUtils(string token, AliTokenType tokenType)
        {
            _gateway = new AlibabaGateway(token);
        }

        /// <summary>
        /// The preview reply is mapped whole, not from result.
        /// </summary>
        public AlibabaCreateOrderPreviewResult PreviewOrder(AlibabaTradeFastAddress address, List<AlibabaTradeFastCargo> cargos) =>
            _gateway.Call("com.alibaba.trade", "alibaba.createOrder.preview", new { addressParam = address, cargoParamList = cargos }).ToObject<AlibabaCreateOrderPreviewResult>();

        /// <summary>
        /// Without customerId this calls the fast-create API. The overload below that takes
        /// customerId calls the cross-border API and returns a different model.
        /// </summary>
        public AlibabaTradeCreateCrossOrderModel CreateAliOrder(AlibabaTradeFastAddress address, List<AlibabaTradeFastCargo> cargos, string remark) =>
            _gateway.Call("com.alibaba.trade", "alibaba.trade.fastCreateOrder", new { addressParam = address, cargoParamList = cargos, message = remark })["result"].ToObject<AlibabaTradeCreateCrossOrderModel>();

        public AlibabaTradeCrossResult CreateAliOrder(string customerId, AlibabaTradeFastAddress address, List<AlibabaTradeFastCargo> cargos, string remark) =>
            _gateway.Call("com.alibaba.trade", "alibaba.trade.createCrossOrder", new { customerId, addressParam = address, cargoParamList = cargos, message = remark })["result"].ToObject<AlibabaTradeCrossResult>();

        /// <summary>
        /// orderId is sent as tradeID and the reason as cancelReason, the names this API uses.
        /// </summary>
        public bool CancelOrder(long orderId, string reason) => (bool)_gateway.Call("com.alibaba.trade", "alibaba.trade.cancel", new { tradeID = orderId, cancelReason = reason })["success"];

        public AlibabaOpenplatformTradeModelTradeInfo GetOrder(long orderId) =>
            _gateway.Call("com.alibaba.trade", "alibaba.trade.get.buyerView", new { orderId })["result"].ToObject<AlibabaOpenplatformTradeModelTradeInfo>();

        /// <summary>
        /// orderIds is sent as one JSON array field; for example, two orders give [1,2]. The link
        /// is read from payUrl at the top of the reply.
        /// </summary>
        public string GetPayUrl(long[] orderIds) => (string)_gateway.Call("com.alibaba.trade", "alibaba.alipay.url.get", new { orderIdList = orderIds })["payUrl"];
    }
}
