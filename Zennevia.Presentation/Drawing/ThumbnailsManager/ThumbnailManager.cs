using System;
using System.IO;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Zennevia.Drawing.ThumbnailsManager
{
    /// <summary>
    /// Builds reduced images of picture files. The results are frozen, so they can be made and
    /// used on worker threads.
    /// </summary>
    public static class ThumbnailManager
    {
        /// <summary>
        /// Returns the picture scaled so that its longer side is maxSide pixels.
        /// </summary>
        /// <param name="path">The picture path.</param>
        /// <param name="maxSide">The length of the longer side, in pixels.</param>
        public static ImageSource GetThumbnail(string path, int maxSide)
        {
            bool isLandscape;
            using (FileStream stream = File.OpenRead(path))
            {
                BitmapFrame frame = BitmapDecoder.Create(stream, BitmapCreateOptions.DelayCreation, BitmapCacheOption.None).Frames[0];
                isLandscape = frame.PixelWidth >= frame.PixelHeight;
            }

            // Only one decode size is given, so the other side follows the picture's ratio.
            BitmapImage thumbnail = new BitmapImage();
            thumbnail.BeginInit();
            thumbnail.CacheOption = BitmapCacheOption.OnLoad;
            thumbnail.UriSource = new Uri(path);
            if (isLandscape)
            {
                thumbnail.DecodePixelWidth = maxSide;
            }
            else
            {
                thumbnail.DecodePixelHeight = maxSide;
            }
            thumbnail.EndInit();
            thumbnail.Freeze();
            return thumbnail;
        }
    }
}
