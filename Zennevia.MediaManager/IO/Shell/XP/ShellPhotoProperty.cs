/*
 * Supplies a photo's date taken for the XP shell code from the WPF BitmapMetadata of the image
 * decoded in the constructor.
 */
using System;
using Zennevia.IO;
namespace Zennevia.MediaManager.IO.Shell.XP
{
    public class ShellPhotoProperty : IPhotoProperty
    {
        private System.Windows.Media.Imaging.BitmapSource image;
        private DateTime? _dtaken = null;

        public ShellPhotoProperty(string path)
        {
            // The file is opened here, so a bad path or an unreadable image fails at construction,
            // not at DateTaken.
            image = System.Windows.Media.Imaging.BitmapFrame.Create(new Uri(path));
        }

        #region IPhotoProperty Members

        public DateTime? DateTaken
        {
            get
            {
                // _dtaken is null both before the first read and when no date was found. A photo
                // without a date is therefore looked up again on every access.
                if (_dtaken == null)
                {
                    try
                    {
                        var md = (System.Windows.Media.Imaging.BitmapMetadata)image.Metadata;
                        if (md != null && md.DateTaken != null)
                        {
                            // Parsed with the current culture. A parse failure, or metadata that
                            // is not BitmapMetadata, is swallowed by the empty catch and leaves
                            // null.
                            _dtaken = DateTime.Parse(md.DateTaken);
                        }
                    }
                    catch (Exception)
                    {

                    }
                }
                return _dtaken;
            }
        }

        #endregion
    }
}
