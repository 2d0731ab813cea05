-- PostgreSQL 代替 SQL Server：代码使用的 schema 与表（名称不加引号，代码中的 SQL 原样可用）
CREATE SCHEMA basic;
CREATE SCHEMA trade;
CREATE SCHEMA dbo;

-- 消息模板（014 MessageFormatService）
CREATE TABLE trade.MessageFormats (
    MainCode int NOT NULL,
    FunctionId int NOT NULL,
    SubCode int NOT NULL,
    CnMessage text, ThMessage text, EnMessage text, KhMessage text, VnMessage text, IdMessage text, PEMessage text,
    IsNeedEmailNotification boolean NOT NULL DEFAULT false,
    PRIMARY KEY (MainCode, FunctionId, SubCode)
);

-- 字典项（ICacheService.GetDictionary）
CREATE TABLE basic.Dictionaries (
    DictionaryId int NOT NULL,
    Id int NOT NULL,
    Language varchar(8) NOT NULL,
    Name varchar(200) NOT NULL,
    PRIMARY KEY (DictionaryId, Id, Language)
);

-- ERP（ErpEntities 与 DB.DataBase.ERP）
CREATE TABLE basic.Countries (
    CountryId bigserial PRIMARY KEY,
    CountryCode varchar(2) NOT NULL,
    CountryName varchar(100), CnName varchar(100), EnName varchar(100),
    SortOrder int NOT NULL DEFAULT 0,
    DeletionStateCode int NOT NULL DEFAULT 0
);

CREATE TABLE basic.Regions (
    RegionId bigserial PRIMARY KEY,
    CountryId bigint NOT NULL REFERENCES basic.Countries,
    RegionName varchar(100), CnName varchar(100), EnName varchar(100),
    DeletionStateCode int NOT NULL DEFAULT 0
);

CREATE TABLE basic.Provinces (
    ProvinceId bigserial PRIMARY KEY,
    RegionId bigint NOT NULL REFERENCES basic.Regions,
    ProvinceName varchar(100), CnName varchar(100), EnName varchar(100),
    DeletionStateCode int NOT NULL DEFAULT 0
);

CREATE TABLE basic.Cities (
    CityId bigserial PRIMARY KEY,
    ProvinceId bigint NOT NULL REFERENCES basic.Provinces,
    CityName varchar(100), CnName varchar(100), EnName varchar(100),
    DeletionStateCode int NOT NULL DEFAULT 0
);

CREATE TABLE basic.Districts (
    DistrictId bigserial PRIMARY KEY,
    CityId bigint NOT NULL REFERENCES basic.Cities,
    DistrictName varchar(100), CnName varchar(100), EnName varchar(100),
    DeletionStateCode int NOT NULL DEFAULT 0
);

CREATE TABLE basic.Currencies (
    Code varchar(3) PRIMARY KEY,
    Name varchar(100), CnName varchar(100), EnName varchar(100),
    DeletionStateCode int NOT NULL DEFAULT 0
);

-- 汇率：网站、级别、方向、币种对；CustomerId 非空的行为该客户自己的汇率
CREATE TABLE basic.ExchangeRates (
    WebsiteId int NOT NULL,
    LevelId int NOT NULL,
    DirectionId int NOT NULL,
    FromCode varchar(3) NOT NULL,
    ToCode varchar(3) NOT NULL,
    CustomerId bigint,
    Rate numeric(18, 6) NOT NULL
);

CREATE TABLE basic.LogisticsCompanyPaymentMode (
    LogisticsCompanyPaymentModeId int PRIMARY KEY,
    Name varchar(100), CnName varchar(100), EnName varchar(100)
);

CREATE TABLE basic.Companies (
    CompanyId bigserial PRIMARY KEY,
    UniqueId uuid NOT NULL DEFAULT gen_random_uuid(),
    CompanyName varchar(200), CnName varchar(200), EnName varchar(200),
    AbbreviationName varchar(100),
    Intro text, CnIntro text, EnIntro text,
    Remark text,
    SortOrder bigint NOT NULL DEFAULT 0,
    LogisticsCompanyPaymentModeId int,
    CreatedById bigint NOT NULL DEFAULT 0, CreatedByName varchar(100), CreatedOn timestamp NOT NULL DEFAULT now(),
    ModifiedById bigint NOT NULL DEFAULT 0, ModifiedByName varchar(100), ModifiedOn timestamp NOT NULL DEFAULT now(),
    DeletionStateCode int NOT NULL DEFAULT 0
);

