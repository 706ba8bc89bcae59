using System;
using Zennevia.IO;
using Zennevia.MediaManager.IO;
using Zennevia.MediaManager.IO.Shell;

namespace Zennevia.BannerZest.Projects
{
    /// <summary>
    /// Describes the audio file of a project: the copy in the project folder and the name the
    /// user chose it under.
    /// </summary>
    public class BnzAudio : IBnzAudio, IDisposable
    {
        #region Attributes

        private IShellFile _file;
        private bool _isDisposed;

        #endregion

        #region Constructors

        public BnzAudio()
        {
        }

        public BnzAudio(string path)
        {
            this.AbsolutePath = path;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the path of the audio file
        /// </summary>
        public string AbsolutePath { get; set; }

        /// <summary>
        /// Gets the shell file associated to this audio, created on first read
        /// </summary>
        public IShellFile File
        {
            get
            {
                if (_file == null && !String.IsNullOrEmpty(AbsolutePath))
                {
                    _file = ShellFactory.Factory.CreateFile(AbsolutePath);
                }

                return _file;
            }
        }

        /// <summary>
        /// Gets or sets the name of the file the user chose, saved in the project
        /// </summary>
        public string FileName { get; set; }

        public bool HasBeenModified { get; set; }

        public string Id { get; set; }

        public bool IsDisposed
        {
            get { return _isDisposed; }
        }

        public string Name { get; set; }

        public string SubTitle { get; set; }

        public string Url { get; set; }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Runs once; the shell file is disposed.
        /// </summary>
        public void Dispose()
        {
            if (!_isDisposed)
            {
                IDisposable file = _file as IDisposable;
                if (file != null)
                {
                    file.Dispose();
                }
                _file = null;

                _isDisposed = true;
            }
        }

        #endregion
    }
}
