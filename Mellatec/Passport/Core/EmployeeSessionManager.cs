/*
 * Builds a per-session snapshot of an employee from the passport database and keeps it in the
 * central cache service, where it can be read back or removed by session id. SetCache, GetCache
 * and RemoveAllSession all build keys from one format, so each session maps to one entry. The
 * two-argument SetCache resolves the user through GetUserBySession, while the four-argument
 * overload takes an already loaded user and context. Both hand the user to BuildUserCache and
 * store the result for 24 hours.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mellatec.Data.Passport.SqlClient;
using Mellatec.Framework.Entities;
using Mellatec.Server.Services.Contracts;


namespace Mellatec.Passport.Core
{
    public class EmployeeSessionManager
    {
        public void SetCache(Guid applicationId, Guid passportSessionId)
        {
            int? purchasingsiteid=null;

            //如果是PassportClient，要从数据库中读取所需信息，存入缓存中。供别人远程调用。
            var user = GetUserBySession(applicationId, passportSessionId, out purchasingsiteid);

            // A new context is opened because the one inside GetUserBySession is disposed before
            // it returns.
            using var db = new PassportEntities();
            var entity = BuildUserCache(db, user, applicationId);

            //设置字典缓存
            string _SessionKey = string.Format(UserKeyFormat, passportSessionId.ToString());
         
            // The entry expires 24 hours after this call by the local clock. Its key uses the
            // session id passed in, not the user's own SessionId.
            Kernel.GetService<ICenterCacheService>().SetObject<Framework.Entities.User>(_SessionKey, entity, DateTime.Now.AddHours(24));
        }

        /// <summary>
        /// 不清除字典缓存
        /// </summary>
        /// <param name="passportSessionId"></param>
        public void SetCache(PassportEntities db,global::Mellatec.Data.Passport.SqlClient.User user ,Guid applicationId,Guid passportSessionId)
        {
            // The caller's context and user are used as given, so the application and session are
            // not checked here.
            var entity = BuildUserCache(db, user, applicationId);

            //设置字典缓存
            string _SessionKey = string.Format(UserKeyFormat, passportSessionId.ToString());

            Kernel.GetService<ICenterCacheService>().SetObject<Framework.Entities.User>(_SessionKey, entity, DateTime.Now.AddHours(24));
        }
 
        /// <summary>
        /// Copies the user's fields into a cache entity and adds rows from other tables read
        /// through db. PurchasingSiteID is always left null.
        /// </summary>
        private Framework.Entities.User BuildUserCache(PassportEntities db, global::Mellatec.Data.Passport.SqlClient.User user, Guid applicationId)
        {
            Framework.Entities.User cacheUser = new Framework.Entities.User();
            cacheUser.LoginName = user.LoginName;
            cacheUser.Email = user.Email;
            cacheUser.NativeName = user.NativeName;
            cacheUser.EnName = user.EnName;
            cacheUser.PurchasingSiteID = null;
            cacheUser.Language = PermissionManager.GetAvailableLanguage(user.CultureInfoName);
            cacheUser.Rights = PermissionManager.GetPermissionOfSingleSite(applicationId, user.UserID);
            // Culture is derived from Language, so this line must stay after Language is assigned.
            cacheUser.Culture = global::Mellatec.Passport.Client.Utils.TicketHelper.GetAvailableCulture(cacheUser.Language);
            cacheUser.UserId = user.UserID;
            cacheUser.UserUniqueId = user.UniqueId;
            cacheUser.AuthType = "Employee";

            //获取额外的信息放到缓存中。
            var emp = db.Employees.Where(a => a.UserId.HasValue && a.UserId.Value == user.UserID).FirstOrDefault();
            var userContactInformation = db.UserContactInformations.FirstOrDefault(u => u.UserID == user.UserID);

            if (userContactInformation != null)
            {
                cacheUser.Mobile = userContactInformation.Mobile;
            }

            //以下代码是为了获取工作中的仓库。
            var user2ware = db.User2Warehouses.FirstOrDefault(p=>p.UserId == cacheUser.UserId && p.IsWorkingWare == true ) ;
            // The default type 1 is kept when the warehouse row is missing or has no type.
            // WarehouseTypeId is written only when a working-warehouse link exists: a link to a
            // type-3 warehouse gives 3, and a link to a missing warehouse gives 1.
            byte wareType = 1;
            if (user2ware != null)
            {
                cacheUser.WorkingWarehouseId = user2ware.WarehouseId;
                var ware = db.Warehouses.FirstOrDefault(p => p.WarehouseId == user2ware.WarehouseId);
                if (ware != null)
                {

                    if (ware.WarehouseTypeId.HasValue)
                    {
                        wareType = (byte)ware.WarehouseTypeId.Value;
                    }


                }
                cacheUser.WarehouseTypeId = wareType;
            }

            cacheUser.EmployeeNo = emp == null ? string.Empty : emp.EmployeeNo;
            // The user must have a SessionId, since .Value throws when it is null.
            cacheUser.SessionKey = user.SessionId.Value;

            return cacheUser;
         
        }


        /// <summary>
        /// 获取当前用户  
        /// </summary>
        /// <returns></returns>
        public Framework.Entities.User GetCache(Guid sessionId)
        {
            // Reads with the same key format that SetCache writes.
            string _SessionKey = string.Format(UserKeyFormat, sessionId.ToString());
            var entity = Kernel.GetService<ICenterCacheService>().GetObject<Framework.Entities.User>(_SessionKey);
            return entity;
        }

        /// <summary>
        /// 根据session_id等参数获取用户数据。
        /// </summary>
        /// <param name="passportSessionId"></param>
        /// <param name="application_id"></param>
        /// <returns></returns>
        private global::Mellatec.Data.Passport.SqlClient.User GetUserBySession(Guid application_id, Guid passportSessionId, out int? purchasingsiteid)
        {
            using (PassportEntities db = new PassportEntities())
            {
                purchasingsiteid = null;

                var app = db.Applications.FirstOrDefault(o => o.UniqueId == application_id);
                if (app == null)
                {
                    throw new Exception("EmployeeSessionManager.application_id不存在。");
                }

                global::Mellatec.Data.Passport.SqlClient.User user;
                // For the passport's own application the session id is matched against
                // Users.SessionId. For any other application it is matched against a UserSessions
                // row by SessionIdInApplication or UniqueId, and the first user found is taken.
                if (application_id == PassportServer.Instance.ApplicationId )
                {
                    user = db.Users.FirstOrDefault(o => o.SessionId != null && o.SessionId.Value == passportSessionId);
                }
                else
                {
                    user = (from a in db.Users
                            join b in db.UserSessions on a.UserID equals b.UserId
                            where b.SessionIdInApplication == passportSessionId || b.UniqueId == passportSessionId
                            select a).FirstOrDefault();
                }

                if (user == null)
                {
                    throw new Exception("EmployeeSessionManager.Session_id无效。");
                }

                // Only the first purchasing-site link is used; without one the out value stays
                // null.
                var user2PurchasingSite = db.User2PurchasingSite.FirstOrDefault(p => p.UserID == user.UserID);
                if (user2PurchasingSite != null)
                {
                    purchasingsiteid = user2PurchasingSite.PurchasingSiteID;
                }

                return user;
            }
        }

        public void RemoveAllSession(int userId)
        {
            var cacheService = Kernel.GetService<ICenterCacheService>();

            using (PassportEntities pdb = new PassportEntities())
            {
                // First throws when no user has this id.
                var user = pdb.Users.First(p => p.UserID == userId);
                // Removes the entry keyed by the user's own SessionId, then one entry for each
                // UserSessions UniqueId.
                cacheService.Remove(string.Format(UserKeyFormat, user.SessionId.ToString()));

                pdb.UserSessions.Where(p => p.UserId == userId).ToList().ForEach(p =>
                {
                    cacheService.Remove(string.Format(UserKeyFormat, p.UniqueId.ToString()));
                });

            }
        }


        /// <summary>
        /// Every set, get and remove builds its key from this format, so changing it strands
        /// entries already cached.
        /// </summary>
        readonly string UserKeyFormat = "ErpUserSession:{0}";


    }
}
