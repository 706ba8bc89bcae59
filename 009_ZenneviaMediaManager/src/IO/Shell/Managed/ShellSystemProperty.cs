using System.Collections.Generic;
using MetadataExtractor;
using Zennevia.IO;

namespace Zennevia.MediaManager.IO.Shell.Managed
{
    /// <summary>
    /// Property access without the Windows shell. The file's metadata (image header and Exif) is
    /// read once, on first use, and each property group is built on first use and then reused.
    /// </summary>
    public class ShellSystemProperty : ISystemProperty
    {
        #region Attributes

        protected IImageProperty _imageProperty;
        protected IPhotoProperty _photoProperty;
        protected IMediaProperty _mediaProperty;
        protected IReadOnlyList<Directory> _metadata;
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

        /// <summary>
        /// A file the reader does not know as an image has no metadata.
        /// </summary>
        protected IReadOnlyList<Directory> Metadata
        {
            get
            {
                if (_metadata == null)
                {
                    try
                    {
                        _metadata = ImageMetadataReader.ReadMetadata(_path);
                    }
                    catch (ImageProcessingException)
                    {
                        _metadata = new Directory[0];
                    }
                }
                return _metadata;
            }
        }

        #region ISystemProperty Members

        public IImageProperty Image
        {
            get
            {
                if (_imageProperty == null)
                {
                    _imageProperty = new ShellImageProperty(Metadata);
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
                    _photoProperty = new ShellPhotoProperty(Metadata);
                }
                return _photoProperty;
            }
        }

        /// <summary>
        /// The sound length, as on XP.
        /// </summary>
        public IMediaProperty Media
        {
            get
            {
                if (_mediaProperty == null)
                {
                    _mediaProperty = new XP.ShellMediaProperty(_path);
                }
                return _mediaProperty;
            }
        }

        /// <summary>
        /// Audio properties are not provided.
        /// </summary>
        public IAudioProperty Audio
        {
            get { return null; }
        }

        #endregion
    }
}
