/*
 * Exchanges an authorization code or a refresh token for an AuthTokenDto. Each public method
 * creates its own JalneNoManager and passes the value on. It then copies the returned
 * AuthTokenResponse into the DTO, so no state is kept between calls.
 */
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
            var response = taoObj.GenerateAccessToken(code);
            return MapToAuthTokenDto(response);
        }

        public AuthTokenDto RefreshAccessToken(string refreshToken)
        {
            var taoObj = new JalneNoManager();
            var response = taoObj.RefreshAccessToken(refreshToken);
            return MapToAuthTokenDto(response);
        }

        /// <summary>
        /// Copies all seven token fields one to one with no conversion; a null response would throw
        /// a NullReferenceException here.
        /// </summary>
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
