using System;
using System.IO;
using Zennevia.IO;

namespace Zennevia.MediaManager.IO.Shell.Managed
{
    /// <summary>
    /// Contains a reference to a file, read without the Windows shell. The thumbnail and the
    /// properties are built on first use and then reused.
    /// </summary>
    public class ShellFile : IShellFile, ICloneable
    {
        protected IThumbnail _thumbnail;
        protected ISystemProperty _properties;
        protected string _path;
        protected string _name;

        /// <summary>
        /// Create a new instance
        /// </summary>
        /// <param name="path">The path to the file</param>
        public ShellFile(string path)
            : this(path, Path.GetFileName(path))
        {
        }

        public ShellFile(string path, string fileName)
        {
            _path = path;
            _name = fileName;
        }

        #region IShellFile Members

        public string AbsolutePath
        {
            get { return _path; }
        }

        public string RelativePath { get; set; }

        /// <summary>
        /// Files carry no comment outside the Windows shell.
        /// </summary>
        public string Comment
        {
            get { return null; }
        }

        public DateTime? Date
        {
            get { return System.IO.File.GetCreationTime(_path); }
        }

        /// <summary>
        /// Lower-cased, as the extension filters are written.
        /// </summary>
        public string Extension
        {
            get { return Path.GetExtension(_path).ToLower(); }
        }

        public FileType FileType
        {
            get { return FileType.File; }
        }

        public string Id { get; set; }

        public string Name
        {
            get { return _name; }
        }

        public int Rating { get; set; }

        public Uri uri { get; set; }

        public IThumbnail Thumbnail
        {
            get
            {
                if (_thumbnail == null)
                {
                    _thumbnail = new ShellThumbnail(_path, Properties.Image);
                }
                return _thumbnail;
            }
        }

        public ISystemProperty Properties
        {
            get
            {
                if (_properties == null)
                {
                    _properties = new ShellSystemProperty(_path);
                }
                return _properties;
            }
        }

        #endregion

        #region ICloneable Members

        /// <summary>
        /// Copies only the path and the name; the thumbnail and properties are built again.
        /// </summary>
        public object Clone()
        {
            return new ShellFile(_path, _name);
        }

        #endregion
    }
}
