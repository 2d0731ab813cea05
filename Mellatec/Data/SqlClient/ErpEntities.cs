using System;
using Microsoft.EntityFrameworkCore;

namespace Mellatec.Data.SqlClient
{
    /// <summary>
    /// ERP 数据库（EF Core，PostgreSQL），连接字符串 ErpEntities
    /// </summary>
    public class ErpEntities : DbContext
    {
        public ErpEntities()
            : base(new DbContextOptionsBuilder<ErpEntities>().UseNpgsql(DB.GetConnectionString("ErpEntities")).Options)
        {
        }

        public DbSet<Company> Companies { get; set; }
        public DbSet<Country> Countries { get; set; }
        public DbSet<Customer> Customers { get; set; }
        public DbSet<MemberLoginAccount> MemberLoginAccounts { get; set; }

        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            modelBuilder.HasDefaultSchema("basic");
            modelBuilder.Entity<MemberLoginAccount>().HasKey(o => o.AccountId);
            modelBuilder.UseLowerCaseNames();
        }
    }

    public class Company : LazyEntity
    {
        public long CompanyId { get; set; }
        public string CompanyName { get; set; }
    }

    public class Country : LazyEntity
    {
        public long CountryId { get; set; }
        public string CountryCode { get; set; }
    }

    public class Customer : LazyEntity
    {
        public long CustomerId { get; set; }
        public Guid UniqueId { get; set; }
        public string CustomerCode { get; set; }
        public string Country { get; set; }
        public int FrontWebsiteId { get; set; }
    }

    public class MemberLoginAccount : LazyEntity
    {
        private Customer _customer;

        public long AccountId { get; set; }
        public long CustomerId { get; set; }
        public string CustomerCode { get; set; }
        public string CustomerName { get; set; }
        public string Username { get; set; }
        public string Email { get; set; }
        public Customer Customer { get => Load(ref _customer); set => _customer = value; }
    }
}