CREATE TABLE basic.Company2CompanyTypes (
    CompanyId bigint NOT NULL REFERENCES basic.Companies,
    TypeId int NOT NULL,
    PRIMARY KEY (CompanyId, TypeId)
);

CREATE TABLE basic.Logistics2Region (
    UniqueId uuid PRIMARY KEY,
    CompanyId bigint NOT NULL REFERENCES basic.Companies,
    CountryId bigint NOT NULL,
    RegionId bigint, ProvinceId bigint, CityId bigint, DistrictId bigint,
    Remark text,
    CreatedById bigint NOT NULL DEFAULT 0, CreatedByName varchar(100), CreatedOn timestamp NOT NULL DEFAULT now(),
    ModifiedById bigint NOT NULL DEFAULT 0, ModifiedByName varchar(100), ModifiedOn timestamp NOT NULL DEFAULT now(),
    DeletionStateCode int NOT NULL DEFAULT 0
);

CREATE TABLE basic.CompanyAlias (
    CompanyId bigint NOT NULL REFERENCES basic.Companies,
    CompanyAlias varchar(200) NOT NULL
);

CREATE TABLE basic.CompanyAccounts (
    CompanyId bigint NOT NULL REFERENCES basic.Companies,
    AccountNo varchar(100), AccountName varchar(200),
    IsEnable boolean NOT NULL DEFAULT true,
    IsValid boolean NOT NULL DEFAULT true,
    DeletionStateCode int NOT NULL DEFAULT 0
);

CREATE TABLE basic.LogisticsCompany2AreaPrices (
    UniqueId uuid PRIMARY KEY DEFAULT gen_random_uuid(),
    CompanyId bigint NOT NULL REFERENCES basic.Companies,
    ProvinceId bigint REFERENCES basic.Provinces,
    CityId bigint REFERENCES basic.Cities,
    DistrictId bigint REFERENCES basic.Districts
);

CREATE TABLE basic.Warehouses (
    WarehouseId bigserial PRIMARY KEY,
    DistrictId bigint NOT NULL REFERENCES basic.Districts,
    WareHouseCode varchar(50), WareHouseName varchar(100), CnName varchar(100), EnName varchar(100),
    Postalcode varchar(20), Address text, Mobile varchar(50), Tel varchar(50),
    SortOrder int NOT NULL DEFAULT 0,
    IsAbroad boolean, IsNative boolean, IsForTest boolean,
    DeletionStateCode int NOT NULL DEFAULT 0
);

CREATE TABLE basic.Storages (
    StorageId bigserial PRIMARY KEY,
    WarehouseId int NOT NULL,
    StorageName varchar(100), StorageCode varchar(50),
    DeletionStateCode int NOT NULL DEFAULT 0
);

CREATE TABLE basic.StorageZones (
    ZoneId bigserial PRIMARY KEY,
    StorageId bigint NOT NULL REFERENCES basic.Storages,
    ZoneName varchar(100), ZoneCode varchar(50),
    DeletionStateCode int NOT NULL DEFAULT 0
);

CREATE TABLE basic.StorageAisles (
    AisleId bigserial PRIMARY KEY,
    ZoneId bigint NOT NULL REFERENCES basic.StorageZones,
    AisleName varchar(100), AisleCode varchar(50),
    DeletionStateCode int NOT NULL DEFAULT 0
);

CREATE TABLE basic.StorageFloor (
    StorageFloorId bigserial PRIMARY KEY,
    AisleId bigint NOT NULL REFERENCES basic.StorageAisles
);

CREATE TABLE basic.StorageLocations (
    LocationId bigserial PRIMARY KEY,
    FloorId bigint REFERENCES basic.StorageFloor,
    LocationName varchar(100), LocationCode varchar(50),
    DeletionStateCode int NOT NULL DEFAULT 0
);

