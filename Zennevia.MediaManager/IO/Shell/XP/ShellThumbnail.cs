/*
 * Supplies a thumbnail for a file path. Only BitmapSource is supported, and the size-specific
 * properties throw NotSupportedException. BitmapSource asks the singleton ThumbnailCreator for a
 * 256×256 thumbnail, converts it, freezes it and caches it.
 */
using System.Windows.Media;
using ShellDll;
using Zennevia.IO;
using Zennevia.Drawing;
using Zennevia.Patterns;

namespace Zennevia.MediaManager.IO.Shell.XP
{

    public class ShellThumbnail : IThumbnail
    {
        private string _path;
        private ImageSource _normal;

        public ShellThumbnail(string path)
        {
            _path = path;
        }

        #region IThumbnail Members

        public ImageSource Small
        {
            get { throw new System.NotSupportedException(); }
        }

        public ImageSource Medium
        {
            get { throw new System.NotSupportedException(); }
        }

        public ImageSource Large
        {
            get { throw new System.NotSupportedException(); }
        }

        public ImageSource ExtraLarge
        {
            get { throw new System.NotSupportedException(); }
        }

        public ImageSource BitmapSource
        {
            get
            { 
               if(_normal == null){
                    // Freezing makes the WPF image immutable, so it can be used from threads other
                    // than the one that created it. If the result is null, nothing is cached and
                    // the next read tries again.
                    _normal = Singleton<ThumbnailCreator>.Instance.GetThumbNail(_path, new System.Drawing.Size(256,256)).ToBitmapSource();
                    if(_normal != null)
                        _normal.Freeze();
                }
                return _normal;
            }
        }

        #endregion
    }
}
