/*
 * Base for entities whose navigation getters pass their backing field to Load, which fills it from
 * the database on first read through the injected ILazyLoader.
 */
using System.Runtime.CompilerServices;
using Microsoft.EntityFrameworkCore.Infrastructure;

namespace Mellatec.Data.SqlClient
{
    /// <summary>
    /// 实体基类：导航属性在首次读取时从数据库延迟加载（与原 ObjectContext 的延迟加载一致）
    /// </summary>
    public abstract class LazyEntity
    {
        protected ILazyLoader LazyLoader { get; set; }

        protected T Load<T>(ref T navigation, [CallerMemberName] string navigationName = null) where T : class
        {
            // With no loader set, the field is returned unchanged and nothing is loaded.
            return LazyLoader == null ? navigation : LazyLoader.Load(this, ref navigation, navigationName);
        }
    }
}
