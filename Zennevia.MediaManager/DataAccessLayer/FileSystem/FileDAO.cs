/*
 * Lists the files in the directory behind a shell folder, sorted by name with a logical comparer
 * that puts zeroes first, and wraps each file through ShellFactory before applying the filter. A
 * null folder, a missing directory or a SystemException raised while the query is built yields an
 * empty array. The query runs lazily, so CreateFile and the filter run only when the caller
 * enumerates, which is outside the try block.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using Zennevia.IO;
using Zennevia.Collections;

using Zennevia.MediaManager.IO.Shell;

namespace Zennevia.MediaManager.DataAccessLayer.FileSystem
{

    public class FileDAO : IFileDAO   
    {
        #region methods ---------------------------------------------------------------

        public IEnumerable<IShellFile> GetFiles(IShellFolder folder)
        {
           if (folder == null)
                return new IShellFile[0];
            return GetFiles(folder, null);
        }

        public IEnumerable<IShellFile> GetFiles(IShellFolder folder, Predicate<IShellFile> filter)
        {  
            if (folder == null)
                return new IShellFile[0];

            // A null filter is replaced with one that accepts every file.
            if (filter == null)
                filter = (c => true);

            try
            {
                var myFolder = new DirectoryInfo(folder.AbsolutePath);

                if (myFolder.Exists){              
                    return from @file in (myFolder.GetFilesSafe().OrderBy(x => x.Name, StringLogicalComparer.DefaultZeroesFirst))
                            select ShellFactory.Factory.CreateFile(@file.FullName) 
                            into f
                            where (filter(f))
                            select f;
                }
                else
                    return new IShellFile[0];
            }
            catch (System.SystemException)
            {
                return new IShellFile[0];
            }
        }
      #endregion
    }

}
