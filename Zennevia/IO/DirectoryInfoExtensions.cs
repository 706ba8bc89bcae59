/*
 * Reads and copies folder contents. The Safe methods pass a lazy enumeration to ReadSafe, which
 * gathers the entries into an array and stops quietly on access, security or I/O errors. CopyTo
 * walks subfolders with the plain GetFiles and GetDirectories, so its errors reach the caller.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security;

namespace Zennevia.IO
{
    public static class DirectoryInfoExtensions
    {
        public static FileInfo[] GetFilesSafe(this DirectoryInfo directory)
        {
            return GetFilesSafe(directory, "*");
        }

        /// <summary>
        /// Like GetFiles, but a folder that cannot be read gives the entries read so far (none)
        /// instead of an exception.
        /// </summary>
        public static FileInfo[] GetFilesSafe(this DirectoryInfo directory, string searchPattern)
        {
            return ReadSafe(() => directory.EnumerateFiles(searchPattern));
        }

        public static DirectoryInfo[] GetDirectoriesSafe(this DirectoryInfo directory)
        {
            return ReadSafe(() => directory.EnumerateDirectories());
        }

        /// <summary>
        /// Copies the files and subfolders of the directory into destination, created if needed.
        /// </summary>
        public static void CopyTo(this DirectoryInfo directory, string destination, bool overwrite)
        {
            Directory.CreateDirectory(destination);

            foreach (FileInfo file in directory.GetFiles())
            {
                file.CopyTo(Path.Combine(destination, file.Name), overwrite);
            }

            foreach (DirectoryInfo subDirectory in directory.GetDirectories())
            {
                // Each subfolder is copied by this same method into a folder of the same name
                // under destination, so the whole tree is copied depth first, with overwrite
                // applied at every level.
                subDirectory.CopyTo(Path.Combine(destination, subDirectory.Name), overwrite);
            }
        }

        /// <summary>
        /// The lambda is called and enumerated inside the try, because enumeration can throw when
        /// it starts or on any later entry. Either way the loop ends and the entries gathered so
        /// far are returned.
        /// </summary>
        private static T[] ReadSafe<T>(Func<IEnumerable<T>> entries)
        {
            List<T> result = new List<T>();
            try
            {
                foreach (T entry in entries())
                {
                    result.Add(entry);
                }
            }
            catch (UnauthorizedAccessException)
            {
            }
            catch (SecurityException)
            {
            }
            catch (IOException)
            {
            }
            return result.ToArray();
        }
    }
}
