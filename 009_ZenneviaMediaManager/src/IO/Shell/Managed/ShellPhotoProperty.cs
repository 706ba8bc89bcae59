using System;
using System.Collections.Generic;
using System.Linq;
using MetadataExtractor;
using MetadataExtractor.Formats.Exif;
using Zennevia.IO;

namespace Zennevia.MediaManager.IO.Shell.Managed
{
    /// <summary>
    /// Gets the date taken from the file's Exif data.
    /// </summary>
    public class ShellPhotoProperty : IPhotoProperty
    {
        private IReadOnlyList<Directory> _metadata;

        public ShellPhotoProperty(IReadOnlyList<Directory> metadata)
        {
            _metadata = metadata;
        }

        #region IPhotoProperty Members

        /// <summary>
        /// The Exif DateTimeOriginal ("yyyy:MM:dd HH:mm:ss"); null when it is missing or
        /// malformed.
        /// </summary>
        public DateTime? DateTaken
        {
            get
            {
                ExifSubIfdDirectory exif = _metadata.OfType<ExifSubIfdDirectory>().FirstOrDefault();
                DateTime dateTaken;
                if (exif != null && exif.TryGetDateTime(ExifDirectoryBase.TagDateTimeOriginal, out dateTaken))
                {
                    return dateTaken;
                }
                return null;
            }
        }

        #endregion
    }
}
