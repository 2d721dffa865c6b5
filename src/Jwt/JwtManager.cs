/*
 * Issues RS256-signed JWTs from a PFX certificate and validates them again with that same
 * certificate. AwardToken builds a SecurityTokenDescriptor from JwtOptions and the caller's claims
 * and attaches signing credentials. It passes the descriptor to CreateToken, which serializes the
 * token and reports when it expires. GetValidationParameters builds the matching checks for
 * issuer, audience, signing key and lifetime. GetPrincipalFromExpiredToken reuses those checks
 * with the lifetime check turned off. The certificate file is read again on every signing and on
 * every call to GetValidationParameters, so JwtOptions must point at a readable file together with
 * its password.
 */
using Microsoft.IdentityModel.Tokens;
using System;
using System.Collections.Generic;
using System.IdentityModel.Tokens.Jwt;
using System.Security.Claims;
using System.Security.Cryptography.X509Certificates;

namespace DORVILIO.UTILS.Jwt
{
    /// <summary>
    /// Holds only the options reference given at construction. Every method reads it afresh, so
    /// later changes to that same JwtOptions object show up in later calls.
    /// </summary>
    public class JwtManager : IJwtManager
    {
        private readonly JwtOptions _options;

        public JwtManager(JwtOptions options) { _options = options; }

        /// <summary>
        /// 校验并生成token
        /// </summary>
        /// <param name="tokenDescriptor"></param>
        /// <returns></returns>
        public JwtResult CreateToken(SecurityTokenDescriptor tokenDescriptor)
        {
            try
            {
                JwtSecurityTokenHandler jwtTokenHandler = new JwtSecurityTokenHandler();

                // The descriptor must already carry signing credentials. The cast holds because
                // JwtSecurityTokenHandler produces a JwtSecurityToken for a descriptor.
                var securityToken = (JwtSecurityToken)jwtTokenHandler.CreateToken(tokenDescriptor);
                DateTime issued = DateTime.Now;
                // ExpireDate is recomputed here from the local clock plus Expires seconds, not
                // read from the descriptor. It can therefore trail the token's exp by the time
                // between the two reads of DateTime.Now. With Expires 3600 it is about one hour
                // after this call.
                DateTime expireAt = issued.AddSeconds(_options.Expires);
                return new JwtResult
                {
                    IsSuccess = true,
                    Message = "Token已生成",
                    Token = jwtTokenHandler.WriteToken(securityToken),
                    ExpireDate = expireAt
                };
            }
            catch (Exception ex)
            {
                // Failures reach the caller only as exceptions, so a returned JwtResult always has
                // IsSuccess true.
                throw ex;
            }
        }

