/*
 * Carries both sides of a 1688 order preview or order placement. The param bundles one delivery
 * address, a list of cargo lines and an optional customer code and remark. Each cargo line names
 * an offer, a spec and a quantity. The result returns the order id, the freight, the amount to pay
 * in yuan and a price for each cargo line.
 */
using System.Collections.Generic;

namespace Mellatec.Api.Domain.Alibaba
{
    /// <summary>
    /// 1688 预览或下单的参数：收货地址、货品、客户与留言
    /// </summary>
    public class PreviewOrCreateOrderParam
    {
        public OrderAddress Address { get; set; }
        /// <summary>
        /// Each entry pairs an offer id with a spec id, so the same offer can appear once per spec.
        /// </summary>
        public List<OrderCargo> Cargos { get; set; }
        /// <summary>
        /// 跨境下单时的客户编码
        /// </summary>
        public string CustomerId { get; set; }
        public string Remark { get; set; }
    }

    public class OrderAddress
    {
        public string FullName { get; set; }
        public string Mobile { get; set; }
        public string PostCode { get; set; }
        public string ProvinceText { get; set; }
        public string CityText { get; set; }
        public string AreaText { get; set; }
        public string Address { get; set; }
    }

    public class OrderCargo
    {
        public long OfferId { get; set; }
        public string SpecId { get; set; }
        public int Quantity { get; set; }
    }

    /// <summary>
    /// 预览或下单的结果（元）
    /// </summary>
    public class PreviewOrCreateOrderResult
    {
        public string OrderId { get; set; }
        public decimal Freight { get; set; }
        public decimal NeedPayAmount { get; set; }
        /// <summary>
        /// Starts as an empty list, so code that fills the result can add cargo lines without a
        /// null check.
        /// </summary>
        public List<PreviewOrderResultCargo> Cargos { get; set; } = new List<PreviewOrderResultCargo>();
    }

    public class PreviewOrderResultCargo
    {
        public long OfferId { get; set; }
        public string SpecId { get; set; }
        /// <summary>
        /// Nullable, so a cargo line whose price was not returned stays distinct from a price of
        /// zero.
        /// </summary>
        public double? Price { get; set; }
    }
}
