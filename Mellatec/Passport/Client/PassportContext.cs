/*
 * Resolves the current request's user from the SessionKey cookie through the center cache. Current
 * creates a new context on every access, and each User read looks at the cookie and the cache
 * again.
 */
using System;
using System.Web;
using Mellatec.Framework.Entities;
using Mellatec.Server.Services.Contracts;

namespace Mellatec.Passport.Client
{
    /// <summary>
    /// 当前请求的登录用户：会话 Cookie（SessionKey）→ 015 CustomerSessionManager 缓存的用户；未登录时为匿名用户
    /// </summary>
    public class PassportContext
    {
        public const string SessionCookie = "SessionKey";

        public static PassportContext Current => new PassportContext();

        public User User
        {
            get
            {
                var cookie = HttpContext.Current?.Request.Cookies[SessionCookie];
                // A missing cookie, a cookie value that is not a Guid, and a cache miss all end in
                // the anonymous user below.
                var user = cookie != null && Guid.TryParse(cookie.Value, out var sessionKey)
                    ? Kernel.GetService<ICenterCacheService>().GetObject<User>(sessionKey.ToString())
                    : null;
                return user ?? new User { IsAuthenticated = false, SessionKey = Guid.Empty };
            }
        }
    }
}
