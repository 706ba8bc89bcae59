using Zennevia.IO;
using System.Windows.Media;

namespace Zennevia.MediaManager.IO
{
    /// <summary>
    /// Holds the same image at several sizes plus a bitmap source; each stays null until assigned.
    /// </summary>
    public class Thumbnail : IThumbnail
    {
        #region IThumbnail Members

        public ImageSource Small
        {
            get;
            set;
        }

        public ImageSource Medium
        {
            get;
            set;
        }

        public ImageSource Large
        {
            get;
            set;
        }

        public ImageSource ExtraLarge
        {
            get;
            set;
        }

        public ImageSource BitmapSource
        {
            get;
            set;
        }
        #endregion

    }
}
