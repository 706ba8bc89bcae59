// Stand-in for the Windows API Code Pack Shell (Microsoft.WindowsAPICodePack.Shell.ShellThumbnail): Small (32),
// Medium (96), Large (256) and ExtraLarge (1024) bitmap sources and BitmapSource (256). Works itself with the WPF
// decoders instead of the shell's thumbnail cache: the image scaled to fit the square, keeping its ratio (never
// enlarged), frozen; null when the file is not an image.
using System;
using System.IO;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Microsoft.WindowsAPICodePack.Shell
{
    public class ShellThumbnail
    {
        private readonly string _path;

        internal ShellThumbnail(string path)
        {
            _path = path;
        }

        public BitmapSource SmallBitmapSource
        {
            get { return Fit(32); }
        }

        public BitmapSource MediumBitmapSource
        {
            get { return Fit(96); }
        }

        public BitmapSource LargeBitmapSource
        {
            get { return Fit(256); }
        }

        public BitmapSource ExtraLargeBitmapSource
        {
            get { return Fit(1024); }
        }

        public BitmapSource BitmapSource
        {
            get { return Fit(256); }
        }

        private BitmapSource Fit(int size)
        {
            BitmapFrame frame;
            try
            {
                frame = BitmapDecoder.Create(new Uri(_path), BitmapCreateOptions.None, BitmapCacheOption.OnLoad).Frames[0];
            }
            catch (Exception ex) when (ex is NotSupportedException || ex is FileFormatException)
            {
                // no decoder for this file: not an image
                return null;
            }
            double scale = Math.Min(1.0, (double)size / Math.Max(frame.PixelWidth, frame.PixelHeight));
            BitmapSource thumbnail = scale < 1.0 ? new TransformedBitmap(frame, new ScaleTransform(scale, scale)) : (BitmapSource)frame;
            thumbnail.Freeze();
            return thumbnail;
        }
    }
}
