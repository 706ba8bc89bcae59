using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Linq;
using System.Xml.Serialization;
using Xunit;
using Zennevia.Ave;
using Zennevia.Modules.RendaLin.Projects.Models;

namespace Zennevia.Tests
{
    // Project and Publish are not built here: Publish's static initializer reads
    // AppDeployment.ApplicationDataFolder (ApplicationDeployment, absent from Mono's System.Deployment),
    // every Project builds a Publish, and a project's media collection takes the WPF application's
    // dispatcher. Their save/open and path rules are followed through the code.
    public class RendaLinProjectsTests : IDisposable
    {
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "rendalin-" + Guid.NewGuid().ToString("N"));

        public RendaLinProjectsTests()
        {
            Directory.CreateDirectory(_folder);
        }

        public void Dispose()
        {
            foreach (var file in Directory.GetFiles(_folder, "*", SearchOption.AllDirectories))
                File.SetAttributes(file, FileAttributes.Normal);
            Directory.Delete(_folder, true);
        }

        private static string Md5Hex(byte[] data)
        {
            using (var md5 = MD5.Create())
                return string.Concat(md5.ComputeHash(data).Select(b => b.ToString("x2")));
        }

        // ---- AVE package hash and manifest ----

        // .xml and .proj files count whole, others by their first 40960 bytes; the per-file hashes are
        // sorted and hashed again. The big file is read-only, as files copied from a read-only source are.
        [Fact]
        public void PackageHashJoinsSortedFileHashes()
        {
            var package = Path.Combine(_folder, "package");
            Directory.CreateDirectory(Path.Combine(package, "sub"));
            File.WriteAllText(Path.Combine(package, "a.xml"), "abc");
            var big = Enumerable.Repeat((byte)1, 50000).ToArray();
            var bigPath = Path.Combine(package, "sub", "b.bin");
            File.WriteAllBytes(bigPath, big);
            File.SetAttributes(bigPath, FileAttributes.ReadOnly);

            var hashes = new[] { Md5Hex(Encoding.UTF8.GetBytes("abc")), Md5Hex(big.Take(40960).ToArray()) }.OrderBy(h => h, StringComparer.Ordinal);
            Assert.Equal(Md5Hex(Encoding.UTF8.GetBytes(string.Concat(hashes))), Crypto.GeneratePackageHash(package));

            var empty = Path.Combine(_folder, "empty");
            Directory.CreateDirectory(empty);
            Assert.Equal(Md5Hex(new byte[0]), Crypto.GeneratePackageHash(empty));
        }

        [Fact]
        public void ManifestCarriesThePackageHash()
        {
            File.WriteAllText(Path.Combine(_folder, "magazine.xml"), "<magazine />");
            var manifestPath = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".zavem");
            try
            {
                Crypto.CreateManfifest(_folder, manifestPath);

                var manifest = XElement.Load(manifestPath);
                Assert.Equal("manifest", manifest.Name.LocalName);
                Assert.Equal(Crypto.GeneratePackageHash(_folder), (string)manifest.Element("hash"));
                Assert.Equal("3.0.0", (string)manifest.Element("aveVersion"));
                Assert.NotNull(manifest.Element("application"));
                Assert.False(string.IsNullOrEmpty((string)manifest.Element("date")));
            }
            finally
            {
                File.Delete(manifestPath);
            }
        }

        // ---- CropSetting ----

        // The project file and the page keep crops as CropSetting XML.
        [Fact]
        public void CropSettingXmlRoundTrip()
        {
            var setting = new CropSetting { CropType = 1, CropWidth = 0.5, CropHeight = 0.4, X = 0.1, Y = 0.2, Scale = 2, Ratio = 1.25, ImageWidth = 1280, ImageHeight = 960, BackgroundColor = "#FF000000" };
            var serializer = new XmlSerializer(typeof(CropSetting));
            var writer = new StringWriter();
            serializer.Serialize(writer, setting);

            Assert.StartsWith("<CropSetting", XElement.Parse(writer.ToString()).ToString());
            var read = (CropSetting)serializer.Deserialize(new StringReader(writer.ToString()));
            Assert.Equal(setting, read);
        }
    }
}
