using System;
using System.Collections.Generic;

namespace Zennevia.IO
{
    /// <summary>
    /// Uniform type identifiers of the image files, as written in the property lists.
    /// </summary>
    public static class UTI
    {
        private static readonly Dictionary<string, string> _types = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            { ".jpg", "public.jpeg" },
            { ".jpeg", "public.jpeg" },
            { ".png", "public.png" },
            { ".gif", "com.compuserve.gif" },
            { ".bmp", "com.microsoft.bmp" },
            { ".tif", "public.tiff" },
            { ".tiff", "public.tiff" }
        };

        /// <summary>
        /// The type of a dotted extension; null for an extension that is not an image.
        /// </summary>
        public static string GetUTI(string extension)
        {
            string type;
            _types.TryGetValue(extension, out type);
            return type;
        }
    }
}
