/*
 * Gives the playing length of an audio file as a WPF Duration. The length is read through
 * SoundInfo.GetSoundLength the first time it is requested and cached afterwards.
 */
using System;
using Zennevia.IO;
using System.Windows;

namespace Zennevia.MediaManager.IO.Shell.XP
{
    public class ShellMediaProperty : IMediaProperty
    {
        private string _path;
        private Duration? _duration;

        public ShellMediaProperty(string path)
        {
            _path = path;
        }

        #region IMediaProperty Members

        public Duration? Duration
        {
            get 
            {
                if (!_duration.HasValue)
                {
                    ulong duration = Zennevia.Audio.SoundInfo.GetSoundLength(_path);

                    // The length is read as milliseconds, so 90000 becomes 1:30; the TimeSpan
                    // converts implicitly to Duration.
                    _duration = TimeSpan.FromMilliseconds(duration);
                }

                return _duration;
            }
        }

        #endregion
    }
}
