using Microsoft.EntityFrameworkCore;

namespace Mellatec.Data.SqlClient
{
    public static class ModelBuilderExtensions
    {
        /// <summary>
        /// 表名与列名用小写，与 db/schema.sql 中不加引号的名称一致
        /// </summary>
        public static void UseLowerCaseNames(this ModelBuilder modelBuilder)
        {
            foreach (var entity in modelBuilder.Model.GetEntityTypes())
            {
                entity.SetTableName(entity.GetTableName().ToLower());
                foreach (var property in entity.GetProperties())
                    property.SetColumnName(property.GetColumnName().ToLower());
            }
        }
    }
}
