/*
 * Exchanges a refresh token for a new access token. It calls the gateway's token API with this
 * app's key and secret and no access token, and maps the whole reply to AuthorizationToken.
 */
using NetOceanSDKLib;

namespace Mellatec.Alibaba.Proxy
{
    /// <summary>
    /// 1688 授权：以刷新令牌换访问令牌
    /// </summary>
    public class AuthorizeUtils
    {
        private readonly string _appKey;
        private readonly string _appSecret;

        public AuthorizeUtils(string appKey, string appSecret)
        {
            _appKey = appKey;
            _appSecret = appSecret;
        }

        /// <summary>
        /// A null token means no access_token field is added to the form.
        /// </summary>
        public AuthorizationToken RefreshToken(string refreshToken) =>
            new AlibabaGateway(null, _appKey, _appSecret).Call("system.oauth2", "getToken", new { grant_type = "refresh_token", client_id = _appKey, client_secret = _appSecret, refresh_token = refreshToken }).ToObject<AuthorizationToken>();
    }
}
