/*
 * Checks how IBasicService reads reference data from the ERP database: geography, warehouses,
 * currencies and exchange rates, companies by type and area, and logistics companies by name. It
 * also covers storages, box cost, rank fees, base rates and suppliers. The constructor registers
 * services, resolves the service and resets the database, so each test inserts only the rows it
 * needs. Geography builds one country-to-district chain whose names carry CN and EN markers, so
 * assertions can tell which language column was read. Several tests change a row after a first
 * read to show that the result was cached.
 */
using System;
using System.Linq;
using Mellatec.Api;
using Mellatec.Api.Enums;
using Mellatec.Basic.Contracts;
using Xunit;

namespace Mellatec.Tests
{
    public class BasicServiceTests
    {
        private readonly IBasicService _service;

        public BasicServiceTests()
        {
            Server.Program.RegisterServices();
            _service = Kernel.GetService<IBasicService>();
            // xUnit makes a new instance per test, so this reset runs before every test.
            TestDb.ResetErp();
        }

        /// <summary>
        /// 国家、大区、省、市、区各一行（另有一个已删除的省）
        /// </summary>
        private static (long country, long region, long province, long city, long district) Geography(string code, string name)
        {
            // Values go straight into the SQL text. The country gets CN and EN suffixes on its
            // names and the lower levels use fixed names with -CN and -EN, so a returned name
            // shows which column was read. Calling it for two codes gives two separate chains.
            var country = TestDb.Scalar<long>($"INSERT INTO basic.Countries (CountryCode, CountryName, CnName, EnName) VALUES ('{code}', '{name}', '{name}CN', '{name}EN') RETURNING CountryId");
            var region = TestDb.Scalar<long>($"INSERT INTO basic.Regions (CountryId, RegionName, CnName, EnName) VALUES ({country}, 'R', 'R-CN', 'R-EN') RETURNING RegionId");
            // This row is only a distractor: lookups below call Single() on provinces, which would
            // fail if the deleted row came back.
            TestDb.Execute($"INSERT INTO basic.Provinces (RegionId, ProvinceName, CnName, DeletionStateCode) VALUES ({region}, 'gone', 'gone', 1)");
            var province = TestDb.Scalar<long>($"INSERT INTO basic.Provinces (RegionId, ProvinceName, CnName, EnName) VALUES ({region}, 'P', 'P-CN', 'P-EN') RETURNING ProvinceId");
            var city = TestDb.Scalar<long>($"INSERT INTO basic.Cities (ProvinceId, CityName, CnName, EnName) VALUES ({province}, 'C', 'C-CN', 'C-EN') RETURNING CityId");
            return (country, region, province, city, TestDb.Scalar<long>($"INSERT INTO basic.Districts (CityId, DistrictName, CnName, EnName) VALUES ({city}, 'D', 'D-CN', 'D-EN') RETURNING DistrictId"));
        }

        [Fact]
        public void Geography_InTheLanguageAsked()
        {
            // A deleted country with the lowest SortOrder; it must not appear in the lists below.
            TestDb.Execute("INSERT INTO basic.Countries (CountryCode, CountryName, CnName, EnName, SortOrder, DeletionStateCode) VALUES ('XX', 'x', 'x', 'x', 0, 1)");
            var districtId = Geography("TH", "ไทย").district;
            Geography("CN", "中国");
            // Giving TH the larger SortOrder is what puts the Chinese country first in every list.
            TestDb.Execute("UPDATE basic.Countries SET SortOrder = 2 WHERE CountryCode = 'TH'");

            // CN reads CnName, EN reads EnName and TH reads the plain CountryName column.
            Assert.Equal(new[] { "中国CN", "ไทยCN" }, _service.GetCountries("CN").Select(c => c.CountryName));
            Assert.Equal(new[] { "中国EN", "ไทยEN" }, _service.GetCountries("EN").Select(c => c.CountryName));
            Assert.Equal(new[] { "中国", "ไทย" }, _service.GetCountries("TH").Select(c => c.CountryName));

            var region = _service.GetRegions("TH", "EN").Single();
            Assert.Equal(("R-EN", "TH"), (region.RegionName, region.CountryCode));
            var province = _service.GetProvince(region.RegionId, "CN").Single();
            Assert.Equal("P-CN", province.ProvinceName);
            Assert.Equal("P", _service.GetProvince(region.RegionId, "TH").Single().ProvinceName);
            var city = _service.GetCities(province.ProvinceId, "en").Single();
            Assert.Equal("C-EN", city.CityName);
            // Cities map languages differently from provinces: KH gives the plain name and TH the
            // CN name, while for provinces TH gave the plain name.
            Assert.Equal("C", _service.GetCities(province.ProvinceId, "KH").Single().CityName);
            Assert.Equal("C-CN", _service.GetCities(province.ProvinceId, "TH").Single().CityName);
            Assert.Equal("D-EN", _service.GetDistricts(city.CityId, "EN").Single().DistrictName);

            // The district comes back with its city, province, region and country filled in, all
            // named in the language asked, plus the country code on the region.
            var district = _service.GetDistrict(districtId, "CN");
            Assert.Equal(("D-CN", "C-CN", "P-CN", "R-CN", "ไทยCN", "TH"), (district.DistrictName, district.City.CityName, district.City.Province.ProvinceName,
                district.City.Province.Region.RegionName, district.City.Province.Region.Country.CountryName, district.City.Province.Region.CountryCode));
            Assert.Equal("ไทย", _service.GetDistrict(districtId).City.Province.Region.Country.CountryName);
            // An unknown id yields null rather than an exception.
            Assert.Null(_service.GetDistrict(districtId + 100, "CN"));
        }

