/*
 * Implements IPhotoProperty over the Code Pack photo property group, returning the shell's
 * DateTaken directly.
 */
using System;
using Zennevia.IO;
namespace Zennevia.MediaManager.IO.Shell.Vista
{
    public class ShellPhotoProperty : IPhotoProperty
    {
        private Microsoft.WindowsAPICodePack.Shell.PropertySystem.ShellProperties.PropertySystemPhoto _propertyPhoto;


        public ShellPhotoProperty(Microsoft.WindowsAPICodePack.Shell.PropertySystem.ShellProperties systemProperty)
        {
            _propertyPhoto = systemProperty.System.Photo;
        }

        #region IPhotoProperty Members

        public DateTime? DateTaken
        {
            get
            {
                // Unlike the XP version, nothing is cached; each read queries the shell property
                // again.
                return _propertyPhoto.DateTaken.Value;
            }
        }

        #endregion
    }
}
