using Zennevia.IO;

namespace Zennevia.MediaManager.IO.Shell.XP
{
    /// <summary>
    /// Gives lazy access to the shell properties of one file path.
    /// </summary>
    public class ShellSystemProperty : ISystemProperty
    {
        #region Attributes

        protected IImageProperty _imageProperty;
        protected IPhotoProperty _photoProperty;
        protected IMediaProperty _mediaProperty;
        protected string _path;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ShellSystemProperty"/> class.
        /// </summary>
        /// <param name="path">The path of the file.</param>
        public ShellSystemProperty(string path)
        {
            _path = path;
        }

        #endregion

        #region ISystemProperty Members

        /// <summary>
        /// Built once on first access from the stored path and reused by later reads; Photo and
        /// Media follow the same pattern.
        /// </summary>
        public IImageProperty Image
        {
            get
            {
                if (_imageProperty == null)
                {
                    _imageProperty = new ShellImageProperty(_path);
                }
                return _imageProperty;
            }
        }

        public IPhotoProperty Photo
        {
            get
            {
                if (_photoProperty == null)
                {
                    _photoProperty = new ShellPhotoProperty(_path);
                }
                return _photoProperty;
            }
        }

        public IMediaProperty Media
        {
            get
            {
                if (_mediaProperty == null)
                {
                    _mediaProperty = new ShellMediaProperty(_path);
                }
                return _mediaProperty;
            }
        }

        /// <summary>
        /// Audio properties are not provided.
        /// </summary>
        public IAudioProperty Audio
        {
            // Always null, so callers must check before using audio properties.
            get { return null; }
        }

        #endregion
    }
}