        [Fact]
        public void Warehouses_ByCountry_AbroadAndNative()
        {
            var bangkok = Geography("TH", "ไทย").district;
            var guangzhou = Geography("CN", "中国").district;
            // Rows go in with BKK2 first; the result is ordered by SortOrder, so Bangkok 1 comes
            // first.
            TestDb.Execute($"INSERT INTO passport.Warehouses (CountryCode, DistrictId, WareHouseCode, WareHouseName, CnName, EnName, SortOrder) VALUES " +
                $"('TH', {bangkok}, 'BKK2', 'คลัง 2', '曼谷二仓', 'Bangkok 2', 2), ('TH', {bangkok}, 'BKK1', 'คลัง 1', '曼谷一仓', 'Bangkok 1', 1), ('CN', {guangzhou}, 'CAN', '广州仓', '广州仓', 'Guangzhou', 1)");
            var thai = _service.GetWarehouses("TH", "EN");
            Assert.Equal(new[] { "Bangkok 1", "Bangkok 2" }, thai.Select(w => w.WarehouseName));
            Assert.Equal(("ไทยEN", "C-EN", "TH"), (thai[0].CountryName, thai[0].CityName, thai[0].CountryCode));

            // This table is separate from passport.Warehouses and carries the IsAbroad and
            // IsNative flags that the next lookups filter on.
            TestDb.Execute($"INSERT INTO basic.Warehouses (DistrictId, WareHouseCode, WareHouseName, CnName, EnName, IsAbroad, IsNative) VALUES " +
                $"({bangkok}, 'BKK', 'คลังกรุงเทพ', '曼谷仓', 'Bangkok', true, false), ({guangzhou}, 'CAN', '广州仓', '广州仓', 'Guangzhou', false, true)");
            // With one argument the code is the language, and the only abroad warehouse comes back
            // with CN names. With two, the results fit country then language: TH finds the Bangkok
            // warehouse, and CN finds none because its only warehouse is not abroad.
            var abroad = _service.GetAbroadWarehouses("CN").Single();
            Assert.Equal(("曼谷仓", "ไทยCN", "R-CN", "D-CN"), (abroad.WarehouseName, abroad.CountryName, abroad.RegionName, abroad.DistrictName));
            Assert.Equal("คลังกรุงเทพ", _service.GetAbroadWarehouses("TH", "TH").Single().WarehouseName);
            Assert.Empty(_service.GetAbroadWarehouses("CN", "TH"));
            var native = _service.GetNativeWarehouses("EN").Single();
            Assert.Equal(("Guangzhou", "CN", true), (native.WarehouseName, native.CountryCode, native.IsNative));
        }

