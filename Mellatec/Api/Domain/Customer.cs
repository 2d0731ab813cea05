using System;

namespace Mellatec.Api.Domain
{
    public class Customer
    {
        public long CustomerId { get; set; }
        public Guid UniqueId { get; set; }
        public string CustomerCode { get; set; }
        public string Name { get; set; }
        public string CustomerName { get; set; }
        public string Email { get; set; }
        public string Country { get; set; }
        public string Currency { get; set; }
        public FrontWebsite Website { get; set; }
    }

    public class CustomerLoginAccount
    {
        public long UserId { get; set; }
        public string Username { get; set; }
        public Customer Customer { get; set; }
    }

    public class FrontWebsite
    {
        public int WebsiteId { get; set; }
        public string Country { get; set; }
        public string DefaultCurrencyCode { get; set; }
    }
}
