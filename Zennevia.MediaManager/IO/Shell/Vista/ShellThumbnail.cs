/*
 * Thin IThumbnail adapter over a Code Pack ShellThumbnail. The constructor only stores the
 * reference, and every property forwards to the matching bitmap source of the wrapped object.
 */
using System.Windows.Media;
using Zennevia.IO;
namespace Zennevia.MediaManager.IO.Shell.Vista
{
    public class ShellThumbnail : IThumbnail
    {
        private Microsoft.WindowsAPICodePack.Shell.ShellThumbnail _shellThumbnail;
        /// <summary>
        /// Create a new instance of shell thumbnail
        /// </summary>
        /// <param name="shellThumbnail"></param>
        public ShellThumbnail(Microsoft.WindowsAPICodePack.Shell.ShellThumbnail shellThumbnail)
        {
            // There is no null check, so a null argument fails on the first property read rather
            // than here.
            _shellThumbnail = shellThumbnail;
        }

        #region IThumbnail Members

        public ImageSource Small
        {
            get 
            {
                return _shellThumbnail.SmallBitmapSource;
            }
        }

        public ImageSource Medium
        {
            get 
            {
                return _shellThumbnail.MediumBitmapSource;
            }
        }

        public ImageSource Large
        {
            get 
            {
                return _shellThumbnail.LargeBitmapSource;
            }
        }

        public ImageSource ExtraLarge
        {
            get 
            {
                return _shellThumbnail.ExtraLargeBitmapSource;
            }
        }

        /// <summary>
        /// Unlike the four named sizes, this passes through the wrapped object's own BitmapSource
        /// property.
        /// </summary>
        public ImageSource BitmapSource
        {
            get
            {
                return _shellThumbnail.BitmapSource;
            }
        }

        #endregion
    }
}