        [Fact]
        public void Currencies_AndExchangeRates()
        {
            // USD carries 1 in its last column and is missing from the currency list and from the
            // rate lookup below. Website 11 has a general RMB-to-THB rate of 5.1 and a rate of 4.9
            // for customer 7; website 1 has 5.0.
            TestDb.Execute("INSERT INTO basic.Currencies VALUES ('THB', 'บาท', '泰铢', 'Baht', 0), ('RMB', '人民币', '人民币', 'Yuan', 0), ('USD', 'ดอลลาร์', '美元', 'Dollar', 1), ('VND', 'đồng', '越南盾', 'Dong', 0);" +
                "INSERT INTO basic.Customers (CustomerId, CustomerCode) VALUES (7, 'C7');" +
                "INSERT INTO basic.ExchangeRates VALUES (11, 1, 1, 'RMB', 'THB', NULL, 5.1), (11, 1, 1, 'RMB', 'THB', 7, 4.9), (1, 1, 1, 'RMB', 'THB', NULL, 5.0)");
            Assert.Equal(new[] { "人民币", "泰铢", "越南盾" }, _service.GetCurrencies("CN").Select(c => c.Name));

            // A null customer selects the website's general rate; customer 7 selects its own row.
            Assert.Equal(5.1m, _service.GetLevelAndDirectExchangeRateByWebsite(ExchangeRateLevels.CustomRate, ExchangeDirections.ToOverseas, "RMB", "THB", 11, null, "EN").Rate);
            Assert.Equal(4.9m, _service.GetLevelAndDirectExchangeRateByWebsite(ExchangeRateLevels.CustomRate, ExchangeDirections.ToOverseas, "RMB", "THB", 11, 7, "EN").Rate);
            TestDb.Execute("UPDATE basic.ExchangeRates SET Rate = 6 WHERE WebsiteId = 11");
            // The update set both website 11 rows to 6, but the earlier result is served again
            // from the cache.
            Assert.Equal(5.1m, _service.GetLevelAndDirectExchangeRateByWebsite(ExchangeRateLevels.CustomRate, ExchangeDirections.ToOverseas, "RMB", "THB", 11, null, "EN").Rate);
            Assert.Equal("Currency RMB or USD does not exist", Assert.Throws<MellatecException>(() =>
                _service.GetLevelAndDirectExchangeRateByWebsite(ExchangeRateLevels.CustomRate, ExchangeDirections.ToOverseas, "RMB", "USD", 11, null, "EN")).Message);
            // VND exists, so the error is the missing rate, given in Chinese because CN was asked.
            Assert.Equal("未设置RMB到VND的汇率", Assert.Throws<MellatecException>(() =>
                _service.GetLevelAndDirectExchangeRateByWebsite(ExchangeRateLevels.CustomRate, ExchangeDirections.ToOverseas, "RMB", "VND", 11, null, "CN")).Message);

            // Without a website argument the rate of website 1 is returned.
            Assert.Equal(5.0m, _service.GetExchangeRate(ExchangeRateLevels.CustomRate, ExchangeDirections.ToOverseas, "RMB", "THB", "EN").Rate);

            // This pair was not read before the update, so it sees the new value 6.
            Assert.Equal(6m, _service.GetExchangeRate(7, 11).Rate);
            Assert.Equal("客户不存在。", Assert.Throws<Exception>(() => _service.GetExchangeRate(8, 11)).Message);
        }

