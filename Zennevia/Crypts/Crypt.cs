using System;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Cryptography;
using System.Text;

namespace Zennevia.Crypts
{
    public static class Crypt
    {
        /// <summary>
        /// MD5 of the UTF-8 text as 32 lower-case hexadecimal digits.
        /// </summary>
        public static string Hash(string text)
        {
            using (MD5 md5 = MD5.Create())
            {
                byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(text));
                StringBuilder sb = new StringBuilder();
                for (int i = 0; i < hash.Length; i++)
                    sb.Append(hash[i].ToString("x2"));
                return sb.ToString();
            }
        }

        /// <summary>
        /// XORs the UTF-8 bytes of the text with those of the key, repeated, and gives the result
        /// in Base64. XorDecode with the same key gives the text back.
        /// </summary>
        public static string XorEncode(string text, string key)
        {
            return Convert.ToBase64String(Xor(Encoding.UTF8.GetBytes(text), key));
        }

        public static string XorDecode(string text, string key)
        {
            return Encoding.UTF8.GetString(Xor(Convert.FromBase64String(text), key));
        }

        private static byte[] Xor(byte[] data, string key)
        {
            byte[] keyBytes = Encoding.UTF8.GetBytes(key);
            for (int i = 0; i < data.Length; i++)
                data[i] ^= keyBytes[i % keyBytes.Length];
            return data;
        }

        #region Passwords

        /// <summary>
        /// Encrypts a password for the current Windows user (DPAPI) and gives it in Base64; null
        /// or empty gives "".
        /// </summary>
        public static string CryptPassword(this string password)
        {
            if (String.IsNullOrEmpty(password))
                return String.Empty;

            byte[] data = ProtectedData.Protect(Encoding.UTF8.GetBytes(password), null, DataProtectionScope.CurrentUser);
            return Convert.ToBase64String(data);
        }

        public static string CryptPassword(this SecureString password)
        {
            if (password == null)
                return String.Empty;

            IntPtr text = Marshal.SecureStringToBSTR(password);
            try
            {
                return Marshal.PtrToStringBSTR(text).CryptPassword();
            }
            finally
            {
                Marshal.ZeroFreeBSTR(text);
            }
        }

        /// <summary>
        /// Gives back the password CryptPassword encrypted; null or empty gives "".
        /// </summary>
        public static string UncryptPasswordAsString(this string cryptedPassword)
        {
            if (String.IsNullOrEmpty(cryptedPassword))
                return String.Empty;

            byte[] data = ProtectedData.Unprotect(Convert.FromBase64String(cryptedPassword), null, DataProtectionScope.CurrentUser);
            return Encoding.UTF8.GetString(data);
        }

        public static SecureString UncryptPassword(this string cryptedPassword)
        {
            SecureString password = new SecureString();
            foreach (char c in cryptedPassword.UncryptPasswordAsString())
                password.AppendChar(c);
            return password;
        }

        #endregion
    }
}
