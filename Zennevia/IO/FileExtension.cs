using System;
using System.Linq;

namespace Zennevia.IO
{
    public static class FileExtension
    {
        private static readonly string[] _alphaExtensions = { ".png", ".gif", ".tif", ".tiff" };

        /// <summary>
        /// True when images with this extension (dotted, any case) can hold transparency.
        /// </summary>
        public static bool SupportAlpha(string extension)
        {
            return _alphaExtensions.Contains(extension, StringComparer.OrdinalIgnoreCase);
        }
    }
}
