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
        /// Writes the added files to a temporary file next to the target, then puts it in place of
        /// the target; when writing fails, the target is left as it was and the temporary file is
        /// removed.
        /// </summary>
        public void Save()
        {
            string fullPath = Path.GetFullPath(_path);
            string tempPath = Path.Combine(Path.GetDirectoryName(fullPath), Path.GetRandomFileName());

            try
            {
                using (ZipArchive archive = ZipFile.Open(tempPath, ZipArchiveMode.Create))
                {
                    foreach (KeyValuePair<string, string> entry in _entries)
                    {
                        archive.CreateEntryFromFile(entry.Value, entry.Key);
                    }
                }

                if (File.Exists(fullPath))
                {
                    File.Delete(fullPath);
                }
                File.Move(tempPath, fullPath);
            }
            finally
            {
                if (File.Exists(tempPath))
                {
                    File.Delete(tempPath);
                }
            }
        }

        /// <summary>
        /// Extracts every entry under directory (created if needed), replacing files already there.
        /// An entry whose path leads outside directory ("../x", an absolute path) stops the
        /// extraction with InvalidDataException before anything is written.
        /// </summary>
        public void Extract(string directory)
        {
            string root = Path.GetFullPath(directory);
            string rootPrefix = root.EndsWith(Path.DirectorySeparatorChar.ToString()) ? root : root + Path.DirectorySeparatorChar;

            using (ZipArchive archive = ZipFile.OpenRead(_path))
            {
                List<KeyValuePair<ZipArchiveEntry, string>> targets = new List<KeyValuePair<ZipArchiveEntry, string>>();

                foreach (ZipArchiveEntry entry in archive.Entries)
                {
                    string target = Path.GetFullPath(Path.Combine(root, entry.FullName));
                    if (!target.StartsWith(rootPrefix, StringComparison.Ordinal))
                    {
                        throw new InvalidDataException(String.Format("The entry {0} leads outside {1}.", entry.FullName, root));
                    }
                    targets.Add(new KeyValuePair<ZipArchiveEntry, string>(entry, target));
                }

                Directory.CreateDirectory(root);
                foreach (KeyValuePair<ZipArchiveEntry, string> target in targets)
                {
                    if (target.Key.Name.Length == 0)
                    {
                        // A folder entry.
                        Directory.CreateDirectory(target.Value);
                    }
                    else
                    {
                        Directory.CreateDirectory(Path.GetDirectoryName(target.Value));
                        target.Key.ExtractToFile(target.Value, true);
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
