/*
 * Serializable snapshot of a signed-in user that PassportContext reads from the center cache by
 * session key. The anonymous instance built on a miss has IsAuthenticated false and an empty
 * SessionKey.
 */
using System;
using System.Collections.Generic;

namespace Mellatec.Framework.Entities
{
    /// <summary>
    /// 登录用户（客户或员工），存入中心缓存
    /// </summary>
    [Serializable]
    public class User
    {
        public string AuthType { get; set; }
        public int UserId { get; set; }
        public Guid UserUniqueId { get; set; }
        public string LoginName { get; set; }
        public string Email { get; set; }
        public string Mobile { get; set; }
        public string NativeName { get; set; }
        public string EnName { get; set; }
        public string Language { get; set; }
        public string Culture { get; set; }
        public string EmployeeNo { get; set; }
        public string OpenID { get; set; }
        public List<int> Rights { get; set; }
        /// <summary>
        /// PassportContext sets this to Guid.Empty on the anonymous user it returns when no cached
        /// user is found.
        /// </summary>
        public Guid SessionKey { get; set; }
        public bool IsAuthenticated { get; set; }
        public int? PurchasingSiteID { get; set; }
        public int? WorkingWarehouseId { get; set; }
        public byte WarehouseTypeId { get; set; }
        public Api.Domain.Customer Customer { get; set; }
    }
}
