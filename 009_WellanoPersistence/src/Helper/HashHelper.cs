/*
 * Computes two string hashes. The first is a SHA-256 digest of the UTF-8 bytes, returned as
 * Base64. The second is an extension method that returns the result of Fnv1aHash64.Calculate as
 * text.
 */
using Wellano.Common;

using System;
using System.Security.Cryptography;
using System.Text;

namespace Wellano.Persistence.Helper
{
    public static class HashHelper
    {
        public static string ToBase64Sha256(string input)
        {
            if (input == null) throw new ArgumentNullException(nameof(input));

            using (var sha256 = SHA256.Create())
            {
                var bytes = System.Text.Encoding.UTF8.GetBytes(input);
                var hash = sha256.ComputeHash(bytes);
                // A 32-byte digest always encodes to 44 Base64 characters, the last of which is a
                // single '='.
                return Convert.ToBase64String(hash);
            }
        }

        public static string ToFNV1aString(this string input)
        {
            return Fnv1aHash64.Calculate(ref input).ToString();
        }
    }
}
