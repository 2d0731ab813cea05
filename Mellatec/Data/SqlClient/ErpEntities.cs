/*
 * Maps the ERP basic-data tables onto an EF Core context over PostgreSQL in the basic schema:
 * geography from country down to district, currencies, companies and logistics pricing, storage
 * layout, warehouses, customers and rates, suppliers, and login and agent accounts. The context
 * builds its options from a named connection string, and the protected constructor lets a derived
 * context reuse the whole model over another connection. OnModelCreating supplies keys the naming
 * convention cannot find, binds foreign keys whose navigation names don't match their columns, and
 * marks six types keyless. Several entities derive from LazyEntity and route each navigation
 * getter through its Load method, passing the backing field by reference.
 */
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
            : this("ErpEntities")
        {
        }

        /// <summary>
        /// A derived context passes its own connection-string name here and inherits every DbSet
        /// and the OnModelCreating configuration below.
        /// </summary>
        protected ErpEntities(string connectionName)
            : base(new DbContextOptionsBuilder().UseNpgsql(DB.GetConnectionString(connectionName)).Options)
        {
        }

        public DbSet<Country> Countries { get; set; }
        public DbSet<Region> Regions { get; set; }
        public DbSet<Province> Provinces { get; set; }
        public DbSet<District> Districts { get; set; }
        public DbSet<Currency> Currencies { get; set; }
        public DbSet<Company> Companies { get; set; }
        public DbSet<Company2CompanyTypes> Company2CompanyTypes { get; set; }
        public DbSet<Logistics2Region> Logistics2Region { get; set; }
        public DbSet<CompanyAlia> CompanyAlias { get; set; }
        public DbSet<CompanyAccount> CompanyAccounts { get; set; }
        public DbSet<LogisticsCompany2AreaPrices> LogisticsCompany2AreaPrices { get; set; }
        public DbSet<Storage> Storages { get; set; }
        public DbSet<StorageZone> StorageZones { get; set; }
        public DbSet<StorageAisle> StorageAisles { get; set; }
        public DbSet<StorageLocation> StorageLocations { get; set; }
        public DbSet<Warehouse> Warehouses { get; set; }
        public DbSet<CustomerReceiveAddress> CustomerReceiveAddresses { get; set; }
        public DbSet<BoxCostConfigure> BoxCostConfigures { get; set; }
        public DbSet<Customer> Customers { get; set; }
        public DbSet<Customer2Rate> Customer2Rate { get; set; }
        public DbSet<BaseRate> BaseRates { get; set; }
        public DbSet<Supplier> Suppliers { get; set; }
        public DbSet<Supplier2User> Supplier2User { get; set; }
        public DbSet<MemberLoginAccount> MemberLoginAccounts { get; set; }
        public DbSet<JointLogin> JointLogins { get; set; }
        public DbSet<MallAgentAccount> MallAgentAccounts { get; set; }
        public DbSet<Open1688KeyInfo> Open1688KeyInfos { get; set; }

        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            // Every entity, including those reached only through navigations, is looked up in the
            // basic schema.
            modelBuilder.HasDefaultSchema("basic");
            // City has no DbSet, so EF Core would name its table after the type. ToTable points it
            // at Cities instead, in line with the plural names the DbSet properties give the other
            // tables.
            modelBuilder.Entity<City>().ToTable("Cities");
            // Currency is keyed by its string Code, since it has no Id-style property for the
            // convention to find.
            modelBuilder.Entity<Currency>().HasKey(o => o.Code);
            // The composite key makes each company/type pair the identity. For example, company 7
            // may hold types 1 and 2, but a second (7, 1) entity cannot be tracked alongside the
            // first.
            modelBuilder.Entity<Company2CompanyTypes>().HasKey(o => new { o.CompanyId, o.TypeId });
            modelBuilder.Entity<Logistics2Region>().HasKey(o => o.UniqueId);
            modelBuilder.Entity<LogisticsCompany2AreaPrices>().HasKey(o => o.UniqueId);
            // The navigation is named Province1, so the convention would not pick ProvinceId, and
            // HasForeignKey binds it explicitly. The City1 and District1 lines do the same. The
            // keys are long?, so each relationship is optional, and a price row can leave any of
            // the three levels empty.
            modelBuilder.Entity<LogisticsCompany2AreaPrices>().HasOne(o => o.Province1).WithMany().HasForeignKey(o => o.ProvinceId);
            modelBuilder.Entity<LogisticsCompany2AreaPrices>().HasOne(o => o.City1).WithMany().HasForeignKey(o => o.CityId);
            modelBuilder.Entity<LogisticsCompany2AreaPrices>().HasOne(o => o.District1).WithMany().HasForeignKey(o => o.DistrictId);
            // ZoneId, AisleId and LocationId don't match the type-name-plus-Id pattern, hence the
            // explicit keys.
            modelBuilder.Entity<StorageZone>().HasKey(o => o.ZoneId);
            modelBuilder.Entity<StorageAisle>().HasKey(o => o.AisleId);
            modelBuilder.Entity<StorageLocation>().HasKey(o => o.LocationId);
            // The convention would look for names such as StorageFloorId rather than FloorId, so
            // the key column is named here. StorageFloor has no DbSet and enters the model through
            // this navigation.
            modelBuilder.Entity<StorageLocation>().HasOne(o => o.StorageFloor).WithMany().HasForeignKey(o => o.FloorId);
            modelBuilder.Entity<CustomerReceiveAddress>().HasKey(o => o.UniqueId);
            // AccountId fits neither convention pattern for MemberLoginAccount or
            // MallAgentAccount, so both keys are stated.
            modelBuilder.Entity<MemberLoginAccount>().HasKey(o => o.AccountId);
            modelBuilder.Entity<MallAgentAccount>().HasKey(o => o.AccountId);
            // These six types are keyless. Queries return them untracked, and SaveChanges cannot
            // insert, update or delete them.
            foreach (var type in new[] { typeof(CompanyAlia), typeof(CompanyAccount), typeof(BoxCostConfigure), typeof(Customer2Rate), typeof(Supplier2User), typeof(JointLogin) })
                modelBuilder.Entity(type).HasNoKey();
            modelBuilder.UseLowerCaseNames();
        }
    }

    /// <summary>
    /// CountryId is the key by convention, and Region points back to it through its own CountryId.
    /// </summary>
    public class Country
    {
        public long CountryId { get; set; }
        public string CountryCode { get; set; }
        public string CountryName { get; set; }
        public string CnName { get; set; }
        public string EnName { get; set; }
        public int SortOrder { get; set; }
        public int DeletionStateCode { get; set; }
    }

    /// <summary>
    /// The Country getter hands the _country field by reference to the inherited Load, while the
    /// setter assigns the field directly. No relationship is configured for it, so EF Core pairs
    /// the Country navigation with CountryId by name.
    /// </summary>
    public class Region : LazyEntity
    {
        private Country _country;

        public long RegionId { get; set; }
        public long CountryId { get; set; }
        public string RegionName { get; set; }
        public string CnName { get; set; }
        public string EnName { get; set; }
        public int DeletionStateCode { get; set; }
        public Country Country { get => Load(ref _country); set => _country = value; }
    }

    /// <summary>
    /// Follows Region's pattern one level down, with RegionId pairing with the Region navigation.
    /// </summary>
    public class Province : LazyEntity
    {
        private Region _region;

        public long ProvinceId { get; set; }
        public long RegionId { get; set; }
        public string ProvinceName { get; set; }
        public string CnName { get; set; }
        public string EnName { get; set; }
        public int DeletionStateCode { get; set; }
        public Region Region { get => Load(ref _region); set => _region = value; }
    }

    /// <summary>
    /// Has no DbSet and enters the model through navigations such as District.City and
    /// LogisticsCompany2AreaPrices.City1.
    /// </summary>
    public class City : LazyEntity
    {
        private Province _province;

        public long CityId { get; set; }
        public long ProvinceId { get; set; }
        public string CityName { get; set; }
        public string CnName { get; set; }
        public string EnName { get; set; }
        public int DeletionStateCode { get; set; }
        public Province Province { get => Load(ref _province); set => _province = value; }
    }

    /// <summary>
    /// District's City getter continues the chain, so
    /// warehouse.District.City.Province.Region.Country walks up to the country, each step going
    /// through Load.
    /// </summary>
    public class District : LazyEntity
    {
        private City _city;

        public long DistrictId { get; set; }
        public long CityId { get; set; }
        public string DistrictName { get; set; }
        public string CnName { get; set; }
        public string EnName { get; set; }
        public int DeletionStateCode { get; set; }
        public City City { get => Load(ref _city); set => _city = value; }
    }

    public class Currency
    {
        public string Code { get; set; }
        public string Name { get; set; }
        public string CnName { get; set; }
        public string EnName { get; set; }
        public int DeletionStateCode { get; set; }
    }

    /// <summary>
    /// LogisticsCompanyPaymentMode has no DbSet and reaches the model through this navigation. Its
    /// nullable int key makes the link optional.
    /// </summary>
    public class Company : LazyEntity
    {
        private LogisticsCompanyPaymentMode _logisticsCompanyPaymentMode;

        public long CompanyId { get; set; }
        public Guid UniqueId { get; set; }
        public string CompanyName { get; set; }
        public string CnName { get; set; }
        public string EnName { get; set; }
        public string AbbreviationName { get; set; }
        public string Intro { get; set; }
        public string CnIntro { get; set; }
        public string EnIntro { get; set; }
        public string Remark { get; set; }
        public long SortOrder { get; set; }
        public int? LogisticsCompanyPaymentModeId { get; set; }
        public long CreatedById { get; set; }
        public string CreatedByName { get; set; }
        public DateTime CreatedOn { get; set; }
        public long ModifiedById { get; set; }
        public string ModifiedByName { get; set; }
        public DateTime ModifiedOn { get; set; }
        public int DeletionStateCode { get; set; }
        public LogisticsCompanyPaymentMode LogisticsCompanyPaymentMode { get => Load(ref _logisticsCompanyPaymentMode); set => _logisticsCompanyPaymentMode = value; }
    }

    public class LogisticsCompanyPaymentMode
    {
        public int LogisticsCompanyPaymentModeId { get; set; }
        public string Name { get; set; }
        public string CnName { get; set; }
        public string EnName { get; set; }
    }

    public class Company2CompanyTypes
    {
        public long CompanyId { get; set; }
        public int TypeId { get; set; }
    }

    /// <summary>
    /// UniqueId is made the key in OnModelCreating. CountryId is required, while RegionId down to
    /// DistrictId are nullable, so a row can stop at any level below the country.
    /// </summary>
    public class Logistics2Region
    {
        public Guid UniqueId { get; set; }
        public long CompanyId { get; set; }
        public long CountryId { get; set; }
        public long? RegionId { get; set; }
        public long? ProvinceId { get; set; }
        public long? CityId { get; set; }
        public long? DistrictId { get; set; }
        public string Remark { get; set; }
        public long CreatedById { get; set; }
        public string CreatedByName { get; set; }
        public DateTime CreatedOn { get; set; }
        public long ModifiedById { get; set; }
        public string ModifiedByName { get; set; }
        public DateTime ModifiedOn { get; set; }
        public int DeletionStateCode { get; set; }
    }

    /// <summary>
    /// Keyless, so one company can have several alias rows, each read as its own object.
    /// </summary>
    public class CompanyAlia
    {
        public long CompanyId { get; set; }
        public string CompanyAlias { get; set; }
    }

    /// <summary>
    /// Keyless like CompanyAlia. IsEnable, IsValid and DeletionStateCode are independent columns,
    /// and the model applies no filter on them.
    /// </summary>
    public class CompanyAccount
    {
        public long CompanyId { get; set; }
        public string AccountNo { get; set; }
        public string AccountName { get; set; }
        public bool IsEnable { get; set; }
        public bool IsValid { get; set; }
        public int DeletionStateCode { get; set; }
    }

    /// <summary>
    /// The three navigations use the same Load pattern as the geography types, and their foreign
    /// keys are bound in OnModelCreating.
    /// </summary>
    public class LogisticsCompany2AreaPrices : LazyEntity
    {
        private Province _province1;
        private City _city1;
        private District _district1;

        public Guid UniqueId { get; set; }
        public long CompanyId { get; set; }
        public long? ProvinceId { get; set; }
        public long? CityId { get; set; }
        public long? DistrictId { get; set; }
        public Province Province1 { get => Load(ref _province1); set => _province1 = value; }
        public City City1 { get => Load(ref _city1); set => _city1 = value; }
        public District District1 { get => Load(ref _district1); set => _district1 = value; }
    }

    /// <summary>
    /// StorageId is the key by convention. The storage, zone, aisle, floor and location types are
    /// linked by id columns (StorageId, ZoneId, AisleId, FloorId), and StorageLocation to
    /// StorageFloor is the only relationship configured.
    /// </summary>
    public class Storage
    {
        public long StorageId { get; set; }
        public int WarehouseId { get; set; }
        public string StorageName { get; set; }
        public string StorageCode { get; set; }
        public int DeletionStateCode { get; set; }
    }

    public class StorageZone
    {
        public long ZoneId { get; set; }
        public long StorageId { get; set; }
        public string ZoneName { get; set; }
        public string ZoneCode { get; set; }
        public int DeletionStateCode { get; set; }
    }

    public class StorageAisle
    {
        public long AisleId { get; set; }
        public long ZoneId { get; set; }
        public string AisleName { get; set; }
        public string AisleCode { get; set; }
        public int DeletionStateCode { get; set; }
    }

    public class StorageFloor
    {
        public long StorageFloorId { get; set; }
        public long AisleId { get; set; }
    }

    public class StorageLocation : LazyEntity
    {
        private StorageFloor _storageFloor;

        public long LocationId { get; set; }
        /// <summary>
        /// Nullable, so a location need not sit on a floor, and its StorageFloor navigation is
        /// optional.
        /// </summary>
        public long? FloorId { get; set; }
        public string LocationName { get; set; }
        public string LocationCode { get; set; }
        public int DeletionStateCode { get; set; }
        public StorageFloor StorageFloor { get => Load(ref _storageFloor); set => _storageFloor = value; }
    }

    /// <summary>
    /// ERP's own Warehouse, separate from the passport model's. WarehouseId is the key by
    /// convention, and District pairs with DistrictId by name.
    /// </summary>
    public class Warehouse : LazyEntity
    {
        private District _district;

        public long WarehouseId { get; set; }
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
        /// <summary>
        /// Nullable flags: null is distinct from false, so a filter on false skips rows where the
        /// flag was never set.
        /// </summary>
        public bool? IsAbroad { get; set; }
        public bool? IsNative { get; set; }
        public bool? IsForTest { get; set; }
        public int DeletionStateCode { get; set; }
        public District District { get => Load(ref _district); set => _district = value; }
    }

    public class CustomerReceiveAddress
    {
        public Guid UniqueId { get; set; }
        public long DistrictId { get; set; }
    }

    /// <summary>
    /// 箱子费用配置：EndAmount 以内收 Price，超出部分每 UnitAmount 加收 UnitPrice
    /// </summary>
    public class BoxCostConfigure
    {
        public decimal Price { get; set; }
        public decimal EndAmount { get; set; }
        public decimal UnitAmount { get; set; }
        public decimal UnitPrice { get; set; }
        public DateTime CreatedOn { get; set; }
        public int DeletionStateCode { get; set; }
    }

    /// <summary>
    /// CustomerRank has no DbSet and enters the model through this navigation, paired with
    /// CustomerRankId by name. The long? key makes the link optional.
    /// </summary>
    public class Customer : LazyEntity
    {
        private CustomerRank _customerRank;

        public long CustomerId { get; set; }
        public Guid UniqueId { get; set; }
        public string CustomerCode { get; set; }
        public string CustomerName { get; set; }
        public string Email { get; set; }
        public string Mobile { get; set; }
        public bool IsMobileVerified { get; set; }
        public string Language { get; set; }
        public string Country { get; set; }
        public string DefaultCurrencyCode { get; set; }
        public int FrontWebsiteId { get; set; }
        public long? CustomerRankId { get; set; }
        public CustomerRank CustomerRank { get => Load(ref _customerRank); set => _customerRank = value; }
    }

    public class CustomerRank
    {
        public long CustomerRankId { get; set; }
        /// <summary>
        /// Both rates are nullable, so a rank may set either, both or neither.
        /// </summary>
        public decimal? ShopRate { get; set; }
        public decimal? OutShopRate { get; set; }
    }

    /// <summary>
    /// Keyless, so rows for the same customer and rate type are not merged by identity.
    /// </summary>
    public class Customer2Rate
    {
        public long CustomerId { get; set; }
        public int RateTypeId { get; set; }
        public decimal Rate { get; set; }
    }

    /// <summary>
    /// ID is the key by convention. TypeId and WebsiteId are plain ints with no relationship
    /// configured.
    /// </summary>
    public class BaseRate
    {
        public int ID { get; set; }
        public int TypeId { get; set; }
        public int WebsiteId { get; set; }
        public string Name { get; set; }
        public decimal Rate { get; set; }
        public decimal MinimumCharge { get; set; }
        public int DeletionStateCode { get; set; }
    }

    public class Supplier
    {
        public long SupplierId { get; set; }
        public string SupplierName { get; set; }
    }

    /// <summary>
    /// A keyless link between suppliers and users, and neither id is configured as a foreign key.
    /// </summary>
    public class Supplier2User
    {
        public long SupplierId { get; set; }
        public long UserID { get; set; }
    }

    /// <summary>
    /// AccountId is made the key in OnModelCreating. The Customer navigation pairs with CustomerId
    /// by name and loads through the same Load pattern.
    /// </summary>
    public class MemberLoginAccount : LazyEntity
    {
        private Customer _customer;

        public long AccountId { get; set; }
        public long CustomerId { get; set; }
        public string CustomerCode { get; set; }
        public string CustomerName { get; set; }
        public string Username { get; set; }
        public string Email { get; set; }
        public string MobileSessionKey { get; set; }
        public Customer Customer { get => Load(ref _customer); set => _customer = value; }
    }

    /// <summary>
    /// 第三方（微信）登录
    /// </summary>
    public class JointLogin
    {
        /// <summary>
        /// Keyless, so several OpenId rows per customer can be read.
        /// </summary>
        public long CustomerId { get; set; }
        public string OpenId { get; set; }
    }

    /// <summary>
    /// 商城代理（开放平台）账号：会话令牌与刷新令牌
    /// </summary>
    public class MallAgentAccount
    {
        /// <summary>
        /// AccountId is declared as the key. Open1688Id has the same type as Open1688KeyInfo.Id,
        /// but no relationship between the two is configured.
        /// </summary>
        public long AccountId { get; set; }
        public int? Open1688Id { get; set; }
        public string SessionKey { get; set; }
        public string RefreshToken { get; set; }
        /// <summary>
        /// 授权范围（Mellatec.Alibaba.Proxy.ScopeType）
        /// </summary>
        public int? ScopeTypeId { get; set; }
        /// <summary>
        /// 分销（901）账号
        /// </summary>
        public bool Is901 { get; set; }
        /// <summary>
        /// 返利（CPS 联盟）账号
        /// </summary>
        public bool IsRebate { get; set; }
    }

    /// <summary>
    /// 开放平台应用：AppKey/AppSecret、账号类型（2 Dorbetix，3 淘世界）与主账号
    /// </summary>
    public class Open1688KeyInfo
    {
        /// <summary>
        /// Id is the key by convention. AccountTypeId is a byte, so its values lie between 0 and
        /// 255.
        /// </summary>
        public int Id { get; set; }
        public string AppKey { get; set; }
        public string AppSecret { get; set; }
        public byte AccountTypeId { get; set; }
        public long MasterAccountId { get; set; }
        /// <summary>
        /// 用跨境（海外）下单接口
        /// </summary>
        public bool IsOverseasInterface { get; set; }
    }
}
