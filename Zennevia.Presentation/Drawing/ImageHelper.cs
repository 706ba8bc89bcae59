using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media.Imaging;

namespace Zennevia.Drawing
{
    /// <summary>
    /// Screen captures and GDI+ bitmap conversion.
    /// </summary>
    public static class ImageHelper
    {
        /// <summary>
        /// Captures an area of the screen.
        /// </summary>
        /// <param name="screen">The top-left corner of the area, in screen pixels.</param>
        /// <param name="size">The size of the area, in pixels.</param>
        public static BitmapSource TakeScreenShot(Point screen, Size size)
        {
            using (System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap((int)size.Width, (int)size.Height))
            {
                using (System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(bitmap))
                {
                    graphics.CopyFromScreen((int)screen.X, (int)screen.Y, 0, 0, bitmap.Size);
                }
                return bitmap.ToBitmapSource();
            }
        }

        /// <summary>
        /// Copies a GDI+ bitmap into a WPF bitmap; null gives null.
        /// </summary>
        /// <param name="bitmap">The bitmap.</param>
        public static BitmapSource ToBitmapSource(this System.Drawing.Bitmap bitmap)
        {
            if (bitmap == null)
            {
                return null;
            }

            IntPtr hBitmap = bitmap.GetHbitmap();
            try
            {
                return Imaging.CreateBitmapSourceFromHBitmap(hBitmap, IntPtr.Zero, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
            }
            finally
            {
                // GetHbitmap hands over a GDI object that is not released by the garbage collector.
                DeleteObject(hBitmap);
            }
        }

        [DllImport("gdi32.dll")]
        private static extern bool DeleteObject(IntPtr hObject);
    }
}
