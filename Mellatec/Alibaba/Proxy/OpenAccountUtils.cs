/*
 * Loads gateway accounts from the ERP database by joining agent accounts to their key records, and
 * stores refreshed tokens. Every lookup projects through Accounts, so the app key and secret come
 * from the key record while the token and refresh token come from the account row. Lookups take
 * the first match and throw when there is none. When several rows match, which one is used depends
 * on the order the database returns.
 */
using System.Linq;
using Mellatec.Data.SqlClient;

namespace Mellatec.Alibaba.Proxy
{
    /// <summary>
    /// 1688 开放平台账号
    /// </summary>
    public class OpenAccountModel
    {
        public long AccountId { get; set; }
        public string AppKey { get; set; }
        public string AppSecret { get; set; }
        public string Token { get; set; }
        public string RefreshToken { get; set; }
        /// <summary>
        /// 用跨境下单接口
        /// </summary>
        public bool IsOverseasInterface { get; set; }
    }

    /// <summary>
    /// 账号的授权范围（MallAgentAccounts.ScopeTypeId）
    /// </summary>
    public enum ScopeType
    {
        审核 = 1,
        AliIntl = 2
    }

    /// <summary>
    /// 从 ERP 库（MallAgentAccounts × Open1688KeyInfos）取 1688 账号，令牌为 SessionKey
    /// </summary>
    public static class OpenAccountUtils
    {
        /// <summary>
        /// An inner join on Open1688Id, so an account with no matching key record is left out. The
        /// query is not executed here; callers must run it before the context is disposed.
        /// </summary>
        private static IQueryable<OpenAccountModel> Accounts(ErpEntities context, IQueryable<MallAgentAccount> accounts) =>
            from a in accounts
            from b in context.Open1688KeyInfos
            where b.Id == a.Open1688Id
            select new OpenAccountModel
            {
                AccountId = a.AccountId,
                AppKey = b.AppKey,
                AppSecret = b.AppSecret,
                Token = a.SessionKey,
                RefreshToken = a.RefreshToken,
                IsOverseasInterface = b.IsOverseasInterface
            };

        /// <summary>
        /// 采购用的账号
        /// </summary>
        public static OpenAccountModel GetPurchaseAccount(long accountId)
        {
            using (var context = new ErpEntities())
                return Accounts(context, context.MallAgentAccounts.Where(a => a.AccountId == accountId)).First();
        }

        /// <summary>
        /// 账号所用应用的主账号
        /// </summary>
        public static OpenAccountModel GetMasterAccount(long accountId)
        {
            using (var context = new ErpEntities())
            {
                // Reads MasterAccountId from the account's key record, then loads that master
                // account through GetPurchaseAccount on a second context. First throws if the
                // account has no key record.
                var master = (from a in context.MallAgentAccounts
                              from b in context.Open1688KeyInfos
                              where a.AccountId == accountId && b.Id == a.Open1688Id
                              select b.MasterAccountId).First();
                return GetPurchaseAccount(master);
            }
        }

        public static OpenAccountModel GetAccountForScope(ScopeType scope)
        {
            // The enum is copied to an int local, so the query compares ScopeTypeId with a plain
            // integer; for example, AliIntl gives 2.
            var scopeTypeId = (int)scope;
            using (var context = new ErpEntities())
                return Accounts(context, context.MallAgentAccounts.Where(a => a.ScopeTypeId == scopeTypeId)).First();
        }

        /// <summary>
        /// 分销（901）账号
        /// </summary>
        public static OpenAccountModel Get901Account()
        {
            using (var context = new ErpEntities())
                return Accounts(context, context.MallAgentAccounts.Where(a => a.Is901)).First();
        }

        /// <summary>
        /// 返利（CPS 联盟）账号
        /// </summary>
        public static OpenAccountModel GetRebateAccount()
        {
            using (var context = new ErpEntities())
                return Accounts(context, context.MallAgentAccounts.Where(a => a.IsRebate)).First();
        }

        public static void UpdateToken(long accountId, string token)
        {
            using (var context = new ErpEntities())
            {
                // Throws if accountId has no row. Only SessionKey changes, so the stored refresh
                // token stays as it is.
                context.MallAgentAccounts.First(a => a.AccountId == accountId).SessionKey = token;
                context.SaveChanges();
            }
        }
    }
}
