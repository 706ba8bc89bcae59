using System;
using System.Collections.Generic;
using Zennevia.IO;

namespace Zennevia.MediaManager.DataAccessLayer
{
    /// <summary>
    /// Represent a dataAccessObject which represents files
    /// </summary>
    public interface IFileDAO
    {
        /// <summary>
        /// Get all <see cref="IShellFile"/> objects contained in the given folder
        /// </summary>
        /// <param name="folder"></param>
        /// <returns></returns>
        IEnumerable<IShellFile> GetFiles(IShellFolder folder);

        /// <summary>
        /// Get the <see cref="IShellFile"/> objects contained in the given folder which match the given filter
        /// </summary>
        /// <param name="folder"></param>
        /// <param name="filter"></param>
        /// <returns></returns>
        IEnumerable<IShellFile> GetFiles(IShellFolder folder, Predicate<IShellFile> filter);
    }
}
