/*
 * Salted SHA-512 hashing of passwords. ComputeHash appends the salt to the UTF-8 text, hashes it
 * and stores hash then salt in one Base64 string, and Confirm recovers the salt to recompute and
 * compare.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace myhome.Helpers
{
    // Hash con sal: Base64(hash(texto + sal) + sal)
    public static class CryptoHelper
    {
        public enum Supported_HA { SHA512 }

        public static string ComputeHash(string plainText, Supported_HA hashAlgorithm, byte[] saltBytes)
        {
            if (saltBytes == null)
            {
                // Random.Next(4, 8) gives a salt of 4 to 7 nonzero bytes; with 5 bytes the stored
                // value is 64 + 5 = 69 bytes, or 92 Base64 characters.
                saltBytes = new byte[new Random().Next(4, 8)];
                using (RandomNumberGenerator rng = RandomNumberGenerator.Create()) rng.GetNonZeroBytes(saltBytes);
            }
            byte[] texto = Encoding.UTF8.GetBytes(plainText).Concat(saltBytes).ToArray();
            byte[] hash;
            using (SHA512 sha = SHA512.Create()) hash = sha.ComputeHash(texto);
            return Convert.ToBase64String(hash.Concat(saltBytes).ToArray());
        }

        public static bool Confirm(string plainText, string hashValue, Supported_HA hashAlgorithm)
        {
            byte[] hashConSal = Convert.FromBase64String(hashValue);
            const int largoHash = 64;
            if (hashConSal.Length < largoHash) return false;
            byte[] sal = hashConSal.Skip(largoHash).ToArray();
            return hashValue == ComputeHash(plainText, hashAlgorithm, sal);
        }
    }
}
