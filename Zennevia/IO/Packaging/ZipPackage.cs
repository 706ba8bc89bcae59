using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace Zennevia.IO.Packaging
{
    /// <summary>
    /// Zip archive at a path. Creating it touches nothing on disk: Extract reads the archive,
    /// Add lists the files that Save then writes into a new archive at the path.
    /// </summary>
    public class ZipPackage : IDisposable
    {
        private readonly string _path;

        /// <summary>
        /// Entry name ("name" or "folder/name") to the file it is read from; a second file with
        /// the same entry name replaces the first.
        /// </summary>
        private readonly Dictionary<string, string> _entries = new Dictionary<string, string>();

        public ZipPackage(string path)
        {
            _path = path;
        }

        /// <summary>
        /// Adds the file at the root of the archive.
        /// </summary>
        public void Add(string file)
        {
            _entries[Path.GetFileName(file)] = file;
        }

        /// <summary>
        /// Adds the file in a folder of the archive.
        /// </summary>
        public void Add(string file, string folder)
        {
            _entries[folder + "/" + Path.GetFileName(file)] = file;
        }

        /// <summary>
        /// Writes the added files into a new archive in place of the one at the path.
        /// </summary>
        public void Save()
        {
            if (File.Exists(_path))
            {
                File.Delete(_path);
            }
            using (ZipArchive archive = ZipFile.Open(_path, ZipArchiveMode.Create))
            {
                foreach (KeyValuePair<string, string> entry in _entries)
                {
                    archive.CreateEntryFromFile(entry.Value, entry.Key);
                }
            }
        }

        /// <summary>
        /// Extracts every entry under directory (created if needed), replacing files already there.
        /// </summary>
        public void Extract(string directory)
        {
            Directory.CreateDirectory(directory);
            using (ZipArchive archive = ZipFile.OpenRead(_path))
            {
                foreach (ZipArchiveEntry entry in archive.Entries)
                {
                    string target = Path.Combine(directory, entry.FullName);
                    if (entry.Name.Length == 0)
                    {
                        // A folder entry.
                        Directory.CreateDirectory(target);
                    }
                    else
                    {
                        Directory.CreateDirectory(Path.GetDirectoryName(target));
                        entry.ExtractToFile(target, true);
                    }
                }
            }
        }

        public void Dispose()
        {
            _entries.Clear();
        }
    }
}
