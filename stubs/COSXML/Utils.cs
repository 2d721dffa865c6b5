// Stand-in for the Tencent Cloud COS SDK: it holds only what this project calls.
using System;
using System.Security.Cryptography;
using System.Text;

namespace COSXML.Utils
{
    public enum TimeUnit
    {
        SECONDS
    }

    public static class TimeUtils
    {
        /// <summary>
        /// The current Unix time.
        /// </summary>
        public static long GetCurrentTime(TimeUnit timeUnit)
        {
            return DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        }
    }

    public static class DigestUtils
    {
        /// <summary>
        /// HMAC-SHA1 of source under key, as lower-case hex.
        /// </summary>
        public static string GetHamcSha1ToHexString(string source, Encoding sourceEncoding, string key, Encoding keyEncoding)
        {
            using (var hmac = new HMACSHA1(keyEncoding.GetBytes(key)))
            {
                return Convert.ToHexStringLower(hmac.ComputeHash(sourceEncoding.GetBytes(source)));
            }
        }
    }
}
