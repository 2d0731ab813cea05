/*
 * Exercises the API core helpers against a live test database. It covers localized message
 * templates and their cache, and the parameter filters that parse request strings or throw
 * MellatecException with a localized message. It also covers database-backed filters for banks,
 * countries, customers, dictionaries and app credentials, and the repeat-submit guard.
 * Kernel.GetService and the database filters need the services that the constructor registers.
 * Tests that insert fixed rows delete or reset first, so they can run again on the same database.
 */
using System;
using System.Linq;
using Mellatec.Api;
using Mellatec.Api.Core;
using Mellatec.Api.Domain;
using Mellatec.Cache.Contracts;
using Mellatec.Server.Services.Contracts;
using Xunit;

namespace Mellatec.Tests
{
    public class ApiCoreTests
    {
        /// <summary>
        /// xUnit builds a new instance for every test, so registration runs before each one.
        /// </summary>
        public ApiCoreTests() => Server.Program.RegisterServices();

        /// <summary>
        /// Assert.Throws matches the exact type, so a derived or plain Exception fails the test.
        /// Returning the message lets tests compare the full localized text.
        /// </summary>
        private static string Message(Action check) => Assert.Throws<MellatecException>(check).Message;

        [Fact]
        public void MessageTemplate_ReadInEachLanguage_CachedAfterFirstRead_MissingThrows()
        {
            // Deleting first keeps the insert from clashing with a row left by an earlier run. The
            // table puts the Thai text before English, while the check below asks for EN before
            // TH. That proves each code reads its own column rather than a position. The final
            // true is what IsNeedEmailNotification reports.
            TestDb.Execute("DELETE FROM trade.MessageFormats WHERE MainCode = 999;" +
                "INSERT INTO trade.MessageFormats VALUES (999, 1, 1, '中文', 'ไทย', 'English', 'ខ្មែរ', 'Tiếng Việt', 'Bahasa', 'Español', true)");
            var service = Kernel.GetService<IMessageFormatService>();
            var format = service.GetMessageFormat(999, 1, 1);
            // ToString is passed as a method group taking a language code, so each code is mapped
            // to the text of that language.
            Assert.Equal(new[] { "中文", "English", "ไทย", "ខ្មែរ", "Tiếng Việt", "Bahasa", "Español" },
                new[] { "CN", "EN", "TH", "KH", "VN", "ID", "PE" }.Select(format.ToString));
            Assert.True(format.IsNeedEmailNotification);

            TestDb.Execute("UPDATE trade.MessageFormats SET EnMessage = 'changed' WHERE MainCode = 999");
            // The row now holds 'changed', yet the old text comes back. So the first read was
            // cached, and the database is not read again for the same key.
            Assert.Equal("English", service.GetMessageFormat(999, 1, 1).EnFormat);

            // An absent key throws a plain Exception whose message contains the key joined with
            // dots.
            Assert.Contains("999.1.2", Assert.Throws<Exception>(() => service.GetMessageFormat(999, 1, 2)).Message);
        }

        [Fact]
        public void NumberFilters()
        {
            BitFilter.RequireBitNullable("1", "flag");
            // The nullable variant accepts empty input instead of rejecting it.
            BitFilter.RequireBitNullable("", "flag");
            // The trailing language code selects the Chinese message; without it the text is
            // English, as the later checks show.
            Assert.Equal("参数flag的值2只能是0或1", Message(() => BitFilter.RequireBitNullable("2", "flag", "CN")));

            // Parsing ignores case and also takes 0 as false.
            Assert.True(BooleanFilter.RequireBoolean("TRUE", "b"));
            Assert.False(BooleanFilter.RequireBoolean("0", "b"));
            Assert.Equal("พารามิเตอร์ b: yes ไม่ใช่ค่าบูลีนที่ถูกต้อง", Message(() => BooleanFilter.RequireBoolean("yes", "b", "TH")));
            Assert.Equal("Parameter b is required", Message(() => BooleanFilter.RequireBoolean(null, "b")));

            // 255 is the largest byte and passes; 256 overflows and is rejected with the value in
            // the message.
            Assert.Equal(255, ByteFilter.RequireByte("255", "n"));
            Assert.Equal("Parameter n: 256 is not a valid byte", Message(() => ByteFilter.RequireByte("256", "n")));

            Assert.Equal(1.5m, DecimalFilter.RequireDecimal("1.5", "d"));
            Assert.Null(DecimalFilter.RequireDecimalNull("", "d"));
            Assert.Equal("Parameter d: x is not a valid decimal", Message(() => DecimalFilter.RequireDecimal("x", "d")));
            // The overload with a minimum rejects 1 against 2, and its message names the bound but
            // not the value.
            Assert.Equal("Parameter d must not be less than 2", Message(() => DecimalFilter.RequireDecimal("1", "d", 2m, "EN")));
            // A third string argument replaces the whole default message.
            Assert.Equal("金额错误", Message(() => DecimalFilter.RequireDecimal("x", "d", "金额错误")));

            Assert.Equal(42, Int32Filter.RequireInt32("42", "i"));
            Assert.Equal("Parameter i: 4.2 is not a valid integer", Message(() => Int32Filter.RequireInt32("4.2", "i")));

            // The value is above Int32.MaxValue, so it needs the long variant.
            Assert.Equal(9000000000L, Int64Filter.RequireLong("9000000000", "l"));
            Assert.Null(Int64Filter.RequireLongNull("", "l"));
            Assert.Equal("Parameter l: x is not a valid long integer", Message(() => Int64Filter.RequireLong("x", "l", out long _)));
        }

