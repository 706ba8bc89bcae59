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
        // sorted and hashed again, and the manifest carries that hash. The big file is read-only, as
        // files copied from a read-only source are.
        [Fact]
        public void ManifestCarriesThePackageHash()
        {
            var package = Path.Combine(_folder, "package");
            Directory.CreateDirectory(Path.Combine(package, "sub"));
            var xml = Encoding.UTF8.GetBytes("<magazine>" + new string('x', 50000) + "</magazine>");
            File.WriteAllBytes(Path.Combine(package, "magazine.xml"), xml);
            var big = Enumerable.Repeat((byte)1, 50000).ToArray();
            var bigPath = Path.Combine(package, "sub", "b.bin");
            File.WriteAllBytes(bigPath, big);
            File.SetAttributes(bigPath, FileAttributes.ReadOnly);

            var hashes = new[] { Md5Hex(xml), Md5Hex(big.Take(40960).ToArray()) }.OrderBy(h => h, StringComparer.Ordinal);
            var expected = Md5Hex(Encoding.UTF8.GetBytes(string.Concat(hashes)));
            Assert.Equal(expected, Crypto.GeneratePackageHash(package));
            var manifestPath = Path.Combine(_folder, "package.zavem");
            Crypto.CreateManfifest(package, manifestPath);
            Assert.Equal(expected, (string)XElement.Load(manifestPath).Element("hash"));

            var empty = Path.Combine(_folder, "empty");
            Directory.CreateDirectory(empty);
            Assert.Equal(Md5Hex(new byte[0]), Crypto.GeneratePackageHash(empty));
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
            Assert.Equal(new object[] { 1, 0.5, 0.4, 0.1, 0.2, 2d, 1.25, 1280d, 960d, "#FF000000" },
                new object[] { read.CropType, read.CropWidth, read.CropHeight, read.X, read.Y, read.Scale, read.Ratio, read.ImageWidth, read.ImageHeight, read.BackgroundColor });
        }
    }
}
