/*
 * Exposes a file's media duration from the Code Pack shell property system as a WPF Duration.
 */
using System;
using Zennevia.IO;
namespace Zennevia.MediaManager.IO.Shell.Vista
{
    public class ShellMediaProperty : IMediaProperty
    {
        private Microsoft.WindowsAPICodePack.Shell.PropertySystem.ShellProperties.PropertySystemMedia _propertyMedia;


        public ShellMediaProperty(Microsoft.WindowsAPICodePack.Shell.PropertySystem.ShellProperties systemProperty)
        {
            _propertyMedia = systemProperty.System.Media;
        }


        #region IMediaProperty Members

        public System.Nullable<System.Windows.Duration> Duration
        {
            get
            {
                // The raw value is passed as TimeSpan ticks of 100 ns each; for example,
                // 50,000,000 gives five seconds. A missing property or value gives a zero-length
                // duration, so the nullable result is never null.
                if(_propertyMedia.Duration != null &&
                    _propertyMedia.Duration.Value.HasValue)
                    return new System.Windows.Duration(new TimeSpan((long)_propertyMedia.Duration.Value.Value));
                else
                    return new System.Windows.Duration(new TimeSpan(0));
            }
        }

        #endregion
    }
}
