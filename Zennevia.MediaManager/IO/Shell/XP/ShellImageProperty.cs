/*
 * Reads image pixel dimensions for the XP shell code through WPF's BitmapFrame, and formats them
 * as a "WxH" string in Dimension.
 */
using System;
using System.IO;
using Zennevia.IO;
using System.Windows;
using System.Windows.Media.Imaging;
namespace Zennevia.MediaManager.IO.Shell.XP
{
    public class ShellImageProperty : IImageProperty
    {
        protected string _path;
        public ShellImageProperty(string path)
        {
            _path = path;
        }

        #region IImageProperty Members

        public string Dimension
        {
            get
            {
               Size size = Size;
               // For an image 1920 pixels wide and 1080 high this gives "1920x1080".
               return size.Width + "x" + Size.Height;
            }
        }

        public double? HorizontalResolution
        {
            get 
            { 
                throw new NotImplementedException(); 
            }
        }

        public double? VerticalResolution
        {
            get 
            {
                throw new NotImplementedException(); 
            }
        }

        public Size Size
        {
            get 
            {
                double width = 0;
                double height =0;
                // A null or empty path skips decoding and gives a 0 by 0 size, so Dimension
                // returns "0x0".
                if (!string.IsNullOrEmpty(_path))
                {
                    // DelayCreation defers decoding, and with no cache the file is opened again on
                    // each read. new Uri needs an absolute path; a relative one throws
                    // UriFormatException.
                    BitmapFrame image = BitmapFrame.Create(new Uri(_path),
                        BitmapCreateOptions.DelayCreation, BitmapCacheOption.None);

                    width =  image.PixelWidth;
                    height = image.PixelHeight;
                }
                return new Size(width,height); 
            }
        }

        #endregion
    }
}
