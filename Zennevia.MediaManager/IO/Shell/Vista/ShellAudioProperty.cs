/*
 * Adapts the Windows API Code Pack audio property group to IAudioProperty. The constructor keeps
 * the System.Audio group, and Format and Compression read from it on every access.
 */
using Zennevia.IO;
namespace Zennevia.MediaManager.IO.Shell.Vista
{
    public class ShellAudioProperty : IAudioProperty
    {
        private Microsoft.WindowsAPICodePack.Shell.PropertySystem.ShellProperties.PropertySystemAudio _propertyAudio;

        public ShellAudioProperty(Microsoft.WindowsAPICodePack.Shell.PropertySystem.ShellProperties systemProperty)
        {
            _propertyAudio = systemProperty.System.Audio;
        }
        #region IAudioProperty Members

        public string Format
        {
            get
            {
                // Nothing is cached; each read goes back to the Code Pack property object.
                return _propertyAudio.Format.Value;
            }
        }

        public string Compression
        {
            get
            {
                return _propertyAudio.Compression.Value;
                
            }
        }

        #endregion
    }
}
