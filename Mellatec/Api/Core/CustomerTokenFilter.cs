/*
 * Confirms that a user id and customer id, both sent as text, belong to the same login account,
 * and returns the result in one of three shapes: the two parsed numbers, a small Customer, or a
 * CustomerLoginAccount with its customer and website filled in. Every overload first parses both
 * ids through Int64Filter (code 3 on bad text), then queries MemberLoginAccounts for a row
 * matching both ids, and throws code 19 when none exists.
 */
using Mellatec.Api.Domain;
using Mellatec.Utilities.Configuration;
using Mellatec.Utilities.Helpers;
using System.Linq;

namespace Mellatec.Api.Core
{
    public class CustomerTokenFilter
    {
        /// <summary>
        /// 验证用户token
        /// </summary>
        public static void RequireUserIdCustomerId(string user_id, string customer_id, out long userId, out long customerId)
        {
            Int64Filter.RequireLong(user_id, "user_id");
            Int64Filter.RequireLong(customer_id, "customer_id");

            // Reached only after both ids passed the Int64Filter checks above.
            long _userId = DataTypeHelper.GetLongNull(user_id).Value;
            long _customerId = DataTypeHelper.GetLongNull(customer_id).Value;
            using (var db = new Data.SqlClient.ErpEntities())
            {
                var shopCustomerList = db.MemberLoginAccounts.FirstOrDefault(o => o.AccountId == _userId && o.CustomerId == _customerId);
                if (shopCustomerList == null)
                    throw new MellatecException(300, (int)LogicLayerError.ApiPortal, 19, "EN", customer_id, user_id);
            }
            // The out values are assigned only after the lookup succeeds; on code 19 the method
            // exits by exception.
            userId = _userId;
            customerId = _customerId;
        }

        /// <summary>
        /// 验证用户token
        /// </summary>
        public static void RequireUserIdCustomerId(string user_id, string customer_id, out Customer customer)
        {
            // RequireLong both validates and returns the parsed value, so no second conversion is
            // needed.
            long userId = Int64Filter.RequireLong(user_id, "user_id");
            long customerId = Int64Filter.RequireLong(customer_id, "customer_id");
            using (var db = new Data.SqlClient.ErpEntities())
            {
                var shopCustomerList = db.MemberLoginAccounts.FirstOrDefault(o => o.AccountId == userId && o.CustomerId == customerId);
                if (shopCustomerList == null)
                    throw new MellatecException(300, (int)LogicLayerError.ApiPortal, 19, "EN", customer_id, user_id);
                customer = new Customer();
                customer.CustomerId = shopCustomerList.CustomerId;
                customer.CustomerCode = shopCustomerList.CustomerCode;
                customer.Name = shopCustomerList.CustomerName;
            }
        }

        /// <summary>
        /// 验证用户token
        /// </summary>
        public static void RequireUserIdCustomerId(string user_id, string customer_id, out CustomerLoginAccount user)
        {
            long userId = Int64Filter.RequireLong(user_id, "user_id");
            long customerId = Int64Filter.RequireLong(customer_id, "customer_id");
            using (var db = new Data.SqlClient.ErpEntities())
            {
                var shopCustomerList = db.MemberLoginAccounts.FirstOrDefault(o => o.AccountId == userId && o.CustomerId == customerId);
                if (shopCustomerList == null)
                    throw new MellatecException(300, (int)LogicLayerError.ApiPortal, 19, "EN", customer_id, user_id);
                user = new CustomerLoginAccount();
                user.Customer = new Customer();
                user.UserId = shopCustomerList.AccountId;
                user.Username = shopCustomerList.Username;
                // Some values come through the row's Customer navigation (unique id, id, code,
                // country, website id) and others from the login row itself (email, customer
                // name); all are read before the context is disposed.
                user.Customer.UniqueId = shopCustomerList.Customer.UniqueId;
                user.Customer.Email = shopCustomerList.Email;
                user.Customer.CustomerId = shopCustomerList.Customer.CustomerId;
                user.Customer.CustomerCode = shopCustomerList.Customer.CustomerCode;
                user.Customer.Name = shopCustomerList.CustomerName;
                // The website's default currency is the fixed value "THB" rather than one read
                // from the customer record.
                user.Customer.Website = new FrontWebsite
                {
                    WebsiteId = shopCustomerList.Customer.FrontWebsiteId,
                    Country = shopCustomerList.Customer.Country,
                    DefaultCurrencyCode = "THB"
                };
                user.Customer.Country = shopCustomerList.Customer.Country;
            }
        }
    }
}
