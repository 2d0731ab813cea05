/*
 * Models a customer, the login account that wraps it, the front website (tenant) the customer
 * belongs to, and that site's product categories. A CustomerLoginAccount points to its Customer,
 * and the Customer points to its FrontWebsite, so one login resolves down to the site settings.
 * FrontWebsite is marked Serializable so that it can be cached.
 */
using System;

namespace Mellatec.Api.Domain
{
    public class Customer
    {
        public long CustomerId { get; set; }
        public Guid UniqueId { get; set; }
        public string CustomerCode { get; set; }
        /// <summary>
        /// Name and CustomerName are separate fields, and nothing here keeps them in step.
        /// </summary>
        public string Name { get; set; }
        public string CustomerName { get; set; }
        public string Email { get; set; }
        public string Country { get; set; }
        public string Currency { get; set; }
        /// <summary>
        /// Holds the whole site object, not just an id, so a loaded customer carries its tenant
        /// settings with it.
        /// </summary>
        public FrontWebsite Website { get; set; }
    }

    public class CustomerLoginAccount
    {
        public long UserId { get; set; }
        public string Username { get; set; }
        public Customer Customer { get; set; }
    }

    /// <summary>
    /// 前台网站（租户），按域名或 AppKey 缓存
    /// </summary>
    [Serializable]
    public class FrontWebsite
    {
        public int WebsiteId { get; set; }
        public string Country { get; set; }
        public string DefaultCurrencyCode { get; set; }
        public string FrontWebMallName { get; set; }
        public string WebsiteName { get; set; }
        public string HostName { get; set; }
        /// <summary>
        /// AppKey is one of the two lookup keys named in the summary, and AppSecret is stored
        /// beside it on the same cached object.
        /// </summary>
        public string AppKey { get; set; }
        public string AppSecret { get; set; }
        /// <summary>
        /// Nullable, so a site with no native warehouse keeps null rather than 0.
        /// </summary>
        public long? NativeWarehouseId { get; set; }
        public string FacebookAppKey { get; set; }
        public string FacebookAppSecret { get; set; }
        public string GoogleAppKey { get; set; }
        public string GoogleAppSecret { get; set; }
        public string GoogleEmailAddress { get; set; }
        public string IosPath { get; set; }
        public string AndroidPath { get; set; }
    }

    /// <summary>
    /// 前台商品类目
    /// </summary>
    public class FrontCategory
    {
        public long CategoryId { get; set; }
        public string CategoryName { get; set; }
        public string PicUrl { get; set; }
        /// <summary>
        /// Lets a client decide whether to ask for child categories without querying first.
        /// </summary>
        public bool HasChildren { get; set; }
    }
}
