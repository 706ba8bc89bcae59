/*
 * Reads the Lightroom catalog's folder table over SQLite and builds a tree of Folder objects from
 * it. GetFolders runs one query through the injected IDatabase and reads the rows sorted by full
 * path. It links each folder to a parent it has already seen, through a dictionary keyed by path,
 * and yields the folders one at a time. The other lookups throw NotImplementedException.
 */
namespace Zennevia.MediaManager.DataAccessLayer.ADONet.SQLite.LightRoom
{
    #region Usings

    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using System.Text;

    using Zennevia.IO;
    using Zennevia.Collections;
    using Zennevia.MediaManager.IO;

    #endregion

    /// <summary>
    /// Lightroom database is not available for editing : Remove and Store functions have been skipped
    /// </summary>
    public class FolderDAO : IFolderDAO
    {
        protected IDatabase _db;

        public FolderDAO(IDatabase db)
        {
            this._db = db;
        }

        public Zennevia.IO.IShellFolder GetFolderById(string id)
        {
            throw new NotImplementedException();
        }

        public IEnumerable<Zennevia.IO.IShellFolder> GetFolders()
        {
            // The inner select builds each full path by joining the root folder's absolutePath and
            // the folder's pathFromRoot with SQLite's || operator. A parent's path is a prefix of
            // its child's path, so sorting on the full path puts the parent first, and the parent
            // lookup below depends on that.
            StringBuilder strRoot = new StringBuilder();

            strRoot.Append(" SELECT Id, AbsolutePath, RelativePath");
            strRoot.Append(" FROM ( ");
                strRoot.Append("  SELECT  AgFold.id_local Id,AgRoot.absolutePath || AgFold.pathFromRoot AbsolutePath, PathFromRoot RelativePath");
                strRoot.Append("  FROM AgLibraryFolder AgFold  INNER JOIN AgLibraryRootFolder AgRoot ON AgFold.rootFolder=AgRoot.id_local");
            strRoot.Append(" ) ");
            strRoot.Append(" ORDER BY ABSOLUTEPATH");

            // Because the method uses yield return, this query runs only when enumeration starts,
            // and it runs again for each new enumeration.
            DataTable tblFolders = _db.GetDataTable(strRoot.ToString());

            var folders = from folder in tblFolders.Rows.Cast<DataRow>()
                              select new { Id = folder["Id"].ToString(), AbsolutePath = folder["AbsolutePath"].ToString(), RelativePath = folder["RelativePath"].ToString() };

            List<IShellFolder> resultFolders = new List<IShellFolder>();
            Dictionary<string, Folder> dicoFolders = new Dictionary<string, Folder>();

            foreach (var folder in folders)
            {
                #region Get parent's information

                // For a path ending in '/', such as C:/Photos/2010/, this gives C:/Photos/2010,
                // which is the folder's own key. The next lines then give the name 2010 and the
                // parent key C:/Photos. A path with too few '/' makes LastIndexOf return -1, and
                // Remove then throws ArgumentOutOfRangeException.
                string parentsPath = folder.AbsolutePath.Remove(folder.AbsolutePath.LastIndexOf('/'));
                string folderName = parentsPath.Substring(parentsPath.LastIndexOf('/')).Remove(0, 1);
                string gparentsPath = parentsPath.Remove(parentsPath.LastIndexOf('/'));

                Folder parent = null;

                // A folder whose parent key matches no earlier row becomes a root with a null
                // Parent.
                if (dicoFolders.ContainsKey(gparentsPath))
                {
                    parent = dicoFolders[gparentsPath];
                }
                else
                {
                    parent = null;
                }
                #endregion

                var newFolder = new Folder(folder.AbsolutePath) { Id = folder.Id, Name = folderName, Parent = parent };

                // Add throws ArgumentException if two rows resolve to the same key, which ends the
                // enumeration.
                dicoFolders.Add(parentsPath, newFolder);

                if (parent != null)
                {
                    parent.Children.Add(newFolder);
                }
                else
                {
                    resultFolders.Add(newFolder);
                }

                // Children are yielded too, so callers get a flat sequence in path order. The
                // Children list of an already yielded folder keeps growing as the enumeration
                // continues.
                yield return newFolder;
            }
        }

        public IEnumerable<Zennevia.IO.IShellFolder> GetFolders(Zennevia.IO.IShellFolder f)
        {
            throw new NotImplementedException();
        }

        public IEnumerable<Zennevia.IO.IShellFolder> GetFolders(Zennevia.IO.IShellFolder f, Zennevia.Collections.SearchOption searchOption, Zennevia.Collections.PassThrough passThrough)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Not Implemented for lightroom
        /// </summary>
        /// <param name="folder"></param>
        public void Remove(Zennevia.IO.IShellFolder folder)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Not Implemented for lightroom
        /// </summary>
        /// <param name="folder"></param>
        public void Store(Zennevia.IO.IShellFolder folder)
        {
            throw new NotImplementedException();
        }
    }
}
