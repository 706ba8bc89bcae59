/*
 * Computes one MD5 fingerprint for a directory tree and writes it into an XML manifest. Each file
 * is hashed to a lowercase hex string. The per-file hashes are then sorted, concatenated and
 * hashed again, so the result does not depend on the order in which files are enumerated. The
 * manifest builder computes the package hash first and then saves the element to the given path.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Linq;

namespace Zennevia.Ave
{
    public class ProgressEventArgs : EventArgs
    {
        public double Value { get; set; }
    }

    public class Crypto
    {
        private static string[] extensions = { ".proj", ".xml" };
        /// <summary>
        /// Files whose extension is not in the list contribute only their first 40960 bytes. For
        /// example, a 100000-byte file is hashed as 40960 bytes, while a 500-byte file is hashed
        /// whole.
        /// </summary>
        private const int MAX_SIZE = 40960;

        public event EventHandler<ProgressEventArgs> ExtractProgress;

        /// <summary>
        /// Each of the 16 hash bytes becomes two lowercase hex digits, giving a 32-character
        /// string.
        /// </summary>
        private static string Md5Hash(byte[] array)
        {
            MD5 md5 = MD5.Create();
            byte[] hash = md5.ComputeHash(array);
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < hash.Length; i++)
                sb.Append(hash[i].ToString("x2"));
            return sb.ToString();
        }


        private static string Md5Hash(string data)
        {
            return Md5Hash(Encoding.UTF8.GetBytes(data));
        }

        public static string GeneratePackageHash(string path)
        {
            StringBuilder hashBuilder = new StringBuilder();

            var array = Directory.GetFiles(path, "*", SearchOption.AllDirectories).Select(f => f).ToList();
            List<string> hashes = new List<string>();
            foreach (var file in array)
            {
                string hash;
                // The extension match is case-sensitive, so a ".XML" file takes the truncated
                // branch.
                if (extensions.Contains(Path.GetExtension(file)))
                {
                    hash = Md5Hash(File.ReadAllBytes(file));
                }
                else
                {
                    using (var fs = File.Open(file, FileMode.Open, FileAccess.Read))
                    {
                        byte[] buffer = new byte[(int)Math.Min(fs.Length, MAX_SIZE)];
                        fs.Read(buffer, 0, (int)Math.Min(fs.Length, MAX_SIZE));
                        hash = Crypto.Md5Hash(buffer);
                    }
                }

                Console.WriteLine(file + " " + hash);
                hashes.Add(hash);
            }
            // Sorting makes the package hash independent of enumeration order. File names and
            // paths never enter the hash.
            hashes.Sort();
            hashes.ForEach(x => hashBuilder.Append(x));
            return Md5Hash(hashBuilder.ToString());
        }

        public static void CreateManfifest(string directory, string path)
        {
            var hash = GeneratePackageHash(directory);

            XElement manifest = new XElement("manifest",
                         new XAttribute("version","0.0.1"),
                         new XElement("hash", hash),
                         new XElement("application", new XAttribute("name","Quark"), new XAttribute("pluginVersion","1.0")),
                         new XElement("publisher", ""),
                         new XElement("issueName", ""),
                         new XElement("author", ""),
                         new XElement("aveVersion", "3.0.0"),
                         new XElement("date", DateTime.Now));
            manifest.Save(path);
        }
    }
}
