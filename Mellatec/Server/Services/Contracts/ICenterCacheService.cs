/*
 * Key-value cache contract with an absolute expiry set per entry by SetObject; PassportContext
 * reads users through it by session key.
 */
using System;

namespace Mellatec.Server.Services.Contracts
{
    /// <summary>
    /// 中心缓存
    /// </summary>
    public interface ICenterCacheService
    {
        bool Contains(string key);

        /// <summary>
        /// 取缓存对象，不存在时返回默认值
        /// </summary>
        T GetObject<T>(string key);

        void SetObject<T>(string key, T value, DateTime expiresAt);

        void Remove(string key);
    }
}
