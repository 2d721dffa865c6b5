/*
 * Hashes the UTF-8 bytes of a string with SHA-1 and returns the 20-byte digest as a 28-character
 * Base64 string.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace DORVILIO.UTILS.Cryptography
{
    /// <summary>
    /// 兼容版的SHA1
    /// </summary>
    public static class BfSHA1
    {
        public static string Encrypt(string value)
        {
            SHA1CryptoServiceProvider sha1 = new SHA1CryptoServiceProvider();
            var data = sha1.ComputeHash(Encoding.UTF8.GetBytes(value));

            return Convert.ToBase64String(data);
        }
    }
}
