/*
 * Serves folders from the local file system, starting at the user's My Pictures folder. The
 * children of a directory are its subdirectories plus the directories that its .lnk shortcuts
 * point to; shortcuts are read through the Windows Script Host shortcut object. GetFolders(folder)
 * forwards to the three-argument overload with NONE options, and that overload passes itself to
 * PassThroughTree to reach deeper levels. BuildFolder creates each node and appends it to its
 * parent's Children. Errors are caught and turned into null or an empty array.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

using Zennevia.Collections;
using Zennevia.IO;
using Zennevia.MediaManager;
using Zennevia.MediaManager.IO;
using Zennevia.MediaManager.IO.Shell.XP;

using IWshRuntimeLibrary;

using SearchOption = Zennevia.Collections.SearchOption;

namespace Zennevia.MediaManager.DataAccessLayer.FileSystem
{
    public class FolderDAO : IFolderDAO
    {
        public IShellFolder GetFolderById(string id)
        {
            // The id is a directory path.
            if (id == string.Empty || id == null)
            {
                return null;
            }
            else
            {
                try
                {
                    return BuildFolder(new DirectoryInfo(id), null);
                }
                catch (SystemException)
                {
                    return null;
                }
            }
        }

        public IEnumerable<IShellFolder> GetFolders()
        {
            try
            {
                string myPictures = Environment.GetFolderPath(Environment.SpecialFolder.MyPictures);
                Folder myDocuments = new Folder(myPictures);

                IEnumerable<IShellFolder> rootFolders = new Folder[] { myDocuments };

                IEnumerable<IShellFolder> contentFolders = GetFolders(myDocuments);

                // Union returns the root first, followed by its content folders, and drops any
                // content folder equal to the root.
                return rootFolders.Union(contentFolders);
            }
            catch (ArgumentException)
            {
                return new IShellFolder[0];
            }
        }

        public IEnumerable<IShellFolder> GetFolders(IShellFolder folder)
        {
            if (folder != null)
            {
                return GetFolders(folder, SearchOption.NONE,PassThrough.NONE);
            }
            else
            {
                return new IShellFolder[0];
            }
        }
        
        public IEnumerable<IShellFolder> GetFolders(IShellFolder folder, SearchOption searchOption,PassThrough passThrough)
        {
            if (folder == null)
            {
                return new IShellFolder[0];
            }
            else
            {
                try
                {
                    DirectoryInfo parentDirectory = new DirectoryInfo(folder.AbsolutePath);

                    // A missing directory yields an empty array, not an error.
                    if (parentDirectory.Exists)
                    {                                                
                        WshShellClass wsh = new WshShellClass();
                        // Shortcuts with an empty target are dropped, so shortcuts to non-file
                        // items do not appear. Targets that are files, or that no longer exist,
                        // are dropped below.
                        var links = from linkInfo in parentDirectory.GetFilesSafe("*.lnk")
                                    select new { info = linkInfo, shortcut = (IWshShortcut)wsh.CreateShortcut(linkInfo.FullName) } into c
                                    where c.shortcut.TargetPath != string.Empty
                                    select new DirectoryInfo(c.shortcut.TargetPath);

                        // Real subdirectories and shortcut targets are merged and ordered by full
                        // path, and missing targets are dropped. Because the query is deferred,
                        // BuildFolder only runs, and only adds children to folder, once the result
                        // is enumerated.
                        var childsFolder = from d in parentDirectory.GetDirectoriesSafe().Union(links)
                                           where d.Exists
                                           orderby d.FullName
                                           select BuildFolder(d, folder);

                        return AdvancedTreeNode<IShellFolderData>.PassThroughTree(childsFolder, searchOption,passThrough, GetFolders);
                    }
                    else
                    {
                        return new IShellFolder[0];
                    }
                }
                catch (SystemException)
                {
                    return new IShellFolder[0];
                }
            }
        }
        
        public void Remove(IShellFolder folder)
        {
            throw new NotImplementedException();
        }

        public void Store(IShellFolder folder)
        {
            throw new NotImplementedException();
        }

        protected IShellFolder BuildFolder(DirectoryInfo directoryInfo, IShellFolder parentFolder)
        {
            if (directoryInfo.Exists)
            {
                // Date holds the directory's creation time in UTC.
                IShellFolder folder = new Folder(directoryInfo.FullName) { Name = directoryInfo.Name, Date = directoryInfo.CreationTimeUtc, Parent = parentFolder };

                // The Contains check keeps repeated listings of the same directory from adding the
                // same child to the parent twice.
                if (parentFolder != null && !parentFolder.Children.Cast<IShellFolder>().Contains(folder))
                {
                    parentFolder.Children.Add(folder);
                }
                return folder;
            }
            return null;
        }
    }
}