        [Fact]
        public void Companies_ByTypeAndArea()
        {
            var (countryId, regionId, provinceId, cityId, districtId) = Geography("VN", "Việt Nam");
            // Company 1 is a logistics company covering the whole chain, with an alias and payment
            // mode 2. Company 2 is type 2, covers only the country, and has one enabled and one
            // disabled account. Company 3 covers the same area as company 1 but is deleted.
            TestDb.Execute("INSERT INTO basic.LogisticsCompanyPaymentMode VALUES (2, 'trả sau', '到付', 'Cash on delivery');" +
                "INSERT INTO basic.Companies (CompanyId, CompanyName, CnName, EnName, Intro, CnIntro, SortOrder, LogisticsCompanyPaymentModeId) VALUES " +
                "(1, 'Giao Hàng', '越南快递', 'VN Express', 'giới thiệu', '介绍', 2, 2), (2, 'Ngân hàng', '越南银行', 'VN Bank', NULL, NULL, 1, NULL), (3, 'Cũ', '旧快递', 'Old', NULL, NULL, 0, NULL);" +
                "UPDATE basic.Companies SET DeletionStateCode = 1 WHERE CompanyId = 3;" +
                "INSERT INTO basic.Company2CompanyTypes VALUES (1, 1), (2, 2), (3, 1);" +
                $"INSERT INTO basic.Logistics2Region (UniqueId, CompanyId, CountryId, RegionId, ProvinceId, CityId, DistrictId) VALUES " +
                $"(gen_random_uuid(), 1, {countryId}, {regionId}, {provinceId}, {cityId}, {districtId}), (gen_random_uuid(), 2, {countryId}, NULL, NULL, NULL, NULL), (gen_random_uuid(), 3, {countryId}, {regionId}, {provinceId}, {cityId}, {districtId});" +
                "INSERT INTO basic.CompanyAlias VALUES (1, 'GHN');" +
                "INSERT INTO basic.CompanyAccounts (CompanyId, AccountNo, AccountName, IsEnable) VALUES (2, '001', 'Mellatec', true), (2, '002', 'closed', false);" +
                $"INSERT INTO basic.LogisticsCompany2AreaPrices (CompanyId, ProvinceId, CityId, DistrictId) VALUES (1, {provinceId}, {cityId}, {districtId})");

            // Any single area level given alone must find company 1 only: the deleted company 3
            // covers the same places, and the bank is of another type.
            foreach (var byArea in new[] {
                _service.GetCompanies(CompanyTypes.LOGISTICS_COMPANY, null, null, null, null, districtId, "EN"),
                _service.GetCompanies(CompanyTypes.LOGISTICS_COMPANY, null, null, null, cityId, null, "EN"),
                _service.GetCompanies(CompanyTypes.LOGISTICS_COMPANY, null, null, provinceId, null, null, "EN"),
                _service.GetCompanies(CompanyTypes.LOGISTICS_COMPANY, null, regionId, null, null, null, "EN"),
                _service.GetCompanies(CompanyTypes.LOGISTICS_COMPANY, countryId, null, null, null, null, "EN") })
            {
                var company = byArea.Single();
                Assert.Equal(("VN Express", "GHN"), (company.CompanyName, company.Aliases.Single().Alias));
            }
            // Asking for banks with every area id null throws.
            Assert.Throws<MellatecException>(() => _service.GetCompanies(CompanyTypes.BANK, null, null, null, null, null, "EN"));

            // Only the enabled account is listed with the bank.
            var bank = _service.GetBanks("VN", "CN").Single();
            Assert.Equal(("越南银行", "001"), (bank.CompanyName, bank.Accounts.Single().AccountNo));
            // ZZ is not inserted in this test, so the bank lookup throws.
            Assert.Throws<MellatecException>(() => _service.GetBanks("ZZ", "CN"));

            // With these flags the CN introduction and the payment mode's id and CN name are
            // filled in.
            var withInfo = _service.GetCompaniesByCountryId(CompanyTypes.LOGISTICS_COMPANY, countryId, "CN", true, false).Single();
            Assert.Equal(("介绍", 2, "到付"), (withInfo.Introduce, withInfo.PaymentModeId, withInfo.PaymentModeName));
            var byId = _service.GetLogisticsCompany(1, "TH");
            Assert.Equal(("Giao Hàng", "giới thiệu", "trả sau"), (byId.CompanyName, byId.Introduce, byId.PaymentModeName));
            var missing = Assert.Throws<MellatecException>(() => _service.GetLogisticsCompany(9, "EN"));
            // A missing id throws with error code 500 and a Chinese message naming the id.
            Assert.Equal(("500", true), (missing.ErrorCode, missing.Message.Contains("没有id为9")));
            var area = _service.GetLogisticsCompanyCoverageAreas(1, "EN").Single();
            Assert.Equal(("P-EN", "C-EN", "D-EN"), (area.ProvinceName, area.CityName, area.DistrictName));
            // Results follow SortOrder, so the bank with 1 comes before the express company with
            // 2.
            Assert.Equal(new[] { "VN Bank", "VN Express" }, _service.GetCompanies(new[] { 1L, 2L }.ToList(), "EN").Select(c => c.CompanyName));

            // An address in the covered district yields company 1, while an unknown address gives
            // an empty list rather than an error.
            var addressId = TestDb.Scalar<Guid>($"INSERT INTO basic.CustomerReceiveAddresses (DistrictId) VALUES ({districtId}) RETURNING UniqueId");
            Assert.Equal("VN Express", _service.GetCompaniesByCustomerReceiveAddress(addressId, "EN").Single().CompanyName);
            Assert.Empty(_service.GetCompaniesByCustomerReceiveAddress(Guid.NewGuid(), "EN"));
        }

