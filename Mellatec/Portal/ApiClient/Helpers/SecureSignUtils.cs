/*
 * Verifies a signed request. The constructor reads the signature and timestamp, looks up the
 * website by app key in the central cache, and computes an MD5 signature over the request's other
 * public properties using that website's secret. ValidateRequest checks that the signature is
 * present and the timestamp is fresh, and VerifySignature compares the two signatures, yielding
 * the website id on a match.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Mellatec.Api;
using Mellatec.Api.Domain;
using Mellatec.Server.Services.Contracts;
using Mellatec.Utilities.Helpers;

namespace Mellatec.Portal.ApiClient.Helpers
{
    /// <summary>
    /// 加密签名工具类
    /// </summary>
    public class SecureSignUtils<T> where T : SecureRequest
    {
        private readonly FrontWebsite _website;
        private readonly string _timeStamp;
        private readonly IDictionary<string, string> _parameters = new Dictionary<string, string>();
        private readonly string _requestSignature;
        private readonly string _calculatedSignature;

        public SecureSignUtils(T request)
        {
            if (request == null)
                throw new ArgumentNullException(nameof(request));

            _requestSignature = request.Signature;
            _timeStamp = request.TimeStamp;
            _website = GetSecureWebsite(request.Key);

            var parameters = GetRequestParameters(request);
            // There is no database fallback here: when the cache has no entry for the key, the
            // calculated signature stays null.
            _calculatedSignature = _website == null ? null : CalculateSignature(parameters, _website.AppSecret);
        }

        /// <summary>
        /// 验签
        /// </summary>
        public int? VerifySignature()
        {
            // Plain string equality, so the comparison is exact and case-sensitive.
            return _calculatedSignature == _requestSignature
                ? (int?)_website.WebsiteId
                : null;
        }

        private FrontWebsite GetSecureWebsite(string app_key)
        {
            var centerCacheService = Kernel.GetService<ICenterCacheService>();
            // Same cache key format that SignUtils fills on its database fallback.
            return centerCacheService.GetObject<FrontWebsite>($"App_Key:{app_key}");
        }

        /// <summary>
        /// 检查请求时间戳是否在规定时间范围内
        /// </summary>
        /// <returns>空字符串表示合法请求；否则返回错误信息。</returns>
        public string ValidateRequest()
        {
            if (string.IsNullOrEmpty(_requestSignature))
                return "The signature field cannot be empty";

            if (!long.TryParse(_timeStamp, out var timeStamp))
                return "The timestamp format is incorrect";

            const long maxDifferenceMs = 60000;

            // The timestamp is in Unix milliseconds, and up to 60000 ms of skew in either
            // direction is accepted, e.g. a difference of 60000 passes and 60001 fails.
            if (Math.Abs(DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() - timeStamp) > maxDifferenceMs)
                return "The timestamp is not within 1 minute";

            return string.Empty;
        }

        /// <summary>
        /// 获取请求参数
        /// </summary>
        /// <param name="request">请求</param>
        private IDictionary<string, string> GetRequestParameters(T request)
        {
            // Property names are lower-cased, so two properties differing only in case make
            // ToDictionary throw.
            return request.GetType()
                .GetProperties(BindingFlags.Instance | BindingFlags.Public)
                .Where(p => p.GetValue(request) != null && !p.Name.Equals("Signature", StringComparison.OrdinalIgnoreCase))
                .ToDictionary(
                    p => p.Name.ToLower(),
                    p => FormatParameterValue(p, request));
        }

        private string FormatParameterValue(PropertyInfo prop, T request)
        {
            var value = prop.GetValue(request);
            // Decimals are fixed to two places, e.g. 5m becomes "5.00"; every other value becomes
            // lower-cased text.
            return prop.PropertyType == typeof(decimal)
                ? ((decimal)value).ToString("0.00")
                : value.ToString().ToLower();
        }

        private string CalculateSignature(IDictionary<string, string> parameters, string appSecret)
        {
            // Pairs are sorted by lower-cased name, each name and value is joined without
            // separators, and the result is wrapped in the secret, e.g. amount 5.00 and key abc
            // give secret + "amount5.00keyabc" + secret.
            var plainText = string.Concat((from p in new SortedDictionary<string, string>(parameters)
                                           select p.Key + p.Value).ToArray());
            return CryptHelper.GetUtf8Md5(appSecret + plainText + appSecret);
        }
    }
}
