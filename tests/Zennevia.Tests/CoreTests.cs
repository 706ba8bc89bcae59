/*
 * Exercises the Zennevia core library through xUnit. The constructor gives each test a fresh
 * temporary folder, the test writes its inputs there and calls the library, and Dispose removes
 * the folder with everything in it. Several tests round-trip data through a file, writing with one
 * call and reading back with another, so a failure can come from either side. Helper types and
 * builders such as CountingEnumerable, Node, ProjectPList, Crop and Image sit next to the tests
 * that use them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security;
using System.Threading;
using System.Threading.Tasks;
using Xunit;
using Zennevia.Collections;
using Zennevia.Crypts;
using Zennevia.IO;
using Zennevia.IO.Packaging;
using Zennevia.Serialization;
using Zennevia.Text;
using Zennevia.Threading.Tasks;
using Zennevia.Xml.Serialization;
using SearchOption = Zennevia.Collections.SearchOption;

namespace Zennevia.Tests
{
    // Core library (Zennevia): trees, plists, serializers, zip packages, crypts and text helpers.
    public class CoreTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for every test, so the random name gives each test its own
        /// folder under the system temp path.
        /// </summary>
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "core-" + Path.GetRandomFileName());

        public CoreTests()
        {
            Directory.CreateDirectory(_dir);
        }

        public void Dispose()
        {
            // The delete is recursive, so files and subfolders a test left behind are removed with
            // the folder.
            Directory.Delete(_dir, true);
        }

        #region Trees

        /// <summary>
        /// Counts how many times the sequence is enumerated, so a test can tell whether a walk
        /// reads a child list more than once. Items must be set before the first enumeration.
        /// </summary>
        private class CountingEnumerable : IEnumerable<ITreeNode<string>>
        {
            public IEnumerable<ITreeNode<string>> Items;
            public int Reads;

            public IEnumerator<ITreeNode<string>> GetEnumerator()
            {
                // Every enumeration is counted, including each foreach over this object.
                Reads++;
                return Items.GetEnumerator();
            }

            IEnumerator IEnumerable.GetEnumerator()
            {
                // The non-generic path goes through the counted method, so callers that use
                // IEnumerable are counted too.
                return GetEnumerator();
            }
        }

        /// <summary>
        /// Builds a node and links each child both ways, setting Parent and adding to Children, so
        /// a walk up or down sees the same tree.
        /// </summary>
        private static TreeNode<string> Node(string data, params TreeNode<string>[] children)
        {
            TreeNode<string> node = new TreeNode<string> { Data = data };
            foreach (TreeNode<string> child in children)
            {
                child.Parent = node;
                node.Children.Add(child);
            }
            return node;
        }

        // A, B at the first level; A1, A2 under A; A1x under A1; B1 under B.
        [Theory]
        [InlineData(PassThrough.NONE, SearchOption.All, "A B")]
        [InlineData(PassThrough.Level, SearchOption.NONE, "A B")]
        [InlineData(PassThrough.Level, SearchOption.All, "A B A1 A2 A1x B1")]
        [InlineData(PassThrough.TopDown, SearchOption.All, "A A1 A1x A2 B B1")]
        public void PassThroughTreeWalksInTheAskedOrderAndReadsChildrenOnce(PassThrough passThrough, SearchOption search, string expected)
        {
            TreeNode<string> root = Node("root", Node("A", Node("A1", Node("A1x")), Node("A2")), Node("B", Node("B1")));
            // Declared null first so the lambda below can call itself. Each deeper level is walked
            // with the same search and pass-through options.
            Func<ITreeNode<string>, SearchOption, PassThrough, IEnumerable<ITreeNode<string>>> recurse = null;
            recurse = (node, s, p) => AdvancedTreeNode<string>.PassThroughTree(node.Children, s, p, recurse);
            // Only the root's child list is counted. Deeper levels go through recurse with their
            // plain Children lists.
            CountingEnumerable children = new CountingEnumerable { Items = root.Children };

            // ToList drains the whole walk before Reads is checked.
            List<ITreeNode<string>> result = AdvancedTreeNode<string>.PassThroughTree(children, search, passThrough, recurse).ToList();

            // With Level and All, both first-level nodes come before any child: A B, then A1 A2
            // B1, then A1x. TopDown finishes each branch before its next sibling.
            Assert.Equal(expected, String.Join(" ", result.Select(n => n.Data)));
            // The walk must enumerate the root's list once in every order. This includes Level,
            // which returns to the first level's children after listing that level.
            Assert.Equal(1, children.Reads);
        }

        #endregion

        #region Property lists

        /// <summary>
        /// Builds a one-item plist shaped like a project document. It holds nested dictionaries, an
        /// array of dictionaries, a plain Dictionary inside an NSDictionary, int and double values,
        /// and two null entries.
        /// </summary>
        private static PList ProjectPList()
        {
            // 0d and 1 differ in type, and the round-trip test checks that x comes back as a
            // double and cropType as an int.
            NSDictionary crop = new NSDictionary { { "x", 0d }, { "cropType", 1 } };
            NSArray medias = new NSArray { new NSDictionary { { "path", "a.jpg" }, { "convert-to-png", true }, { "cropSettings", new NSDictionary { { "theme", crop } } } } };
            // A plain Dictionary<string, object> sits under AFBZParameters, and AFBZThemeId holds
            // null. Both cases are checked after the round trip.
            NSDictionary root = new NSDictionary
            {
                { "AFBZDocumentId", "0123456789abcdef0123456789abcdef" },
                { "AFBZMediaArray", medias },
                { "AFBZParameters", new NSDictionary { { "theme", new Dictionary<string, object> { { "width", 728d }, { "none", null } } } } },
                { "AFBZThemeId", null },
                { "audioInfo", new NSDictionary { { "fileName", "a b.mp3" } } },
                { "ratio", 1.5 }
            };
            PList pList = new PList();
            pList.Items.Add(root);
            return pList;
        }

        [Fact]
        public void PListSerializerRoundTripKeepsTypesAndValues()
        {
            string path = Path.Combine(_dir, "document.plist");
            PList written = ProjectPList();

            // Serialize writes to the path and Deserialize builds a fresh tree from it, so read
            // shares no objects with written.
            PListSerializer.Serialize(path, written);
            PList read = PListSerializer.Deserialize(path);

            NSDictionary root = Assert.IsType<NSDictionary>(read.Items.Single());
            // Keys come back in insertion order. AFBZThemeId, whose value was null, is absent.
            Assert.Equal(new[] { "AFBZDocumentId", "AFBZMediaArray", "AFBZParameters", "audioInfo", "ratio" }, root.Keys);
            NSDictionary media = Assert.IsType<NSDictionary>(Assert.IsType<NSArray>(root["AFBZMediaArray"]).Single());
            Assert.Equal(true, media["convert-to-png"]);
            NSDictionary crop = (NSDictionary)((NSDictionary)media["cropSettings"])["theme"];
            Assert.IsType<double>(crop["x"]);
            Assert.IsType<int>(crop["cropType"]);
            // The plain Dictionary written under theme reads back as an NSDictionary that holds
            // the double 728.
            Assert.Equal(728d, ((NSDictionary)((NSDictionary)root["AFBZParameters"])["theme"])["width"]);
            Assert.Equal(1.5, root["ratio"]);
            // Equals compares whole trees, so two separate reads of the same file are equal.
            Assert.True(PListSerializer.Deserialize(path).Equals(read));

            // Another value deep in the tree is a change.
            crop["x"] = 1d;
            Assert.False(PListSerializer.Deserialize(path).Equals(read));
            // Equals(null) returns false rather than throwing.
            Assert.False(read.Equals(null));
        }

        /// <summary>
        /// PListParser maps a plist to plain .NET collections. A dict becomes Dictionary&lt;string,
        /// object&gt;, an array of dicts becomes List&lt;Dictionary&lt;string, object&gt;&gt;, and
        /// any other array becomes List&lt;object&gt;.
        /// </summary>
        [Fact]
        public void PListParserGivesListsOfDictionariesInDocumentOrder()
        {
            string path = Path.Combine(_dir, "Settings.plist");
            // The top-level array holds two dicts. The first nests arrays, puts a dict inside a
            // dict, has a decimal comma inside a string and has an integer too big for int.
            File.WriteAllText(path,
                "<?xml version=\"1.0\" encoding=\"UTF-8\"?>" +
                "<!DOCTYPE plist PUBLIC \"-//Apple//DTD PLIST 1.0//EN\" \"http://127.0.0.1:9/PropertyList-1.0.dtd\">" +
                "<plist version=\"1.0\"><array>" +
                "<dict><key>type</key><string>Section</string><key>content</key><array>" +
                "<dict><key>type</key><string>Slider</string><key>min</key><integer>0</integer><key>value</key><string>0,5</string></dict>" +
                "<dict><key>type</key><string>CheckBox</string><key>value</key><true/></dict>" +
                "<dict><key>type</key><string>InOutAppear</string><key>namesAndValues</key>" +
                "<dict><key>delayE</key><real>1.0</real><key>timeEndDurationE</key><real>2.0</real></dict></dict>" +
                "</array><key>presets</key><array/><key>values</key><array><string>a</string><integer>3000000000</integer></array></dict>" +
                "<dict><key>name</key><string/></dict>" +
                "</array></plist>");

            List<Dictionary<string, object>> list = PListParser.Parse(path);

            // One dictionary comes back per top-level dict, in document order.
            Assert.Equal(2, list.Count);
            List<Dictionary<string, object>> content = Assert.IsType<List<Dictionary<string, object>>>(list[0]["content"]);
            // Values follow document order: "Slider", then the <integer> 0 as an int, then "0,5"
            // kept as text and not parsed as a number.
            Assert.Equal(new object[] { "Slider", 0, "0,5" }, content[0].Values);
            Assert.Equal(true, content[1]["value"]);
            Dictionary<string, object> namesAndValues = (Dictionary<string, object>)content[2]["namesAndValues"];
            Assert.Equal(new[] { "delayE", "timeEndDurationE" }, namesAndValues.Keys);
            Assert.Equal(2d, namesAndValues["timeEndDurationE"]);
            // An empty <array/> still comes back typed as a list of dictionaries.
            Assert.Empty(Assert.IsType<List<Dictionary<string, object>>>(list[0]["presets"]));
            // 3000000000 is above int.MaxValue (2147483647), so it comes back as a long. An array
            // of strings and numbers gives List<object>.
            Assert.Equal(new object[] { "a", 3000000000L }, Assert.IsType<List<object>>(list[0]["values"]));
            // An empty <string/> gives "" and not null.
            Assert.Equal("", list[1]["name"]);

            // A root dict with no surrounding array, XML declaration or DOCTYPE is still returned
            // as a one-item list.
            File.WriteAllText(path, "<plist><dict><key>name</key><string>root</string></dict></plist>");
            Assert.Equal("root", PListParser.Parse(path).Single()["name"]);
        }

        #endregion

        #region Serializers

        /// <summary>
        /// Image.CropSettings holds values of this interface type. An interface cannot be
        /// instantiated, so the attribute on CropSettings names Crop for reading.
        /// </summary>
        public interface ICrop
        {
            double X { get; set; }
        }

        public class Crop : ICrop
        {
            /// <summary>
            /// DictionaryKey gives the key that is written and read. Properties without it are
            /// skipped, as Image.Extension shows.
            /// </summary>
            [DictionaryKey("x")]
            public double X { get; set; }

            /// <summary>
            /// This property is nullable, so a crop written without a ratio reads back with null,
            /// as the "other" crop shows.
            /// </summary>
            [DictionaryKey("ratio")]
            public double? Ratio { get; set; }

            [DictionaryKey("cropType")]
            public int CropType { get; set; }
        }

        // Same attribute shapes as Zennevia.BannerZest.Projects' BnzImage (which cannot be referenced here).
        public class Image
        {
            /// <summary>
            /// Backing store for the get-only CropSettings. Because there is no setter,
            /// deserialization can only fill this same instance.
            /// </summary>
            private readonly Dictionary<string, ICrop> _crops = new Dictionary<string, ICrop>();

            [DictionaryKey("path")]
            public string AbsolutePath { get; set; }

            [DictionaryKey("convert-to-png")]
            public bool ConvertToPNG { get; set; }

            [DictionaryKey("url")]
            public string Url { get; set; }

            /// <summary>
            /// The extra types make the serializer handle the value as a dictionary and create a
            /// Crop for each entry.
            /// </summary>
            [DictionaryKey("cropSettings", typeof(IDictionary), typeof(Crop))]
            public Dictionary<string, ICrop> CropSettings
            {
                get { return _crops; }
            }

            /// <summary>
            /// Has no DictionaryKey, so it is never written and is null after a round trip.
            /// </summary>
            public string Extension { get; set; }
        }

        [Fact]
        public void DictionarySerializerRoundTripThroughAPList()
        {
            // Url is left null.
            Image image = new Image { AbsolutePath = "a.png", ConvertToPNG = true, Extension = ".png" };
            image.CropSettings.Add("theme", new Crop { X = 2, Ratio = 1.5, CropType = 1 });
            image.CropSettings.Add("other", new Crop());

            NSDictionary dictionary = DictionarySerializer<NSDictionary>.Serialize(image);
            // Only keyed properties that hold a value appear, in declaration order. Url is null
            // and dropped, and Extension has no key.
            Assert.Equal(new[] { "path", "convert-to-png", "cropSettings" }, dictionary.Keys);
            PList pList = new PList();
            // The dictionary is wrapped in an NSArray, like the media array of a project document.
            pList.Items.Add(new NSArray { dictionary });
            string path = Path.Combine(_dir, "media.plist");
            PListSerializer.Serialize(path, pList);
            object read = ((NSArray)PListSerializer.Deserialize(path).Items[0])[0];
            Image copy = DictionarySerializer<NSDictionary>.Deserialize<Image>(read as Dictionary<string, object>);

            Assert.Equal("a.png", copy.AbsolutePath);
            Assert.True(copy.ConvertToPNG);
            Assert.Null(copy.Extension);
            Crop crop = Assert.IsType<Crop>(copy.CropSettings["theme"]);
            // X 2 comes back as the double 2d and CropType as the int 1. The values are boxed, so
            // each comparison checks type as well as value.
            Assert.Equal(new object[] { 2d, 1.5, 1 }, new object[] { crop.X, crop.Ratio, crop.CropType });
            // The default-constructed crop keeps its unset nullable Ratio as null.
            Assert.Null(((Crop)copy.CropSettings["other"]).Ratio);

            // An integer in the file fills a double property.
            Crop converted = DictionarySerializer<NSDictionary>.Deserialize<Crop>(new NSDictionary { { "x", 3 }, { "ratio", 2 } });
            Assert.Equal(new double?[] { 3, 2 }, new double?[] { converted.X, converted.Ratio });
        }

        #endregion

        #region Crypts

        [Fact]
        public void CryptsRoundTrip()
        {
            // Hash returns the digest as 32 lowercase hex characters, and the expected string pins
            // the exact output for "abc".
            Assert.Equal("900150983cd24fb0d6963f7d28e17f72", Crypt.Hash("abc"));

            // The non-ASCII é checks that encoding and decoding agree on character conversion.
            string xored = Crypt.XorEncode("message été", "key");
            Assert.NotEqual("message été", xored);
            Assert.Equal("message été", Crypt.XorDecode(xored, "key"));

            // Null and empty input both give an empty string in each direction rather than
            // throwing.
            Assert.Equal("", ((string)null).CryptPassword());
            Assert.Equal("", "".CryptPassword());
            Assert.Equal("", ((string)null).UncryptPasswordAsString());
            string crypted = "pa55 wörd".CryptPassword();
            Assert.NotEqual("pa55 wörd", crypted);
            Assert.Equal("pa55 wörd", crypted.UncryptPasswordAsString());
            // The SecureString overload produces text that UncryptPasswordAsString reads back.
            SecureString secure = new SecureString();
            secure.AppendChar('s');
            secure.AppendChar('3');
            Assert.Equal("s3", secure.CryptPassword().UncryptPasswordAsString());
            // "pa55 wörd" has 9 characters and ö counts once, so the length is in characters. Its
            // UTF-8 form would be 10 bytes.
            Assert.Equal(9, crypted.UncryptPassword().Length);

            // Encryption and decryption need the same pair of strings.
            string signature = AESCrypt.EncryptString("hash=", "STANDARD", "GENERIC");
            Assert.Equal("hash=", AESCrypt.DecryptString(signature, "STANDARD", "GENERIC"));
            // A different first string makes decryption fail with a CryptographicException or a
            // subtype of it.
            Assert.ThrowsAny<System.Security.Cryptography.CryptographicException>(() => AESCrypt.DecryptString(signature, "PRO", "GENERIC"));
        }

        #endregion

        #region Zip package

        [Fact]
        public void ZipPackageSavesAndExtractsTheSameTree()
        {
            string document = Path.Combine(_dir, "document.plist");
            string media = Path.Combine(_dir, "a.jpg");
            File.WriteAllText(document, "plist");
            File.WriteAllText(media, "jpeg");
            // The archive path already holds a file that is not a zip. Save must replace it, as
            // the file count below confirms.
            string archive = Path.Combine(_dir, "project.bnz");
            File.WriteAllText(archive, "old");

            // The optional second argument of Add names the folder inside the archive.
            using (ZipPackage package = new ZipPackage(archive))
            {
                package.Add(document);
                package.Add(media, "Save");
                package.Save();
            }
            string target = Path.Combine(_dir, "out");
            // Extract recreates the archive's folder layout under target.
            new ZipPackage(archive).Extract(target);

            Assert.Equal("plist", File.ReadAllText(Path.Combine(target, "document.plist")));
            Assert.Equal("jpeg", File.ReadAllText(Path.Combine(target, "Save", "a.jpg")));
            // Exactly the two added files come out, with nothing from the old content and no extra
            // entries.
            Assert.Equal(2, Directory.GetFiles(target, "*", System.IO.SearchOption.AllDirectories).Length);
        }

        #endregion

        #region Tables

        [Fact]
        public void NaturalOrderPutsMoreLeadingZerosFirst()
        {
            string[] names = { "img10.jpg", "img2.jpg", "img02.jpg", "img1.jpg", "IMG1a.jpg" };

            // Digit runs compare by value and letters ignore case, so 1 < 2 < 10. img1.jpg
            // precedes IMG1a.jpg because '.' sorts before 'a'. img02 and img2 have equal values,
            // and DefaultZeroesFirst puts the one with more leading zeros first.
            Assert.Equal(new[] { "img1.jpg", "IMG1a.jpg", "img02.jpg", "img2.jpg", "img10.jpg" }, names.OrderBy(n => n, StringLogicalComparer.DefaultZeroesFirst));
        }

        [Theory]
        [InlineData(1023L, "1023 B")]
        [InlineData(1536L, "1.5 KB")]
        public void FormatBytes(long bytes, string expected)
        {
            // The invariant culture fixes the decimal separator to '.'. The finally block restores
            // the thread's culture for tests that run later on it.
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            try
            {
                // 1023 stays in bytes, and 1536 / 1024 = 1.5 gives "1.5 KB".
                Assert.Equal(expected, Util.FormatBytes(bytes));
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void ExtensionTables()
        {
            // The upper-case ".GIF" is found, so both tables ignore case.
            Assert.True(FileExtension.SupportAlpha(".GIF"));
            Assert.Equal("com.compuserve.gif", UTI.GetUTI(".GIF"));
        }

        [Fact]
        public void TextReplacements()
        {
            Dictionary<string, string> tags = new Dictionary<string, string> { { "__W__", "__H__" }, { "__H__", "90" }, { "mz", "A" }, { "mzDiv", "B" } };

            // Each key is replaced once, in a single pass: __W__ becomes __H__, and that text is
            // not then turned into 90. mzDiv becomes B and not ADiv, so a longer key wins over a
            // key that is its prefix.
            Assert.Equal("w=__H__ h=90 90 B A", "w=__W__ h=__H__ __H__ mzDiv mz".MultiReplace(tags));
            // Only a match at the very start is replaced, so "/www" later in the string is left
            // alone.
            Assert.Equal("/banners", "/www/banners".ReplaceStart("/www", ""));
            Assert.Equal("/x/www", "/x/www".ReplaceStart("/www", ""));
        }

        [Fact]
        public void CopyToCopiesTheContentsRecursively()
        {
            string source = Path.Combine(_dir, "css");
            Directory.CreateDirectory(Path.Combine(source, "img"));
            File.WriteAllText(Path.Combine(source, "a.css"), "new");
            File.WriteAllText(Path.Combine(source, "img", "b.png"), "png");
            // The destination already exists and holds a stale a.css.
            string destination = Path.Combine(_dir, "publish", "css");
            Directory.CreateDirectory(destination);
            File.WriteAllText(Path.Combine(destination, "a.css"), "old");

            // CopyTo copies the contents of source into destination itself and creates subfolders.
            // The true argument lets it overwrite a.css.
            new DirectoryInfo(source).CopyTo(destination, true);

            Assert.Equal("new", File.ReadAllText(Path.Combine(destination, "a.css")));
            Assert.Equal("png", File.ReadAllText(Path.Combine(destination, "img", "b.png")));
        }

        #endregion

        #region Collections and tasks

        [Fact]
        public async Task SchedulerOfOneRunsTasksOneAtATime()
        {
            // The scheduler allows a concurrency of one, so tasks from this factory are queued and
            // run one at a time.
            TaskFactory factory = new TaskFactory(new LimitedConcurrencyLevelTaskScheduler(1));
            int running = 0;
            int maximum = 0;
            List<int> order = new List<int>();

            Task[] tasks = Enumerable.Range(0, 20).Select(i => factory.StartNew(() =>
            {
                // running counts bodies in progress, and maximum keeps the highest count seen. Any
                // overlap would push maximum above 1.
                maximum = Math.Max(maximum, Interlocked.Increment(ref running));
                // The sleep lengthens each body so that an overlap would be seen.
                Thread.Sleep(2);
                order.Add(i);
                Interlocked.Decrement(ref running);
            })).ToArray();
            await Task.WhenAll(tasks);

            Assert.Equal(1, maximum);
            // The bodies ran in the order they were started, 0 to 19, so the queue is run first
            // in, first out.
            Assert.Equal(Enumerable.Range(0, 20), order);
        }

        #endregion
    }
}