CREATE TABLE basic.CustomerReceiveAddresses (
    UniqueId uuid PRIMARY KEY DEFAULT gen_random_uuid(),
    DistrictId bigint NOT NULL REFERENCES basic.Districts
);

CREATE TABLE basic.BoxCostConfigures (
    Price numeric(18, 2) NOT NULL,
    EndAmount numeric(18, 4) NOT NULL,
    UnitAmount numeric(18, 4) NOT NULL,
    UnitPrice numeric(18, 2) NOT NULL,
    CreatedOn timestamp NOT NULL DEFAULT now(),
    DeletionStateCode int NOT NULL DEFAULT 0
);

CREATE TABLE basic.CustomerRank (
    CustomerRankId bigserial PRIMARY KEY,
    ShopRate numeric(18, 4),
    OutShopRate numeric(18, 4)
);

CREATE TABLE basic.Customers (
    CustomerId bigserial PRIMARY KEY,
    UniqueId uuid NOT NULL DEFAULT gen_random_uuid(),
    CustomerCode varchar(50),
    CustomerName varchar(200),
    Email varchar(200),
    Mobile varchar(50),
    IsMobileVerified boolean NOT NULL DEFAULT false,
    Language varchar(8),
    Country varchar(2),
    DefaultCurrencyCode varchar(3),
    FrontWebsiteId int NOT NULL DEFAULT 0,
    CustomerRankId bigint REFERENCES basic.CustomerRank
);

CREATE TABLE basic.Customer2Rate (
    CustomerId bigint NOT NULL REFERENCES basic.Customers,
    RateTypeId int NOT NULL,
    Rate numeric(18, 4) NOT NULL
);

CREATE TABLE basic.BaseRates (
    ID serial PRIMARY KEY,
    TypeId int NOT NULL,
    WebsiteId int NOT NULL,
    Name varchar(100),
    Rate numeric(18, 4) NOT NULL,
    MinimumCharge numeric(18, 2) NOT NULL,
    DeletionStateCode int NOT NULL DEFAULT 0
);

CREATE TABLE basic.Suppliers (
    SupplierId bigserial PRIMARY KEY,
    SupplierName varchar(200)
);

CREATE TABLE basic.Supplier2User (
    SupplierId bigint NOT NULL REFERENCES basic.Suppliers,
    UserID bigint NOT NULL
);

CREATE TABLE basic.MemberLoginAccounts (
    AccountId bigserial PRIMARY KEY,
    CustomerId bigint NOT NULL REFERENCES basic.Customers,
    CustomerCode varchar(50),
    CustomerName varchar(200),
    Username varchar(100),
    Email varchar(200),
    MobileSessionKey varchar(50)
);

CREATE TABLE basic.JointLogins (
    CustomerId bigint NOT NULL REFERENCES basic.Customers,
    OpenId varchar(100) NOT NULL
);

-- 开放平台应用（AppKey/AppSecret，AccountTypeId：2 Dorbetix，3 淘世界；IsOverseasInterface 用 1688 跨境下单）与使用它的商城代理账号
-- （SessionKey 为访问令牌；ScopeTypeId 授权范围：1 审核，2 跨境多语言；Is901 分销账号，IsRebate 返利账号）
CREATE TABLE basic.Open1688KeyInfos (
    Id serial PRIMARY KEY,
    AppKey varchar(100), AppSecret varchar(100),
    AccountTypeId smallint NOT NULL,
    MasterAccountId bigint NOT NULL,
    IsOverseasInterface boolean NOT NULL DEFAULT false
);

CREATE TABLE basic.MallAgentAccounts (
    AccountId bigint PRIMARY KEY,
    Open1688Id int REFERENCES basic.Open1688KeyInfos,
    SessionKey varchar(200),
    RefreshToken varchar(200),
    ScopeTypeId int,
    Is901 boolean NOT NULL DEFAULT false,
    IsRebate boolean NOT NULL DEFAULT false
);

