/*
 * Groups image, photo, audio and media property views over one shared ShellProperties object. Each
 * view is built on its first access and cached in its field, so later reads return the same
 * instance.
 */
using Microsoft.WindowsAPICodePack.Shell;
using Microsoft.WindowsAPICodePack.Shell.PropertySystem;

using Zennevia.IO;

namespace Zennevia.MediaManager.IO.Shell.Vista
{
	public class ShellSystemProperty : ISystemProperty
	{
        protected IImageProperty _imageProperty;
        protected IPhotoProperty _photoProperty;
        protected IAudioProperty _audioProperty;
        protected IMediaProperty _mediaProperty;

        protected ShellProperties _shellProperties;
        public ShellSystemProperty(ShellProperties shellProperties)
        {
            _shellProperties = shellProperties;
        }

        public IImageProperty Image
        {
            get {
                // The first read builds the image view and later reads reuse it; the other three
                // properties follow the same pattern.
                if (_imageProperty == null)
                    _imageProperty = new ShellImageProperty(_shellProperties);
                return _imageProperty;
            }        
        }
        public IPhotoProperty Photo
        {
            get {
                if (_photoProperty == null)
                    _photoProperty = new ShellPhotoProperty(_shellProperties);
                return _photoProperty;
            }
        }

        public IAudioProperty Audio
        {
            get {
                if (_audioProperty == null)
                    _audioProperty = new ShellAudioProperty(_shellProperties);
                return _audioProperty;
            }
        }
		public IMediaProperty Media
        {
            get {
                if (_mediaProperty == null)
                    _mediaProperty = new ShellMediaProperty(_shellProperties);
                return _mediaProperty;
            }
        }
	}
}
