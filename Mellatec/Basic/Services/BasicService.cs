/*
 * Serves reference data: the country, region, province, city and district hierarchy with localized
 * names, warehouses and their storage hierarchy, currencies, logistics companies and banks,
 * exchange rates, box cost and customer fee rates. Most methods open their own ErpEntities context
 * in a using block, materialize non-deleted rows with ToList, and map each row onto the same-named
 * Mellatec.Api.Domain type. Display names come from ReflectHelper.GetCertainLanguageValue or an
 * explicit language switch. Company lists go through GetCompanies, which dispatches to the
 * narrowest region-level query. Exchange rates, logistics company lists and base rates share the
 * Kernel-provided ICenterCacheService and are loaded on a cache miss.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mellatec.Basic.Contracts;
using Mellatec.Data.SqlClient;
using Mellatec.Data.Passport.SqlClient;

using Mellatec.Server.Services.Contracts;
using Mellatec.Server.Services;
using Mellatec.Api;
using System.Data;
using Mellatec.Api.Enums;
using Mellatec.Utilities.Helpers;

namespace Mellatec.Basic.Services
{
    using Mellatec.Api.Domain;
    using Domain = Mellatec.Api.Domain;

    /// <summary>
    /// Holds no fields, so each call builds its own data context and only the central cache carries
    /// state between calls. Inside this namespace, unqualified names such as Country or Company
    /// resolve to the domain types. Data.SqlClient.X and Data.Passport.SqlClient.X name the entity
    /// classes read from the databases.
    /// </summary>
    public class BasicService:IBasicService
    {

        /// <summary>
        /// Returns every country whose DeletionStateCode is 0, in SortOrder order. CountryId and
        /// CountryCode are copied unchanged, and CountryName is taken through
        /// ReflectHelper.GetCertainLanguageValue with the "Country" prefix and the Name suffix for
        /// the requested language. An empty table yields an empty list rather than null.
        /// </summary>
        public List<Country> GetCountries(string language)
        {
            List<Country> countries;
            using (ErpEntities db = new ErpEntities())
            {
                // ToList runs the query once inside the using block, so the mapping below works on
                // rows already loaded while the context is still open.
                List<Data.SqlClient.Country> countries_list = db.Countries.Where(o => o.DeletionStateCode == 0).OrderBy(o => o.SortOrder).ToList();
                countries = new List<Country>();
                countries_list.ForEach(delegate(Data.SqlClient.Country item)
                {
                    Country c = new Country
                    {
                        CountryId = item.CountryId,
                        CountryName = ReflectHelper.GetCertainLanguageValue(item, language, "Country", "Name"),
                        CountryCode = item.CountryCode
                    };
                    countries.Add(c);
                });
                return countries;
            }
        }

        /// <summary>
        /// Filters regions by their parent country's CountryCode through the Country navigation
        /// property, so a code that matches no country gives an empty list. Rows are ordered by
        /// CnName whatever language is requested, so names shown in another language need not
        /// appear in alphabetical order.
        /// </summary>
        public List<Region> GetRegions(string country_code, string language)
        {
            using (ErpEntities db = new ErpEntities())
            {

                List<Data.SqlClient.Region> regions_list = db.Regions
                                                            .Where(o => o.DeletionStateCode == 0 && o.Country.CountryCode == country_code)
                                                            .OrderBy(o => o.CnName)
                                                            .ToList();
                List<Region> regions = new List<Region>();
                regions_list.ForEach(delegate(Data.SqlClient.Region item)
                {
                    // CountryCode is read through each row's Country navigation while the context
                    // is still open; the using block closes only after the return.
                    Region r = new Region
                    {
                        RegionId = item.RegionId,
                        RegionName = ReflectHelper.GetCertainLanguageValue(item, language, "Region", "Name"),
                        CountryCode = item.Country.CountryCode,
                    };
                    regions.Add(r);
                });
                return regions;
            }
        }

        /// <summary>
        /// Chooses the province name with an exact, case-sensitive comparison on language. "CN"
        /// gives CnName and "EN" gives EnName. Any other value, including "cn" or null, falls back
        /// to the ProvinceName column. Rows are limited to one region and ordered by CnName.
        /// </summary>
        public List<Province> GetProvince(long region_id, string language)
        {
            using (ErpEntities db = new ErpEntities())
            {
                List<Data.SqlClient.Province> provinces_list = db.Provinces
                                                                .Where(o => o.DeletionStateCode == 0 && o.RegionId == region_id)
                                                                .OrderBy(o => o.CnName)
                                                                .ToList();
                List<Province> provinces = new List<Province>();
                provinces_list.ForEach(delegate(Data.SqlClient.Province item)
                {
                    Province p = new Province();
                    p.RegionId = item.RegionId;
                    p.ProvinceId = item.ProvinceId;
                    if (language == "CN")
                    {
                        p.ProvinceName = item.CnName;
                    }
                    else if (language == "EN")
                    {
                        p.ProvinceName = item.EnName;
                    }
                    else
                    {
                        p.ProvinceName = item.ProvinceName;
                    }
                    provinces.Add(p);
                });
                return provinces;
            }
        }

        /// <summary>
        /// Uses raw SQL through DB.GetData against the ERP database instead of the entity context.
        /// The CASE expression picks EnName for EN, the CityName column for KH, and CnName for
        /// everything else. Unlike GetProvince, an unknown language therefore ends on the CnName
        /// column. The CASE result is aliased CityName, so the two selected columns carry the names
        /// of the City properties that ToList&lt;City&gt; fills. Rows are ordered by CityId.
        /// </summary>
        public List<City> GetCities(long province_id, string language)
        {
            string sql = @"SELECT CityId,
(CASE WHEN @Language = 'EN' THEN EnName WHEN @Language = 'KH' THEN CityName ELSE CnName END)  CityName
FROM  basic.Cities WHERE ProvinceId = @ProvinceId AND DeletionStateCode = 0  ORDER BY CityId ";
            // Both values go in as parameters rather than concatenated text. Language is
            // upper-cased first, so "en" and "EN" behave alike; a null language throws
            // NullReferenceException here, before any query runs.
            System.Data.SqlClient.SqlParameter[] ps = new System.Data.SqlClient.SqlParameter[] 
            {
                new System.Data.SqlClient.SqlParameter("@ProvinceId", province_id),
                 new System.Data.SqlClient.SqlParameter("@Language",language.ToUpper())
            };
            return DB.GetData(sql, DB.DataBase.ERP, ps).ToList<City>();
        }

        /// <summary>
        /// Mirrors GetProvince for the districts of one city. "CN" and "EN" match exactly, any
        /// other value uses the DistrictName column, and rows are ordered by CnName.
        /// </summary>
        public List<District> GetDistricts(long city_id, string language)
        {
            using (ErpEntities db = new ErpEntities())
            {
                List<Data.SqlClient.District> districts = db.Districts.Where(o => o.DeletionStateCode == 0 && o.CityId == city_id).OrderBy(o => o.CnName).ToList();
                List<District> list = new List<Domain.District>();
                districts.ForEach(delegate(Data.SqlClient.District item)
                {
                    District d = new Domain.District();
                    d.DistrictId = item.DistrictId;
                    d.CityId = item.CityId;
                    if (language == "CN")
                    {
                        d.DistrictName = item.CnName;
                    }
                    else if (language == "EN")
                    {
                        d.DistrictName = item.EnName;
                    }
                    else
                    {
                        d.DistrictName = item.DistrictName;
                    }
                    list.Add(d);
                });
                return list;
            }
        }

        #region POS机关联仓库

        /// <summary>
        /// Reads one country's non-deleted warehouses from the Passport database, not the ERP one,
        /// ordered by SortOrder. Location fields are not taken from the warehouse row. For each
        /// warehouse, GetDistrict(DistrictId, language) opens its own ErpEntities context and
        /// returns the district with its city, province, region and country, and the ids and names
        /// are copied from that tree. The work therefore grows by one extra ERP context and lookup
        /// per warehouse returned.
        /// </summary>
        public List<Warehouse> GetWarehouses(string country_code, string language)
        {
            using (PassportEntities db = new PassportEntities())
            {
                List<Warehouse> warehouses = new List<Warehouse>();
                db.Warehouses.Where(o => o.CountryCode == country_code && o.DeletionStateCode == 0).OrderBy(o => o.SortOrder).ToList().ForEach(delegate(Data.Passport.SqlClient.Warehouse item)
                {
                    // The district tree comes back with its names already localized by
                    // GetDistrict, so CityName, ProvinceName, RegionName and CountryName are
                    // copied as they are. Only WarehouseName is localized here, using the
                    // "WareHouse" prefix on the Passport row.
                    District _district = GetDistrict(item.DistrictId, language);
                    Warehouse w = new Warehouse
                    {
                        UniqueId = item.UniqueId,
                        CreatedOn = item.CreatedOn,
                        ModifiedOn = item.ModifiedOn,
                        WarehouseCode = item.WareHouseCode,
                        Postalcode = item.Postalcode,
                        Address = item.Address,
                        CityId = _district.CityId,
                        CityName = _district.City.CityName,
                        CountryCode = _district.City.Province.Region.Country.CountryCode,
                        CountryName = _district.City.Province.Region.Country.CountryName,
                        DistrictId = _district.DistrictId,
                        DistrictName = _district.DistrictName,
                        Mobile = item.Mobile,
                        ProvinceId = _district.City.ProvinceId,
                        ProvinceName = _district.City.Province.ProvinceName,
                        RegionId = _district.City.Province.RegionId,
                        RegionName = _district.City.Province.Region.RegionName,
                        SortOrder = item.SortOrder,
                        Tel = item.Tel,
                        WarehouseId = item.WarehouseId,
                        WarehouseName = ReflectHelper.GetCertainLanguageValue(item, language, "WareHouse", "Name"),

                    };
                    warehouses.Add(w);
                });
                return warehouses;
            }
        }
        #endregion

        /// <summary>
        /// Lists non-deleted currencies ordered by Code. The name lookup passes String.Empty as the
        /// prefix, where the geographic lists pass their table name, so the helper is asked for the
        /// language variant of Name with no table prefix.
        /// </summary>
        public List<Currency> GetCurrencies(string language)
        {
            List<Currency> currencies;
            using (ErpEntities db = new ErpEntities())
            {
                List<Data.SqlClient.Currency> currencies_list = db.Currencies.Where(o => o.DeletionStateCode == 0).OrderBy(o => o.Code).ToList();
                currencies = new List<Currency>();
                currencies_list.ForEach(delegate(Data.SqlClient.Currency item)
                {
                    Currency c = new Currency
                    {
                        Code = item.Code,
                        Name = ReflectHelper.GetCertainLanguageValue(item, language, String.Empty, "Name"),
                    };
                    currencies.Add(c);
                });
                return currencies;
            }
        }

        /// <summary>
        /// Returns the rate for a website, rate level, direction and currency pair, optionally
        /// specific to one customer, and serves it from the central cache when present. On a miss,
        /// it runs the stored procedure GetLevelAndDirectExchangeRate on the ERP database and
        /// rejects empty or coded error results. It then maps the first table to ExchangeRate and
        /// caches it for 15 days.
        /// </summary>
        public ExchangeRate GetLevelAndDirectExchangeRateByWebsite(ExchangeRateLevels level, ExchangeDirections direction, string from_code, string to_code, int website_id, long? customer_id, String language)
        {
            byte levelid = (byte)level;
            byte directionid = (byte)direction;
            // Key example: website 3, level 1, direction 2, from USD to EUR gives
            // "AllLevelAndDirectRate:3:1:2:USD:EUR". With customer 42 the key becomes
            // "LevelAndDirectCustomerRate:3:1:2:USD:EUR:42", so customer rates and general rates
            // sit under different entries. Language is not part of either key, so one cached rate
            // serves every language.
            string cache_key = String.Format("AllLevelAndDirectRate:{0}:{1}:{2}:{3}:{4}", website_id, levelid.ToString(), directionid.ToString(), from_code, to_code);
            if (customer_id.HasValue)
            { cache_key = String.Format("LevelAndDirectCustomerRate:{0}:{1}:{2}:{3}:{4}:{5}", website_id, levelid.ToString(), directionid, from_code, to_code, customer_id); }
            ICenterCacheService cacheService = Kernel.GetService<ICenterCacheService>();
            // A null result from GetObject is treated as a cache miss. Any non-null cached object
            // is returned without touching the database.
            ExchangeRate exchange_rate = cacheService.GetObject<ExchangeRate>(cache_key);
            if (exchange_rate == null)
            {
                System.Data.SqlClient.SqlParameter[] ps = new System.Data.SqlClient.SqlParameter[]{
                    new System.Data.SqlClient.SqlParameter("@CustomerId",customer_id),
                    new System.Data.SqlClient.SqlParameter("@WebsiteId",website_id),
                    new System.Data.SqlClient.SqlParameter("@DirectionId",direction),
                    new System.Data.SqlClient.SqlParameter("@LevelId",level),
                    new System.Data.SqlClient.SqlParameter("@FromCode",from_code),
                    new System.Data.SqlClient.SqlParameter("@ToCode",to_code),
                    new System.Data.SqlClient.SqlParameter("@Language",language),
                };
                // Only the first result table of the procedure is read; the method depends on that
                // table carrying a Code column and the ExchangeRate columns.
                DataTable dt = Mellatec.Data.SqlClient.DB.GetDataSet(Mellatec.Data.SqlClient.DB.DataBase.ERP, "[dbo].[GetLevelAndDirectExchangeRate]", ps).Tables[0];
                // An empty result throws a plain Exception. A first-row Code of "1" or "2" throws
                // MellatecException with the message of ErrorCollection entry "300", 67, subcode 1
                // or 2 in the requested language, carrying the two currency codes. Any other Code
                // value counts as a valid rate. These checks run before SetObject, so a failed
                // lookup is not cached and the next call queries again.
                if (dt.Rows.Count == 0)
                {
                    throw new Exception("未找到汇率。");
                }
                else
                {
                    switch (dt.Rows[0]["Code"].ToString())
                    {
                        case "1":
                            throw new MellatecException(ErrorCollection.Instance["300", 67, 1].ToString(language), from_code, to_code);
                        case "2":
                            throw new MellatecException(ErrorCollection.Instance["300", 67, 2].ToString(language), from_code, to_code);
                    }
                }
                // ToEntity maps the table onto one ExchangeRate. The cache expiry is 15 days from
                // the local clock time of this call.
                exchange_rate = dt.ToEntity<ExchangeRate>();
                cacheService.SetObject<ExchangeRate>(cache_key, exchange_rate, DateTime.Now.AddDays(15));
            }
            return exchange_rate;
        }

        /// <summary>
        /// Uses the narrowest level that was supplied and ignores the wider ones, testing district,
        /// then city, province, region and country. For example, cityId 5 with provinceId 2 queries
        /// only city 5, and a districtId overrides everything else. The country path asks for
        /// neither the payment info nor the areas. When all five ids are null, a MellatecException
        /// is thrown.
        /// </summary>
        public List<Company> GetCompanies(CompanyTypes companyType, long? countryId, long? regionId, long? provinceId, long? cityId, long? districtId, String language)
        {
            if (districtId.HasValue)
            {
                return GetCompaniesByDistrictId(companyType, districtId.Value, language);
            }
            else if (cityId.HasValue)
            {
                return GetCompaniesByCityId(companyType, cityId.Value, language);
            }
            else if (provinceId.HasValue)
            {
                return GetCompaniesByProvinceId(companyType, provinceId.Value, language);
            }
            else if (regionId.HasValue)
            {
                return GetCompaniesByRegionId(companyType, regionId.Value, language);
            }
            else if (countryId.HasValue)
            {
                return GetCompaniesByCountryId(companyType, countryId.Value, language, false, false);
            }
            else { throw new MellatecException("country_id,regoin_id,province_id,city_id,district_id不能同时为空。"); }
        }

        /// <summary>
        /// Returns non-deleted companies that carry the given company type in Company2CompanyTypes
        /// and also have a Logistics2Region row for the district. Both Contains subqueries are part
        /// of one LINQ-to-Entities query, so the filtering happens in the database. Unlike the
        /// country variant, Logistics2Region rows are not filtered on their own DeletionStateCode
        /// here.
        /// </summary>
        public List<Company> GetCompaniesByDistrictId(CompanyTypes companyType, long districtId, string language)
        {
            using (ErpEntities db = new ErpEntities())
            {
                List<Company> results = new List<Company>();

                // The enum is converted to its int value before the query, so TypeId is compared
                // with that plain number.
                int typeId = (int)companyType;
                db.Companies.Where(a =>
                    db
                        .Company2CompanyTypes
                        .Where(t => t.TypeId == typeId)
                        .Select(t => t.CompanyId).Contains(a.CompanyId)
                    &&
                    db.Logistics2Region.Where(c => c.DistrictId == districtId).Select(c => c.CompanyId).Contains(a.CompanyId)

                    && a.DeletionStateCode == 0
                    )
                    .Distinct()
                    .OrderBy(o => o.SortOrder)
                    .ToList()
                    .ForEach(o =>
                    {
                        // Aliases come from a separate query per company, run inside the loop over
                        // already materialized rows while the context is still open. A company
                        // without aliases gets an empty list.
                        Company company = new Company
                        {
                            CompanyId = o.CompanyId,
                            CompanyName = ReflectHelper.GetCertainLanguageValue(o, language, "Company", "Name"),
                            AbbreviationName = o.AbbreviationName,
                            SortOrder = o.SortOrder,
                            Aliases = db.CompanyAlias.Where(a => a.CompanyId == o.CompanyId).Select(a => new CompanyAlias { Alias = a.CompanyAlias, CompanyId = a.CompanyId }).ToList()
                        };
                        results.Add(company);
                    });
                return results;
            }
        }

        /// <summary>
        /// Same query and mapping as GetCompaniesByDistrictId, matching Logistics2Region rows on
        /// CityId instead. A change to the type or deletion filters has to be repeated in the
        /// district, province, region and country variants to keep them consistent.
        /// </summary>
        public List<Company> GetCompaniesByCityId(CompanyTypes companyType, long cityId, string language)
        {
            using (ErpEntities db = new ErpEntities())
            {
                List<Company> results = new List<Company>();
                int typeId = (int)companyType;
                db.Companies.Where(a =>
                    db
                        .Company2CompanyTypes
                        .Where(t => t.TypeId == typeId)
                        .Select(t => t.CompanyId).Contains(a.CompanyId)
                    &&
                    db.Logistics2Region.Where(c => c.CityId == cityId).Select(c => c.CompanyId).Contains(a.CompanyId)

                    && a.DeletionStateCode == 0
                    )
                    .Distinct()
                    .OrderBy(o => o.SortOrder)
                    .ToList()
                    .ForEach(o =>
                    {
                        Company company = new Company
                        {
                            CompanyId = o.CompanyId,
                            CompanyName = ReflectHelper.GetCertainLanguageValue(o, language, "Company", "Name"),
                            SortOrder = o.SortOrder,
                            AbbreviationName = o.AbbreviationName,
                            Aliases = db.CompanyAlias.Where(a => a.CompanyId == o.CompanyId).Select(a => new CompanyAlias { Alias = a.CompanyAlias, CompanyId = a.CompanyId }).ToList()
                        };
                        results.Add(company);
                    });
                return results;
            }
        }

        /// <summary>
        /// Province-level copy of the same company query, matching Logistics2Region rows on
        /// ProvinceId.
        /// </summary>
        public List<Company> GetCompaniesByProvinceId(CompanyTypes companyType, long provinceId, string language)
        {
            using (ErpEntities db = new ErpEntities())
            {
                List<Company> results = new List<Company>();
                int typeId = (int)companyType;
                db.Companies.Where(a =>
                    db
                        .Company2CompanyTypes
                        .Where(t => t.TypeId == typeId)
                        .Select(t => t.CompanyId).Contains(a.CompanyId)
                    &&
                    db.Logistics2Region.Where(c => c.ProvinceId == provinceId).Select(c => c.CompanyId).Contains(a.CompanyId)

                    && a.DeletionStateCode == 0
                    )
                    .Distinct()
                    .OrderBy(o => o.SortOrder)
                    .ToList()
                    .ForEach(o =>
                    {
                        Company company = new Company
                        {
                            CompanyId = o.CompanyId,
                            CompanyName = ReflectHelper.GetCertainLanguageValue(o, language, "Company", "Name"),
                            SortOrder = o.SortOrder,
                            AbbreviationName = o.AbbreviationName,
                            Aliases = db.CompanyAlias.Where(a => a.CompanyId == o.CompanyId).Select(a => new CompanyAlias { Alias = a.CompanyAlias, CompanyId = a.CompanyId }).ToList()
                        };
                        results.Add(company);
                    });
                return results;
            }
        }

        /// <summary>
        /// Region-level copy of the same company query, matching Logistics2Region rows on RegionId.
        /// </summary>
        public List<Company> GetCompaniesByRegionId(CompanyTypes companyType, long regionId, string language)
        {
            using (ErpEntities db = new ErpEntities())
            {
                List<Company> results = new List<Company>();
                int typeId = (int)companyType;
                db.Companies.Where(a =>
                    db
                        .Company2CompanyTypes
                        .Where(t => t.TypeId == typeId)
                        .Select(t => t.CompanyId).Contains(a.CompanyId)
                    &&
                    db.Logistics2Region.Where(c => c.RegionId == regionId).Select(c => c.CompanyId).Contains(a.CompanyId)

                    && a.DeletionStateCode == 0
                    )
                    .Distinct()
                    .OrderBy(o => o.SortOrder)
                    .ToList()
                    .ForEach(o =>
                    {
                        Company company = new Company
                        {
                            CompanyId = o.CompanyId,
                            CompanyName = ReflectHelper.GetCertainLanguageValue(o, language, "Company", "Name"),
                            SortOrder = o.SortOrder,
                            AbbreviationName = o.AbbreviationName,
                            Aliases = db.CompanyAlias.Where(a => a.CompanyId == o.CompanyId).Select(a => new CompanyAlias { Alias = a.CompanyAlias, CompanyId = a.CompanyId }).ToList()
                        };
                        results.Add(company);
                    });
                return results;
            }
        }

        /// <summary>
        /// Country-level company query, which also requires the Logistics2Region link itself to be
        /// non-deleted. Each result also gets UniqueId and the company's accounts that are enabled,
        /// valid and non-deleted, each with AccountNo, AccountName and CompanyId.
        /// </summary>
        public List<Company> GetCompaniesByCountryId(CompanyTypes companyType, long countryId, string language, bool withInfoAndPaymentMode, bool withAreas)
        {
            using (ErpEntities db = new ErpEntities())
            {
                List<Company> results = new List<Company>();
                int typeId = (int)companyType;
                db.Companies.Where(a =>
                    db
                        .Company2CompanyTypes
                        .Where(t => t.TypeId == typeId)
                        .Select(t => t.CompanyId).Contains(a.CompanyId)
                    &&
                    db.Logistics2Region.Where(c => c.CountryId == countryId && c.DeletionStateCode == 0).Select(c => c.CompanyId).Contains(a.CompanyId)

                    && a.DeletionStateCode == 0
                    )
                    .Distinct()
                    .OrderBy(o => o.SortOrder)
                    .ToList()
                    .ForEach(o =>
                    {
                        Company company = new Company
                        {
                            UniqueId = o.UniqueId,
                            CompanyId = o.CompanyId,
                            CompanyName = ReflectHelper.GetCertainLanguageValue(o, language, "Company", "Name"),
                            SortOrder = o.SortOrder,
                            AbbreviationName = o.AbbreviationName,
                            Aliases = db.CompanyAlias.Where(a => a.CompanyId == o.CompanyId).Select(a => new CompanyAlias { Alias = a.CompanyAlias, CompanyId = a.CompanyId }).ToList(),
                            Accounts = db.CompanyAccounts.Where(a => a.CompanyId == o.CompanyId && a.IsEnable == true && a.IsValid == true && a.DeletionStateCode == 0).Select(a => new CompanyAccount { AccountNo = a.AccountNo, AccountName = a.AccountName, CompanyId = a.CompanyId }).ToList()
                        };
                        // Introduce, PaymentModeId and PaymentModeName are filled only when
                        // withInfoAndPaymentMode is true. The payment mode name is localized from
                        // the related LogisticsCompanyPaymentMode row, read through its navigation
                        // property while the context is open. GetCompanies passes false, so only
                        // direct callers of this method receive these fields.
                        if (withInfoAndPaymentMode)
                        {
                            company.Introduce = ReflectHelper.GetCertainLanguageValue(o, language, String.Empty, "Intro");
                            company.PaymentModeId = (int)o.LogisticsCompanyPaymentModeId;
                            company.PaymentModeName = ReflectHelper.GetCertainLanguageValue(o.LogisticsCompanyPaymentMode, language, String.Empty, "Name");
                        }
                        results.Add(company);
                    });
                return results;
            }
        }

        /// <summary>
        /// Returns a country's logistics companies, cached for 15 days under
        /// "LogisticsCompanies:{country}:{language}", for example "LogisticsCompanies:US:EN". On a
        /// miss, an unknown country code falls back to the country with code "CN". The key still
        /// uses the requested code, so that fallback list is stored under the unknown code. Rows
        /// come from GetCompanies with only the country id, which routes to
        /// GetCompaniesByCountryId.
        /// </summary>
        public List<Company> GetLogisticsCompanies(string country_code, string language)
        {
            string cache_key = String.Format("LogisticsCompanies:{0}:{1}", country_code, language);
            ICenterCacheService cacheService = Kernel.GetService<ICenterCacheService>();
            if (cacheService.Contains(cache_key))
            {
                return cacheService.GetObject<List<Company>>(cache_key);
            }
            else
            {
                using (ErpEntities db = new ErpEntities())
                {
                    // This lookup does not check DeletionStateCode, so a deleted country still
                    // matches its code.
                    Data.SqlClient.Country country = db.Countries.FirstOrDefault(o => o.CountryCode == country_code);
                    if (country == null)
                    {
                        // If no "CN" row exists either, country stays null and reading CountryId
                        // on the next call throws NullReferenceException.
                        country = db.Countries.FirstOrDefault(o => o.CountryCode == "CN");
                    }
                    List<Company> companies = GetCompanies(CompanyTypes.LOGISTICS_COMPANY, country.CountryId, null, null, null, null, language);
                    cacheService.SetObject<List<Company>>(cache_key, companies, DateTime.Now.AddDays(15));
                    return companies;
                }
            }
        }

        /// <summary>
        /// Loads one company by id, whatever its type or DeletionStateCode, and throws
        /// MellatecException with code "500" when none exists. Unlike the list queries, it fills
        /// the introduction and payment mode. It does not fill aliases, SortOrder or the
        /// abbreviation.
        /// </summary>
        public Company GetLogisticsCompany(long company_id, string language)
        {
            using (ErpEntities db = new ErpEntities())
            {
                Data.SqlClient.Company o = db.Companies.FirstOrDefault(o2 => o2.CompanyId == company_id);
                if (o == null)
                {
                    throw new MellatecException("500", "没有id为" + company_id.ToString() + "的公司。");
                }
                else
                {
                    Company company = new Company
                                    {
                                        UniqueId = o.UniqueId,
                                        CompanyId = o.CompanyId,
                                        CompanyName = ReflectHelper.GetCertainLanguageValue(o, language, "Company", "Name"),
                                        Introduce = ReflectHelper.GetCertainLanguageValue(o, language, String.Empty, "Intro"),
                                        PaymentModeId = (int)o.LogisticsCompanyPaymentModeId,
                                        PaymentModeName = ReflectHelper.GetCertainLanguageValue(o.LogisticsCompanyPaymentMode, language, String.Empty, "Name"),
                                    };
                    return company;
                }
            }
        }

        /// <summary>
        /// Lists every price-area row of one company, with no deletion filter and no ordering.
        /// Province1, City1 and District1 are navigation properties of the area row, each localized
        /// with its own table prefix. They are read inside the loop, before the context is
        /// disposed.
        /// </summary>
        public List<CoverageArea> GetLogisticsCompanyCoverageAreas(long company_id, string language)
        {
            List<CoverageArea> areas = new List<Domain.CoverageArea>();
            using (ErpEntities db = new ErpEntities())
            {
                db.LogisticsCompany2AreaPrices.Where(o => o.CompanyId == company_id).ToList().ForEach(delegate(Data.SqlClient.LogisticsCompany2AreaPrices item)
                {
                    CoverageArea coverageArea = new CoverageArea();
                    coverageArea.UniqueId = item.UniqueId;
                    coverageArea.ProvinceName = ReflectHelper.GetCertainLanguageValue(item.Province1, language, "Province", "Name");
                    coverageArea.CityName = ReflectHelper.GetCertainLanguageValue(item.City1, language, "City", "Name");
                    coverageArea.DistrictName = ReflectHelper.GetCertainLanguageValue(item.District1, language, "District", "Name");
                    areas.Add(coverageArea);

                });
            }
            return areas;
        }

        /// <summary>
        /// Looks up the country by code and throws MellatecException "500" for an unknown code,
        /// where GetLogisticsCompanies falls back instead. Banks are then listed through
        /// GetCompanies at country level, without any caching.
        /// </summary>
        public List<Company> GetBanks(string country_code, string language)
        {
            using (ErpEntities db = new ErpEntities())
            {
                Data.SqlClient.Country country = db.Countries.FirstOrDefault(o => o.CountryCode == country_code);
                if (country == null)
                { throw new MellatecException("500", "没有country_code为" + country_code + "的国家。"); }
                else
                {
                    return GetCompanies(CompanyTypes.BANK, country.CountryId, null, null, null, null, language);
                }
            }
        }

        /// <summary>
        /// First of four storage accessors: warehouse to storages here, then storage to zones, zone
        /// to aisles, and aisle to locations. Each returns the non-deleted children of one parent
        /// with no ordering, so the order is whatever the database returns.
        /// </summary>
        public List<Storage> GetStorages(int ware_house_id)
        {
            using (ErpEntities db = new ErpEntities())
            {
                List<Data.SqlClient.Storage> _storages = db.Storages.Where(e => e.WarehouseId == ware_house_id && e.DeletionStateCode == 0).ToList();
                List<Storage> storages = new List<Domain.Storage>();
                _storages.ForEach(delegate(Data.SqlClient.Storage item)
                {
                    Storage storage = new Storage()
                    {
                        StorageId = item.StorageId,
                        WareHouseId = item.WarehouseId,
                        StorageName = item.StorageName,
                        StorageCode = item.StorageCode,
                    };
                    storages.Add(storage);
                });
                return storages;
            }
        }

        /// <summary>
        /// Returns the non-deleted zones of one storage, copying ids, name and code.
        /// </summary>
        public List<StorageZone> GetStorageZones(long storage_id)
        {
            using (ErpEntities db = new ErpEntities())
            {
                List<Data.SqlClient.StorageZone> _zones = db.StorageZones.Where(e => e.StorageId == storage_id && e.DeletionStateCode == 0).ToList();
                List<StorageZone> zones = new List<Domain.StorageZone>();
                _zones.ForEach(delegate(Data.SqlClient.StorageZone item)
                {
                    StorageZone zone = new StorageZone()
                    {
                        StorageId = item.StorageId,
                        ZoneId = item.ZoneId,
                        ZoneName = item.ZoneName,
                        ZoneCode = item.ZoneCode,
                    };
                    zones.Add(zone);
                });
                return zones;
            }
        }

        /// <summary>
        /// Returns the non-deleted aisles of one zone, copying ids, name and code.
        /// </summary>
        public List<StorageAisles> GetStorageAisles(long zone_id)
        {
            using (ErpEntities db = new ErpEntities())
            {
                List<Data.SqlClient.StorageAisle> _aisles = db.StorageAisles.Where(e => e.ZoneId == zone_id && e.DeletionStateCode == 0).ToList();
                List<StorageAisles> aisles = new List<Domain.StorageAisles>();
                _aisles.ForEach(delegate(Data.SqlClient.StorageAisle item)
                {
                    StorageAisles aisle = new StorageAisles()
                    {
                        AisleId = item.AisleId,
                        ZoneId = item.ZoneId,
                        AisleName = item.AisleName,
                        AisleCode = item.AisleCode,
                    };
                    aisles.Add(aisle);
                });
                return aisles;
            }
        }

        /// <summary>
        /// Locations are matched through their StorageFloor's AisleId, and the AisleId returned is
        /// read from that floor as well. FloorId is nullable on the entity and is read here with
        /// .Value.
        /// </summary>
        public List<StorageLocation> GetStorageLocations(long aisle_id)
        {
            using (ErpEntities db = new ErpEntities())
            {
                List<Data.SqlClient.StorageLocation> _locations = db.StorageLocations.Where(e => e.StorageFloor.AisleId == aisle_id && e.DeletionStateCode == 0).ToList();
                List<StorageLocation> locations = new List<Domain.StorageLocation>();
                _locations.ForEach(delegate(Data.SqlClient.StorageLocation item)
                {
                    StorageLocation location = new StorageLocation()
                    {
                        AisleId = item.StorageFloor.AisleId,
                        FloorId = item.FloorId.Value,
                        LocationId = item.LocationId,
                        LocationName = item.LocationName,
                        LocationCode = item.LocationCode,
                    };
                    locations.Add(location);
                });
                return locations;
            }
        }
        /// <summary>
        /// 获取物流公司
        /// </summary>
        /// <param name="company_name"></param>
        /// <param name="country_code"></param>
        /// <returns></returns>
        public Company GetLogisticCompany(string company_name, string country_code, string remark)
        {
            // Strips five fixed Chinese suffix words to get a core name for fuzzy matching, while
            // the full company_name is still used for exact and alias matches. If nothing is left,
            // for instance when the input is empty or consists only of one of those words, a plain
            // Exception is thrown. A null company_name throws NullReferenceException at the first
            // Replace.
            string name = company_name.Replace("快递", "").Replace("物流", "").Replace("速递", "").Replace("快运", "").Replace("速运", "");
            if (String.IsNullOrEmpty(name))
            {
                throw new Exception(String.Format("这个物流公司。name: {0},不能添加到系统", company_name));
            }
            // The country is looked up among non-deleted countries. It is only required when a new
            // company has to be inserted, so a missing country does not stop a lookup that already
            // matches.
            Country country = GetCountries(country_code).FirstOrDefault(o =>
            {
                return o.CountryCode == country_code;
            });

            // The candidate list comes from GetLogisticsCompanies, so it may be the cached list
            // for this country rather than a fresh query.
            List<Company> companies = GetLogisticsCompanies(country_code, country_code);

            Company company = null;

            // A new company is created only when no candidate name contains the core name and no
            // alias equals the full input. Example: for the input "Abc" followed by one of the
            // suffix words, the core name is "Abc". An existing company named "Abc Express"
            // contains it, so nothing is inserted.
            if (!companies.Exists(o =>
            {
                return o.CompanyName.Contains(name) || o.Aliases.Exists(a => a.Alias == company_name);
            }))
            {
                if (country == null)
                {
                    throw new Exception(String.Format("找不到这个国家。country_code: {0}", country_code));
                }

                using (ErpEntities db = new ErpEntities())
                {
                    long sort_order = 0;

                    // Finds the non-deleted logistics company with the highest SortOrder by
                    // joining companies to their type links. The new company is placed one after
                    // it, or at 0 when there is none; for example, a highest SortOrder of 37 gives
                    // 38.
                    Data.SqlClient.Company company_last = db.Companies.Join(db.Company2CompanyTypes, a => a.CompanyId, b => b.CompanyId, (a, b) =>
                       new
                       {
                           a = a,
                           b = b
                       }).Where(pair =>
                           ((pair.b.TypeId == (int)CompanyTypes.LOGISTICS_COMPANY) && (pair.a.DeletionStateCode == 0))).OrderByDescending(pair =>
                           pair.a.SortOrder).Select(pair =>
                           pair.a).FirstOrDefault();

                    if (company_last != null)
                    {
                        sort_order = company_last.SortOrder + 1;
                    }

                    // Every name column is set to the raw input, so the new row is later found by
                    // the exact CompanyName match below. The payment mode id 2 and the system user
                    // constants are fixed values for every row created here.
                    Data.SqlClient.Company c = new Data.SqlClient.Company
                    {
                        CompanyName = company_name,
                        EnName = company_name,
                        CnName = company_name,
                        LogisticsCompanyPaymentModeId = 2,
                        Remark = remark,
                        CreatedById = Constants.SystemUserId,
                        CreatedByName = Constants.SystemUsername,
                        CreatedOn = DateTime.Now,
                        ModifiedById = Constants.SystemUserId,
                        ModifiedByName = Constants.SystemUsername,
                        ModifiedOn = DateTime.Now,
                        DeletionStateCode = 0,
                        UniqueId = Guid.NewGuid(),
                        SortOrder = sort_order
                    };
                    db.Companies.AddObject(c);
                    // This first SaveChanges makes the database assign c.CompanyId before the type
                    // link and the region link, which both carry that id, are built. The two saves
                    // are separate, so if the second fails the company row remains without its
                    // links.
                    db.SaveChanges();
                    Data.SqlClient.Company2CompanyTypes ty = new Data.SqlClient.Company2CompanyTypes
                        {
                            TypeId = (int)CompanyTypes.LOGISTICS_COMPANY,
                            CompanyId = c.CompanyId
                        };
                    db.Company2CompanyTypes.AddObject(ty);

                    // Links the new company to the whole country only, with no region, province,
                    // city or district. It therefore appears in country-level queries such as
                    // GetLogisticsCompanies, but not in the district, city, province or region
                    // lookups.
                    Data.SqlClient.Logistics2Region logistics_region = new Data.SqlClient.Logistics2Region
                    {
                        CompanyId = c.CompanyId,
                        CountryId = country.CountryId,
                        Remark = remark,
                        CreatedById = Constants.SystemUserId,
                        CreatedByName = Constants.SystemUsername,
                        CreatedOn = DateTime.Now,
                        ModifiedById = Constants.SystemUserId,
                        ModifiedByName = Constants.SystemUsername,
                        ModifiedOn = DateTime.Now,
                        DeletionStateCode = 0,
                        UniqueId = Guid.NewGuid()
                    };
                    db.Logistics2Region.AddObject(logistics_region);

                    // On success the new company is appended to the in-memory candidate list, so
                    // the final match below can return it without another query.
                    if (db.SaveChanges() > 0)
                    {
                        companies.Add(new Company()
                          {
                              CompanyId = c.CompanyId,
                              CompanyName = c.CompanyName,
                              SortOrder = c.SortOrder,
                              UniqueId = c.UniqueId,
                              Aliases = db.CompanyAlias.Where(a => a.CompanyId == c.CompanyId).Select(a => new CompanyAlias { Alias = a.CompanyAlias, CompanyId = a.CompanyId }).ToList()
                          });
                    }
                }
            }
            // Final pick: first a company whose name equals the full input or that has it as an
            // exact alias, otherwise the first whose name contains the core name. When neither
            // rule matches, a plain Exception naming the input, country code and remark is thrown.
            company = companies.FirstOrDefault(o =>
            {
                return o.CompanyName == company_name || o.Aliases.Exists(a => a.Alias == company_name);
            }) ?? companies.FirstOrDefault(o => o.CompanyName.Contains(name));
            if (company != null)
            { return company; }
            else
            {
                throw new Exception(String.Format("找不到这个物流公司。name: {0},country_code: {1},remark: {2}", company_name, country_code, remark));
            }
        }

        /// <summary>
        /// 获取异常的物流公司
        /// </summary>
        /// <returns></returns>
        public Company GetNoNormalLogisticsCompany(ErpEntities db)
        {
            // Returns one fixed fallback company, found by a hard-coded CompanyId and required to
            // be non-deleted. It uses the caller's context, so it runs inside the caller's using
            // block. If that row is missing or deleted, a plain Exception is thrown, which
            // propagates out of GetLogisticCompanyBySynSystem.
            Data.SqlClient.Company com = db.Companies.FirstOrDefault(p => p.CompanyId == 1160128 && p.DeletionStateCode == 0);
            if (com != null)
            {
                Company company = new Company()
                {
                    CompanyId = com.CompanyId,
                    CompanyName = com.CompanyName,
                    SortOrder = com.SortOrder,
                    UniqueId = com.UniqueId,
                    Aliases = db.CompanyAlias.Where(b => b.CompanyId == com.CompanyId).Select(b => new CompanyAlias { Alias = b.CompanyAlias, CompanyId = com.CompanyId }).ToList()
                };
                return company;
            }
            else
            {
                throw new Exception("没有找到快递公司名称为：异常快递公司");
            }
        }

        /// <summary>
        /// Maps a free-text carrier name to a company without ever inserting one. An alias hit wins
        /// first, then a match on the Chinese-character part of the name against the country's
        /// logistics companies. Anything else resolves to the fixed fallback from
        /// GetNoNormalLogisticsCompany. All lookups share one ErpEntities context, which is passed
        /// into that fallback helper.
        /// </summary>
        public Company GetLogisticCompanyBySynSystem(string company_name, string country_code, string remark)
        {
            Company company_info = new Company();

            //添加查询快递公司别名表
            using (ErpEntities db = new ErpEntities())
            {
                // Loads the whole alias table and scans it in the order returned. The first alias
                // found anywhere inside company_name decides the company, so a short alias
                // contained in a longer name can win. An alias whose company row no longer exists
                // is skipped and the scan continues; the company's DeletionStateCode is not
                // checked.
                List<CompanyAlia> listComalia = db.CompanyAlias.ToList();
                if (listComalia.Count() > 0)
                {
                    foreach (CompanyAlia ali in listComalia)
                    {
                        if (company_name.Contains(ali.CompanyAlias))
                        {
                            var company = db.Companies.FirstOrDefault(o => o.CompanyId == ali.CompanyId);
                            if (company != null)
                            {
                                company_info = new Company()
                                {
                                    CompanyId = company.CompanyId,
                                    CompanyName = company.CompanyName,
                                    SortOrder = company.SortOrder,
                                    UniqueId = company.UniqueId,
                                    Aliases = db.CompanyAlias.Where(a => a.CompanyId == company.CompanyId).Select(a => new CompanyAlias { Alias = a.CompanyAlias, CompanyId = a.CompanyId }).ToList()
                                };
                                return company_info;
                            }
                        }
                    }
                }

                ICenterCacheService cacheService = Kernel.GetService<ICenterCacheService>();
                string newname = "";
                int name = -1;
                // Keeps only characters with code points from 19968 to 40869, which is U+4E00 to
                // U+9FA5 of the CJK Unified Ideographs block. Latin letters, digits, spaces and
                // punctuation are dropped. For example, an input made only of Latin letters gives
                // an empty newname.
                for (int i = 0; i < company_name.Length; i++)
                {
                    name = company_name[i];//判断是否为汉字
                    if ((name >= 19968) && (name <= 40869))
                    {
                        newname += company_name[i].ToString();
                    }
                }
                // EMS is the one Latin token kept. Any input containing "EMS" in any letter case
                // gets it prefixed back, so "ems express" gives newname "EMS" and, after
                // stripping, name2 "EMS".
                if (company_name.ToUpper().Contains("EMS"))
                {
                    newname = "EMS" + newname;
                }

                // Removes the carrier suffix words and two company-form words. The longer
                // company-form word is removed before the shorter one it ends with, so no leading
                // fragment of the longer word is left behind.
                string name2 = newname.Replace("快递", "").
                                      Replace("物流", "").
                                      Replace("速递", "").
                                      Replace("快运", "").
                                      Replace("速运", "").
                                      Replace("股份有限公司", "").
                                      Replace("有限公司", "");

                Country country = GetCountries(country_code).FirstOrDefault(o =>
                {
                    return o.CountryCode == country_code;
                });

                List<Company> companies = GetLogisticsCompanies(country_code, country_code);

                // Every path without a usable match sets the fallback company and leaves through
                // the return after the using block. That covers an empty name2, an empty company
                // list, and the case where no company name contains name2 and no alias equals
                // newname.
                if (!String.IsNullOrEmpty(name2))
                {
                    if (companies.Count() > 0)
                    {
                        if (!companies.Exists(o =>
                        {
                            return o.CompanyName.Contains(name2) || o.Aliases.Exists(a => a.Alias == newname);
                        }))
                        {
                            company_info = GetNoNormalLogisticsCompany(db);
                        }
                        else
                        {
                            // Repeats the Exists predicate to fetch the first matching company.
                            // The returned copy re-reads its aliases from the database instead of
                            // reusing the Aliases on the cached entry.
                            var company = companies.FirstOrDefault(o =>
                            {
                                return o.CompanyName.Contains(name2) || o.Aliases.Exists(a => a.Alias == newname);
                            });
                            if (company != null)
                            {
                                company_info = new Company()
                                {
                                    CompanyId = company.CompanyId,
                                    CompanyName = company.CompanyName,
                                    SortOrder = company.SortOrder,
                                    UniqueId = company.UniqueId,
                                    Aliases = db.CompanyAlias.Where(a => a.CompanyId == company.CompanyId).Select(a => new CompanyAlias { Alias = a.CompanyAlias, CompanyId = a.CompanyId }).ToList()
                                };
                                return company_info;
                            }
                            else
                            {
                                company_info = GetNoNormalLogisticsCompany(db);
                            }
                        }
                    }
                    else
                    {
                        company_info = GetNoNormalLogisticsCompany(db);
                    }
                }
                else
                {
                    company_info = GetNoNormalLogisticsCompany(db);
                }
            }
            return company_info;
        }

        /// <summary>
        /// Read from Xb2bConfig on every access rather than stored in the service.
        /// </summary>
        public string RootPath
        {
            get { return Mellatec.Configuration.Xb2b.Xb2bConfig.GetConfig().AbroadWarehouseManagementRootPath; }
        }

        /// <summary>
        /// Treats every non-deleted warehouse whose district lies in a country other than "CN" as
        /// abroad, without looking at the IsAbroad flag, and orders by WareHouseName. The Include
        /// chain loads district, city, province, region and country with the warehouses, so the
        /// mapping can walk the whole path for each row. IsForTest, IsNative and IsAbroad are left
        /// unset in this overload.
        /// </summary>
        public List<Warehouse> GetAbroadWarehouses(string language)
        {
            List<Warehouse> warehouses;
            using (ErpEntities auth_db = new ErpEntities())
            {
                List<Data.SqlClient.Warehouse> ware_list = auth_db.Warehouses.Include("District").Include("District.City").Include("District.City.Province").Include("District.City.Province.Region").Include("District.City.Province.Region.Country")
                    .Where(o => o.District.City.Province.Region.Country.CountryCode != "CN" && o.DeletionStateCode == 0).OrderBy(o => o.WareHouseName).ToList();
                warehouses = new List<Warehouse>();
                ware_list.ForEach(delegate(Data.SqlClient.Warehouse item)
                {
                    Warehouse w = new Warehouse
                    {
                        WarehouseCode = item.WareHouseCode,
                        Postalcode = item.Postalcode,
                        Address = item.Address,
                        CityId = item.District.CityId,
                        CityName = ReflectHelper.GetCertainLanguageValue(item.District.City, language, "City", "Name"),
                        CountryCode = item.District.City.Province.Region.Country.CountryCode,
                        CountryName = ReflectHelper.GetCertainLanguageValue(item.District.City.Province.Region.Country, language, "Country", "Name"),
                        DistrictId = item.District.DistrictId,
                        DistrictName = ReflectHelper.GetCertainLanguageValue(item.District, language, "District", "Name"),
                        Mobile = item.Mobile,
                        ProvinceId = item.District.City.ProvinceId,
                        ProvinceName = ReflectHelper.GetCertainLanguageValue(item.District.City.Province, language, "Province", "Name"),
                        RegionId = item.District.City.Province.RegionId,
                        RegionName = ReflectHelper.GetCertainLanguageValue(item.District.City.Province.Region, language, "Region", "Name"),
                        SortOrder = item.SortOrder,
                        Tel = item.Tel,
                        WarehouseId = item.WarehouseId,
                        WarehouseName = ReflectHelper.GetCertainLanguageValue(item, language, "WareHouse", "Name")
                    };
                    warehouses.Add(w);
                });
                return warehouses;
            }
        }

        /// <summary>
        /// Limits the result to one country and to rows flagged IsAbroad. Unlike the
        /// single-argument overload, it copies the IsForTest, IsNative and IsAbroad flags, and the
        /// flag alone decides, so a country code of "CN" is accepted here.
        /// </summary>
        public List<Warehouse> GetAbroadWarehouses(string country_code, string language)
        {
            using (ErpEntities auth_db = new ErpEntities())
            {
                List<Data.SqlClient.Warehouse> ware_list = auth_db.Warehouses.Include("District").Include("District.City").Include("District.City.Province")
                    .Include("District.City.Province.Region").Include("District.City.Province.Region.Country").Where(o => o.District.City.Province.Region.Country.CountryCode == country_code && o.IsAbroad == true && o.DeletionStateCode == 0)
                    .OrderBy(o => o.WareHouseName).ToList();
                List<Warehouse> warehouses = new List<Warehouse>();
                ware_list.ForEach(delegate(Data.SqlClient.Warehouse item)
                {
                    Warehouse w = new Warehouse
                    {
                        WarehouseCode = item.WareHouseCode,
                        Postalcode = item.Postalcode,
                        Address = item.Address,

                        CityId = item.District.CityId,
                        CityName = ReflectHelper.GetCertainLanguageValue(item.District.City, language, "City", "Name"),

                        CountryCode = item.District.City.Province.Region.Country.CountryCode,
                        CountryName = ReflectHelper.GetCertainLanguageValue(item.District.City.Province.Region.Country, language, "Country", "Name"),

                        DistrictId = item.District.DistrictId,
                        DistrictName = ReflectHelper.GetCertainLanguageValue(item.District, language, "District", "Name"),

                        Mobile = item.Mobile,

                        ProvinceId = item.District.City.ProvinceId,
                        ProvinceName = ReflectHelper.GetCertainLanguageValue(item.District.City.Province, language, "Province", "Name"),

                        RegionId = item.District.City.Province.RegionId,
                        RegionName = ReflectHelper.GetCertainLanguageValue(item.District.City.Province.Region, language, "Region", "Name"),

                        SortOrder = item.SortOrder,
                        Tel = item.Tel,
                        WarehouseId = item.WarehouseId,
                        WarehouseName = ReflectHelper.GetCertainLanguageValue(item, language, "WareHouse", "Name"),
                        IsForTest = item.IsForTest,
                        IsNative = item.IsNative,
                        IsAbroad = item.IsAbroad,
                    };
                    warehouses.Add(w);

                });
                return warehouses;
            }
        }

        /// <summary>
        /// Selects by the IsNative flag alone, in any country, with the same eager loading, name
        /// ordering and localized mapping as the abroad lists, and copies the three flags.
        /// </summary>
        public List<Warehouse> GetNativeWarehouses(string language)
        {
            List<Warehouse> warehouses;
            using (ErpEntities auth_db = new ErpEntities())
            {
                List<Data.SqlClient.Warehouse> ware_list = auth_db.Warehouses.Include("District").Include("District.City").Include("District.City.Province").Include("District.City.Province.Region").Include("District.City.Province.Region.Country")
                    .Where(o => o.IsNative == true && o.DeletionStateCode == 0).OrderBy(o => o.WareHouseName).ToList();
                warehouses = new List<Warehouse>();
                ware_list.ForEach(delegate(Data.SqlClient.Warehouse item)
                {
                    Warehouse w = new Warehouse
                    {
                        WarehouseCode = item.WareHouseCode,
                        Postalcode = item.Postalcode,
                        Address = item.Address,
                        CityId = item.District.CityId,
                        CityName = ReflectHelper.GetCertainLanguageValue(item.District.City, language, "City", "Name"),
                        CountryCode = item.District.City.Province.Region.Country.CountryCode,
                        CountryName = ReflectHelper.GetCertainLanguageValue(item.District.City.Province.Region.Country, language, "Country", "Name"),
                        DistrictId = item.District.DistrictId,
                        DistrictName = ReflectHelper.GetCertainLanguageValue(item.District, language, "District", "Name"),
                        Mobile = item.Mobile,
                        ProvinceId = item.District.City.ProvinceId,
                        ProvinceName = ReflectHelper.GetCertainLanguageValue(item.District.City.Province, language, "Province", "Name"),
                        RegionId = item.District.City.Province.RegionId,
                        RegionName = ReflectHelper.GetCertainLanguageValue(item.District.City.Province.Region, language, "Region", "Name"),
                        SortOrder = item.SortOrder,
                        Tel = item.Tel,
                        WarehouseId = item.WarehouseId,
                        WarehouseName = ReflectHelper.GetCertainLanguageValue(item, language, "WareHouse", "Name"),
                        IsForTest = item.IsForTest,
                        IsNative = item.IsNative,
                        IsAbroad = item.IsAbroad,
                    };
                    warehouses.Add(w);
                });
                return warehouses;
            }
        }

        /// <summary>
        /// Builds the district, city, province, region and country tree with every name localized,
        /// or returns null for an unknown id. No DeletionStateCode check is made. Country is not in
        /// the Include list, so it is reached through the Region navigation while the context is
        /// still open.
        /// </summary>
        public District GetDistrict(long dictrict_id, string language)
        {
            using (ErpEntities db = new ErpEntities())
            {
                Data.SqlClient.District d = db.Districts.Include("City").
                                            Include("City.Province").
                                            Include("City.Province.Region").
                                            FirstOrDefault(o => o.DistrictId == dictrict_id);
                if (d != null)
                {
                    District district = new Domain.District
                    {
                        DistrictId = d.DistrictId,
                        DistrictName = ReflectHelper.GetCertainLanguageValue(d, language, "District", "Name"),
                        CityId = d.CityId,
                        City = new Domain.City
                        {
                            CityId = d.City.CityId,
                            CityName = ReflectHelper.GetCertainLanguageValue(d.City, language, "City", "Name"),
                            ProvinceId = d.City.ProvinceId,
                            Province = new Domain.Province
                            {
                                ProvinceId = d.City.Province.ProvinceId,
                                ProvinceName = ReflectHelper.GetCertainLanguageValue(d.City.Province, language, "Province", "Name"),
                                RegionId = d.City.Province.RegionId,
                                Region = new Domain.Region
                                {
                                    RegionId = d.City.Province.RegionId,
                                    RegionName = ReflectHelper.GetCertainLanguageValue(d.City.Province.Region, language, "Region", "Name"),
                                    CountryCode = d.City.Province.Region.Country.CountryCode,
                                    Country = new Domain.Country
                                    {
                                        CountryCode = d.City.Province.Region.Country.CountryCode,
                                        CountryId = d.City.Province.Region.Country.CountryId,
                                        CountryName = ReflectHelper.GetCertainLanguageValue(d.City.Province.Region.Country, language, "Country", "Name")
                                    }
                                }
                            }
                        }
                    };
                    return district;
                }
                return null;
            }
        }

        /// <summary>
        /// Same tree as the localized overload, but the names come straight from the base name
        /// columns (DistrictName, CityName and so on) with no language choice.
        /// </summary>
        public District GetDistrict(long dictrict_id)
        {
            using (ErpEntities db = new ErpEntities())
            {
                Data.SqlClient.District d = db.Districts.Include("City").
                                            Include("City.Province").
                                            Include("City.Province.Region").
                                            FirstOrDefault(o => o.DistrictId == dictrict_id);
                if (d != null)
                {
                    District district = new Domain.District
                    {
                        DistrictId = d.DistrictId,
                        DistrictName = d.DistrictName,
                        CityId = d.CityId,
                        City = new Domain.City
                        {
                            CityId = d.City.CityId,
                            CityName = d.City.CityName,
                            ProvinceId = d.City.ProvinceId,
                            Province = new Domain.Province
                            {
                                ProvinceId = d.City.Province.ProvinceId,
                                ProvinceName = d.City.Province.ProvinceName,
                                RegionId = d.City.Province.RegionId,
                                Region = new Domain.Region
                                {
                                    RegionId = d.City.Province.RegionId,
                                    RegionName = d.City.Province.Region.RegionName,
                                    CountryCode = d.City.Province.Region.Country.CountryCode,
                                    Country = new Domain.Country
                                    {
                                        CountryCode = d.City.Province.Region.Country.CountryCode,
                                        CountryId = d.City.Province.Region.Country.CountryId,
                                        CountryName = d.City.Province.Region.Country.CountryName
                                    }
                                }
                            }
                        }
                    };
                    return district;
                }
                return null;
            }
        }

        /// <summary>
        /// Fetches companies by id with no type, region or deletion filter. The id list is sent
        /// with the query, and ids that match no row are simply absent, so an empty list gives an
        /// empty result. Results follow SortOrder, not the order of company_ids.
        /// </summary>
        public List<Company> GetCompanies(List<long> company_ids, String language)
        {
            using (ErpEntities db = new ErpEntities())
            {
                List<Company> _copanies = new List<Company>();
                db.Companies.Where(a => company_ids.Contains(a.CompanyId)).Distinct().OrderBy(o => o.SortOrder).ToList().ForEach(o =>
                {
                    Company company = new Company
                    {
                        CompanyId = o.CompanyId,
                        CompanyName = ReflectHelper.GetCertainLanguageValue(o, language, "Company", "Name"),
                        SortOrder = o.SortOrder,
                        Aliases = db.CompanyAlias.Where(a => a.CompanyId == o.CompanyId).Select(a => new CompanyAlias { Alias = a.CompanyAlias, CompanyId = a.CompanyId }).ToList()
                    };
                    _copanies.Add(company);
                });
                return _copanies;
            }
        }

        /// <summary>
        /// Resolves the address by its UniqueId and returns the logistics companies of its district
        /// through GetCompaniesByDistrictId. An unknown address gives an empty list rather than an
        /// error. The outer context is only used for the address lookup; the company query opens
        /// its own.
        /// </summary>
        public List<Company> GetCompaniesByCustomerReceiveAddress(Guid address_unique_id, string language)
        {
            using (ErpEntities db = new ErpEntities())
            {
                List<Company> companies = new List<Company>();
                var model = db.CustomerReceiveAddresses.FirstOrDefault(p => p.UniqueId == address_unique_id);
                if (model != null)
                {
                    long d_id = model.DistrictId;
                    companies = GetCompaniesByDistrictId(CompanyTypes.LOGISTICS_COMPANY, d_id, language);
                }
                return companies;
            }
        }

        /// <summary>
        /// Uses the newest non-deleted BoxCostConfigures row by CreatedOn, and the cost is 0 when
        /// there is none. Volume up to EndAmount costs the base Price, and each started UnitAmount
        /// beyond it adds UnitPrice. Example with Price 10, EndAmount 100, UnitAmount 20 and
        /// UnitPrice 3: volume 140 gives bi 2 and 10 + 6 = 16; volume 150 gives bi 2.5, charged as
        /// 3 units, so 10 + 9 = 19; volume 100 gives 10.
        /// </summary>
        public decimal GetBoxCost(decimal volume)
        {
            using (ErpEntities db = new ErpEntities())
            {
                decimal boxPrice = 0.0M;
                List<BoxCostConfigure> config = db.BoxCostConfigures.Where(d => d.DeletionStateCode == 0)
                                                            .OrderByDescending(d => d.CreatedOn).Take(1).ToList();
                if (config != null && config.Count > 0)
                {
                    BoxCostConfigure dictConfigure = config[0];
                    boxPrice = dictConfigure.Price;

                    if (volume > dictConfigure.EndAmount)
                    {
                        // Decimal division, so a zero UnitAmount throws DivideByZeroException once
                        // volume exceeds EndAmount.
                        decimal bi = (volume - dictConfigure.EndAmount) / dictConfigure.UnitAmount;
                        // A whole number of units is charged as it is, and a fractional count is
                        // raised to the next whole unit, which amounts to a ceiling.
                        if (bi == Math.Round(bi, 0))
                        {
                            boxPrice += bi * dictConfigure.UnitPrice;
                        }
                        else {
                            boxPrice += (Math.Floor(bi) + 1) * dictConfigure.UnitPrice;
                        }
                    }
                }
                return boxPrice;
            }
        }

        /// <summary>
        /// Throws a plain Exception for an unknown customer. A retail rate row in Customer2Rate
        /// takes precedence and is used unchanged for both ShopRate and OutShopRate. Otherwise the
        /// rank values are read as percentages and divided by 100, so 8 becomes 0.08, with 0.05
        /// used when a rank value is null.
        /// </summary>
        public CustomerRank GetCustomerRankFee(long customerid)
        {
            using (ErpEntities db = new Mellatec.Data.SqlClient.ErpEntities())
            {
                Data.SqlClient.Customer customer = db.Customers.FirstOrDefault(p => p.CustomerId == customerid);
                if (customer == null)
                {
                    throw new Exception("客户不存在");
                }
                // Only the RETAILRATE rate type is consulted; if several rows match,
                // FirstOrDefault takes one of them.
                Data.SqlClient.Customer2Rate rate = db.Customer2Rate.FirstOrDefault(p => p.CustomerId == customer.CustomerId && p.RateTypeId == (int)RateTypes.RETAILRATE);
                CustomerRank retModel = new CustomerRank();
                if (rate != null)
                {
                    retModel.ShopRate = rate.Rate;
                    retModel.OutShopRate = rate.Rate;
                }
                else
                {
                    retModel.ShopRate = customer.CustomerRank.ShopRate == null ? 0.05M : customer.CustomerRank.ShopRate.Value / 100;
                    retModel.OutShopRate = customer.CustomerRank.OutShopRate == null ? 0.05M : customer.CustomerRank.OutShopRate.Value / 100;
                }
                return retModel;
            }
        }

        /// <summary>
        /// Cached for one day under a key such as "BaseRate:4Website:1" for base rate type 4 on
        /// website 1. The baseRateID argument is compared with TypeId, not with the row's ID. A
        /// miss with no non-deleted row throws a plain Exception, and nothing is cached.
        /// </summary>
        public BaseRate GetBaseRate(int baseRateID, int websiteId)
        {
            string cacheKey = String.Format("BaseRate:{0}Website:{1}", baseRateID, websiteId);
            ICenterCacheService cacheService = Kernel.GetService<ICenterCacheService>();
            if (cacheService.Contains(cacheKey))
            {
                return cacheService.GetObject<BaseRate>(cacheKey);
            }
            using (ErpEntities db = new ErpEntities())
            {
                Data.SqlClient.BaseRate rate_data = db.BaseRates.FirstOrDefault(p => p.TypeId == baseRateID && p.WebsiteId == websiteId && p.DeletionStateCode == 0);
                if (rate_data == null)
                {
                    throw new Exception(String.Format("基础费率ID:{0}不存在", baseRateID));
                }
                BaseRate retModel = new BaseRate()
                {
                    ID = rate_data.ID,
                    Name = rate_data.Name,
                    Rate = rate_data.Rate,
                    MinimumCharge = rate_data.MinimumCharge,
                };
                cacheService.SetObject<BaseRate>(cacheKey, retModel, DateTime.Now.AddDays(1));
                return retModel;
            }
        }

        /// <summary>
        /// Joins suppliers to their user links on SupplierId and keeps those linked to userid. One
        /// entry is produced per link row, with no deletion filter or ordering, and an unknown user
        /// gives an empty list.
        /// </summary>
        public List<Suppliers> GetSuppliers(long userid)
        {
            List<Suppliers> list = new List<Domain.Suppliers>();
            using (ErpEntities db = new ErpEntities())
            {
                db.Suppliers.Join(db.Supplier2User, a => a.SupplierId, b => b.SupplierId, (a, b) =>
                       new
                       {
                           a = a,
                           b = b
                       }).Where(pair =>
                            pair.b.UserID == userid
                            ).Select(pair =>
                           pair.a).ToList().ForEach(delegate(Data.SqlClient.Supplier p)
                           {
                               Suppliers s = new Suppliers();
                               s.SupplierId = p.SupplierId;
                               s.SupplierName = p.SupplierName;
                               list.Add(s);
                           });
                return list;
            }
        }

        /// <summary>
        /// Returns the general or customer-specific rate for a website, cached 15 days under
        /// "AllCustomerRate:{website}" or "CustomerRate:{website}:{customer}", for example
        /// "CustomerRate:1:42". On a miss it runs the GetCustomerExchangeRate procedure, and zero
        /// rows throws a plain Exception with nothing cached. The key prefixes differ from those of
        /// GetLevelAndDirectExchangeRateByWebsite, so the two methods cannot read each other's
        /// entries.
        /// </summary>
        public ExchangeRate GetExchangeRate(long? customerId,int websiteId)
        {
            string cache_key = String.Format("AllCustomerRate:{0}", websiteId);
            if (customerId.HasValue)
            { cache_key = String.Format("CustomerRate:{0}:{1}", websiteId, customerId); }
            ICenterCacheService cacheService = Kernel.GetService<ICenterCacheService>();
            // As in the level-and-direction lookup, a null cached value counts as a miss and
            // triggers the stored procedure.
            ExchangeRate exchange_rate = cacheService.GetObject<ExchangeRate>(cache_key);
            if (exchange_rate == null)
            {
                System.Data.SqlClient.SqlParameter[] ps = new System.Data.SqlClient.SqlParameter[]{
                    new System.Data.SqlClient.SqlParameter("@CustomerId",customerId),
                    new System.Data.SqlClient.SqlParameter("@WebsiteId",websiteId)
                };
                DataTable dt = Mellatec.Data.SqlClient.DB.GetDataSet(Mellatec.Data.SqlClient.DB.DataBase.ERP, "[dbo].[GetCustomerExchangeRate]", ps).Tables[0];
                if (dt.Rows.Count == 0)
                {
                    throw new Exception("客户不存在。");
                }
                exchange_rate = dt.ToEntity<ExchangeRate>();
                cacheService.SetObject<ExchangeRate>(cache_key, exchange_rate, DateTime.Now.AddDays(15));
            }
            return exchange_rate;
        }
    }
}