-- 存储过程 [dbo].[GetLevelAndDirectExchangeRate]：Code 1 币种不存在，2 无此汇率，0 时带汇率；客户自己的汇率优先
CREATE FUNCTION dbo.GetLevelAndDirectExchangeRate(WebsiteId int, DirectionId int, LevelId int, FromCode text, ToCode text, Language text, CustomerId bigint DEFAULT NULL)
RETURNS TABLE (Code text, FromCode text, ToCode text, Rate numeric) AS $$
    SELECT CASE WHEN NOT EXISTS (SELECT 1 FROM basic.Currencies c WHERE c.Code = $4 AND c.DeletionStateCode = 0)
                  OR NOT EXISTS (SELECT 1 FROM basic.Currencies c WHERE c.Code = $5 AND c.DeletionStateCode = 0) THEN '1'
                WHEN r.Rate IS NULL THEN '2' ELSE '0' END,
           $4::text, $5::text, r.Rate
    FROM (SELECT NULL) one
    LEFT JOIN LATERAL (
        SELECT e.Rate FROM basic.ExchangeRates e
        WHERE e.WebsiteId = $1 AND e.DirectionId = $2 AND e.LevelId = $3 AND e.FromCode = $4 AND e.ToCode = $5
          AND (e.CustomerId IS NULL OR e.CustomerId = $7)
        ORDER BY e.CustomerId NULLS LAST LIMIT 1) r ON true;
$$ LANGUAGE sql;

-- 存储过程 [dbo].[GetCustomerExchangeRate]：网站的客户汇率（客户自己的优先）；客户不存在时无行
CREATE FUNCTION dbo.GetCustomerExchangeRate(WebsiteId int, CustomerId bigint DEFAULT NULL)
RETURNS TABLE (FromCode text, ToCode text, Rate numeric) AS $$
    SELECT e.FromCode, e.ToCode, e.Rate FROM basic.ExchangeRates e
    WHERE e.WebsiteId = $1 AND (e.CustomerId IS NULL OR e.CustomerId = $2)
      AND ($2 IS NULL OR EXISTS (SELECT 1 FROM basic.Customers c WHERE c.CustomerId = $2))
    ORDER BY e.CustomerId NULLS LAST LIMIT 1;
$$ LANGUAGE sql;

-- Passport（PassportEntities）
CREATE SCHEMA passport;

CREATE TABLE passport.Warehouses (
    WarehouseId bigserial PRIMARY KEY,
    WarehouseTypeId int,
    UniqueId uuid NOT NULL DEFAULT gen_random_uuid(),
    CountryCode varchar(2),
    DistrictId bigint NOT NULL,
    WareHouseCode varchar(50), WareHouseName varchar(100), CnName varchar(100), EnName varchar(100),
    Postalcode varchar(20), Address text, Mobile varchar(50), Tel varchar(50),
    SortOrder int NOT NULL DEFAULT 0,
    CreatedOn timestamp NOT NULL DEFAULT now(),
    ModifiedOn timestamp NOT NULL DEFAULT now(),
    DeletionStateCode int NOT NULL DEFAULT 0
);

-- 前台网站（租户）：域名、AppKey/AppSecret
CREATE TABLE passport.FrontWebsites (
    WebsiteId serial PRIMARY KEY,
    WebsiteName varchar(100), HomePage varchar(200), SpareHomePage varchar(200),
    CountryCode varchar(2), DefaultCurrencyCode varchar(8),
    AppKey varchar(100), AppSecret varchar(100),
    FacebookAppKey varchar(100), FacebookAppSecret varchar(100),
    GoogleAppKey varchar(100), GoogleAppSecret varchar(100), GoogleEmailAddress varchar(200),
    IosPath varchar(200), AndroidPath varchar(200),
    NativeWarehouseId bigint,
    DeletionStateCode int NOT NULL DEFAULT 0
);

CREATE TABLE passport.Applications (
    ApplicationId serial PRIMARY KEY,
    UniqueId uuid NOT NULL DEFAULT gen_random_uuid(),
    ApplicationName varchar(100),
    HostName varchar(200),
    PublicKey text,
    GroupId int,
    Target varchar(20),
    IsEnabled boolean NOT NULL DEFAULT true,
    IsVisible boolean NOT NULL DEFAULT true,
    DeletionStateCode int NOT NULL DEFAULT 0
);

