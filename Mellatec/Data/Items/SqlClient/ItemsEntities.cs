/*
 * Maps the item database's attribute, category, product and product-name tables onto an EF Core
 * context over PostgreSQL in the items schema, with one column per language on the first three.
 * The parameterless constructor builds its own options from a named connection string, so callers
 * create a context with new and dispose it. OnModelCreating states the keys that EF Core's naming
 * convention cannot find and then calls UseLowerCaseNames. An AddObject extension lets product
 * localizations be added by that call.
 */
using System;
using Mellatec.Data.SqlClient;
using Microsoft.EntityFrameworkCore;

namespace Mellatec.Data.Items.SqlClient
{
    /// <summary>
    /// 商品数据库（EF Core，PostgreSQL），连接字符串 ItemsEntities
    /// </summary>
    public class ItemsEntities : DbContext
    {
        /// <summary>
        /// The connection string is looked up by name through DB.GetConnectionString each time a
        /// context is constructed.
        /// </summary>
        public ItemsEntities()
            : base(new DbContextOptionsBuilder<ItemsEntities>().UseNpgsql(DB.GetConnectionString("ItemsEntities")).Options)
        {
        }

        public DbSet<Hishop_AttributeValues> Hishop_AttributeValues { get; set; }
        public DbSet<Hishop_Attributes> Hishop_Attributes { get; set; }
        public DbSet<Hishop_Categories> Hishop_Categories { get; set; }
        public DbSet<Hishop_Products> Hishop_Products { get; set; }
        public DbSet<Hishop_ProductsLocalizations> Hishop_ProductsLocalizations { get; set; }

        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            // Every table below is looked up in the items schema.
            modelBuilder.HasDefaultSchema("items");
            // Without these four keys the model would fail validation, because none of these types
            // has a property named Id or named after the type plus Id. Hishop_Attributes has no
            // HasKey here, so its key depends on EF Core's convention and its ID property.
            modelBuilder.Entity<Hishop_AttributeValues>().HasKey(o => o.ValueId);
            modelBuilder.Entity<Hishop_Categories>().HasKey(o => o.CategoryId);
            modelBuilder.Entity<Hishop_Products>().HasKey(o => o.ProductId);
            modelBuilder.Entity<Hishop_ProductsLocalizations>().HasKey(o => o.UniqueId);
            modelBuilder.UseLowerCaseNames();
        }
    }

    /// <summary>
    /// 原 ObjectContext 写法在 EF Core 上的对应
    /// </summary>
    public static class ObjectContextExtensions
    {
        /// <summary>
        /// Only marks the localization as Added in the context's change tracker. The row is written
        /// when SaveChanges runs on that same context.
        /// </summary>
        public static void AddObject(this DbSet<Hishop_ProductsLocalizations> set, Hishop_ProductsLocalizations localization)
        {
            set.Add(localization);
        }
    }

    /// <summary>
    /// 商品属性值（中文及各语言）
    /// </summary>
    public class Hishop_AttributeValues
    {
        public int ValueId { get; set; }
        public string ValueStr { get; set; }
        public string ValueKHStr { get; set; }
        public string ValueENStr { get; set; }
        public string ValueTHStr { get; set; }
        public string ValueVNStr { get; set; }
        public string ValueIDStr { get; set; }
    }

    /// <summary>
    /// 商品属性（中文及各语言）
    /// </summary>
    public class Hishop_Attributes
    {
        public int ID { get; set; }
        public string AttributeName { get; set; }
        public string AttributeKHName { get; set; }
        public string AttributeENName { get; set; }
        public string AttributeTHName { get; set; }
        public string AttributeVNName { get; set; }
        public string AttributeIDName { get; set; }
    }

    /// <summary>
    /// 商品类目（中文及各语言）
    /// </summary>
    public class Hishop_Categories
    {
        public int CategoryId { get; set; }
        public string Name { get; set; }
        public string KHName { get; set; }
        public string ENName { get; set; }
        public string THName { get; set; }
        public string VNName { get; set; }
        public string IDName { get; set; }
    }

    /// <summary>
    /// ProductId is made the key in OnModelCreating. It is a long, like
    /// Hishop_ProductsLocalizations.ProductId, but no relationship between the two is configured.
    /// </summary>
    public class Hishop_Products
    {
        public long ProductId { get; set; }
        public string ProductName { get; set; }
        public DateTime CreatedOn { get; set; }
        public int DeletionStateCode { get; set; }
    }

    /// <summary>
    /// 商品名称的各语言版本
    /// </summary>
    public class Hishop_ProductsLocalizations
    {
        /// <summary>
        /// UniqueId is the declared key, so as far as the model is concerned ProductId and Language
        /// may repeat across rows.
        /// </summary>
        public Guid UniqueId { get; set; }
        public long ProductId { get; set; }
        public string ProductName { get; set; }
        public string Language { get; set; }
        public int DeletionStateCode { get; set; }
        public long CreatedById { get; set; }
        public string CreatedByName { get; set; }
        public DateTime CreatedOn { get; set; }
        public long ModifiedById { get; set; }
        public string ModifiedByName { get; set; }
        public DateTime ModifiedOn { get; set; }
    }
}
