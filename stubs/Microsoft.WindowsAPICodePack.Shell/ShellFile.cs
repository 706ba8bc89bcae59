// Stand-in for the Windows API Code Pack Shell (Microsoft.WindowsAPICodePack.Shell): ShellFile.FromFilePath with
// Path, Name, Properties, Thumbnail and Dispose. Works itself from the file instead of the Windows shell.
using System;
using System.IO;
using Microsoft.WindowsAPICodePack.Shell.PropertySystem;

namespace Microsoft.WindowsAPICodePack.Shell
{
    public class ShellFile : IDisposable
    {
        private ShellProperties _properties;

        private ShellFile(string path)
        {
            Path = path;
        }

        /// <exception cref="FileNotFoundException">The file does not exist.</exception>
        public static ShellFile FromFilePath(string path)
        {
            string fullPath = System.IO.Path.GetFullPath(path);
            if (!File.Exists(fullPath))
                throw new FileNotFoundException("There is no file at this path.", fullPath);
            return new ShellFile(fullPath);
        }

        public string Path { get; private set; }

        public string Name
        {
            get { return System.IO.Path.GetFileName(Path); }
        }

        public ShellProperties Properties
        {
            get
            {
                if (_properties == null)
                    _properties = new ShellProperties(Path);
                return _properties;
            }
        }

        public ShellThumbnail Thumbnail
        {
            get { return new ShellThumbnail(Path); }
        }

        /// <summary>
        /// Nothing to release: no shell item is held.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
