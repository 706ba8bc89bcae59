/*
 * Presents a file path as an IShellFile backed by the Windows API Code Pack shell object. That
 * shell object is opened lazily, the first time a member needs it, and the thumbnail and property
 * wrappers built from it are cached. Dispose releases the shell object and the cached wrappers.
 * Clone gives a new, unopened instance with the same path and name.
 */
using System;
using System.IO;
using Zennevia.IO;
using Microsoft.WindowsAPICodePack.Shell;

namespace Zennevia.MediaManager.IO.Shell.Vista
{
    public class ShellFile : IShellFile, ICloneable, IDisposable
    {
        private Microsoft.WindowsAPICodePack.Shell.ShellFile _shellFile;
        protected IThumbnail _thumbnail;
        protected ISystemProperty _properties;
        protected string _path;
        protected string _name;
        protected bool _isDisposed;

        /// <summary>
        /// The name is taken from the path, so for "C:\a\b.JPG" Name is "b.JPG" and Extension is
        /// ".jpg", and neither needs the shell.
        /// </summary>
        public ShellFile(string path):this(path, Path.GetFileName(path))
        {
        }

        public ShellFile(string path,string fileName)
        {
            _path = path;
            _name = fileName;
        }

        protected Microsoft.WindowsAPICodePack.Shell.ShellFile Shell
        {
            get 
            {
                // Casting to object compares references, avoiding any == overload on the Code Pack
                // type. After disposal this returns null, and members that dereference it then
                // throw NullReferenceException.
                if ((object)_shellFile == null && !_isDisposed)
                {
                    _shellFile = Microsoft.WindowsAPICodePack.Shell.ShellFile.FromFilePath(_path);
                }
                return _shellFile;
            }
        }

        #region IShellFile Members

        public string AbsolutePath
        {
            get { return this.Shell.Path; }
        }

        /// <summary>
        /// RelativePath and Id are plain stored values and are never read from the shell.
        /// </summary>
        public string RelativePath
        {
            get;
            set;
        }

        public string Comment
        {
            // The comment and date are read from the shell property system on every access and are
            // not cached.
            get { return this.Shell.Properties.System.Comment.Value; }
        }

        public DateTime? Date
        {
            get { return this.Shell.Properties.System.DateCreated.Value; }
        }

        public string Extension
        {
            // The extension is derived from the name, read from the shell only when none was
            // given, and is lowercased.
            get { return Path.GetExtension(Name).ToLower(); }
        }

        public FileType FileType
        {
            get { throw new NotImplementedException(); }
        }

        public string Id{get;set;}

        public string Name{
            get
            { 
                // The name is fetched from the shell only when the instance was constructed with a
                // null file name.
                if(_name== null)
                {
                    _name = this.Shell.Name;
                }
                return _name;
            }
        }

        public int Rating{
            get { throw new NotImplementedException(); }
            set{ throw new NotImplementedException(); }
        }

        public Uri uri{
            get{ throw new NotImplementedException(); }
            set{ throw new NotImplementedException(); }
        }

        public IThumbnail Thumbnail{
            get 
            {
                // The wrapper is built once and reused; after disposal it stays null.
                if (_thumbnail == null && !_isDisposed)
                {
                    _thumbnail = new ShellThumbnail(this.Shell.Thumbnail);
                }

                return _thumbnail;
            }
        }

        public ISystemProperty Properties{
            get 
            {
                if (_properties == null && !_isDisposed)
                {
                    _properties = new ShellSystemProperty(this.Shell.Properties);
                }

                return _properties;
            }
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Dispose is an explicit interface implementation, so callers must go through IDisposable,
        /// for example in a using block.
        /// </summary>
        void IDisposable.Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The finalizer calls Dispose(false), which releases nothing, because the method below
        /// acts only when disposing is true.
        /// </summary>
        ~ShellFile()
        {
            Dispose(false);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool disposing)
        {
            // Disposal takes effect only if the shell object was opened; otherwise _isDisposed
            // stays false and a later access can still open it.
            if (disposing && !_isDisposed && (object)_shellFile != null)
            {
                _shellFile.Dispose();
                _shellFile = null;
                _thumbnail = null;
                _properties = null;
                _isDisposed = true;
            }
        }

        #endregion

        #region ICloneable Members

        public object Clone()
        {
            return new ShellFile(_path,_name);
        }

        #endregion
    }
}
