/*
 * Tests JwtManager signing with RSA-SHA256 from a self-signed certificate saved as a
 * password-protected PFX. The static field creates that file once for the class. Manager builds
 * managers over it with a chosen lifetime and audience, and Award issues a token with one name
 * claim. GetPrincipalFromExpiredToken is expected to read a token back past its lifetime, give
 * null for another expected algorithm and throw for a wrong audience.
 */
using DORVILIO.UTILS.Jwt;
using Microsoft.IdentityModel.Tokens;
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Claims;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using Xunit;

namespace DORVILIO.UTILS.Tests
{
    public class JwtManagerTests
    {
        private static readonly string _pfxPath = MakePfx("pfx-pass");

        /// <summary>
        /// A self-signed RSA certificate, exported with its key to a password-protected PFX.
        /// </summary>
        private static string MakePfx(string password)
        {
            using (var rsa = RSA.Create(2048))
            {
                var request = new CertificateRequest("CN=jwt-test", rsa, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
                // The certificate is valid from a day before now to a day after, so it covers the
                // test run, and the exported PFX keeps the private key used for signing.
                using (var certificate = request.CreateSelfSigned(DateTimeOffset.Now.AddDays(-1), DateTimeOffset.Now.AddDays(1)))
                {
                    // A GUID file name keeps separate runs from writing to the same file.
                    var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".pfx");
                    File.WriteAllBytes(path, certificate.Export(X509ContentType.Pfx, password));
                    return path;
                }
            }
        }

        private static JwtManager Manager(int expires = 600, string audience = "web")
        {
            return new JwtManager(new JwtOptions
            {
                Expires = expires,
                JwtTokenCerPath = _pfxPath,
                JwtTokenCerKey = "pfx-pass",
                ValidIssuer = "issuer",
                ValidAudience = audience,
                SigningType = JwtSigningCredTypes.MtX509WithRsaSha256
            });
        }

        private static string Award(JwtManager manager)
        {
            return manager.AwardToken(new List<Claim> { new Claim("name", "alice") }).Token;
        }

        [Fact]
        public void AwardedTokenReadsBackWithItsClaims()
        {
            var manager = Manager();

            var principal = manager.GetPrincipalFromExpiredToken(Award(manager));

            Assert.Equal("alice", principal.FindFirst("name").Value);
        }

        [Fact]
        public void AnotherAlgorithmGivesNull()
        {
            var manager = Manager();

            // The token is signed with RSA-SHA256, so asking for HS256 gives null rather than an
            // exception.
            Assert.Null(manager.GetPrincipalFromExpiredToken(Award(manager), "HS256"));
        }

        [Fact]
        public void ExpiredTokenStillGivesItsPrincipal()
        {
            // With Expires set to 1 and a 2.1-second sleep, the token is expected to be expired
            // and still readable.
            var manager = Manager(expires: 1);
            var token = Award(manager);
            Thread.Sleep(2100);

            Assert.Equal("alice", manager.GetPrincipalFromExpiredToken(token).FindFirst("name").Value);
        }

        [Fact]
        public void TokenForAnotherAudienceIsRefused()
        {
            var token = Award(Manager(audience: "other"));

            // The token names the audience "other" while the reader expects "web", so validation
            // throws instead of giving null.
            Assert.Throws<SecurityTokenInvalidAudienceException>(() => Manager().GetPrincipalFromExpiredToken(token));
        }
    }
}