CREATE TABLE passport.ApplicationServers (
    ApplicationId int NOT NULL REFERENCES passport.Applications,
    HostName varchar(200) NOT NULL,
    PortNumber int NOT NULL,
    AppDir varchar(200),
    LoginPageFullUrl text,
    LogoutPageFullUrl text,
    Version varchar(50),
    IsEnabled boolean NOT NULL DEFAULT true
);

CREATE TABLE passport.Modules (
    ModuleID serial PRIMARY KEY,
    ApplicationId int NOT NULL REFERENCES passport.Applications,
    ModuleName varchar(100),
    DeletionStateCode int NOT NULL DEFAULT 0
);

CREATE TABLE passport.CustomerSessions (
    UniqueId uuid PRIMARY KEY,
    ApplicationId int NOT NULL,
    CustomerId bigint NOT NULL
);

CREATE TABLE passport.UserDevices (
    Id uuid PRIMARY KEY,
    UserId int NOT NULL,
    FingerprintJson text,
    FirstLoginTime timestamp NOT NULL,
    LastLoginTime timestamp NOT NULL,
    IsEnabled boolean NOT NULL,
    DeviceType varchar(50), DeviceOs varchar(50), DeviceModel varchar(100), BrowserName varchar(50),
    CreatedOn timestamp NOT NULL
);

CREATE TABLE passport.Users (
    UserID serial PRIMARY KEY,
    UniqueId uuid NOT NULL DEFAULT gen_random_uuid(),
    LoginName varchar(100),
    Email varchar(200),
    NativeName varchar(100),
    EnName varchar(100),
    CultureInfoName varchar(20),
    SessionId uuid
);

CREATE TABLE passport.UserSessions (
    UniqueId uuid PRIMARY KEY,
    UserId int NOT NULL REFERENCES passport.Users,
    SessionIdInApplication uuid
);

-- 用户在应用中的权限（Passport.Core 的 Enum.Rights）
CREATE TABLE passport.UserRights (
    UserId int NOT NULL,
    ApplicationId int NOT NULL,
    RightId int NOT NULL
);

CREATE TABLE passport.User2PurchasingSite (
    UserID int NOT NULL,
    PurchasingSiteID int NOT NULL
);

CREATE TABLE passport.Employees (
    UserId int,
    EmployeeNo varchar(50)
);

CREATE TABLE passport.UserContactInformations (
    UserID int NOT NULL,
    Mobile varchar(50)
);

CREATE TABLE passport.User2Warehouses (
    UserId int NOT NULL,
    WarehouseId int NOT NULL,
    IsWorkingWare boolean
);

-- 商品（ItemsEntities）
CREATE SCHEMA items;

CREATE TABLE items.Hishop_AttributeValues (
    ValueId serial PRIMARY KEY,
    ValueStr varchar(200),
    ValueKHStr varchar(200), ValueENStr varchar(200), ValueTHStr varchar(200), ValueVNStr varchar(200), ValueIDStr varchar(200)
);

CREATE TABLE items.Hishop_Attributes (
    ID serial PRIMARY KEY,
    AttributeName varchar(200),
    AttributeKHName varchar(200), AttributeENName varchar(200), AttributeTHName varchar(200), AttributeVNName varchar(200), AttributeIDName varchar(200)
);

CREATE TABLE items.Hishop_Categories (
    CategoryId serial PRIMARY KEY,
    Name varchar(200),
    KHName varchar(200), ENName varchar(200), THName varchar(200), VNName varchar(200), IDName varchar(200)
);

CREATE TABLE items.Hishop_Products (
    ProductId bigserial PRIMARY KEY,
    ProductName varchar(500),
    CreatedOn timestamp NOT NULL DEFAULT now(),
    DeletionStateCode int NOT NULL DEFAULT 0
);

CREATE TABLE items.Hishop_ProductsLocalizations (
    UniqueId uuid PRIMARY KEY,
    ProductId bigint NOT NULL REFERENCES items.Hishop_Products,
    ProductName varchar(500),
    Language varchar(8) NOT NULL,
    DeletionStateCode int NOT NULL DEFAULT 0,
    CreatedById bigint NOT NULL, CreatedByName varchar(100), CreatedOn timestamp NOT NULL,
    ModifiedById bigint NOT NULL, ModifiedByName varchar(100), ModifiedOn timestamp NOT NULL
);
