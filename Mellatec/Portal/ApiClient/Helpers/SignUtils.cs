/*
 * Computes and checks the MD5 request signature for incoming API requests. The constructor
 * collects the request's signable properties through WebUtils.GetsDictionarys and resolves the app
 * secret from the central cache or, on a miss, from the passport database. SignRequest hashes
 * secret + sorted name/value pairs + secret, and VerificationReq compares that hash with the
 * client's signature after requiring a non-empty UniqueId.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Mellatec.Api;
using Mellatec.Api.Domain;
using Mellatec.Server.Services.Contracts;
using Mellatec.Utilities.Helpers;
using System.Text;
using System.Web;

namespace Mellatec.Portal.ApiClient.Helpers
{  
    /// <summary>
    /// 签名处理类
    /// </summary>
    public class SignUtils<T> where T : MellatecRequest
    {
        private Guid unique_id;
        private string parameter;
        private IDictionary<string, string> parameters = new Dictionary<string, string>();
        private string app_secret = "";
        private string logstr = "";
        public SignUtils(T req)
        {          
            //验证签名返回api_key对应的 app_secret
            //空对象或不符合输入校验，也必须先行验签
            parameters = WebUtils.GetsDictionarys<T>(req, false, true);
            // With isget false, GetsDictionarys drops properties whose names contain "Sign"; with
            // issign true it drops zero integers. Neither kind takes part in the signature.
            unique_id = req.UniqueId;
            // Construction throws for an unknown app key.
            app_secret = GetWebsiteSecret(req.App_Key);
        }

        private string GetWebsiteSecret(string appkey)
        {

            var _cacheKey = string.Format("App_Key:{0}", appkey);
            ICenterCacheService _cacheService = Kernel.GetService<ICenterCacheService>();
            var webSite = _cacheService.GetObject<FrontWebsite>(_cacheKey);
            if (webSite != null)
            {
                return webSite.AppSecret;
            }

            using (var db = new Mellatec.Data.Passport.SqlClient.PassportEntities())
            {
                // Only the fields listed here are cached, so other readers of the same App_Key
                // entry, such as SecureSignUtils, see every other field at its default.
                webSite = db.FrontWebsites.Where(a => a.AppKey == appkey).Select(a => new FrontWebsite
                {
                    AppKey = a.AppKey,
                    AppSecret = a.AppSecret,
                    WebsiteId = a.WebsiteId,
                    DefaultCurrencyCode = a.DefaultCurrencyCode,
                    Country = a.CountryCode,
                    FacebookAppKey = a.FacebookAppKey,
                    FacebookAppSecret = a.FacebookAppSecret,
                }).FirstOrDefault();

                if (webSite != null)
                {
                    // Expires 15 days after today's midnight.
                    _cacheService.SetObject(_cacheKey, webSite, DateTime.Today.AddDays(15));
                    return webSite.AppSecret;
                }
            }

            Mellatec.Trace.ServerSide.Instance.Fatal($"找不到app_key：{appkey}。");
            throw new Exception($"找不到app_key：{appkey}。");
        }
        /// <summary>
        /// 签名
        /// </summary>
        /// <returns></returns>
        public string SignRequest()
        {
            var enumerator = new SortedDictionary<string, string>(parameters).GetEnumerator();
            StringBuilder query = new StringBuilder(this.app_secret);
            while(enumerator.MoveNext()){
                var name = enumerator.Current.Key;
                var value = enumerator.Current.Value;
                // Pairs with an empty name or value are left out of the signed text.
                if (!(string.IsNullOrEmpty(name) || string.IsNullOrEmpty(value)))
                {
                    query.Append(name).Append(value);                    
                }
            }
            query.Append(app_secret);

            var secretLength = string.IsNullOrEmpty(app_secret) ? 0 : app_secret.Length;
            // Cuts the secret off both ends to get plain text used only for logging, e.g. secret
            // "s" with a=1 and b=2 gives "sa1b2s" and plain text "a1b2".
            var plainText = query.ToString(secretLength, query.Length - 2 * secretLength);
            if((HttpContext.Current != null) && (HttpContext.Current.Request.Url.Host.Contains("debug.signing.example")))
                Mellatec.Trace.ServerSide.Instance.Info(string.Format("组合后参数:{0}", plainText));
            // Stored so VerificationReq can log the text behind a mismatching signature; only
            // SignRequest sets it.
            logstr = plainText;
            return CryptHelper.GetUtf8Md5(query.ToString());
        }

        private void VerificationSign(string old_sign,string secret) 
        {            
            var new_sign = SignRequest();

            if(!old_sign.Equals(new_sign))
            {
                throw new Exception("签名参数有误，请检查后重新尝试提交。");
            }
        }

        public void VerificationReq(string old_sign) 
        {
            // Checked before any hashing, so a missing id fails even when the signature is
            // correct.
            if (this.unique_id == Guid.Empty)
            {
                throw new Exception("请求对应的UniqueID不可为空。");
            }
            //验签
            var new_sign = SignRequest();
            // Exact, case-sensitive comparison. On a mismatch, the server-side plain text is
            // logged and the client's signature goes into the exception message.
            if (!old_sign.Equals(new_sign))
            {
                Mellatec.Trace.ServerSide.Instance.Info(string.Format("签名错误。组合后参数:{0}", logstr));
                throw new Exception(string.Format("签名参数有误，请检查后重新尝试提交。客户端请求签名:{0}。", old_sign));
            }
        }
    }
}