        [Fact]
        public void TextFilters()
        {
            // Length bounds are inclusive: three characters pass with a maximum of 3.
            StringFilter.RequireString("abc", "name", 1, 3);
            Assert.Equal("参数name不能为空", Message(() => StringFilter.RequireString("", "name", "CN")));
            // The too-short message includes the value, while the too-long one below leaves it
            // out.
            Assert.Equal("Parameter name: ab must not be shorter than 3", Message(() => StringFilter.RequireString("ab", "name", 3)));
            Assert.Equal("Parameter name must not be longer than 3", Message(() => StringFilter.RequireString("abcd", "name", 1, 3)));

            EmailFilter.RequireEmail("buyer@example.com", "email");
            Assert.Equal("Parameter email: buyer@ is not a valid email", Message(() => EmailFilter.RequireEmail("buyer@", "email")));

            UrlFilter.RequireUrl("https://item.taobao.com/item.htm?id=1", "url");
            Assert.Equal("Parameter url: item.taobao.com is not a valid URL", Message(() => UrlFilter.RequireUrl("item.taobao.com", "url")));

            var id = Guid.NewGuid();
            Assert.Equal(id, GuidFilter.RequireGuid(id.ToString(), "id"));
            Assert.Equal("Parameter id: 123 is not a valid GUID", Message(() => GuidFilter.RequireGuid("123", "id")));

            // The same input gives only the date from RequireDate and keeps the time in
            // RequireDateTime.
            Assert.Equal(new DateTime(2024, 5, 6), DateTimeFilter.RequireDate("2024-05-06 10:30", "day"));
            Assert.Equal(new DateTime(2024, 5, 6, 10, 30, 0), DateTimeFilter.RequireDateTime("2024-05-06 10:30", "at"));
            Assert.Equal("Parameter day is not a valid date", Message(() => DateTimeFilter.RequireDate("tomorrow", "day")));
            Assert.Equal("Parameter at is not a valid date and time", Message(() => DateTimeFilter.RequireDateTime("tomorrow", "at")));

            CurrencyFilter.RequireCurrencyCode("THB", "currency");
            Assert.Equal("Parameter currency: TH is not a valid currency code", Message(() => CurrencyFilter.RequireCurrencyCode("TH", "currency")));

            CountryFilter.RequireCountryCode("TH", "country");
            Assert.Equal("Parameter country: THA is not a two-letter country code", Message(() => CountryFilter.RequireCountryCode("THA", "country")));

            // Unknown or null language codes fall back to EN instead of throwing.
            Assert.Equal("TH", LanguageFilter.RequireLanguage("TH"));
            Assert.Equal("EN", LanguageFilter.RequireLanguage("JP"));
            Assert.Equal("EN", LanguageFilter.RequireLanguage(null));
        }

