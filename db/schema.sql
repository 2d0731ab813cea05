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

-- ERP（ErpEntities）
CREATE TABLE basic.Countries (
    CountryId bigserial PRIMARY KEY,
    CountryCode varchar(2) NOT NULL
);

CREATE TABLE basic.Companies (
    CompanyId bigserial PRIMARY KEY,
    CompanyName varchar(200)
);

CREATE TABLE basic.Customers (
    CustomerId bigserial PRIMARY KEY,
    UniqueId uuid NOT NULL DEFAULT gen_random_uuid(),
    CustomerCode varchar(50),
    Country varchar(2),
    FrontWebsiteId int NOT NULL DEFAULT 0
);

CREATE TABLE basic.MemberLoginAccounts (
    AccountId bigserial PRIMARY KEY,
    CustomerId bigint NOT NULL REFERENCES basic.Customers,
    CustomerCode varchar(50),
    CustomerName varchar(200),
    Username varchar(100),
    Email varchar(200)
);
