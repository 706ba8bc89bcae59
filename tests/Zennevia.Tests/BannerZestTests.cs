/*
 * Exercises BannerZest's SWF embedding, project save and open, crop settings and publish settings
 * against real files. xUnit builds a new instance for each test, so every test gets its own random
 * folder under the system temp path, created in the constructor and removed in Dispose. Write
 * drops text files there to serve as media, audio and theme inputs, and NewProject gives a Project
 * with no themes. The one test that adds to the process-wide server list removes its server again
 * in a finally block.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using SwfDotNet.IO;
using SwfDotNet.IO.Tags;
using Xunit;
using Zennevia.BannerZest.Projects;
using Zennevia.BannerZest.ThemesManager;
using Zennevia.Collections;
using Zennevia.Crypts;
using Zennevia.Net;
using Zennevia.Serialization;
using Media = Zennevia.MediaManager.IO.Media;
using SearchOption = System.IO.SearchOption;

namespace Zennevia.Tests
{
    // BannerZest projects (Zennevia.BannerZest.Projects). Project's static constructor empties <temp>/Zennevia once per process, and
    // each project works under it: tests that use Project.TempPath belong in this collection.
    // Theme (Zennevia.BannerZest.ThemesManager) holds an ImageSource field and cannot load under Mono: ThemesFactory and the signature
    // check, like BnzImage, crops and conversions, are only built here.
    [Collection("BannerZest temp folder")]
    public class BannerZestTests : IDisposable
    {
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "bnz-" + Path.GetRandomFileName());

        public BannerZestTests()
        {
            Directory.CreateDirectory(_dir);
        }

        public void Dispose()
        {
            // On Windows, a recursive Directory.Delete fails on read-only files, and
            // ReadOnlyFileIsNotOverwritten leaves one behind, so every attribute is reset to
            // Normal first.
            foreach (string file in Directory.GetFiles(_dir, "*", SearchOption.AllDirectories))
                File.SetAttributes(file, FileAttributes.Normal);
            Directory.Delete(_dir, true);
        }

        private string Write(string name, string content)
        {
            string path = Path.Combine(_dir, name);
            File.WriteAllText(path, content);
            return path;
        }

        private static Project NewProject()
        {
            return new Project(new Dictionary<string, ITheme>());
        }

        // ---- SWF embedding ----

        [Theory]
        [InlineData("a.JPG", 1)]
        [InlineData("a.swf", 2)]
        [InlineData("a.mp3", 3)]
        [InlineData("a.xml", 4)]
        [InlineData("a.bmp", 0)]
        public void FileTypeComesFromTheExtension(string file, byte type)
        {
            // The rows show that the match ignores case (".JPG" gives 1) and that an extension
            // outside the table, such as .bmp, gives 0.
            Assert.Equal(type, SwfExtension.GetFileType(file));
        }

        [Fact]
        public void ByteArrayIsADefineBinaryDataTagOfTheFiles()
        {
            Assert.Equal(0x01000000u, SwfExtension.ToBigEndian(1));

            string png = Write("a.png", "PNG"), xml = Write("b.xml", "<x/>");
            // Expected body for two files: four leading bytes, then for each file a nine-byte
            // block whose last four bytes hold its length in little-endian order (3 for "PNG", 4
            // for "<x/>"), then the file's bytes, in list order.
            byte[] payload = new byte[] { 0, 0, 0, 1 }
                .Concat(new byte[] { 1, 0, 0, 0, 1, 3, 0, 0, 0 }).Concat(Encoding.ASCII.GetBytes("PNG"))
                .Concat(new byte[] { 4, 0, 0, 0, 2, 4, 0, 0, 0 }).Concat(Encoding.ASCII.GetBytes("<x/>")).ToArray();
            Assert.Equal(Tag(7, payload), SwfExtension.CreateByteArray(null, 7, new List<string> { png, xml }));

            // A lone SWF or XML file is embedded as it is.
            Assert.Equal(Tag(9, Encoding.ASCII.GetBytes("<x/>")), SwfExtension.CreateByteArray(null, 9, new List<string> { xml }));
        }

        private static byte[] Tag(byte order, byte[] payload)
        {
            // Builds a long-form SWF DefineBinaryData record. The bytes 0xFF, 0x15 read
            // little-endian as 0x15FF: tag code 87 with the length field at 63, which means a
            // four-byte length follows. That length is the payload plus six bytes, the character
            // id (order, 0) and four reserved zeros, so "<x/>" gives 10.
            return new byte[] { 0xFF, 0x15 }.Concat(BitConverter.GetBytes(payload.Length + 6)).Concat(new byte[] { order, 0, 0, 0, 0, 0 }).Concat(payload).ToArray();
        }

        [Fact]
        public void EmbedTagsAreReplacedAndTheFileSizeFollows()
        {
            string theme = Write("theme.swf", "THEME"), xml = Write("bz.xml", "<banner/>"), image = Write("i.jpg", "JPG");
            Swf swf = new Swf();
            swf.Tags.Add(Marker(3, 0x41));
            swf.Tags.Add(Marker(4, 0x42));
            swf.Tags.Add(Marker(5, 0x43));
            // 0x40, 0x00 is a record of tag code 1 with no body; it carries no marker and must
            // come out unchanged.
            swf.Tags.Add(new BaseTag(new byte[] { 0x40, 0x00 }));
            // Two markers in one tag: replaced for the first one only.
            swf.Tags.Add(new BaseTag(Marker(6, 0x41).Data.Concat(new byte[] { 0x43, 0x43, 0x43, 0x43 }).ToArray()));
            // FileSize is set to 8 plus the tag bytes, so the last assertion can check that
            // ReplaceEmbedTags keeps the same relation after the tags have grown.
            swf.Header.FileSize = (uint)(8 + swf.Tags.Sum(t => t.Data.Length));

            // Marker 0x41 should become the media bundle (the images, then the XML), 0x42 the
            // theme SWF and 0x43 the banner XML, each keeping the character id of the tag it
            // replaces.
            swf.ReplaceEmbedTags(theme, xml, new List<string> { image });

            Assert.Equal(SwfExtension.CreateByteArray(null, 3, new List<string> { image, xml }), swf.Tags[0].Data);
            Assert.Equal(Tag(4, Encoding.ASCII.GetBytes("THEME")), swf.Tags[1].Data);
            Assert.Equal(Tag(5, Encoding.ASCII.GetBytes("<banner/>")), swf.Tags[2].Data);
            Assert.Equal(new byte[] { 0x40, 0x00 }, swf.Tags[3].Data);
            Assert.Equal(SwfExtension.CreateByteArray(null, 6, new List<string> { image, xml }), swf.Tags[4].Data);
            Assert.Equal((uint)(8 + swf.Tags.Sum(t => t.Data.Length)), swf.Header.FileSize);
        }

        // A short DefineBinaryData tag: character id, 4 reserved bytes, then the marker.
        private static BaseTag Marker(byte id, byte marker)
        {
            // (87 << 6 | 10) & 0xFF is 0xCA and 87 >> 2 is 0x15, so the first two bytes read
            // little-endian as 0x15CA: tag code 87 with the short length 10, which matches the ten
            // bytes that follow.
            return new BaseTag(new byte[] { (87 << 6 | 10) & 0xFF, 87 >> 2, id, 0, 0, 0, 0, 0, marker, marker, marker, marker });
        }

        // ---- Project file ----

        [Fact]
        public void PlistKeepsIdPublishSettingsServerAndAudio()
        {
            // The server goes into the global list so that loading the plist can find the same
            // instance again (Assert.Same below); the finally block removes it so other tests
            // never see it.
            Server server = new Server() { Name = "s", Protocol = "ftp://", Host = "127.0.0.1", RootFolder = "/www" };
            Zennevia.BannerZest.Preferences.Servers.ServersList.Add(server);
            try
            {
                Project project = NewProject();
                project.SetAudioFile(Write("song.mp3", "ID3"), "Song.mp3");
                Publish publish = (Publish)project.Publish;
                publish.ImageQuality = 55;
                publish.ImageType = ".png";
                publish.ConvertImage = true;
                publish.SwfStandAlone = true;
                publish.TargetUrl = TargetURLEnum.Parent;
                publish.MediasViewer = MediasViewerType.ShadowBox;
                publish.Location = LocationEnum.Network;
                publish.LastPublication = "http://example.com/bz.html";
                publish.LocalPath = Path.Combine(_dir, "out");
                publish.Server = server;
                publish.NetworkPath = "banners";

                PList plist = project.ToPList();
                NSDictionary root = (NSDictionary)plist.Items[0];
                Assert.Equal("Network", ((NSDictionary)root["AFBZPublishSettings"])["location"]);
                // The audio is stored under the hash of its source path plus its extension, while
                // Audio.FileName keeps the name the user gave.
                Assert.Equal(Crypt.Hash(Path.Combine(_dir, "song.mp3")) + ".mp3", root["audioFile"]);

                Project opened = NewProject();
                opened.FromPList(plist);

                Assert.Equal(project.DocumentId, opened.DocumentId);
                Assert.Equal(55, opened.Publish.ImageQuality);
                Assert.Equal(MediasViewerType.ShadowBox, opened.Publish.MediasViewer);
                Assert.Same(server, opened.Publish.Server);
                Assert.Equal("/www/banners", opened.Publish.AbsoluteNetworkPath);
                Assert.Same(opened, opened.Publish.PublishedProject);
                Assert.Equal("Song.mp3", opened.Audio.FileName);
                Assert.Equal(Path.Combine(opened.WorkspaceDirectory, "Save", root["audioFile"].ToString()), opened.Audio.AbsolutePath);
                // Writing the opened project out again must give an equal plist, so no setting is
                // lost or altered by one save and load.
                Assert.Equal(plist, opened.ToPList());
            }
            finally
            {
                Zennevia.BannerZest.Preferences.Servers.ServersList.Remove(server);
            }
        }

        [Fact]
        public void SavedProjectOpensUnchangedAndClosesClean()
        {
            Project project = NewProject();
            project.SetAudioFile(Write("song.mp3", "ID3"), "Song.mp3");
            project.Publish.ImageQuality = 42;
            string file = Path.Combine(_dir, "banner.bnz");
            project.SaveAs(file);
            project.Save();
            // No "banner.bnz~" may remain after a successful save.
            Assert.False(File.Exists(file + "~"));
            Assert.False(project.HasChanged());

            // A save that fails while writing keeps the last saved file and the unsaved change.
            byte[] saved = File.ReadAllBytes(file);
            project.Publish.ImageQuality = 41;
            // Deleting the project's copy of the audio is what makes this Save throw.
            File.Delete(project.Audio.AbsolutePath);
            Assert.ThrowsAny<IOException>(() => project.Save());
            Assert.Equal(saved, File.ReadAllBytes(file));
            Assert.True(project.HasChanged());

            Project opened = NewProject();
            opened.Open(file);

            // Open works in a folder of its own under Project.TempPath/Projects, not beside the
            // .bnz file, and the audio content comes through intact.
            Assert.StartsWith(Path.Combine(Project.TempPath, "Projects"), opened.WorkspaceDirectory);
            Assert.Equal("ID3", File.ReadAllText(opened.Audio.AbsolutePath));
            Assert.Equal(42, opened.Publish.ImageQuality);
            Assert.False(opened.HasChanged());
            opened.Publish.ImageQuality = 43;
            Assert.True(opened.HasChanged());

            // Closing through ProjectsManager removes both the workspace and the project folder.
            ProjectsManager.Close(opened);
            Assert.False(Directory.Exists(opened.WorkspaceDirectory));
            Assert.False(Directory.Exists(opened.ProjectPath));
        }

        [Fact]
        public void ReadOnlyFileIsNotOverwritten()
        {
            string file = Write("locked.bnz", "old");
            File.SetAttributes(file, FileAttributes.ReadOnly);

            // The read-only target must be refused with an IOException whose Data holds non-empty
            // Title, Header and Comment strings, leaving the old content and no "~" file.
            IOException error = Assert.Throws<IOException>(() => NewProject().SaveAs(file));

            Assert.All(new[] { "Title", "Header", "Comment" }, key => Assert.False(String.IsNullOrEmpty(error.Data[key] as string)));
            Assert.Equal("old", File.ReadAllText(file));
            Assert.False(File.Exists(file + "~"));
        }

        [Fact]
        public void AudioOutsideTheSaveFolderIsRefused()
        {
            NSDictionary root = new NSDictionary() { { "audioFile", "../x.mp3" }, { "audioInfo", new NSDictionary() } };
            PList plist = new PList();
            plist.Items.Add(root);

            Assert.Throws<InvalidDataException>(() => NewProject().FromPList(plist));
        }

        [Fact]
        public void AudioIsCopiedIntoTheProjectFolder()
        {
            Project project = NewProject();
            string source = Write("a b.mp3", "ID3");
            // The project folder does not exist until SetAudioFile puts the copy into it.
            Assert.False(Directory.Exists(project.ProjectPath));

            project.SetAudioFile(source, "My song.mp3");

            // The stored name is the hash of the source path plus .mp3, so a source name with
            // spaces such as "a b.mp3" never reaches the project folder, while FileName keeps "My
            // song.mp3".
            Assert.Equal(Path.Combine(project.ProjectPath, Crypt.Hash(source) + ".mp3"), project.Audio.AbsolutePath);
            Assert.Equal("ID3", File.ReadAllText(project.Audio.AbsolutePath));
            Assert.Equal("My song.mp3", project.Audio.FileName);

            // Null clears the audio, and the plist then has no audioFile key at all rather than an
            // empty one.
            project.SetAudioFile(null, null);
            Assert.False(((NSDictionary)project.ToPList().Items[0]).ContainsKey("audioFile"));
        }

        // ---- Crop settings ----

        [Fact]
        public void CropSettingIsSavedAndComparedWithoutItsPath()
        {
            CropSetting setting = new CropSetting() { X = 0.25, Scale = 2, Ratio = 1.5, CropType = 1, ImageWidth = 728, CropPath = "/tmp/a.jpg" };
            // Equals ignores CropPath and the serializer leaves it out, so a setting compares and
            // saves the same wherever its image sits.
            Assert.True(new CropSetting().Equals(new CropSetting() { CropPath = "x" }));
            Assert.False(new CropSetting().Equals(setting));

            NSDictionary saved = DictionarySerializer<NSDictionary>.Serialize(setting);
            Assert.False(saved.ContainsValue("/tmp/a.jpg"));
            Assert.Equal(setting, DictionarySerializer<NSDictionary>.Deserialize<CropSetting>(saved));
            Assert.Equal("#00000000", DictionarySerializer<NSDictionary>.Deserialize<CropSetting>(new NSDictionary()).BackgroundColor);

            // Clone gives an independent copy: changing its Y leaves it unequal to the original.
            CropSetting copy = (CropSetting)setting.Clone();
            copy.Y = 1;
            Assert.NotEqual(setting, copy);
        }

        // ---- Publish ----

        [Theory]
        [InlineData("/srv/banners", "/srv/banners")]
        [InlineData("Banners", "Banners")]
        [InlineData("", "Publish")]
        public void LocalPathIsResolvedUnderTheDefaultFolder(string localPath, string expected)
        {
            // Path.Combine returns a rooted second path as it is, so "/srv/banners" is kept; a
            // relative path goes under DefaultPublicationFolder, and an empty one becomes its
            // Publish subfolder.
            Assert.Equal(Path.Combine(Publish.DefaultPublicationFolder, expected), new Publish() { LocalPath = localPath }.AbsoluteLocalPath);
        }

        [Fact]
        public void NetworkPathIsKeptPerServer()
        {
            Server a = new Server() { Name = "a", RootFolder = "/www/" }, b = new Server() { Name = "b" };
            Publish publish = new Publish() { Server = a, NetworkPath = "x\\y" };
            // Backslashes become slashes and the root's trailing slash is not doubled: "/www/"
            // with "x\y" gives "/www/x/y".
            Assert.Equal("/www/x/y", publish.AbsoluteNetworkPath);

            publish.Server = b;
            // Each server keeps its own NetworkPath: b starts empty, and switching back to a later
            // restores "x\y" as it was typed.
            Assert.Equal("", publish.NetworkPath);
            publish.NetworkPath = "z";
            Assert.Equal("/z", publish.AbsoluteNetworkPath);

            publish.Server = a;
            Assert.Equal("x\\y", publish.NetworkPath);
            // AbsoluteNetworkPath is worked out from the server's current RootFolder on every
            // read, so a changed root follows through.
            a.RootFolder = "/site";
            Assert.Equal("/site/x/y", publish.AbsoluteNetworkPath);
        }

        [Theory]
        [InlineData(null, LocationEnum.Local, false, null, WarningIds.NoMedias)]
        [InlineData("www.example.com", LocationEnum.Local, false, null, WarningIds.InvalidUrl)]
        [InlineData("http://www.example.com/", LocationEnum.Local, false, null, null)]
        [InlineData("", LocationEnum.Network, false, null, WarningIds.SelectServer)]
        [InlineData("", LocationEnum.Network, true, "", WarningIds.DefineSubFolders)]
        [InlineData("", LocationEnum.Network, true, "banners", null)]
        public void WarningsTellWhatStopsPublishing(string url, LocationEnum location, bool server, string networkPath, WarningIds? warning)
        {
            Project project = NewProject();
            if (url != null)
                project.Medias.Add(new Media(Write("m.jpg", "JPG")) { Url = url });
            IPublish publish = project.Publish;
            publish.Location = location;
            if (server)
            {
                publish.Server = new Server() { Name = "s" };
                publish.NetworkPath = networkPath;
            }

            // Checking twice must still give one warning, so a check replaces the list rather than
            // adding to it. The assertions read Warnings straight afterwards, so they rely on the
            // check being finished when the call returns.
            publish.CheckBannerAsynch();
            publish.CheckBannerAsynch();

            Assert.Equal(warning == null ? new WarningIds[0] : new[] { warning.Value }, publish.Warnings.Select(w => w.Id).ToArray());
            Assert.Equal(warning == null, publish.CanPublish);
            Assert.All(publish.Warnings, w => Assert.False(String.IsNullOrEmpty(w.Message)));
            // A fresh Warning carrying only the same Id must count as the same set member as the
            // original, so warnings are equal by Id alone; the count also shows that no Id appears
            // twice.
            Assert.Equal(publish.Warnings.Count, new HashSet<IWarning>(publish.Warnings.Concat(publish.Warnings.Select(w => new Warning() { Id = w.Id }))).Count);
        }
    }
}