        [Fact]
        public void ErpFilters()
        {
            TestDb.ResetErp();
            // This row lets the country lookup below find ZZ and return its id, while ZY stays
            // absent.
            TestDb.Execute("INSERT INTO basic.Countries (CountryCode) VALUES ('ZZ')");
            var bankId = TestDb.Scalar<long>("INSERT INTO basic.Companies (CompanyName) VALUES ('Bangkok Bank') RETURNING CompanyId");
            var customerId = TestDb.Scalar<long>("INSERT INTO basic.Customers (CustomerCode, Country, FrontWebsiteId) VALUES ('C001', 'TH', 4) RETURNING CustomerId");
            var userId = TestDb.Scalar<long>("INSERT INTO basic.MemberLoginAccounts (CustomerId, CustomerCode, CustomerName, Username, Email) " +
                $"VALUES ({customerId}, 'C001', 'Somchai', 'somchai', 'somchai@example.com') RETURNING AccountId");

            Assert.Equal("Bangkok Bank", CompanyFilter.RequiredBankId(bankId.ToString(), "bank").CompanyName);
            Assert.Equal($"Parameter bank: bank {bankId + 1000} does not exist", Message(() => CompanyFilter.RequiredBankId((bankId + 1000).ToString(), "bank")));

            CountryFilter.RequireCountryCode("ZZ", "country", out long countryId);
            Assert.True(countryId > 0);
            Assert.Equal("参数country的国家ZY不存在", Message(() => CountryFilter.RequireCountryCode("ZY", "country", "CN", out countryId)));

            // The three overloads check that the account belongs to the customer. They hand back
            // the two ids, the Customer, or the login account with its customer and website.
            CustomerTokenFilter.RequireUserIdCustomerId(userId.ToString(), customerId.ToString(), out long checkedUser, out long checkedCustomer);
            Assert.Equal((userId, customerId), (checkedUser, checkedCustomer));
            CustomerTokenFilter.RequireUserIdCustomerId(userId.ToString(), customerId.ToString(), out Customer customer);
            Assert.Equal(("C001", "Somchai"), (customer.CustomerCode, customer.Name));
            CustomerTokenFilter.RequireUserIdCustomerId(userId.ToString(), customerId.ToString(), out CustomerLoginAccount user);
            // Country and FrontWebsiteId come from the customer row. The insert gave no UniqueId,
            // yet the loaded customer has a non-empty one.
            Assert.Equal(("somchai", "TH", 4), (user.Username, user.Customer.Country, user.Customer.Website.WebsiteId));
            Assert.NotEqual(Guid.Empty, user.Customer.UniqueId);
            // Passing the next customer id pairs the account with a customer it does not belong
            // to.
            Assert.Equal($"Customer {customerId + 1} does not match user {userId}",
                Message(() => CustomerTokenFilter.RequireUserIdCustomerId(userId.ToString(), (customerId + 1).ToString(), out Customer _)));
        }

        [Fact]
        public void DictionaryAndIdentityFilters()
        {
            // Value 1 appears in CN and EN, value 2 only in CN.
            TestDb.Execute("DELETE FROM basic.Dictionaries WHERE DictionaryId = 90;" +
                "INSERT INTO basic.Dictionaries VALUES (90, 1, 'CN', '待付款'), (90, 2, 'CN', '已付款'), (90, 1, 'EN', 'Unpaid')");
            var status = (Dictionaries)90;
            Assert.Equal(2, DictionaryValueFilter.CheckDictionary("status", "2", status));
            Assert.Null(DictionaryValueFilter.CheckDictionaryNullable("status", "", status));
            // The allowed list shows both values with their CN texts, each as value--text and
            // joined by a full-width semicolon, although the message itself is English.
            Assert.Equal("Parameter status: 3 is not in dictionary 90; allowed: 1--待付款；2--已付款",
                Message(() => DictionaryValueFilter.CheckDictionary("status", "3", status)));

            Assert.Equal(1, IdentityFilter.CheckToken("<APP_KEY_1>", "<APP_SECRET_1>"));
            Assert.Equal(4, IdentityFilter.CheckToken("<APP_KEY_2>", "<APP_SECRET_2>"));
            // Each key is accepted only with its own secret; a crossed pair is rejected in
            // Chinese.
            Assert.Equal("无效的app_key或app_secret", Message(() => IdentityFilter.CheckToken("<APP_KEY_1>", "<APP_SECRET_2>", "CN")));
        }

        [Fact]
        public void AntiRepeatSubmit_RefusesTheSameKeyTwice()
        {
            // A fresh function id keeps keys from earlier runs from colliding.
            var function = Guid.NewGuid();
            AntiRepeatSubmit.Check(function, "order-1");
            AntiRepeatSubmit.Check(function, "order-2");
            AntiRepeatSubmit.Check(Guid.NewGuid(), "order-1");
            // The guard keys on the pair of function and key. A new key or a new function passes,
            // but repeating a pair throws a plain Exception.
            Assert.Throws<Exception>(() => AntiRepeatSubmit.Check(function, "order-1"));
        }
    }
}
