/*
 * Reads folder rows from a SQLite catalogue by joining AgLibraryFolder to AgLibraryRootFolder, and
 * turns each row into a Folder through CreateFolder. GetFolders() sorts the rows by absolute path
 * and links them into a tree under a synthetic root, using each folder's path as a key so that
 * children can find their parent. GetFolders(f) rebuilds that tree and moves the matching node's
 * children onto f. The three-argument overload hands the result to PassThroughTree together with
 * GetFolders, so that deeper levels can be reached.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Data.Common;

using Zennevia.Collections;
using Zennevia.IO;
using Zennevia.MediaManager;
using Zennevia.MediaManager.IO;

namespace Zennevia.MediaManager.DataAccessLayer.ADONet.SQLite.LightRoom2
{
    public class FolderDAO : IFolderDAO
    {
        protected IDatabase _db;
        /// <summary>
        /// The query joins the root's absolute path to the folder's path from the root with
        /// SQLite's || operator. It is wrapped in an outer select so that callers can append WHERE
        /// and ORDER BY clauses on the aliased columns.
        /// </summary>
        protected string _foldersQuerry;

        public FolderDAO(IDatabase db)
        {
            _db = db;
            
            _foldersQuerry = @" SELECT Id, AbsolutePath, RelativePath
                 FROM
                 (
                  SELECT  AgFold.id_local Id,AgRoot.absolutePath || AgFold.pathFromRoot AbsolutePath, PathFromRoot RelativePath
                  FROM AgLibraryFolder AgFold  INNER JOIN AgLibraryRootFolder AgRoot ON AgFold.rootFolder=AgRoot.id_local
                 )";
        }

        public IShellFolder GetFolderById(string id)
        {
            StringBuilder sb = new StringBuilder();
            
            // A null or empty id returns null without touching the database.
            if (id == null || id == string.Empty)
            {
                return null;
            }

            sb.Append(_foldersQuerry);
            sb.Append(" WHERE ID = @Id");
            sb.Append(" ORDER BY ABSOLUTEPATH");

            DbParameter idParameter = _db.Factory.CreateParameter();
            idParameter.Value = id;
            idParameter.ParameterName = "@Id";
            DataTable dt = _db.GetDataTable(sb.ToString(), new List<DbParameter>() { idParameter });

            IEnumerable<IShellFolder> folders = from DataRow folder in dt.Rows select CreateFolder(folder, null);
            
            // A folder is returned only when exactly one row matches; zero rows or several rows
            // both give null.
            if(folders.Count() == 1)
                return folders.First();
            else
                return null;
        }

        public IEnumerable<IShellFolder> GetFolders()
        {
            StringBuilder sb = new StringBuilder();

            List<IShellFolder> lst = new List<IShellFolder>();
            Dictionary<string, IShellFolder> hashFolder = new Dictionary<string, IShellFolder>();
            sb.Append(_foldersQuerry);
            sb.Append(" ORDER BY ABSOLUTEPATH");

            DataTable dt = _db.GetDataTable(sb.ToString());

            IShellFolder root = new Folder("") { Name = "Lightroom" };
            
            IEnumerable<IShellFolder> folders = from DataRow folder in dt.Rows select CreateFolder(folder, null);
            foreach (var folder in folders)
            {
                // The paths end in '/', so for "/pics/2010/trip/" parentKey is "/pics/2010/trip"
                // (this folder's own key) and parentFolder is "/pics/2010". Each path needs at
                // least two '/', otherwise Remove(-1) throws.
                string parentKey = folder.AbsolutePath.Remove(folder.AbsolutePath.LastIndexOf('/'));
                string parentFolder = parentKey.Remove(parentKey.LastIndexOf('/'));

                // Sorting by path puts a parent before its children, so the parent is already in
                // the dictionary when a child arrives; folders whose parent path is not found
                // attach to the root.
                IShellFolder parent = root;

                if (hashFolder.ContainsKey(parentFolder))
                    parent = hashFolder[parentFolder];

                folder.Parent = parent;
                // Add throws ArgumentException if two rows give the same path key.
                hashFolder.Add(parentKey, folder);

                if (parent != null)
                    parent.Children.Add(folder);
                else
                    lst.Add(folder);

                yield return folder;
            }

            // The root is yielded last, after every folder has been attached beneath it; like the
            // rest of this iterator, nothing runs until the caller enumerates.
            yield return root;
        }

        public IEnumerable<IShellFolder> GetFolders(IShellFolder f)
        {
            if (f == null)
                yield break;

            // Rebuilds the whole catalogue tree on every call (read to the end first, so that each
            // node has all its children) and then copies onto f the children of the node that
            // equals f which f lacks.
            foreach (IList<ITreeNode<IShellFolderData>> childrens in GetFolders().ToList().Where(folder => folder.Equals(f)).Select(folder => folder.Children))
            {
                foreach (ITreeNode<IShellFolderData> child in childrens)
                {
                    if (!f.Children.Contains(child))
                        f.Children.Add(child);
                    // The parent is reset to f even when the child was already in f's list, so the
                    // child points at the caller's object and not at the node from the rebuilt
                    // tree.
                    child.Parent = f;

                    yield return (IShellFolder)child;
                }
            }
        }

        public IEnumerable<IShellFolder> GetFolders(IShellFolder f, SearchOption searchOption, PassThrough passThrough)
        {
            // ToList runs GetFolders(f) once, so f's children are populated once before
            // PassThroughTree walks them.
            IEnumerable<IShellFolder> folders = GetFolders(f).ToList();

            // GetFolders is passed as the delegate for reaching further levels, and each call of
            // it runs the catalogue query and rebuilds the tree again.
            return AdvancedTreeNode<IShellFolderData>.PassThroughTree(folders, searchOption, passThrough, GetFolders);
        }

        public void Remove(IShellFolder folder)
        {
            throw new NotImplementedException();
        }

        public void Store(IShellFolder folder)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// For "/pics/2010/trip/" the trailing segment is cut off to give "/pics/2010/trip",
        /// Substring then gives "/trip", and Remove(0,1) leaves the name "trip".
        /// </summary>
        protected IShellFolder CreateFolder(DataRow r, IShellFolder parent)
        {
            Folder f = new Folder(r["AbsolutePath"].ToString());
            f.Id = r["Id"].ToString();
            f.Parent = parent;

            string path = f.AbsolutePath.Remove(f.AbsolutePath.LastIndexOf('/'));
            f.Name = path.Substring(path.LastIndexOf('/')).Remove(0,1);

            return f;
        }
    }
}
