/*
 * Holds a media item's path, with a shell file and file name derived lazily from it, plus settable
 * descriptive properties. Setting AbsolutePath stores the new path and drops the cached shell
 * file, but reading it returns the shell file's path, not the stored string. FileName is taken
 * from the path on first read and cached, and setting AbsolutePath does not clear that cached
 * name. Dispose clears the path and name and disposes the shell file if it implements IDisposable.
 */
using System;
using Zennevia.IO;
using Zennevia.MediaManager.IO.Shell;
using System.IO;

namespace Zennevia.MediaManager.IO
{
    public class Media : IMedia, IDisposable
    {

        #region Fields

        protected IShellFile _file;
        protected string _path;
        protected string _fileName;
        protected bool _isDisposed;

        #endregion

        #region Constructor

        public Media(string path)
        {
            this._path = path;
        }

        /// <summary>
        /// With no path, File and AbsolutePath return null until AbsolutePath is set, and FileName
        /// returns null unless it is set directly.
        /// </summary>
        public Media()
        {
            this._path = null;
        }


        #endregion

        #region Properties

        public string AbsolutePath
        {
            get
            {
                // Goes through File, so a stored path first creates the shell file and the value
                // comes back as that file reports it.
                if (this.File != null)
                    return this.File.AbsolutePath;
                return null;
            }
            set
            {
                _path = value;
                _file = null;
            }
        }

        public IShellFile File
        {
            get
            {
                // Created from _path on first read and then reused until AbsolutePath is set
                // again.
                if (_file == null && _path != null)
                    _file = ShellFactory.Factory.CreateFile(_path);

                return _file;
            }
        }

        public string Name
        {
            get;
            set;
        }

        public virtual string FileName
        {
            get
            {
                // For example, a path C:\Pics\a.jpg yields a.jpg, worked out once and then kept.
                if (_fileName == null && _path != null)
                    _fileName = Path.GetFileName(_path);
                
                return _fileName;
            }
            set
            {
                _fileName = value;
            }
        }

        public virtual string Id
        {
            get;
            set;
        }

        public string Url
        {
            get;
            set;
        }

        public string SubTitle
        {
            get;
            set;
        }

        public bool HasBeenModified
        {
            get;
            set;
        }

        #endregion

        #region IDisposable impl

        public bool IsDisposed
        {
            get
            {
                return this._isDisposed;
            }
            set
            {
                this._isDisposed = value;
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool disposing)
        {
            // The flag makes every Dispose call after the first do nothing, and setting IsDisposed
            // to true beforehand skips this cleanup entirely.
            if (disposing && !this._isDisposed)
            {
                this._path = null;
                this._fileName = null;

                if (_file as IDisposable != null)
                    (_file as IDisposable).Dispose();
                this._isDisposed = true;
            }
        }

        #endregion

        
    }

}
