using Microsoft.IdentityModel.Tokens;
using System.Collections.Generic;
using System.Security.Claims;

namespace DORVILIO.UTILS.Jwt
{
    /// <summary>
    /// JWT管理接口
    /// </summary>
    public interface IJwtManager
    {
        /// <summary>
        /// 根据用户名发放token令牌
        /// </summary>
        /// <param name="claimList">Claims列表</param>
        /// <returns></returns>
        JwtResult AwardToken(List<Claim> claimList);

        /// <summary>
        /// create token
        /// </summary>
        /// <param name="tokenDescriptor"></param>
        /// <returns></returns>
        JwtResult CreateToken(SecurityTokenDescriptor tokenDescriptor);

        /// <summary>
        /// 获取过期的Token信息
        /// </summary>
        /// <param name="token">token</param>
        /// <param name="Alg">Alg</param>
        /// <returns></returns>

        ClaimsPrincipal GetPrincipalFromExpiredToken(string token, string Alg = null);

        /// <summary>
        /// Get TokenValidationParameters
        /// </summary>
        /// <returns>TokenValidationParameters</returns>
        TokenValidationParameters GetValidationParameters();
    }
}
