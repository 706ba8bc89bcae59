/*
 * Represents a file for the XP shell code by its path and display name. The one-argument
 * constructor derives the name with Path.GetFileName. Date and Extension are computed from the
 * path on every read. The thumbnail and system-property objects are created on first access and
 * kept in fields for later reads.
 */
using System;
using System.IO;
using Zennevia.IO;
namespace Zennevia.MediaManager.IO.Shell.XP
{
    /// <summary>
    /// Contains a reference to a file.
    /// </summary>
    public class ShellFile : IShellFile, ICloneable
    {
        /// <summary>
        /// Both caches stay null until their property is first read.
        /// </summary>
        protected IThumbnail _thumbnail;
        protected ISystemProperty _properties;
        protected string _path;
        protected string _name;


        /// <summary>
        /// Create a new instance
        /// </summary>
        /// <param name="path">The UNC path to the file to get</param>
        public ShellFile(string path)
            : this(path, Path.GetFileName(path))
        {
        }



        /// <summary>
        /// The name is stored as given and is not checked against the path.
        /// </summary>
        public ShellFile(string path, string fileName)
        {
            this._path = path;
            this._name = fileName;
        }

        #region IShellFile Members

        public string AbsolutePath
        {
            get
            {
                return _path;
            }
        }

        /// <summary>
        /// Plain storage; neither constructor sets it.
        /// </summary>
        public string RelativePath
        {
            get;
            set;
        }


        public string Comment
        {
            get
            {
                throw new NotImplementedException();
            }
        }

        public DateTime? Date
        {
            get
            {
                // This is the file-system creation time, not a date taken. A path that does not
                // exist yields a fixed placeholder time rather than null, so the nullable never
                // holds null.
                return System.IO.File.GetCreationTime(_path);
            }
        }

        public string Extension
        {
            get
            {
                // Lower-cased and including the dot: "C:\\a\\B.JPG" gives ".jpg", and a path
                // without an extension gives "".
                return Path.GetExtension(_path).ToLower();
            }
        }

        public FileType FileType
        {
            get
            {
                throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Plain storage, not set by either constructor.
        /// </summary>
        public string Id
        {
            get;
            set;
        }

        public string Name
        {
            get
            {
                return _name;
            }
        }

        public int Rating
        {
            get
            {
                throw new NotImplementedException();
            }
            set
            {
                throw new NotImplementedException();
            }
        }

        public Uri uri
        {
            get
            {
                throw new NotImplementedException();
            }
            set
            {
                throw new NotImplementedException();
            }
        }

        public IThumbnail Thumbnail
        {
            get
            {
                // Built from the path on first read and reused afterwards.
                if (_thumbnail == null)
                {
                    _thumbnail = new ShellThumbnail(_path);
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
        /// Copies only the path and name. RelativePath, Id and the cached thumbnail and properties
        /// are not carried over, so the clone rebuilds its caches lazily.
        /// </summary>
        public object Clone()
        {
            return new ShellFile(this._path, this._name);
        }

        #endregion
    }
}
