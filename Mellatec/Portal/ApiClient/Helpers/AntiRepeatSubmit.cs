/*
 * Rejects a repeated out_id for the same function id within one process. Check keeps a
 * FunctionCache for each function id in a static list guarded by Monitor and records each out_id
 * under it; a second Check with a pair already recorded throws.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Mellatec.Portal.ApiClient.Helpers
{
    public class AntiRepeatSubmit
    {
        private static List<FunctionCache> _cache;
        static AntiRepeatSubmit()
        {
            _cache = new List<FunctionCache>();
        }
        public static void Check(Guid function_id, string out_id)
        {
            Monitor.Enter(_cache);
            FunctionCache cache = _cache.FirstOrDefault(o => o.FunctionId == function_id);
            if (cache == null)
            {
                cache = new FunctionCache { FunctionId = function_id };
                _cache.Add(cache);
            }

            // For example, Check(g, "A") passes, a second Check(g, "A") throws and Check(g, "B")
            // passes; nothing in this class removes ids, so they stay recorded for the life of the
            // process.
            if (cache.OutIds.Exists(o => o == out_id))
            {
                // The lock is released before throwing, so other callers are not left blocked.
                Monitor.Exit(_cache);
                throw new Exception(string.Format("Please do not repeat your request."));
            }
            else
                cache.OutIds.Add(out_id);
            Monitor.Exit(_cache);
        }

    }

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
