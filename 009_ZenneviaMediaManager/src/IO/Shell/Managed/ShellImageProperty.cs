using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using MetadataExtractor;
using MetadataExtractor.Formats.Bmp;
using MetadataExtractor.Formats.Exif;
using MetadataExtractor.Formats.Gif;
using MetadataExtractor.Formats.Jpeg;
using MetadataExtractor.Formats.Png;
using Zennevia.IO;

namespace Zennevia.MediaManager.IO.Shell.Managed
{
    /// <summary>
    /// Image details read from the file's metadata: the pixel size from the image header (no
    /// rotation, no DPI scaling) and the resolution from Exif.
    /// </summary>
    public class ShellImageProperty : IImageProperty
    {
        /// <summary>
        /// Width and height tags of the header directories, JPEG, PNG, GIF and BMP before the
        /// TIFF (Exif IFD0) one.
        /// </summary>
        private static readonly KeyValuePair<Type, int[]>[] SizeTags = new KeyValuePair<Type, int[]>[]
        {
            new KeyValuePair<Type, int[]>(typeof(JpegDirectory), new int[] { JpegDirectory.TagImageWidth, JpegDirectory.TagImageHeight }),
            new KeyValuePair<Type, int[]>(typeof(PngDirectory), new int[] { PngDirectory.TagImageWidth, PngDirectory.TagImageHeight }),
            new KeyValuePair<Type, int[]>(typeof(GifHeaderDirectory), new int[] { GifHeaderDirectory.TagImageWidth, GifHeaderDirectory.TagImageHeight }),
            new KeyValuePair<Type, int[]>(typeof(BmpHeaderDirectory), new int[] { BmpHeaderDirectory.TagImageWidth, BmpHeaderDirectory.TagImageHeight }),
            new KeyValuePair<Type, int[]>(typeof(ExifIfd0Directory), new int[] { ExifDirectoryBase.TagImageWidth, ExifDirectoryBase.TagImageHeight }),
        };

        private IReadOnlyList<Directory> _metadata;
        private Size _size;

        /// <summary>
        /// Initializes a new instance of the <see cref="ShellImageProperty"/> class.
        /// </summary>
        /// <param name="metadata">The metadata of the file.</param>
        public ShellImageProperty(IReadOnlyList<Directory> metadata)
        {
            _metadata = metadata;

            // A file without a known header (not an image) gives 0x0.
            _size = new Size(0, 0);
            foreach (KeyValuePair<Type, int[]> tags in SizeTags)
            {
                Directory header = _metadata.FirstOrDefault(directory => directory.GetType() == tags.Key);
                int width;
                int height;
                if (header != null && header.TryGetInt32(tags.Value[0], out width) && header.TryGetInt32(tags.Value[1], out height))
                {
                    // A bottom-up BMP stores a negative height.
                    _size = new Size(width, Math.Abs(height));
                    break;
                }
            }
        }

        #region IImageProperty Members

        /// <summary>
        /// For a 640 by 480 image the result is "640x480".
        /// </summary>
        public string Dimension
        {
            get { return _size.Width + "x" + _size.Height; }
        }

        public double? HorizontalResolution
        {
            get { return GetResolution(ExifDirectoryBase.TagXResolution); }
        }

        public double? VerticalResolution
        {
            get { return GetResolution(ExifDirectoryBase.TagYResolution); }
        }

        public Size Size
        {
            get { return _size; }
        }

        #endregion

        /// <summary>
        /// The Exif resolution in dots per inch; null when the file has none or gives it per
        /// centimetre.
        /// </summary>
        private double? GetResolution(int tag)
        {
            ExifIfd0Directory exif = _metadata.OfType<ExifIfd0Directory>().FirstOrDefault();
            double resolution;
            int unit;
            if (exif != null && exif.TryGetDouble(tag, out resolution)
                && (!exif.TryGetInt32(ExifDirectoryBase.TagResolutionUnit, out unit) || unit == 2))
            {
                return resolution;
            }
            return null;
        }
    }
}
