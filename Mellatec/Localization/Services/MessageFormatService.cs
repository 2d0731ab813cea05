/*
 * Looks up localized message templates keyed by a main code, function id and sub code. The single
 * lookup checks the shared center cache first, falls back to one database query, caches the result
 * for an hour, and on a miss logs a fatal entry and throws. The listing method reads the whole
 * table uncached and builds one object per row.
 */
using System;
using System.Collections.Generic;
using Mellatec.Api.Domain;
using Mellatec.Data.SqlClient;
using Mellatec.Server.Services.Contracts;
using Mellatec.Trace;

namespace Mellatec.Localization.Services
{
    public class MessageFormatService : IMessageFormatService
    {
        public MessageFormat GetMessageFormat(int main_code, int function_id, int sub_code)
        {
            // Each code triple gets its own entry, e.g. (10, 3, 7) becomes
            // "MessageFormats:10:3:7".
            string cache_key = string.Format("MessageFormats:{0}:{1}:{2}", main_code, function_id, sub_code);
            ICenterCacheService center_cache_svc = Kernel.GetService<ICenterCacheService>();
            if (center_cache_svc.Contains(cache_key))
            {
                MessageFormat mf = center_cache_svc.GetObject<MessageFormat>(cache_key);
                // A null cached value falls through to the database read instead of being
                // returned.
                if (mf != null) return mf;
            }
            System.Data.DataTable dt = DB.GetData(string.Format("select MainCode,FunctionId,SubCode,CnMessage,ThMessage,EnMessage,KhMessage,VnMessage,IdMessage,PEMessage,IsNeedEmailNotification from trade.MessageFormats where MainCode = {0} AND FunctionId = {1} AND SubCode = {2}", main_code, function_id, sub_code), DB.DataBase.Base);
            if (dt.Rows.Count > 0)
            {
                // Only the first matching row is used, and SubCode lands in SequenceNo. The int
                // and bool casts need non-null values of those column types.
                MessageFormat mf = new MessageFormat() { MainCode = (int)dt.Rows[0]["MainCode"], FunctionId = (int)dt.Rows[0]["FunctionId"], SequenceNo = (int)dt.Rows[0]["SubCode"], CnFormat = dt.Rows[0]["CnMessage"].ToString(), ThFormat = dt.Rows[0]["ThMessage"].ToString(), EnFormat = dt.Rows[0]["EnMessage"].ToString(), KhFormat = dt.Rows[0]["KhMessage"].ToString(), VnFormat = dt.Rows[0]["VnMessage"].ToString(), IdFormat = dt.Rows[0]["IdMessage"].ToString(),PEFormat = dt.Rows[0]["PEMessage"].ToString(), IsNeedEmailNotification = (bool)dt.Rows[0]["IsNeedEmailNotification"] };
                // The expiry is an absolute local time one hour ahead, so table edits show up
                // within at most an hour.
                center_cache_svc.SetObject<MessageFormat>(cache_key, mf, DateTime.Now.AddHours(1));

                return mf;
            }
            string strError = string.Format("找不到对应的消息代码：{0}.{1}.{2}", main_code, function_id, sub_code);
            // A failure in logging is swallowed so the exception below still reaches the caller.
            try
            {
                ServerSide.Instance.Fatal(strError);
            }
            catch
            {
            }
            throw new Exception(strError);
        }

        /// <summary>
        /// 获取所有消息格式列表（已废弃，仅用于后台管理展示）
        /// </summary>
        [Obsolete("此方法性能差（查询3000+条数据），仅用于管理后台展示。运行时系统请使用 GetMessageFormat() 按需获取单条消息。")]
        public List<MessageFormat> GetMessageFormats()
        {
            try
            {
                // PEMessage is not selected here, so PEFormat keeps its default on every returned
                // object.
                System.Data.DataTable dt = DB.GetData("select MainCode,FunctionId,SubCode,CnMessage,ThMessage,EnMessage,KhMessage,VnMessage,IdMessage,IsNeedEmailNotification from trade.MessageFormats", DB.DataBase.Base);
                List<MessageFormat> mfs = new List<MessageFormat>();
                foreach (System.Data.DataRow dr in dt.Rows)
                {
                    MessageFormat mf = new MessageFormat() { MainCode = (int)dr["MainCode"], FunctionId = (int)dr["FunctionId"], SequenceNo = (int)dr["SubCode"], CnFormat = dr["CnMessage"].ToString(), ThFormat = dr["ThMessage"].ToString(), EnFormat = dr["EnMessage"].ToString(), KhFormat = dr["KhMessage"].ToString(), VnFormat = dr["VnMessage"].ToString(), IdFormat = dr["IdMessage"].ToString(), IsNeedEmailNotification = (bool)dr["IsNeedEmailNotification"] };
                    mfs.Add(mf);
                }
                // Logging the row count is best effort and cannot fail the call.
                try { ServerSide.Instance.Info(string.Format("从数据库中查询到 {0} 条消息格式。", mfs.Count)); } catch { }
                return mfs;
            }
            catch (Exception ex)
            {
                // Any failure, including a cast error on a row, is rethrown with the original as
                // the inner exception.
                throw new Exception("从数据库中查询消息列表失败！", ex);
            }
        }
    }
}