        [Fact]
        public void LogisticCompany_FoundByNameOrAlias_UnknownAdded_OrAbnormal()
        {
            var (countryId, _, _, _, _) = Geography("KH", "Kampuchea");
            // Company 5 is linked to KH with an alias and SortOrder 4. Company 1160128 has no
            // region link and is what the sync lookup returns when nothing matches.
            TestDb.Execute("INSERT INTO basic.Companies (CompanyId, CompanyName, CnName, EnName, SortOrder) VALUES (1160128, '异常快递公司', '异常快递公司', 'Abnormal', 0), (5, '顺丰', '顺丰', 'SF', 4);" +
                $"INSERT INTO basic.Company2CompanyTypes VALUES (1160128, 1), (5, 1); INSERT INTO basic.CompanyAlias VALUES (5, 'SF Express');" +
                $"INSERT INTO basic.Logistics2Region (UniqueId, CompanyId, CountryId) VALUES (gen_random_uuid(), 5, {countryId})");

            // Company 5 is found by its name, by its alias, and by a longer name containing its
            // name, while 快递物流 matches nothing and throws.
            Assert.Equal(5, _service.GetLogisticCompany("顺丰", "KH", "").CompanyId);
            Assert.Equal(5, _service.GetLogisticCompany("SF Express", "KH", "").CompanyId);
            Assert.Throws<Exception>(() => _service.GetLogisticCompany("快递物流", "KH", ""));
            Assert.Equal(5, _service.GetLogisticCompany("顺丰速运", "KH", "").CompanyId);

            // This unknown name is created as a new company, with the remark stored on its KH
            // region link.
            var added = _service.GetLogisticCompany("圆通快递", "KH", "来自订单");
            Assert.Equal("圆通快递", added.CompanyName);
            // 5 fits one above the highest SortOrder present, 4.
            Assert.Equal(5, added.SortOrder);
            Assert.Equal(1, TestDb.Scalar<long>($"SELECT count(*) FROM basic.Company2CompanyTypes WHERE TypeId = 1 AND CompanyId = {added.CompanyId}"));
            Assert.Equal("来自订单", TestDb.Scalar<string>($"SELECT Remark FROM basic.Logistics2Region WHERE CountryId = {countryId} AND CompanyId = {added.CompanyId}"));
            // A second call finds the company just added instead of creating another.
            Assert.Equal(added.CompanyId, _service.GetLogisticCompany("圆通快递", "KH", "").CompanyId);

            // The sync lookup also matches a name or alias contained in the input, and maps the
            // unmatched names here to company 1160128 instead of creating or throwing.
            Assert.Equal(5, _service.GetLogisticCompanyBySynSystem("SF Express 国际", "KH", "").CompanyId);
            Assert.Equal(added.CompanyId, _service.GetLogisticCompanyBySynSystem("圆通快递有限公司", "KH", "").CompanyId);
            Assert.Equal(1160128, _service.GetLogisticCompanyBySynSystem("中通快递", "KH", "").CompanyId);
            Assert.Equal(1160128, _service.GetLogisticCompanyBySynSystem("Kerry", "KH", "").CompanyId);
            Assert.Equal(("顺丰", "SF"), (_service.GetLogisticsCompanies("KH", "CN").Single(c => c.CompanyId == 5).CompanyName, _service.GetLogisticsCompanies("KH", "EN").Single(c => c.CompanyId == 5).CompanyName));

            Geography("CN", "中国");
            // An unknown country code throws with the code in its message, and no company row is
            // left behind.
            Assert.Contains("ZZ", Assert.Throws<Exception>(() => _service.GetLogisticCompany("极兔快递", "ZZ", "")).Message);
            Assert.Equal(0L, TestDb.Scalar<long>("SELECT count(*) FROM basic.Companies WHERE CompanyName = '极兔快递'"));
        }

