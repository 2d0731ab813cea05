using System;
using Mellatec.Data.SqlClient;
using Microsoft.EntityFrameworkCore;

namespace Mellatec.Data.Passport.SqlClient
{
    /// <summary>
    /// Passport 数据库（EF Core，PostgreSQL），连接字符串 PassportEntities
    /// </summary>
    public class PassportEntities : DbContext
    {
        public PassportEntities()
            : base(new DbContextOptionsBuilder<PassportEntities>().UseNpgsql(DB.GetConnectionString("PassportEntities")).Options)
        {
        }

        public DbSet<Warehouse> Warehouses { get; set; }

        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            modelBuilder.HasDefaultSchema("passport");
            modelBuilder.UseLowerCaseNames();
        }
    }

    public class Warehouse
    {
        public long WarehouseId { get; set; }
        public Guid UniqueId { get; set; }
        public string CountryCode { get; set; }
        public long DistrictId { get; set; }
        public string WareHouseCode { get; set; }
        public string WareHouseName { get; set; }
        public string CnName { get; set; }
        public string EnName { get; set; }
        public string Postalcode { get; set; }
        public string Address { get; set; }
        public string Mobile { get; set; }
        public string Tel { get; set; }
        public int SortOrder { get; set; }
        public DateTime CreatedOn { get; set; }
        public DateTime ModifiedOn { get; set; }
        public int DeletionStateCode { get; set; }
    }
}
