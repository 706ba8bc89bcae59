// Stand-in for the Windows API Code Pack Shell (Microsoft.WindowsAPICodePack.Shell.PropertySystem): ShellProperties
// with System {Comment, DateCreated, Image, Photo, Audio, Media} and ShellProperty<T>.Value. Works itself: the
// creation time from the file system; pixel size, "W x H", resolution (dpi) and the Exif date taken read by
// MetadataExtractor; null where the file does not say (non-images), and for Comment, Audio and Media.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MetadataExtractor;
using MetadataExtractor.Formats.Bmp;
using MetadataExtractor.Formats.Exif;
using MetadataExtractor.Formats.Gif;
using MetadataExtractor.Formats.Jfif;
using MetadataExtractor.Formats.Jpeg;
using MetadataExtractor.Formats.Png;
using Directory = MetadataExtractor.Directory;

namespace Microsoft.WindowsAPICodePack.Shell.PropertySystem
{
    public class ShellProperty<T>
    {
        internal ShellProperty(T value)
        {
            Value = value;
        }

        /// <summary>
        /// The value is fixed when this stub builds the property, while the Code Pack's
        /// ShellProperty&lt;T&gt;.Value reads from the property store on each access.
        /// </summary>
        public T Value { get; private set; }
    }

    public class ShellProperties
    {
        private readonly string _path;
        private PropertySystem _system;

        internal ShellProperties(string path)
        {
            _path = path;
        }

        public PropertySystem System
        {
            get
            {
                if (_system == null)
                    _system = new PropertySystem(_path);
                return _system;
            }
        }

        public class PropertySystem
        {
            internal PropertySystem(string path)
            {
                IReadOnlyList<Directory> directories;
                try
                {
                    directories = ImageMetadataReader.ReadMetadata(path);
                }
                catch (ImageProcessingException)
                {
                    // not a known image format
                    directories = new Directory[0];
                }
                // Comment is always null in this stub, unlike the Code Pack, where System.Comment
                // reads the file's comment from the Windows property system.
                Comment = new ShellProperty<string>(null);
                DateCreated = new ShellProperty<DateTime?>(File.GetCreationTime(path));
                Image = new PropertySystemImage(directories);
                Photo = new PropertySystemPhoto(directories);
                // Audio format and compression, and Media duration, are always null here. The Code
                // Pack reads these values from the Windows property system.
                Audio = new PropertySystemAudio();
                Media = new PropertySystemMedia();
            }

            public ShellProperty<string> Comment { get; private set; }
            public ShellProperty<DateTime?> DateCreated { get; private set; }
            public PropertySystemImage Image { get; private set; }
            public PropertySystemPhoto Photo { get; private set; }
            public PropertySystemAudio Audio { get; private set; }
            public PropertySystemMedia Media { get; private set; }
        }

        public class PropertySystemImage
        {
            internal PropertySystemImage(IReadOnlyList<Directory> directories)
            {
                uint? width = null, height = null;
                foreach (Directory directory in directories)
                {
                    int[] tags = directory is JpegDirectory ? new[] { JpegDirectory.TagImageWidth, JpegDirectory.TagImageHeight }
                        : directory is PngDirectory ? new[] { PngDirectory.TagImageWidth, PngDirectory.TagImageHeight }
                        : directory is GifHeaderDirectory ? new[] { GifHeaderDirectory.TagImageWidth, GifHeaderDirectory.TagImageHeight }
                        : directory is BmpHeaderDirectory ? new[] { BmpHeaderDirectory.TagImageWidth, BmpHeaderDirectory.TagImageHeight }
                        : directory is ExifIfd0Directory ? new[] { ExifDirectoryBase.TagImageWidth, ExifDirectoryBase.TagImageHeight }
                        : null;
                    int w, h;
                    if (tags != null && directory.TryGetInt32(tags[0], out w) && directory.TryGetInt32(tags[1], out h))
                    {
                        width = (uint)w;
                        height = (uint)h;
                        break;
                    }
                }
                HorizontalSize = new ShellProperty<uint?>(width);
                VerticalSize = new ShellProperty<uint?>(height);
                Dimensions = new ShellProperty<string>(width.HasValue ? width + " x " + height : null);
                HorizontalResolution = new ShellProperty<double?>(Resolution(directories, true));
                VerticalResolution = new ShellProperty<double?>(Resolution(directories, false));
            }

            public ShellProperty<string> Dimensions { get; private set; }
            public ShellProperty<double?> HorizontalResolution { get; private set; }
            public ShellProperty<double?> VerticalResolution { get; private set; }
            public ShellProperty<uint?> HorizontalSize { get; private set; }
            public ShellProperty<uint?> VerticalSize { get; private set; }

            /// <summary>
            /// Dots per inch from Exif, JFIF or the PNG pHYs chunk, whichever comes first in the file.
            /// </summary>
            private static double? Resolution(IReadOnlyList<Directory> directories, bool horizontal)
            {
                foreach (Directory directory in directories)
                {
                    int unit, value;
                    double exif;
                    if (directory is ExifIfd0Directory && directory.TryGetDouble(horizontal ? ExifDirectoryBase.TagXResolution : ExifDirectoryBase.TagYResolution, out exif))
                        return directory.TryGetInt32(ExifDirectoryBase.TagResolutionUnit, out unit) && unit == 3 ? exif * 2.54 : exif;
                    if (directory is JfifDirectory && directory.TryGetInt32(JfifDirectory.TagUnits, out unit) && unit != 0
                        && directory.TryGetInt32(horizontal ? JfifDirectory.TagResX : JfifDirectory.TagResY, out value))
                        return unit == 2 ? value * 2.54 : value;
                    if (directory is PngDirectory && directory.TryGetInt32(PngDirectory.TagUnitSpecifier, out unit) && unit == 1
                        && directory.TryGetInt32(horizontal ? PngDirectory.TagPixelsPerUnitX : PngDirectory.TagPixelsPerUnitY, out value))
                        return value * 0.0254;
                }
                return null;
            }
        }

        public class PropertySystemPhoto
        {
            internal PropertySystemPhoto(IReadOnlyList<Directory> directories)
            {
                DateTime? taken = null;
                foreach (ExifSubIfdDirectory directory in directories.OfType<ExifSubIfdDirectory>())
                {
                    DateTime value;
                    if (directory.TryGetDateTime(ExifDirectoryBase.TagDateTimeOriginal, out value))
                    {
                        taken = value;
                        break;
                    }
                }
                DateTaken = new ShellProperty<DateTime?>(taken);
            }

            public ShellProperty<DateTime?> DateTaken { get; private set; }
        }

        public class PropertySystemAudio
        {
            internal PropertySystemAudio()
            {
                Format = new ShellProperty<string>(null);
                Compression = new ShellProperty<string>(null);
            }

            public ShellProperty<string> Format { get; private set; }
            public ShellProperty<string> Compression { get; private set; }
        }

        public class PropertySystemMedia
        {
            internal PropertySystemMedia()
            {
                Duration = new ShellProperty<ulong?>(null);
            }

            /// <summary>
            /// In units of 100 ns.
            /// </summary>
            public ShellProperty<ulong?> Duration { get; private set; }
        }
    }
}
