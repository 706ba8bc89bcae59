using System;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Zennevia.IO;

namespace Zennevia.MediaManager.IO.Shell.Managed
{
    /// <summary>
    /// Thumbnail decoded from the image file; only BitmapSource is supported and every sized
    /// variant throws.
    /// </summary>
    public class ShellThumbnail : IThumbnail
    {
        private string _path;
        private IImageProperty _image;
        private ImageSource _normal;

        /// <summary>
        /// Create a new instance of the thumbnail of an image file
        /// </summary>
        /// <param name="path">The path of the image.</param>
        /// <param name="image">The image properties of the file, which give its pixel size.</param>
        public ShellThumbnail(string path, IImageProperty image)
        {
            _path = path;
            _image = image;
        }

        #region IThumbnail Members

        public ImageSource Small
        {
            get { throw new NotSupportedException(); }
        }

        public ImageSource Medium
        {
            get { throw new NotSupportedException(); }
        }

        public ImageSource Large
        {
            get { throw new NotSupportedException(); }
        }

        public ImageSource ExtraLarge
        {
            get { throw new NotSupportedException(); }
        }

        /// <summary>
        /// Built on first access, fit into 256 by 256 keeping the ratio, frozen and cached. A file
        /// that is not an image (0x0) has none.
        /// </summary>
        public ImageSource BitmapSource
        {
            get
            {
                if (_normal == null && _image.Size.Width > 0 && _image.Size.Height > 0)
                {
                    BitmapImage bitmap = new BitmapImage();
                    bitmap.BeginInit();
                    bitmap.UriSource = new Uri(_path);
                    bitmap.CacheOption = BitmapCacheOption.OnLoad;
                    // Setting one side only keeps the ratio.
                    if (_image.Size.Width >= _image.Size.Height)
                        bitmap.DecodePixelWidth = 256;
                    else
                        bitmap.DecodePixelHeight = 256;
                    bitmap.EndInit();
                    bitmap.Freeze();
                    _normal = bitmap;
                }
                return _normal;
            }
        }

        #endregion
    }
}
