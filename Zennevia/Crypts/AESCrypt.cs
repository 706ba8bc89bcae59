using System;
using System.Security.Cryptography;
using System.Text;

namespace Zennevia.Crypts
{
    /// <summary>
    /// AES encryption of text with a key and an initialisation vector given as strings: the AES key
    /// is the SHA-256 of the key's UTF-8 bytes, the vector the MD5 of the vector's.
    /// </summary>
    public static class AESCrypt
    {
        /// <summary>
        /// Encrypts the UTF-8 text and gives it in Base64.
        /// </summary>
        public static string EncryptString(string text, string key, string iv)
        {
            using (Aes aes = Create(key, iv))
            using (ICryptoTransform encryptor = aes.CreateEncryptor())
            {
                byte[] data = Encoding.UTF8.GetBytes(text);
                return Convert.ToBase64String(encryptor.TransformFinalBlock(data, 0, data.Length));
            }
        }

        /// <summary>
        /// Decrypts what EncryptString gave; another key or vector makes it throw
        /// CryptographicException (or, rarely, give other text).
        /// </summary>
        public static string DecryptString(string text, string key, string iv)
        {
            using (Aes aes = Create(key, iv))
            using (ICryptoTransform decryptor = aes.CreateDecryptor())
            {
                byte[] data = Convert.FromBase64String(text);
                return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(data, 0, data.Length));
            }
        }

        private static Aes Create(string key, string iv)
        {
            Aes aes = Aes.Create();
            using (SHA256 sha256 = SHA256.Create())
            {
                aes.Key = sha256.ComputeHash(Encoding.UTF8.GetBytes(key));
            }
            using (MD5 md5 = MD5.Create())
            {
                aes.IV = md5.ComputeHash(Encoding.UTF8.GetBytes(iv));
            }
            return aes;
        }
    }
}
