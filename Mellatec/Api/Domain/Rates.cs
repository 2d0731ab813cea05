/*
 * Models currencies, exchange rates, customer rank rates, base rates with a minimum charge, and
 * suppliers as plain values returned by the basic service.
 */
namespace Mellatec.Api.Domain
{
    public class Currency
    {
        public string Code { get; set; }
        public string Name { get; set; }
    }

    public class ExchangeRate
    {
        /// <summary>
        /// A bare rate; the currencies it converts between are given by the request that fetched
        /// it.
        /// </summary>
        public decimal Rate { get; set; }
    }

    /// <summary>
    /// 客户等级费率
    /// </summary>
    public class CustomerRank
    {
        /// <summary>
        /// Two rates per customer rank, one for in-shop and one for out-of-shop purchases.
        /// </summary>
        public decimal ShopRate { get; set; }
        public decimal OutShopRate { get; set; }
    }

    public class BaseRate
    {
        public int ID { get; set; }
        public string Name { get; set; }
        public decimal Rate { get; set; }
        /// <summary>
        /// Floor on a charge worked out with Rate, in whatever unit the caller uses.
        /// </summary>
        public decimal MinimumCharge { get; set; }
    }

    public class Suppliers
    {
        public long SupplierId { get; set; }
        public string SupplierName { get; set; }
    }
}
