/*
 * Tests the media-source layer against real folders and an SQLite catalogue, built in a fresh
 * temporary folder for each test. Factories are picked by key, sources wrap a folder path or a
 * connection string, and DAOs list folders and files. Make and Shortcut write the inputs,
 * including shell-link files used as folder shortcuts. Catalogue writes a small database of
 * folders, files and images. Other tests round-trip saved sources through XmlSerializer and
 * convert paths to shell files and media.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using Xunit;
using Zennevia.IO;
using Zennevia.MediaManager;
using Zennevia.MediaManager.DataAccessLayer;
using Zennevia.MediaManager.DataAccessLayer.FileSystem;
using Zennevia.MediaManager.IO;
using Zennevia.MediaManager.IO.Shell;
using SearchOption = Zennevia.Collections.SearchOption;
using PassThrough = Zennevia.Collections.PassThrough;
using FolderDAO = Zennevia.MediaManager.DataAccessLayer.FileSystem.FolderDAO;
using FileDAO = Zennevia.MediaManager.DataAccessLayer.FileSystem.FileDAO;
using File = System.IO.File;
using LightRoomDAOFactory = Zennevia.MediaManager.DataAccessLayer.ADONet.SQLite.LightRoomDAOFactory;

namespace Zennevia.Tests
{
    // Media sources (Zennevia.MediaManager): folders, files, Lightroom catalogues, saved sources. The test
    // configuration (app.config) names the Mono.Data.Sqlite provider for "Lightroom" and a rethrowing "Logging
    // Policy".
    public class MediaTests : IDisposable
    {
        /// <summary>
        /// Each test instance gets its own folder, which Dispose deletes recursively.
        /// </summary>
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "media-" + Path.GetRandomFileName());

        public MediaTests()
        {
            Directory.CreateDirectory(_dir);
        }

        public void Dispose()
        {
            Directory.Delete(_dir, true);
        }

        /// <summary>
        /// Null content makes a directory, and any array, even an empty one, writes a file. Parent
        /// folders must already exist, so callers create them first. The full path is returned.
        /// </summary>
        private string Make(string relativePath, byte[] content = null)
        {
            string path = Path.Combine(_dir, relativePath);
            if (content == null)
                Directory.CreateDirectory(path);
            else
                File.WriteAllBytes(path, content);
            return path;
        }

        #region Sources and file system

        [Fact]
        public void FactoriesAndFolderSource()
        {
            Assert.IsType<FileSystemDAOFactory>(DAOFactories.CreateFactory("FileSystem"));
            Assert.Throws<ArgumentException>(() => DAOFactories.CreateFactory("Picasa"));
            // Exactly these two keys, in this order.
            Assert.Equal(new[] { "FileSystem", "Lightroom" }, SourceController.GetSourcesKeys());

            string pictures = Make("Pictures");
            var source = Assert.IsType<FolderSource>(SourceController.CreateSource("FileSystem", pictures));
            // FolderName is the last segment of the path, and the root folder keeps the path as
            // given.
            Assert.Equal("Pictures", source.FolderName);
            Assert.Equal(pictures, source.GetRootFolder().AbsolutePath);
            // A folder that does not exist is refused when the source is created.
            Assert.Throws<ArgumentException>(() => SourceController.CreateSource("FileSystem", Path.Combine(_dir, "missing")));
            // A source with no folder yet hashes like the loaded one it equals.
            Assert.Contains(source, new HashSet<SourceBase> { new FolderSource() });
        }

        [Fact]
        public void FolderTreeWithShortcuts()
        {
            string root = Make("root");
            Make("root/a");
            Make("root/b");
            Make("root/a/c");
            string linked = Make("linked");
            // Three shortcuts: one to a folder, one to a file and one to a folder that does not
            // exist.
            Make("root/to-folder.lnk", Shortcut(linked));
            Make("root/to-file.lnk", Shortcut(Make("root/x.jpg", new byte[0])));
            Make("root/to-nothing.lnk", Shortcut(Path.Combine(_dir, "gone")));

            // The same Folder object is used on both passes, so its Children show whether a
            // listing adds entries.
            var folder = new Folder(root);
            var dao = new FolderDAO();
            for (int i = 0; i < 2; i++)
            {
                // A shortcut to a file or to a gone folder is no folder; listing again adds no child twice.
                Assert.Equal(new[] { "a", "b", "linked" }, dao.GetFolders(folder).Select(f => f.Name).OrderBy(n => n));
                // The folder shortcut is listed under its target's name, "linked".
                Assert.Equal(3, folder.Children.Count);
            }
            // A fresh Folder walked level by level over all depths also reaches c under a. Sorting
            // makes the check independent of walk order.
            Assert.Equal(new[] { "a", "b", "c", "linked" }, dao.GetFolders(new Folder(root), SearchOption.All, PassThrough.Level).Select(f => f.Name).OrderBy(n => n));
        }

        [Fact]
        public void FilesInNaturalOrderAndFiltered()
        {
            string folder = Make("files");
            foreach (string name in new[] { "img10.jpg", "note.txt", "IMG3.JPG", "img2.jpg" })
                Make("files/" + name, new byte[0]);

            var dao = new FileDAO();
            // Files come in natural order ignoring case, 2 < 3 < 10, with note.txt after the img
            // names.
            Assert.Equal(new[] { "img2.jpg", "IMG3.JPG", "img10.jpg", "note.txt" }, dao.GetFiles(new Folder(folder)).Select(f => f.Name));
            // IMG3.JPG passes the filter, so the extension it reports compares equal to the
            // lower-case ".jpg".
            Assert.Equal(new[] { "img2.jpg", "IMG3.JPG", "img10.jpg" }, dao.GetFiles(new Folder(folder), f => f.Extension == ".jpg").Select(f => f.Name));
        }

        /// <summary>
        /// A shell link (MS-SHLLINK) whose LinkInfo holds the local path of the target.
        /// </summary>
        private static byte[] Shortcut(string target)
        {
            var stream = new MemoryStream();
            var writer = new BinaryWriter(stream);
            writer.Write(0x4C);
            writer.Write(new Guid("00021401-0000-0000-C000-000000000046").ToByteArray());
            writer.Write(0x2);                          // HasLinkInfo
            // Pads the header to 76 bytes, the size written first as 0x4C, since 4 + 16 + 4 = 24
            // bytes are already out. The LinkInfo block follows.
            writer.Write(new byte[76 - 24]);
            // The target is written in the default code page with a terminating zero, so
            // path.Length includes that zero.
            byte[] path = Encoding.Default.GetBytes(target + "\0");
            const int volumeIdSize = 17;
            // The LinkInfo size is its 0x1C-byte header, the 17-byte volume ID, the path and one
            // zero byte for the suffix. For a 20-byte path that is 28 + 17 + 20 + 1 = 66.
            writer.Write(0x1C + volumeIdSize + path.Length + 1);
            // The header holds seven 4-byte fields, 28 = 0x1C bytes.
            writer.Write(0x1C);
            writer.Write(0x1);                          // VolumeIDAndLocalBasePath
            writer.Write(0x1C);                         // VolumeID
            writer.Write(0x1C + volumeIdSize);          // LocalBasePath
            writer.Write(0);
            writer.Write(0x1C + volumeIdSize + path.Length); // CommonPathSuffix
            // The volume ID takes 17 bytes: size, drive type, a zero serial, a label offset and a
            // one-byte empty label (4 + 4 + 4 + 4 + 1).
            writer.Write(volumeIdSize);
            writer.Write(3);                            // fixed drive
            writer.Write(0);
            // The label offset 16 points at the zero byte written next, which gives an empty
            // label.
            writer.Write(0x10);
            writer.Write((byte)0);
            writer.Write(path);
            // This zero byte is the empty common path suffix that the offset above points to.
            writer.Write((byte)0);
            writer.Write(0);                            // no extra data
            return stream.ToArray();
        }

        #endregion

        #region Lightroom

        /// <summary>
        /// Writes a small SQLite catalogue: a root folder, 2009/ and 2009/06/ below it, two files
        /// in 2009/06/ and one image row per file. With withRootFolderTable it also adds
        /// AgLibraryRootFolder holding the photos path, and without it that table is missing.
        /// Returns the connection string.
        /// </summary>
        private string Catalogue(bool withRootFolderTable)
        {
            string file = Path.Combine(_dir, withRootFolderTable ? "v2.lrcat" : "v1.lrcat");
            // The trailing '/' lets pathFromRoot values append directly, so photos/ plus 2009/06/
            // gives the full folder path.
            string dir = Make("photos") + "/";
            Make("photos/2009");
            Make("photos/2009/06");
            Make("photos/2009/06/a.jpg", new byte[0]);
            Make("photos/2009/06/b.jpg", new byte[0]);
            DbProviderFactory factory = DbProviderFactories.GetFactory("Mono.Data.Sqlite");
            using (DbConnection connection = factory.CreateConnection())
            {
                connection.ConnectionString = "Data Source=" + file;
                connection.Open();
                // Folder 12 is 2009/06/, files 100 and 101 sit in it, and images 1000 and 1001
                // point at those files through rootFile. a.jpg has rating 2.5 and a capture time,
                // while b.jpg has only NULLs.
                string sql = "CREATE TABLE AgLibraryFolder(id_local INTEGER PRIMARY KEY, pathFromRoot TEXT, rootFolder INTEGER);"
                    + "CREATE TABLE AgLibraryFile(id_local INTEGER PRIMARY KEY, folder INTEGER);"
                    + "CREATE TABLE Adobe_images(id_local INTEGER PRIMARY KEY, rootFile INTEGER, stackParent_fileName TEXT, rating REAL NULL, captureTime TEXT NULL, copyCreationTime TEXT NULL);"
                    + "INSERT INTO AgLibraryFolder VALUES (10, '', 1), (11, '2009/', 1), (12, '2009/06/', 1);"
                    + "INSERT INTO AgLibraryFile VALUES (100, 12), (101, 12);"
                    + "INSERT INTO Adobe_images VALUES (1000, 100, 'a.jpg', 2.5, '2009-06-15T12:34:56.12', NULL), (1001, 101, 'b.jpg', NULL, NULL, NULL);";
                // The root row's id 1 matches rootFolder 1 on every folder row.
                if (withRootFolderTable)
                    sql += "CREATE TABLE AgLibraryRootFolder(id_local INTEGER PRIMARY KEY, absolutePath TEXT);"
                        + "INSERT INTO AgLibraryRootFolder VALUES (1, @dir);";
                DbCommand command = connection.CreateCommand();
                command.CommandText = sql;
                DbParameter parameter = command.CreateParameter();
                parameter.ParameterName = "@dir";
                // The path is bound as a parameter and is not spliced into the SQL text.
                parameter.Value = dir;
                command.Parameters.Add(parameter);
                // All statements run in a single ExecuteNonQuery call.
                command.ExecuteNonQuery();
            }
            return "Data Source=" + file;
        }

        [Fact]
        public void LightroomCatalogue()
        {
            string connectionString = Catalogue(true);
            string dir = Path.Combine(_dir, "photos") + "/";
            var factory = Assert.IsType<LightRoomDAOFactory>(DAOFactories.CreateFactory("Lightroom", connectionString));
            // When AgLibraryRootFolder is present, the factory gives the LightRoom2 folder DAO.
            Assert.IsType<Zennevia.MediaManager.DataAccessLayer.ADONet.SQLite.LightRoom2.FolderDAO>(factory.FolderDAO);

            var source = Assert.IsType<LightRoomSource>(SourceController.CreateSource("Lightroom", connectionString));
            List<IShellFolder> folders = source.GetFolders().ToList();
            // Folders are listed parent first and end with the source's own root, named
            // "Lightroom" with an empty path.
            Assert.Equal(new[] { "photos", "2009", "06", "Lightroom" }, folders.Select(f => f.Name));
            Assert.Equal(new[] { dir, dir + "2009/", dir + "2009/06/", "" }, folders.Select(f => f.AbsolutePath));
            // Parent links point at the same instances that were listed, not at copies.
            Assert.Same(folders[1], folders[2].Parent);
            Assert.Equal("", source.GetRootFolder().AbsolutePath);
            // Folder ids are passed as text.
            Assert.Equal(dir + "2009/", factory.FolderDAO.GetFolderById("11").AbsolutePath);

            // Rating 2.5 is no integer: the files are listed all the same.
            Assert.Equal(new[] { dir + "2009/06/a.jpg", dir + "2009/06/b.jpg" }, source.GetFiles(folders[2]).Select(f => f.AbsolutePath));

            // The folder already has its child: asking twice adds none.
            for (int i = 0; i < 2; i++)
            {
                Assert.Equal(new[] { "06" }, source.GetFolders(folders[1]).Select(f => f.Name));
                Assert.Single(folders[1].Children);
            }
            // From the root, only the top catalogue folder is returned, not its descendants.
            Assert.Equal(new[] { "photos" }, source.GetFolders(source.GetRootFolder()).Select(f => f.Name));
        }

        [Theory]
        [InlineData("v1")]
        [InlineData("missing")]
        public void LightroomErrorsSurface(string catalogue)
        {
            // The v1 dispatch queries AgLibraryRootFolder too; a catalogue in a missing folder cannot be opened.
            string connectionString = catalogue == "v1" ? Catalogue(false) : "Data Source=" + Path.Combine(_dir, "missing", "x.lrcat");
            // Creating the source succeeds in both cases. The error appears only when folders are
            // read, and ToList forces that read.
            var source = SourceController.CreateSource("Lightroom", connectionString);
            DbException error = Assert.ThrowsAny<DbException>(() => source.GetFolders().ToList());
            if (catalogue == "v1")
                Assert.Contains("AgLibraryRootFolder", error.Message);
        }

        [Fact]
        public void LightroomFactoryNeedsAConnectionString()
        {
            // Refused before any database is made.
            var error = Assert.Throws<ArgumentException>(() => DAOFactories.CreateFactory("Lightroom", ""));
            // The exact message text is part of what is checked.
            Assert.Equal("Params does not contains a connection strings.", error.Message);
        }

        #endregion

        #region Settings and converters

        [Fact]
        public void SavedSourcesRoundTrip()
        {
            string pictures = Make("Pictures");
            var settings = new SourceSettings();
            settings.Add("FileSystem", new List<SourceBase> { SourceController.CreateSource("FileSystem", pictures) });
            // Creating this source opens nothing, so x.lrcat need not exist.
            settings.Add("Lightroom", new List<SourceBase> { SourceController.CreateSource("Lightroom", "Data Source=x.lrcat") });

            // XmlSerializer writes and reads the keyed lists of sources, and both source types
            // come back as their concrete classes.
            var serializer = new XmlSerializer(typeof(SourceSettings));
            var writer = new StringWriter();
            serializer.Serialize(writer, settings);
            var read = (SourceSettings)serializer.Deserialize(new StringReader(writer.ToString()));

            // The lists are compared element by element through each source's Equals.
            Assert.Equal(settings["FileSystem"], read["FileSystem"]);
            Assert.Equal("Pictures", ((FolderSource)read["FileSystem"][0]).FolderName);
            Assert.Equal("Data Source=x.lrcat", ((LightRoomSource)read["Lightroom"][0]).ConnectionString);
            Assert.Equal(settings["Lightroom"], read["Lightroom"]);
        }

        [Fact]
        public void ConvertersKeepThePath()
        {
            string path = Make("a.jpg", new byte[0]);
            // FileConverter turns a path string into a shell file and back.
            var file = (IShellFile)new FileConverter().ConvertFrom(path);
            Assert.Equal(path, file.AbsolutePath);
            Assert.Equal(path, new FileConverter().ConvertTo(file, typeof(string)));
            // Converting to IMedia keeps the same path.
            Assert.Equal(path, ((IMedia)new FileConverter().ConvertTo(file, typeof(IMedia))).AbsolutePath);

            // The converter found for IMedia turns a path string into a media.
            var media = (IMedia)System.ComponentModel.TypeDescriptor.GetConverter(typeof(IMedia)).ConvertFrom(path);
            Assert.Equal(path, media.AbsolutePath);
            Assert.Equal(path, new MediaConverter().ConvertTo(media, typeof(string)));
        }

        [Fact]
        public void MediaFollowsItsPathAndDisposesOnce()
        {
            var media = new Media(Make("a.jpg", new byte[0]));
            Assert.NotNull(media.File);
            string other = Make("b.jpg", new byte[0]);
            // Setting AbsolutePath moves the media to another file.
            media.AbsolutePath = other;
            Assert.Equal(other, media.AbsolutePath);
            media.Dispose();
            // After Dispose, IsDisposed reports true.
            Assert.True(media.IsDisposed);
        }

        #endregion
    }
}