        [Fact]
        public void Storages_BoxCost_Rates_AndSuppliers()
        {
            // Storage 2 is deleted; floor 4 belongs to aisle 1 and holds the one location.
            TestDb.Execute("INSERT INTO basic.Storages (StorageId, WarehouseId, StorageName, StorageCode) VALUES (1, 3, '一号库', 'S1');" +
                "INSERT INTO basic.Storages (StorageId, WarehouseId, StorageName, DeletionStateCode) VALUES (2, 3, 'old', 1);" +
                "INSERT INTO basic.StorageZones (ZoneId, StorageId, ZoneName, ZoneCode) VALUES (1, 1, 'A区', 'A');" +
                "INSERT INTO basic.StorageAisles (AisleId, ZoneId, AisleName, AisleCode) VALUES (1, 1, 'A1', 'A1');" +
                "INSERT INTO basic.StorageFloor VALUES (4, 1); INSERT INTO basic.StorageLocations (LocationId, FloorId, LocationName, LocationCode) VALUES (1, 4, 'A1-01', 'L1')");
            var storage = _service.GetStorages(3).Single();
            Assert.Equal(("S1", 3), (storage.StorageCode, storage.WareHouseId));
            Assert.Equal("A", _service.GetStorageZones(storage.StorageId).Single().ZoneCode);
            Assert.Equal("A1", _service.GetStorageAisles(1).Single().AisleCode);
            // Locations are found by aisle through their floor, so the result carries both aisle 1
            // and floor 4.
            var location = _service.GetStorageLocations(1).Single();
            Assert.Equal((1L, 4L, "L1"), (location.AisleId, location.FloorId, location.LocationCode));

            Assert.Equal(0m, _service.GetBoxCost(1m));
            // Only the newest configuration applies: price 10 up to 0.5, plus 2 for every started
            // 0.1 above it. The older row with price 99 is ignored.
            TestDb.Execute("INSERT INTO basic.BoxCostConfigures (Price, EndAmount, UnitAmount, UnitPrice, CreatedOn) VALUES (99, 9, 9, 9, now() - interval '1 day'), (10, 0.5, 0.1, 2, now())");
            Assert.Equal(10m, _service.GetBoxCost(0.3m));
            Assert.Equal(10m, _service.GetBoxCost(0.5m));
            // 0.7 is 0.2 above 0.5, two units, so 10 + 2 × 2 = 14. 0.75 is 0.25 above, which
            // rounds up to three units, so 10 + 3 × 2 = 16.
            Assert.Equal(14m, _service.GetBoxCost(0.7m));
            Assert.Equal(16m, _service.GetBoxCost(0.75m));

            // Both customers have rank 1; customer 2 also has its own rate of 0.02.
            TestDb.Execute("INSERT INTO basic.CustomerRank VALUES (1, 3, NULL); INSERT INTO basic.Customers (CustomerId, CustomerRankId) VALUES (1, 1), (2, 1);" +
                "INSERT INTO basic.Customer2Rate VALUES (2, 1, 0.02)");
            var rank = _service.GetCustomerRankFee(1);
            // The rank's 3 comes back as 0.03, and its null second value as 0.05.
            Assert.Equal((0.03m, 0.05m), (rank.ShopRate, rank.OutShopRate));
            // The customer's own rate replaces the rank's out-shop rate.
            Assert.Equal(0.02m, _service.GetCustomerRankFee(2).OutShopRate);
            Assert.Throws<Exception>(() => _service.GetCustomerRankFee(3));

            TestDb.Execute("INSERT INTO basic.BaseRates (TypeId, WebsiteId, Name, Rate, MinimumCharge) VALUES (1, 21, '服务费', 0.05, 10)");
            Assert.Equal(("服务费", 0.05m, 10m), (_service.GetBaseRate(1, 21).Name, _service.GetBaseRate(1, 21).Rate, _service.GetBaseRate(1, 21).MinimumCharge));
            TestDb.Execute("DELETE FROM basic.BaseRates");
            // The rows are gone, yet the rate read before is still returned from the cache, while
            // type 2, never read, throws.
            Assert.Equal(0.05m, _service.GetBaseRate(1, 21).Rate);
            Assert.Throws<Exception>(() => _service.GetBaseRate(2, 21));

            TestDb.Execute("INSERT INTO basic.Suppliers VALUES (1, '义乌工厂'), (2, '广州档口'); INSERT INTO basic.Supplier2User VALUES (2, 42)");
            // Suppliers are found through Supplier2User, which links only supplier 2 to user 42.
            Assert.Equal("广州档口", _service.GetSuppliers(42).Single().SupplierName);
        }
    }
}
