using JalneNo.Services;
using Mellatec.Server.Services.Contracts;
using Mellatec.Api.JalneNoDtos;

namespace Mellatec.Taobao.Services
{
    public class TaobaoAuthService : ITaobaoAuthService
    {
        public AuthTokenDto GenerateAccessToken(string code)
        {
            var taoObj = new JalneNoManager();
            var resp1 = taoObj.GenerateAccessToken(code);
            return MapToAuthTokenDto(resp1);
        }

        public AuthTokenDto RefreshAccessToken(string refreshToken)
        {
            var taoObj = new JalneNoManager();
            var resp1 = taoObj.RefreshAccessToken(refreshToken);
            return MapToAuthTokenDto(resp1);
        }

        private AuthTokenDto MapToAuthTokenDto(AuthTokenResponse response)
        {
            return new AuthTokenDto
            {
                AccessToken = response.AccessToken,
                RefreshToken = response.RefreshToken,
                ExpiresIn = response.ExpiresIn,
                AccountId = response.AccountId,
                Account = response.Account,
                AccountPlatform = response.AccountPlatform,
                RefreshExpiresIn = response.RefreshExpiresIn
            };
        }
    }
}
