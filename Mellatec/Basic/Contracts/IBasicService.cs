/*
 * Declares the basic data service for place hierarchies, warehouses, storage layouts, currencies
 * and exchange rates, companies filtered by type and area, and rate lookups. A static extension
 * fills in the website id from configuration for the common exchange rate query. Most lookups take
 * a language so names come back localized.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using Mellatec.Api.Domain;
using Mellatec.Api.Enums;

namespace Mellatec.Basic.Contracts
{
    /// <summary>
    /// 基础数据服务
    /// </summary>
    public interface IBasicService
    {
        List<Country> GetCountries(string language);
        List<Region> GetRegions(string country_code, string language);
        List<Province> GetProvince(long region_id, string language);
        List<City> GetCities(long province_id, string language);
        List<District> GetDistricts(long city_id, string language);
        List<Warehouse> GetWarehouses(string country_code, string language);
        List<Currency> GetCurrencies(string language);
        /// <summary>
        /// customer_id is nullable; the extension passes null to ask for a rate that does not
        /// depend on a customer.
        /// </summary>
        ExchangeRate GetLevelAndDirectExchangeRateByWebsite(ExchangeRateLevels level, ExchangeDirections direction, string from_code, string to_code, int website_id, long? customer_id, String language);
        /// <summary>
        /// All area ids are nullable, so the call can filter by any level of the place chain.
        /// </summary>
        List<Company> GetCompanies(CompanyTypes companyType, long? countryId, long? regionId, long? provinceId, long? cityId, long? districtId, String language);
        List<Company> GetCompaniesByDistrictId(CompanyTypes companyType, long districtId, string language);
        List<Company> GetCompaniesByCityId(CompanyTypes companyType, long cityId, string language);
        List<Company> GetCompaniesByProvinceId(CompanyTypes companyType, long provinceId, string language);
        List<Company> GetCompaniesByRegionId(CompanyTypes companyType, long regionId, string language);
        /// <summary>
        /// Only the country-level lookup takes the extra flags for info, payment mode and coverage
        /// areas.
        /// </summary>
        List<Company> GetCompaniesByCountryId(CompanyTypes companyType, long countryId, string language, bool withInfoAndPaymentMode, bool withAreas);
        List<Company> GetLogisticsCompanies(string country_code, string language);
        Company GetLogisticsCompany(long company_id, string language);
        List<CoverageArea> GetLogisticsCompanyCoverageAreas(long company_id, string language);
        List<Company> GetBanks(string country_code, string language);
        List<Storage> GetStorages(int ware_house_id);
        List<StorageZone> GetStorageZones(long storage_id);
        List<StorageAisles> GetStorageAisles(long zone_id);
        List<StorageLocation> GetStorageLocations(long aisle_id);
        Company GetLogisticCompany(string company_name, string country_code, string remark);
        /// <summary>
        /// Takes the caller's ErpEntities context, so the query runs inside that context.
        /// </summary>
        Company GetNoNormalLogisticsCompany(Data.SqlClient.ErpEntities db);
        Company GetLogisticCompanyBySynSystem(string company_name, string country_code, string remark);
        string RootPath { get; }
        List<Warehouse> GetAbroadWarehouses(string language);
        /// <summary>
        /// Overload that narrows the abroad warehouses to one country code.
        /// </summary>
        List<Warehouse> GetAbroadWarehouses(string country_code, string language);
        List<Warehouse> GetNativeWarehouses(string language);
        District GetDistrict(long dictrict_id, string language);
        /// <summary>
        /// Overload with no language argument.
        /// </summary>
        District GetDistrict(long dictrict_id);
        List<Company> GetCompanies(List<long> company_ids, String language);
        List<Company> GetCompaniesByCustomerReceiveAddress(Guid address_unique_id, string language);
        /// <summary>
        /// Box cost is worked out from a volume.
        /// </summary>
        decimal GetBoxCost(decimal volume);
        CustomerRank GetCustomerRankFee(long customerid);
        BaseRate GetBaseRate(int baseRateID, int websiteId);
        List<Suppliers> GetSuppliers(long userid);
        /// <summary>
        /// Site-level exchange rate with an optional customer id.
        /// </summary>
        ExchangeRate GetExchangeRate(long? customerId, int websiteId);
    }

    public static class BasicServiceExtensions
    {
        /// <summary>
        /// 按级别与方向取本网站（AppSettings WebsiteId）的汇率
        /// </summary>
        public static ExchangeRate GetExchangeRate(this IBasicService service, ExchangeRateLevels level, ExchangeDirections direction, string from_code, string to_code, string language)
        {
            // Reads the WebsiteId setting on every call and parses it with int.Parse. An absent
            // setting throws ArgumentNullException, and a non-numeric one throws FormatException.
            // The customer id is always passed as null.
            return service.GetLevelAndDirectExchangeRateByWebsite(level, direction, from_code, to_code, int.Parse(ConfigurationManager.AppSettings["WebsiteId"]), null, language);
        }
    }
}
