/*
 * Describes a folder as a tree node holding folder data, identified by a path fixed at
 * construction. Equality and hashing go by that path, so two instances for the same path count as
 * the same folder.
 */
using System;
using Zennevia.IO;
using Microsoft.WindowsAPICodePack.Shell;

namespace Zennevia.MediaManager.IO
{
    public class Folder : Zennevia.Collections.TreeNode<IShellFolderData>, IShellFolder
    {
        #region Attributes

        protected string _absolutePath;

        #endregion

        #region Constructors

        public Folder()
        {
        }

        public Folder(string path)
        {
            _absolutePath = path;
        }

        #endregion

        #region Methods

        #region Object overrides

        /// <summary>
        /// Matches any IShellFolder with the same AbsolutePath, whatever its other properties or
        /// tree position.
        /// </summary>
        public override bool Equals(object obj)
        {
            IShellFolder folder = obj as IShellFolder;
            return folder != null && folder.AbsolutePath == this.AbsolutePath;
        }

        public override int GetHashCode()
        {
            // Needs a non-null path; the parameterless constructor leaves AbsolutePath null and
            // this call then throws.
            return AbsolutePath.GetHashCode();
        }

        public override string ToString()
        {
            string date = String.Empty;
           
            if (Date.HasValue)
            {
                date = Date.Value.ToLocalTime().ToString();
            }
            return String.Format("------------------- \nFOLDER\nName : {0} \nPath : {1} \nDate : {2}\n-------------------", this.Name, this.AbsolutePath, date);
        }

        #endregion

        #endregion

        #region IShellFolder Members


        public string AbsolutePath{get{{return _absolutePath;}}}

        public string RelativePath { get; set; }

        public string Comment { get; set; }

        public DateTime? Date { get; set; }

        /// <summary>
        /// A folder has no extension: the getter always returns an empty string and any assigned
        /// value is discarded.
        /// </summary>
        public string Extension { get { return String.Empty; } set { } }

        public FileType FileType { get { return FileType.Folder; } }

        public string Id { get; set; }

        public string Name { get; set; }

        public int Rating { get; set; }

        #endregion

        #region IShellFile Members

        public System.Uri uri { get; set; }

        public IThumbnail Thumbnail { get; set; }

        public ISystemProperty Properties { get; set; }
        #endregion

        #region ICloneable Members

        public object Clone()
        {
            // Only the path is copied; Name, Date, Rating and any tree content are not carried
            // over.
            return new Folder(_absolutePath);
        }
        #endregion


    }
}
