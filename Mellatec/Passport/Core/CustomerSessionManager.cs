/*
 * Builds an authenticated customer User for a session id and stores it in the central cache
 * service under that id for one day. The customer is looked up first through a mobile session key
 * on the ERP login accounts. If that fails, a Passport customer session scoped to the given
 * application is used instead. The customer record, login name and joint-login OpenID are then
 * read from the ERP context, which stays open for the whole lookup.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Mellatec.Server.Services.Contracts;
using Mellatec.Data.SqlClient;
using Mellatec.Framework.Entities;
using Mellatec.Data.Passport.SqlClient;
using Mellatec.MultiLanguage;
using User = Mellatec.Framework.Entities.User;

namespace Mellatec.Passport.Core
{
    /// <summary>
    /// 客户会话管理器
    /// </summary>
    public class CustomerSessionManager
    {
        /// <summary>
        /// 将Session的信息，设置到缓存中去
        /// </summary>
        /// <param name="applicationId"></param>
        /// <param name="sessionId"></param>
        public void SetCache(Guid applicationId, Guid sessionId)
        {
            // The cache key is the session GUID's string form, so repeated calls for one session
            // use the same key; expiry is one day from the server's local time.
            var cache = Kernel.GetService<ICenterCacheService>();
            var user = GetCustomerBySession(applicationId, sessionId);
            cache.SetObject<User>(sessionId.ToString(), user, DateTime.Now.AddDays(1));
        }

        /// <summary>
        /// 获取客户
        /// </summary>
        /// <param name="application_id"></param>
        /// <param name="session_id"></param>
        /// <returns></returns>
        User GetCustomerBySession(Guid application_id, Guid session_id)
        {
            var user = new User();
            user.AuthType = "Customer";

            // An id of 0 means "not yet found". It stays 0 when no account has this session key or
            // when the matching account's CustomerId is itself 0, and in both cases the Passport
            // lookup runs.
            Int64 customerId = 0;
            using (var erp = new ErpEntities())
            {
                #region 查询是否是微信登陆

                var sessionKey = session_id.ToString();
                var memberLoginAccount = erp.MemberLoginAccounts.FirstOrDefault(p => p.MobileSessionKey == sessionKey);
                if (memberLoginAccount != null)
                {
                    customerId = memberLoginAccount.CustomerId;
                }

                #endregion

                // The fallback resolves the application by its UniqueId, then requires a session
                // with this UniqueId that belongs to that application, and throws if either is
                // missing.
                if (customerId == 0)
                {
                    using (var passport = new PassportEntities())
                    {
                        //获取站点
                        var app = passport.Applications.FirstOrDefault(o => o.UniqueId == application_id);
                        if (app == null)
                        {
                            throw new Exception("application_id不存在。");
                        }

                        //获取客户会话
                        var session = passport.CustomerSessions.FirstOrDefault(p => p.UniqueId == session_id && p.ApplicationId == app.ApplicationId);
                        if (session == null)
                        {
                            throw new Exception("客户的session_id无效。");
                        }

                        customerId = session.CustomerId;
                    }
                }

                //查询客户资料
                var customer = erp.Customers.FirstOrDefault(p => p.CustomerId == customerId);
                // A customer id with no Customers row, including an id of 0, ends in an exception
                // rather than a partly filled user.
                if (customer == null)
                {
                    throw new Exception("客户资料被意外删除了。");
                }

                // Takes the first account username for the customer, or null when there is none.
                user.LoginName = erp.MemberLoginAccounts.Where(d => d.CustomerId == customerId).Select(d => d.Username).FirstOrDefault();
                user.Email = customer.Email;
                // The mobile number is exposed only once it is verified; otherwise it is null.
                user.Mobile = customer.IsMobileVerified ? customer.Mobile : null;
                user.NativeName = customer.CustomerName;
                user.Language = customer.Language;
                user.Rights = new List<int>() { };
                user.Culture = XmlResourceReader.GetAvailableCulture(user.Language);
                // Convert.ToInt32 throws OverflowException for a customer id outside the Int32
                // range.
                user.UserId = Convert.ToInt32(customer.CustomerId);
                user.EmployeeNo = customer.CustomerCode;
                user.SessionKey = session_id;
                user.IsAuthenticated = true;
                var jointLogin = erp.JointLogins.FirstOrDefault(p => p.CustomerId == customer.CustomerId);
                // Comes from the first joint-login row for the customer, or is null.
                user.OpenID = jointLogin == null ? null : jointLogin.OpenId;
                user.Customer = new Api.Domain.Customer()
                {
                    CustomerId = customer.CustomerId,
                    CustomerName = customer.CustomerName,
                    CustomerCode = customer.CustomerCode,
                    Country = customer.Country,
                    Currency = customer.DefaultCurrencyCode
                };

                return user;
            }
        }
    }
}
