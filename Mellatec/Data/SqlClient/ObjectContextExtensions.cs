/*
 * Extension methods that let ObjectContext-style calls (AddObject and string Include paths) run on
 * EF Core, plus a model pass that lowercases every table and column name.
 */
using System.Linq;
using Microsoft.EntityFrameworkCore;

namespace Mellatec.Data.SqlClient
{
    /// <summary>
    /// 原 ObjectContext 写法（AddObject、Include("...")）在 EF Core 上的对应
    /// </summary>
    public static class ObjectContextExtensions
    {
        public static void AddObject<T>(this DbSet<T> set, T entity) where T : class
        {
            set.Add(entity);
        }

        public static IQueryable<T> Include<T>(this IQueryable<T> source, string path) where T : class
        {
            return EntityFrameworkQueryableExtensions.Include(source, path);
        }

        /// <summary>
        /// 表名与列名用小写，与 db/schema.sql 中不加引号的名称一致
        /// </summary>
        public static void UseLowerCaseNames(this ModelBuilder modelBuilder)
        {
            foreach (var entity in modelBuilder.Model.GetEntityTypes())
            {
                // Only entity types already in the model are renamed, so this must run after every
                // entity is configured; for example, table OrderItems becomes orderitems.
                entity.SetTableName(entity.GetTableName().ToLower());
                foreach (var property in entity.GetProperties())
                    property.SetColumnName(property.GetColumnName().ToLower());
            }
        }
    }
}
