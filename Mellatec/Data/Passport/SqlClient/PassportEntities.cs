/*
 * Maps the passport database tables for applications, users, sessions, devices, warehouses and
 * front websites onto an EF Core context over PostgreSQL in the passport schema. The context
 * builds its own options from the PassportEntities connection string, so callers create it with
 * new and dispose it. OnModelCreating states keys where EF Core's naming convention finds none,
 * and it marks six link and detail types keyless, which leaves them readable through queries but
 * not tracked or saved. No relationships between the types are configured.
 */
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
        /// <summary>
        /// Options are built inline from the named connection string, so the context can be created
        /// without dependency injection.
        /// </summary>
        public PassportEntities()
            : base(new DbContextOptionsBuilder<PassportEntities>().UseNpgsql(DB.GetConnectionString("PassportEntities")).Options)
        {
        }

        public DbSet<Application> Applications { get; set; }
        public DbSet<ApplicationServer> ApplicationServers { get; set; }
        public DbSet<Module> Modules { get; set; }
        public DbSet<CustomerSession> CustomerSessions { get; set; }
        public DbSet<UserDevice> UserDevices { get; set; }
        public DbSet<User> Users { get; set; }
        public DbSet<UserSession> UserSessions { get; set; }
        public DbSet<UserRight> UserRights { get; set; }
        public DbSet<User2PurchasingSite> User2PurchasingSite { get; set; }
        public DbSet<Employee> Employees { get; set; }
        public DbSet<UserContactInformation> UserContactInformations { get; set; }
        public DbSet<User2Warehouse> User2Warehouses { get; set; }
        public DbSet<Warehouse> Warehouses { get; set; }
        public DbSet<FrontWebsite> FrontWebsites { get; set; }

        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            modelBuilder.HasDefaultSchema("passport");
            // UniqueId and WebsiteId do not follow the Id or type-name-plus-Id pattern, so these
            // keys must be stated. The other keyed types are left to EF Core's key convention.
            modelBuilder.Entity<CustomerSession>().HasKey(o => o.UniqueId);
            modelBuilder.Entity<UserSession>().HasKey(o => o.UniqueId);
            modelBuilder.Entity<FrontWebsite>().HasKey(o => o.WebsiteId);
            // Keyless entity types can be queried but are never tracked, so rows of these six
            // types cannot be inserted, updated or deleted through SaveChanges.
            foreach (var type in new[] { typeof(ApplicationServer), typeof(UserRight), typeof(User2PurchasingSite), typeof(Employee), typeof(UserContactInformation), typeof(User2Warehouse) })
                modelBuilder.Entity(type).HasNoKey();
            modelBuilder.UseLowerCaseNames();
        }
    }

    /// <summary>
    /// 原 ObjectContext 写法在 EF Core 上的对应
    /// </summary>
    public static class ObjectContextExtensions
    {
        /// <summary>
        /// Marks the device as Added, and nothing reaches the database until SaveChanges runs on
        /// the same context. Id is the key by naming convention.
        /// </summary>
        public static void AddObject(this DbSet<UserDevice> set, UserDevice device)
        {
            set.Add(device);
        }
    }

    /// <summary>
    /// 删除状态
    /// </summary>
    public static class DeletionStateCode
    {
        /// <summary>
        /// The entities' DeletionStateCode fields are plain ints, and OnModelCreating sets no query
        /// filter on them. A query therefore sees every deletion state unless it compares with this
        /// constant itself.
        /// </summary>
        public const int 未删除 = 0;
    }

    /// <summary>
    /// 成员站点（应用）
    /// </summary>
    public class Application
    {
        public int ApplicationId { get; set; }
        public Guid UniqueId { get; set; }
        public string ApplicationName { get; set; }
        public string HostName { get; set; }
        public string PublicKey { get; set; }
        public int? GroupId { get; set; }
        public string Target { get; set; }
        public bool IsEnabled { get; set; }
        public bool IsVisible { get; set; }
        public int DeletionStateCode { get; set; }
    }

    /// <summary>
    /// Keyless, so rows that share an ApplicationId come back as separate objects and EF Core does
    /// not treat them as one entity.
    /// </summary>
    public class ApplicationServer
    {
        public int ApplicationId { get; set; }
        public string HostName { get; set; }
        public int PortNumber { get; set; }
        public string AppDir { get; set; }
        public string LoginPageFullUrl { get; set; }
        public string LogoutPageFullUrl { get; set; }
        public string Version { get; set; }
        public bool IsEnabled { get; set; }
    }

    public class Module
    {
        public int ModuleID { get; set; }
        public int ApplicationId { get; set; }
        public string ModuleName { get; set; }
        public int DeletionStateCode { get; set; }
    }

    /// <summary>
    /// Keyed by UniqueId. ApplicationId and CustomerId are plain columns with no relationship
    /// configured.
    /// </summary>
    public class CustomerSession
    {
        public Guid UniqueId { get; set; }
        public int ApplicationId { get; set; }
        public long CustomerId { get; set; }
    }

    /// <summary>
    /// 用户登录设备
    /// </summary>
    public class UserDevice
    {
        public Guid Id { get; set; }
        public int UserId { get; set; }
        public string FingerprintJson { get; set; }
        public DateTime FirstLoginTime { get; set; }
        public DateTime LastLoginTime { get; set; }
        public bool IsEnabled { get; set; }
        public string DeviceType { get; set; }
        public string DeviceOs { get; set; }
        public string DeviceModel { get; set; }
        public string BrowserName { get; set; }
        public DateTime CreatedOn { get; set; }
    }

    /// <summary>
    /// 员工用户
    /// </summary>
    public class User
    {
        public int UserID { get; set; }
        public Guid UniqueId { get; set; }
        public string LoginName { get; set; }
        public string Email { get; set; }
        public string NativeName { get; set; }
        public string EnName { get; set; }
        public string CultureInfoName { get; set; }
        /// <summary>
        /// Nullable, so a user row can exist with no session.
        /// </summary>
        public Guid? SessionId { get; set; }
    }

    /// <summary>
    /// 用户在其他应用中的会话
    /// </summary>
    public class UserSession
    {
        public Guid UniqueId { get; set; }
        public int UserId { get; set; }
        public Guid? SessionIdInApplication { get; set; }
    }

    /// <summary>
    /// 用户在某应用中的权限（Enum.Rights）
    /// </summary>
    public class UserRight
    {
        /// <summary>
        /// Keyless, so a user can hold several rows for one application with different RightId
        /// values, each read as its own object.
        /// </summary>
        public int UserId { get; set; }
        public int ApplicationId { get; set; }
        public int RightId { get; set; }
    }

    public class User2PurchasingSite
    {
        public int UserID { get; set; }
        public int PurchasingSiteID { get; set; }
    }

    public class Employee
    {
        /// <summary>
        /// UserId is nullable, so an employee number may exist with no linked user.
        /// </summary>
        public int? UserId { get; set; }
        public string EmployeeNo { get; set; }
    }

    public class UserContactInformation
    {
        public int UserID { get; set; }
        public string Mobile { get; set; }
    }

    public class User2Warehouse
    {
        public int UserId { get; set; }
        public int WarehouseId { get; set; }
        /// <summary>
        /// Nullable flag: null is a third state, distinct from false, when filtering.
        /// </summary>
        public bool? IsWorkingWare { get; set; }
    }

    /// <summary>
    /// WebsiteId is declared as the key in OnModelCreating. AppKey and AppSecret sit on the same
    /// row, so a query that loads the whole entity brings AppSecret with it unless it projects only
    /// the columns it needs.
    /// </summary>
    public class FrontWebsite
    {
        public int WebsiteId { get; set; }
        public string WebsiteName { get; set; }
        public string HomePage { get; set; }
        public string SpareHomePage { get; set; }
        public string CountryCode { get; set; }
        public string DefaultCurrencyCode { get; set; }
        public string AppKey { get; set; }
        public string AppSecret { get; set; }
        public string FacebookAppKey { get; set; }
        public string FacebookAppSecret { get; set; }
        public string GoogleAppKey { get; set; }
        public string GoogleAppSecret { get; set; }
        public string GoogleEmailAddress { get; set; }
        public string IosPath { get; set; }
        public string AndroidPath { get; set; }
        /// <summary>
        /// A nullable long, the same type as Warehouse.WarehouseId, but no relationship to
        /// Warehouse is configured.
        /// </summary>
        public long? NativeWarehouseId { get; set; }
        public int DeletionStateCode { get; set; }
    }

    /// <summary>
    /// Passport's own Warehouse class, separate from the ERP model's Warehouse of the same name. It
    /// maps to the passport schema, and its key WarehouseId comes from convention.
    /// </summary>
    public class Warehouse
    {
        public long WarehouseId { get; set; }
        public int? WarehouseTypeId { get; set; }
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
