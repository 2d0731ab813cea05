/*
 * Plain data holders for a buyer's order: header fields, item lines, logistics entries and amount
 * breakdown lines. Money values are kept as text.
 */
using System;
using System.Collections.Generic;

namespace Mellatec.WebCrawler.Service.GoodsInfo
{
    /// <summary>
    /// 买家订单
    /// </summary>
    public class TaobaoOrder
    {
        public string OrderNo { get; set; }
        public string OrderState { get; set; }
        public string SumPrice { get; set; }
        public string Freight { get; set; }
        public string ShopName { get; set; }
        /// <summary>
        /// 商城（MallTypeToSyncEnum 的名称）
        /// </summary>
        public string MallType { get; set; }
        /// <summary>
        /// 支付宝交易号
        /// </summary>
        public string ZFBTranNo { get; set; }
        public DateTime PaymentTime { get; set; }
        public DateTime CreatedOn { get; set; }
        public bool SupportCard { get; set; }
        public List<ItemInfo> ItemInfos { get; set; }
        public List<TaobaoLogisticsInfo> Trades { get; set; }
        /// <summary>
        /// This starts as an empty list. ItemInfos and Trades stay null until they are assigned.
        /// </summary>
        public List<AmountDetail> AmountDetails { get; set; } = new List<AmountDetail>();
    }

    /// <summary>
    /// 物流信息
    /// </summary>
    public class TaobaoLogisticsInfo
    {
        public string LogisticsCompany { get; set; }
        public string TrackingNumber { get; set; }
        /// <summary>
        /// The date is kept as text, unlike the order's DateTime fields.
        /// </summary>
        public string Date { get; set; }
        public string Text { get; set; }
    }

    public class ItemInfo
    {
        public string ProductName { get; set; }
        public string Price { get; set; }
        public int Quantity { get; set; }
    }

    /// <summary>
    /// 金额明细
    /// </summary>
    public class AmountDetail
    {
        public string Name { get; set; }
        public string Value { get; set; }
    }
}
