/*
 * Signs and checks a theme by hashing the text of its SWF, settings and infos files and storing
 * that hash, encrypted, in an XML ThemeSignature. Sign picks a key from the theme's Type, encrypts
 * the hash with AESCrypt and serializes the result; CheckSignature reverses these steps and
 * compares the stored hash with a fresh one. Both sides must hash the same three files in the same
 * order with the same keys, or existing signatures stop matching.
 */
using System;
using System.Text;
using System.Xml.Serialization;
using System.IO;
using Zennevia.BannerZest.ThemesManager;

namespace Zennevia.Bannerzest.ThemesManager
{
    public class Signature
    {
        #region Contructors

        public Signature()
        {
        }
        #endregion

        #region Private/Protected members
        /// <summary>
        /// One serializer shared by Sign and CheckSignature, so the XML that is written and the XML
        /// that is read have the same shape.
        /// </summary>
        private static XmlSerializer _serializer = new XmlSerializer(typeof(ThemeSignature));
        #endregion



        #region Private methods
        /// <summary>
        /// Appends the three files' text in the order swf, settings, infos, encodes the result as
        /// UTF-16 and returns the Base64 of its SHA-1 digest, so a 20-byte digest always gives 28
        /// characters. A missing file makes StreamReader throw, and the exception goes to the
        /// caller.
        /// </summary>
        private static string ComputeThemeSignature(string swf, string settings, string infos)
        {
            string result = string.Empty;

            StringBuilder sb = new StringBuilder();
            
            using (StreamReader reader = new StreamReader(swf))
            {
                sb.Append(reader.ReadToEnd());
            }

            using (StreamReader reader = new StreamReader(settings))
            {
                sb.Append(reader.ReadToEnd());
            }

            using (StreamReader reader = new StreamReader(infos))
            {
                sb.Append(reader.ReadToEnd());
            }

            {
                using (System.Security.Cryptography.SHA1CryptoServiceProvider provider = new System.Security.Cryptography.SHA1CryptoServiceProvider())
                {
                    byte[] hash = provider.ComputeHash(Encoding.Unicode.GetBytes(sb.ToString()));
                    result = Convert.ToBase64String(hash);
                }
            }

            return result;
        }

        /// <summary>
        /// Constant key strings; the generic one goes into every encrypt and decrypt call beside
        /// the key for the theme's type.
        /// </summary>
        private static string GetGenericSignature() { return "GENERIC_SIGNATURE_PLACEHOLDER"; }
        private static string GetProSignature() { return "PRO_SIGNATURE_PLACEHOLDER"; }
        private static string GetStandardSignature() { return "STANDARD_SIGNATURE_PLACEHOLDER"; }
        private static string GetProSDKSignature() { return "SDK_SIGNATURE_PLACEHOLDER"; }

        /// <summary>
        /// Indique la signature de theme à utiliser
        /// </summary>
        /// <param name="theme"></param>
        /// <returns></returns>
        private static string GetSignature(Theme theme)
        {
            // Any Type value outside these three cases keeps the empty string, and Sign then
            // produces no signature.
            string sign = string.Empty;
            switch (theme.Type)
            {
                case ThemeType.Pro:
                    sign = Signature.GetProSignature();
                    break;
                case ThemeType.SDK:
                    sign = Signature.GetProSDKSignature();
                    break;
                case ThemeType.Standard:
                    sign = Signature.GetStandardSignature();
                    break;
            }

            return sign;
        }


        #endregion


        #region Public methods

        /// <summary>
        /// Returns the serialized ThemeSignature XML, or an empty string when the theme's Type has
        /// no key. The hash reflects the files as they are at that moment.
        /// </summary>
        public static string Sign(Theme theme)
        {
            string signature = string.Empty;
            string key = GetSignature(theme);

            if (key != string.Empty)
            {
                ThemeSignature thsign = new ThemeSignature()
                {
                    Signature = Zennevia.Crypts.AESCrypt.EncryptString(ComputeThemeSignature(theme.SwfAbsolutePath, theme.SettingsFile, theme.InfosFile), key, Signature.GetGenericSignature()),
                };

                using (StringWriter str = new StringWriter())
                {
                    _serializer.Serialize(str, thsign);
                    signature = str.ToString();
                }
            }
            return signature;
        }

        /// <summary>
        /// Returns true only if the signature file exists, can be deserialized and decrypted, and
        /// equals a fresh hash of the three files; every exception gives false.
        /// </summary>
        public static bool CheckSignature(Theme theme)
        {
            bool check = false;

            if (File.Exists(theme.SignatureAbsolutePath))
            {
                try
                {
                    using (StreamReader reader = new StreamReader(theme.SignatureAbsolutePath))
                    {
                        ThemeSignature th = (_serializer.Deserialize(reader) as ThemeSignature);

                        // If the XML deserializes to something other than ThemeSignature, th is
                        // null, the next access throws, and the catch returns false.
                        string themeSignature = Zennevia.Crypts.AESCrypt.DecryptString(th.Signature, GetSignature(theme), GetGenericSignature());
                        string computedSignature = ComputeThemeSignature(theme.SwfAbsolutePath, theme.SettingsFile, theme.InfosFile);

                        check = (computedSignature == themeSignature);
                    }
                }
                catch
                {
                    //si on arrive pas à écrire ou à vérifier la signature, on considère que le fichier a été modifié 
                }
            }
            return check;
        }


        #endregion
    }
}
