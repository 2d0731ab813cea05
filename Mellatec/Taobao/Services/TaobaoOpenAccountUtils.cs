/*
 * Reads Taobao open-platform credentials from the ERP database by pairing a MallAgentAccounts row
 * with its Open1688KeyInfos row. Each method opens and disposes its own context. The result is
 * materialized by FirstOrDefault or First before the context closes, so the returned model stays
 * usable.
 */
using System.Linq;
using Mellatec.Data.SqlClient;
using Mellatec.Server.Services;
using Mellatec.Api;
using Mellatec.Server.Services.Contracts;

namespace Mellatec.Taobao.Services
{
    public class TaobaoOpenAccountUtils
    {
        public static TaobaoOpenAccountModel GetAccountForId(long accountId)
        {
            using (var context = new ErpEntities())
            {
                // The filter on Open1688Id joins the account to its key record; Token is filled
                // from the account's SessionKey.
                var v = (from a in context.MallAgentAccounts
                         from b in context.Open1688KeyInfos
                         where b.Id == a.Open1688Id
                         && a.AccountId == accountId
                         select new TaobaoOpenAccountModel
                         {
                             AccountId = a.AccountId,
                             AppKey = b.AppKey,
                             AppSecret = b.AppSecret,
                             AccountTypeId = b.AccountTypeId,
                             Token = a.SessionKey,
                             RefreshToken = a.RefreshToken
                         });
                // Returns null when the id is unknown or has no matching key record, so callers
                // must check.
                return v.FirstOrDefault();
            }
        }

        public static TaobaoOpenAccountModel GetMasterAccountForType(byte type)
        {
            using (var context = new ErpEntities())
            {
                // Picks key records of the given type and the account each names as its master;
                // with several matches, the first returned row wins.
                var v = (from a in context.Open1688KeyInfos
                         from b in context.MallAgentAccounts
                         where a.AccountTypeId == type && a.MasterAccountId == b.AccountId
                         select new TaobaoOpenAccountModel
                         {
                             AccountId = b.AccountId,
                             AppKey = a.AppKey,
                             AppSecret = a.AppSecret,
                             AccountTypeId = a.AccountTypeId,
                             Token = b.SessionKey,
                             RefreshToken = b.RefreshToken
                         });

                // Unlike GetAccountForId, this throws InvalidOperationException when the type has
                // no master account.
                return v.First();
            }

        }
    }
}
