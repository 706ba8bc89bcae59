using Zennevia.IO;
using System;
using System.ComponentModel;

namespace Zennevia.MediaManager.IO
{
    /// <summary>
    /// Represent a existing file on the hard drive.
    /// </summary>
    [TypeConverter(typeof(MediaConverter))]
    public interface IMedia : IDisposable
    {
        /// <summary>
        /// Get the corresponding <see cref="IShellFile"/>.
        /// </summary>
        IShellFile File { get; }

        /// <summary>
        /// Absolute path of the current media
        /// </summary>
        string AbsolutePath { get; set; }

        /// <summary>
        /// Name of the media
        /// </summary>
        string Name { get; set; }

        /// <summary>
        /// Name of the media non surrounded by extension
        /// </summary>
        string FileName { get; set; }

        /// <summary>
        /// Id of the media
        /// </summary>
        string Id { get; set; }

        /// <summary>
        /// Relative Url of the media to its container
        /// </summary>
        string Url { get; set; }

        /// <summary>
        /// SubTitle of the media
        /// </summary>
        string SubTitle { get; set; }

        /// <summary>
        /// Determine whether this <see cref="IMedia"/> is disposed or not.
        /// </summary>
        bool IsDisposed { get; }

        /// <summary>
        /// Determine whether this <see cref="IMedia"/> has been modified and
        /// need to be saved.
        /// </summary>
        bool HasBeenModified { get; set; }
    }
}
