/*
 * Rejects a repeated request by remembering, for each function id, every out id already passed to
 * Check, and throwing when the same pair arrives again. All state lives in one static list shared
 * by every caller in the process, and nothing here removes entries, so a pair stays rejected until
 * the process restarts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Mellatec.Api.Core
{
    /// <summary>
    /// 防止重复提交
    /// </summary>
    public class AntiRepeatSubmit
    {
        private static List<FunctionCache> _cache;

        static AntiRepeatSubmit()
        {
            _cache = new List<FunctionCache>();
        }

        public static void Check(Guid function_id, string out_id)
        {
            // The lock covers both the lookup and the add, so two threads sending the same pair at
            // once cannot both pass.
            Monitor.Enter(_cache);
            var cache_function = _cache.FirstOrDefault(o => o.FunctionId == function_id);
            if (cache_function == null)
            {
                cache_function = new FunctionCache
                {
                    FunctionId = function_id
                };
                _cache.Add(cache_function);
            }

            if (cache_function.OutIds.Exists(o => o == out_id))
            {
                Monitor.Exit(_cache);
                throw new Exception(string.Format("Please do not repeat your request."));
            }
            else
            {
                cache_function.OutIds.Add(out_id);
                Monitor.Exit(_cache);
            }
        }
    }

    /// <summary>
    /// One entry per function id, with OutIds created empty so Check can add to it at once.
    /// </summary>
    class FunctionCache
    {
        public FunctionCache()
        {
            OutIds = new List<string>();
        }

        public Guid FunctionId { get; set; }

        public List<string> OutIds { get; set; }
    }
}
