// Stand-in for ShellDll (ShellDll.ThumbnailCreator): GetThumbNail(path, size). Works itself with System.Drawing
// instead of the shell's IExtractImage: an image file comes back scaled to fit the size, keeping its ratio
// (never enlarged); any other file gives null.
using System;
using System.Drawing;
using System.IO;

namespace ShellDll
{
    public class ThumbnailCreator
    {
        public Bitmap GetThumbNail(string file, Size size)
        {
            using (FileStream stream = File.OpenRead(file))
            {
                Image image;
                try
                {
                    image = Image.FromStream(stream);
                }
                catch (ArgumentException)
                {
                    // not an image
                    return null;
                }
                using (image)
                {
                    double scale = Math.Min(1.0, Math.Min((double)size.Width / image.Width, (double)size.Height / image.Height));
                    return new Bitmap(image, Math.Max(1, (int)Math.Round(image.Width * scale)), Math.Max(1, (int)Math.Round(image.Height * scale)));
                }
            }
        }
    }
}
