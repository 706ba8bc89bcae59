using System.Collections.Generic;
using Zennevia.Collections;
using Zennevia.IO;

namespace Zennevia.MediaManager.DataAccessLayer
{
    /// <summary>
    /// Represent a dataAccessObject which represents folder
    /// </summary>
    public interface IFolderDAO
    {
        /// <summary>
        /// Get a folder from its specified unique id. A null value  is returned if no folder
        /// could ben found
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        IShellFolder GetFolderById(string id);

        /// <summary>
        /// Get all <see cref="IShellFolder"/> objects from the default root location.
        /// </summary>
        /// <returns></returns>
        IEnumerable<IShellFolder> GetFolders();

        /// <summary>
        /// Get all <see cref="IShellFolder"/> objects from the children of the given folder
        /// </summary>
        /// <returns></returns>
        IEnumerable<IShellFolder> GetFolders(IShellFolder f);

        /// <summary>
        /// Get all <see cref="IShellFolder"/> objects from the children of the given folder.
        /// The depth of the folder can be customized with the <see cref="SearchOption"/>
        /// </summary>
        /// <param name="f"></param>
        /// <param name="searchOption"></param>
        /// <param name="passThrough"></param>
        /// <returns></returns>
        IEnumerable<IShellFolder> GetFolders(IShellFolder f, SearchOption searchOption, PassThrough passThrough);

        /// <summary>
        /// Delete a folder from the database given its unique id
        /// </summary>
        /// <param name="folder"></param>
        void Remove(IShellFolder folder);

        /// <summary>
        /// Add a new folder into the database
        /// </summary>
        /// <param name="folder"></param>
        void Store(IShellFolder folder);
    }
}
