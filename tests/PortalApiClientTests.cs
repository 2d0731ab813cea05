/*
 * Checks the portal's request signing, the secure-request signature check, the input filters and
 * two helpers, all called directly in the test process. The constructor registers services and
 * stores a FrontWebsite for AppKey in the center cache. SignUtils and SecureSignUtils find the
 * secret through that entry, so every test depends on it. Expected signatures are built by hand
 * with CryptHelper.GetUtf8Md5, then one field at a time is changed to reach each refusal.
 */
using System;
using Mellatec.Api.Domain;
using Mellatec.Api.Request;
using Mellatec.Portal.ApiClient.Helpers;
using Mellatec.Server.Services.Contracts;
using Mellatec.Utilities.Helpers;
using Xunit;

namespace Mellatec.Tests
{
    /// <summary>
    /// 017 门户的签名、输入检查与工具（不经网站的部分）
    /// </summary>
    public class PortalApiClientTests
    {
        private const string AppKey = "portal-test-key";
        private const string AppSecret = "portal-test-secret";

        public PortalApiClientTests()
        {
            Server.Program.RegisterServices();
            // The cache key is "App_Key:" plus the key, and the entry lasts one hour; WebsiteId 6
            // is what VerifySignature hands back on success.
            Kernel.GetService<ICenterCacheService>().SetObject($"App_Key:{AppKey}", new FrontWebsite { WebsiteId = 6, AppKey = AppKey, AppSecret = AppSecret, Country = "TH" }, DateTime.Now.AddHours(1));
        }

        [Fact]
        public void SignUtils_SignAndVerify()
        {
            var request = new FrontCategoriesListGetRequest { ApiName = "api/Categories/", App_Key = AppKey, UniqueId = Guid.NewGuid(), Language = "TH", WebsiteId = 6 };
            var sign = new SignUtils<FrontCategoriesListGetRequest>(request).SignRequest();
            // The expected sign is the MD5 of the secret, then each property name followed by its
            // value in name order (ApiName, App_Key, Language, UniqueId, WebsiteId), then the
            // secret again; WebsiteId enters as "6".
            Assert.Equal(CryptHelper.GetUtf8Md5(AppSecret + "ApiName" + "api/Categories/" + "App_Key" + AppKey + "Language" + "TH" + "UniqueId" + request.UniqueId + "WebsiteId" + "6" + AppSecret), sign);
            new SignUtils<FrontCategoriesListGetRequest>(request).VerificationReq(sign);

            request.Language = "EN";
            Assert.Equal($"签名参数有误，请检查后重新尝试提交。客户端请求签名:{sign}。", Assert.Throws<Exception>(() => new SignUtils<FrontCategoriesListGetRequest>(request).VerificationReq(sign)).Message);
            // Language is still EN, so the signature would still mismatch; getting the
            // empty-UniqueId message instead shows that check comes before the signature
            // comparison.
            request.UniqueId = Guid.Empty;
            Assert.Equal("请求对应的UniqueID不可为空。", Assert.Throws<Exception>(() => new SignUtils<FrontCategoriesListGetRequest>(request).VerificationReq(sign)).Message);
            request.App_Key = "no-such-key";
            // An unknown key already fails in the constructor, so the key lookup happens at
            // construction, before any verification.
            Assert.Equal("找不到app_key：no-such-key。", Assert.Throws<Exception>(() => new SignUtils<FrontCategoriesListGetRequest>(request)).Message);
        }

        [Fact]
        public void SecureSignUtils_WebsiteOfAGoodSignature()
        {
            var timeStamp = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds().ToString();
            // The secure scheme puts lower-case "key" and "timestamp" with their values between
            // the secret at both ends, and the timestamp is in Unix milliseconds.
            var request = new SecureRequest { Key = AppKey, TimeStamp = timeStamp, Signature = CryptHelper.GetUtf8Md5(AppSecret + "key" + AppKey + "timestamp" + timeStamp + AppSecret) };
            var utils = new SecureSignUtils<SecureRequest>(request);
            // Success is an empty string from ValidateRequest and the website id from
            // VerifySignature.
            Assert.Equal(("", 6), (utils.ValidateRequest(), utils.VerifySignature()));

            request.Signature = "0" + request.Signature.Substring(1);
            // A signature that no longer matches gives null rather than an exception.
            Assert.Null(new SecureSignUtils<SecureRequest>(request).VerifySignature());
            request.TimeStamp = DateTimeOffset.UtcNow.AddMinutes(-2).ToUnixTimeMilliseconds().ToString();
            // A timestamp two minutes old falls outside the one-minute window, and the refusal
            // comes back as a message string.
            Assert.Equal("The timestamp is not within 1 minute", new SecureSignUtils<SecureRequest>(request).ValidateRequest());
            request.Key = "no-such-key";
            Assert.Null(new SecureSignUtils<SecureRequest>(request).VerifySignature());
        }

        [Fact]
        public void Validators_AcceptGoodValues_RefuseBadOnesWithTheirMessage()
        {
            Assert.Equal(42L, ParametersFilter.RequireLong("42", "Amount", "EN"));
            // A malformed value throws MellatecException whose ErrorCode names the failed check;
            // the filters here each report their own code.
            Assert.Equal("300.255.3", Assert.Throws<MellatecException>(() => ParametersFilter.RequireLong("4x", "Amount", "EN")).ErrorCode);
            CurrencyFilter.RequireCurrencyCode("THB", "Currency", "EN");
            Assert.Equal("300.255.16", Assert.Throws<MellatecException>(() => CurrencyFilter.RequireCurrencyCode("BAHT", "Currency", "EN")).ErrorCode);
            CountryFilter.RequireCountryCode("TH", "Country", "EN");
            Assert.Equal("300.255.17", Assert.Throws<MellatecException>(() => CountryFilter.RequireCountryCode("THA", "Country", "EN")).ErrorCode);
            Assert.Equal(4, IdentityFilter.CheckToken("CLIENT_APP_KEY_2", "CLIENT_APP_SECRET_2"));
            Assert.Equal("300.152.3", Assert.Throws<MellatecException>(() => IdentityFilter.CheckToken("CLIENT_APP_KEY_2", "wrong")).ErrorCode);
            // "TH" passes through, while "zh-CN" and null both come back as "EN".
            Assert.Equal(("TH", "EN", "EN"), (LanguageFilter.RequireLanguage("TH"), LanguageFilter.RequireLanguage("zh-CN"), LanguageFilter.RequireLanguage(null)));
        }

        [Fact]
        public void DesRoundTrip_AndAntiRepeatSubmit()
        {
            var secret = CEncrypt.DesEncrypt("订单 10086", "k3y-8chr");
            // DES needs an 8-character key here; the round trip must restore the non-ASCII text
            // exactly.
            Assert.NotEqual("订单 10086", secret);
            Assert.Equal("订单 10086", CEncrypt.DesDecrypt(secret, "k3y-8chr"));

            var function = Guid.NewGuid();
            AntiRepeatSubmit.Check(function, "order-1");
            // The same value under another function id passes, so repeats are tracked per function
            // id and value pair, and that record lasts between calls.
            AntiRepeatSubmit.Check(Guid.NewGuid(), "order-1");
            Assert.Equal("Please do not repeat your request.", Assert.Throws<Exception>(() => AntiRepeatSubmit.Check(function, "order-1")).Message);
        }
    }
}
