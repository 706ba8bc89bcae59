using System;
using System.Windows.Threading;
using Zennevia.IO;

namespace Zennevia.DataVirtualization
{
    /// <summary>
    /// Queued reference to a shell file, shown as a placeholder file until its loader has run.
    /// </summary>
    public class AsyncQueueIFileRef : AsyncQueueDataRef<IShellFile, IShellFile>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AsyncQueueIFileRef"/> class.
        /// </summary>
        /// <param name="file">The file to load.</param>
        /// <param name="placeholder">The placeholder file.</param>
        /// <param name="loader">The loader.</param>
        /// <param name="dispatcher">The dispatcher the loaded file is set on.</param>
        public AsyncQueueIFileRef(IShellFile file, IShellFile placeholder, Func<IShellFile, IShellFile> loader, Dispatcher dispatcher)
            : base(file, placeholder, loader, dispatcher)
        {
        }
    }
}