        /// <summary>
        /// 生成用户token
        /// </summary>
        /// <param name="claimList">用户claim列表</param>
        /// <returns></returns>
        public JwtResult AwardToken(List<Claim> claimList)
        {
            try
            {
                // A copy, so the registered claims added below do not pile up in the caller's list.
                claimList = new List<Claim>(claimList);
                // A single timestamp feeds nbf, iat and exp so that they agree. For example,
                // Expires 3600 and an issue time of Unix second t give nbf = iat = t and exp = t +
                // 3600, so the token is valid at once.
                DateTime issued = DateTime.Now;
                DateTime expireAt = issued.AddSeconds(_options.Expires);

                SecurityTokenDescriptor tokenDescriptor = new SecurityTokenDescriptor
                {
                    Issuer = _options.ValidIssuer,
                    Audience = _options.ValidAudience,
                    NotBefore = issued,
                    IssuedAt = issued,
                    Expires = expireAt
                };

                // Both branches load the PFX at JwtTokenCerPath using JwtTokenCerKey as its
                // password. MachineKeySet keeps the private key in the machine key store rather
                // than the user profile. The certificate must hold a private key for signing to
                // succeed.
                if (_options.SigningType == JwtSigningCredTypes.MtX509WithRsaSha256)
                {
                    // The registered claims are added to the subject as Unix-second strings,
                    // besides being set as Issuer, Audience, NotBefore, IssuedAt and Expires on
                    // the descriptor.
                    claimList.AddRange(new List<Claim>
                    {
                        new Claim(JwtRegisteredClaimNames.Aud, _options.ValidAudience),
                        new Claim(JwtRegisteredClaimNames.Iss, _options.ValidIssuer),
                        new Claim(JwtRegisteredClaimNames.Nbf, new DateTimeOffset(issued).ToUnixTimeSeconds()+""),
                        new Claim(JwtRegisteredClaimNames.Exp, new DateTimeOffset(expireAt).ToUnixTimeSeconds()+""),
                        new Claim(JwtRegisteredClaimNames.Iat, new DateTimeOffset(issued).ToUnixTimeSeconds()+"")
                    });

                    //start creating the secuirty token and writing it
                    tokenDescriptor.SigningCredentials = new SigningCredentials(
                            new X509SecurityKey(new X509Certificate2(_options.JwtTokenCerPath, _options.JwtTokenCerKey, X509KeyStorageFlags.MachineKeySet | X509KeyStorageFlags.Exportable)),//创建证书对象
                            SecurityAlgorithms.RsaSha256Signature //指定非对称密钥加密的算法
                       );
                }
                else
                {
                    claimList.AddRange(new List<Claim>
                    {
                        new Claim(JwtRegisteredClaimNames.Aud, _options.ValidAudience),
                        new Claim(JwtRegisteredClaimNames.Iss, _options.ValidIssuer),
                        new Claim(JwtRegisteredClaimNames.Nbf, new DateTimeOffset(issued).ToUnixTimeSeconds()+""),
                        new Claim(JwtRegisteredClaimNames.Exp, new DateTimeOffset(expireAt).ToUnixTimeSeconds()+""),
                        new Claim(JwtRegisteredClaimNames.Iat, new DateTimeOffset(issued).ToUnixTimeSeconds()+"")
                    });

                    //start creating the secuirty token and writing it
                    tokenDescriptor.SigningCredentials = new SigningCredentials(
                            new X509SecurityKey(new X509Certificate2(_options.JwtTokenCerPath, _options.JwtTokenCerKey, X509KeyStorageFlags.MachineKeySet | X509KeyStorageFlags.Exportable)),//创建证书对象
                            SecurityAlgorithms.RsaSha256Signature //指定非对称密钥加密的算法
                      );
                }

                // Subject is assigned only after all registered claims have been appended, so
                // every one of them reaches the payload.
                tokenDescriptor.Subject = new ClaimsIdentity(claimList);

                // CreateToken signs and serializes the token and works out ExpireDate again from
                // the clock.
                return CreateToken(tokenDescriptor);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// 返回默认的Validation
        /// </summary>
        /// <returns></returns>
        public TokenValidationParameters GetValidationParameters()
        {
            // Validation loads the same certificate, so signing and checking share one key pair.
            // ClockSkew zero rejects a token from the exact second of its exp, with no grace
            // period. RequireExpirationTime rejects any token that has no exp.
            if (_options.SigningType == JwtSigningCredTypes.MtX509WithRsaSha256)
            {
                //获取token解密方法
                return new TokenValidationParameters()
                {
                    ValidateAudience = true,//是否验证Audience
                    ValidAudience = _options.ValidAudience,//Audience
                    ValidateIssuer = true,//是否验证Issuer
                    ValidIssuer = _options.ValidIssuer,//Issuer，这两项和前面签发jwt的设置一致
                    ValidateIssuerSigningKey = true,//是否验证SecurityKey
                    IssuerSigningKey = new X509SecurityKey(new X509Certificate2(_options.JwtTokenCerPath, _options.JwtTokenCerKey, X509KeyStorageFlags.MachineKeySet | X509KeyStorageFlags.Exportable)), //拿到SecurityKey
                    RequireExpirationTime = true,
                    ClockSkew = TimeSpan.Zero,
                    ValidateLifetime = true
                };
            }
            else
            {
                //获取token解密方法
                return new TokenValidationParameters()
                {
                    ValidateAudience = true,//是否验证Audience
                    ValidAudience = _options.ValidAudience,//Audience
                    ValidateIssuer = true,//是否验证Issuer
                    ValidIssuer = _options.ValidIssuer,//Issuer，这两项和前面签发jwt的设置一致
                    ValidateIssuerSigningKey = true,//是否验证SecurityKey
                    IssuerSigningKey = new X509SecurityKey(new X509Certificate2(_options.JwtTokenCerPath, _options.JwtTokenCerKey, X509KeyStorageFlags.MachineKeySet | X509KeyStorageFlags.Exportable)), //拿到SecurityKey
                    RequireExpirationTime = true,
                    ClockSkew = TimeSpan.Zero,
                    ValidateLifetime = true
                };
            }

        }

        /// <summary>
        /// 通过token获取claim
        /// </summary>
        /// <param name="token"></param>
        /// <param name="Alg"></param>
        /// <returns></returns>
        public ClaimsPrincipal GetPrincipalFromExpiredToken(string token, string Alg = null)
        {
            // RS256 is the header value the handler writes for RsaSha256Signature, so tokens from
            // AwardToken pass the check below when no Alg is given.
            if (Alg == null)
            {
                Alg = "RS256";
            }

            SecurityToken securityToken;
            // The lifetime is not checked, so an expired token still gives its principal, as a
            // refresh needs; signature, issuer and audience still are.
            var validationParameters = GetValidationParameters();
            validationParameters.ValidateLifetime = false;
            // ValidateToken throws when the signature, issuer or audience does not match, so those
            // cases end in an exception rather than null.
            var principal = new JwtSecurityTokenHandler().ValidateToken(token, validationParameters, out securityToken);
            var jwtSecurityToken = securityToken as JwtSecurityToken;
            // Null comes back only for a token that validated but is not a JwtSecurityToken, or
            // whose header alg differs from Alg. The comparison ignores case, so "rs256" matches
            // "RS256".
            if (jwtSecurityToken == null || !jwtSecurityToken.Header.Alg.Equals(Alg, StringComparison.InvariantCultureIgnoreCase))
            {
                return null;
            }

            return principal;
        }
    }

    /// <summary>
    /// Expires is in seconds; SigningType does not change behaviour: every type signs with RS256.
    /// </summary>
    public class JwtOptions
    {
        /// <summary>
        /// 过期时间
        /// </summary>
        public int Expires { get; set; }

        /// <summary>
        /// 证书地址
        /// </summary>
        public string JwtTokenCerPath { get; set; }

        /// <summary>
        /// 证书密码
        /// </summary>
        public string JwtTokenCerKey { get; set; }

        /// <summary>
        /// ValidIssuer
        /// </summary>
        public string ValidIssuer { get; set; }

        /// <summary>
        /// ValidAudience
        /// </summary>
        public string ValidAudience { get; set; }

        /// <summary>
        /// Jwt签发类型
        /// </summary>
        public JwtSigningCredTypes SigningType { get; set; }
    }

    /// <summary>
    /// Both token methods set IsSuccess to true and fill Message. ExpireDate is in local time,
    /// taken from DateTime.Now.
    /// </summary>
    public class JwtResult
    {
        public bool IsSuccess { get; set; }

        public string Message { get; set; }

        public string Token { get; set; }

        public DateTime ExpireDate { get; set; }
    }

}
