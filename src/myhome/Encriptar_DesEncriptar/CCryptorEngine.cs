/*
 * Turns text into Base64 AES ciphertext and back. The key and IV are derived once per process by
 * hashing two fixed strings: SHA-256 gives a 32-byte key (AES-256) and MD5 the 16-byte IV.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace Encriptar_DesEncriptar
{
    // Cifrado reversible (AES, llave fija) de las claves que guarda el Web API
    public class CCryptorEngine
    {
        private static readonly byte[] Llave = SHA256.Create().ComputeHash(Encoding.UTF8.GetBytes("myhome.CCryptorEngine.Llave"));
        private static readonly byte[] Vector = MD5.Create().ComputeHash(Encoding.UTF8.GetBytes("myhome.CCryptorEngine.Vector"));

        public string Encriptar(string texto)
        {
            using (Aes aes = Aes.Create())
            {
                // Null counts as empty text. With the default CBC mode and PKCS7 padding, empty
                // input still yields one 16-byte block, which is 24 Base64 characters.
                byte[] datos = Encoding.UTF8.GetBytes(texto ?? "");
                return Convert.ToBase64String(aes.CreateEncryptor(Llave, Vector).TransformFinalBlock(datos, 0, datos.Length));
            }
        }

        public string Desencriptar(string texto)
        {
            using (Aes aes = Aes.Create())
            {
                // Input that is not Base64 makes FromBase64String throw before any decryption
                // happens.
                byte[] datos = Convert.FromBase64String(texto);
                return Encoding.UTF8.GetString(aes.CreateDecryptor(Llave, Vector).TransformFinalBlock(datos, 0, datos.Length));
            }
        }
    }
}
