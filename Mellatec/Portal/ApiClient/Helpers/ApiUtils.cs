/*
 * Shared helpers for API handlers: they set no-cache headers on the current HTTP response, join
 * ids into a delimited string, and fill the error code and message of a MellatecResponse, either
 * from a translated message or from an exception.
 */
using Mellatec.Messages;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Web;
using Mellatec.Trace;

namespace Mellatec.Portal.ApiClient.Helpers
{
    public class ApiUtils
    {
        public static void SetCachingPolicy()
        {
            // Needs a live HttpContext.Current, so it works only while a web request is being
            // handled.
            var policy = HttpContext.Current.Response.Cache;

            policy.SetCacheability(HttpCacheability.NoCache);
            policy.SetExpires(DateTime.Now.AddDays(-1));

            policy.SetMaxAge(new TimeSpan(0, 0, 30));
        }

        public static string GetSplitableString(List<long> ints)
        {
            // Joins with the θ character, so [1, 22, 3] gives 1θ22θ3 and an empty list gives an
            // empty string.
            return string.Join("θ", ints.Select(i => i.ToString()).ToArray());
        }

        public static void SetMessage<T>(T t, int status_code, int function_id, int sequence_no, string language, params object[] args)
            where T : MellatecResponse, new()
        {
            // The code is built from the three numbers, so 400, 12, 3 gives 400.12.3, and the same
            // numbers and language select the translated message.
            t.ErrCode = string.Format("{0}.{1}.{2}", status_code, function_id, sequence_no);
            t.ErrMsg = MessageTranslator.Instance.GetMessage(status_code, function_id, sequence_no, language, args);
        }

        public static T FollowException<T>(Exception ex)
            where T : MellatecResponse, new()
        {
            // Every exception is logged as fatal before it becomes a response.
            ServerSide.Instance.Fatal(ex.Message, ex);
            if (ex is MellatecException)
            {
                var client_error = new T();
                client_error.ErrCode = (ex as MellatecException).ErrorCode;
                // The outer and inner messages are joined with no separator, so A with inner B
                // gives AB; only one level of inner exception is used.
                client_error.ErrMsg = "" + ex.Message + (ex.InnerException == null ? string.Empty : ex.InnerException.Message);
                return client_error;
            }

            var server_error = new T();
            // Any exception that is not a MellatecException gets the code 500.
            server_error.ErrCode = "500";
            server_error.ErrMsg = ex.Message + (ex.InnerException == null ? string.Empty : ex.InnerException.Message);
            return server_error;
        }
    }
}
