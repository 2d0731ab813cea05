/*
 * Implements the center cache on the process-wide MemoryCache.Default, so entries live only in
 * this process and share storage with CacheService's entries.
 */
using System;
using System.Runtime.Caching;
using Mellatec.Server.Services.Contracts;

namespace Mellatec.Server.Services
{
    /// <summary>
    /// 中心缓存的进程内实现（MemoryCache）
    /// </summary>
    public class CenterCacheService : ICenterCacheService
    {
        private readonly MemoryCache _cache = MemoryCache.Default;

        public bool Contains(string key)
        {
            return _cache.Contains(key);
        }

        public T GetObject<T>(string key)
        {
            // A stored value of another type reads as default(T), the same as a missing key.
            return _cache.Get(key) is T value ? value : default(T);
        }

        public void SetObject<T>(string key, T value, DateTime expiresAt)
        {
            _cache.Set(key, value, new DateTimeOffset(expiresAt));
        }

        public void Remove(string key)
        {
            _cache.Remove(key);
        }
    }
}
