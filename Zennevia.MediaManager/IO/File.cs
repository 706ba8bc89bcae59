/*
 * Describes a single file by its path plus settable metadata, and keeps the path fixed once the
 * object is built.
 */
using Zennevia.IO;
using Microsoft.WindowsAPICodePack.Shell;
using System;

namespace Zennevia.MediaManager.IO
{
    public class File : IShellFile, ICloneable
    {
        #region Attributes

        protected string _absolutePath = null;

        #endregion

        #region Constructors

        public File()
        {
        }

        public File(string path)
        {
            _absolutePath = path;

        }

        #endregion

        #region Methods

        #region Object overrides

        /// <summary>
        /// Equality goes by AbsolutePath alone and accepts any IShellFile, so a File equals a
        /// Folder or other implementation with the same path; two files with null paths are equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            bool result = false;
            if (obj is IShellFile)
            {
                result = this.AbsolutePath == ((IShellFile)obj).AbsolutePath;
            }
            return result;
        }

        public override int GetHashCode()
        {
            // A null path hashes as the empty string, which matches Equals treating all null-path
            // files as equal.
            return AbsolutePath != null ? AbsolutePath.GetHashCode() : String.Empty.GetHashCode();
        }

        public override string ToString()
        {
            string date = String.Empty;

            if (Date.HasValue)
            {
                // The stored Date is converted to local time for display; with no date the Date
                // field is left empty.
                date = Date.Value.ToLocalTime().ToString();
            }
            return String.Format("Name : {0} \nPath : {1} \nDate : {2}", this.Name, this.AbsolutePath, date);
        }

        #endregion

        #endregion

        #region IShellFile Members

        public System.Uri uri { get; set; }

        /// <summary>
        /// Read-only: the path can only be given through the constructor, so the parameterless
        /// constructor leaves it null.
        /// </summary>
        public string AbsolutePath {get{{return _absolutePath;}}}

        public string RelativePath { get; set; }

        public string Comment { get; set; }

        public DateTime? Date { get; set; }

        public string Extension { get; set;}

        public FileType FileType { get { return FileType.File; } }

        public string Id { get; set; }

        public string Name { get; set; }

        public int Rating { get; set; }

        public IThumbnail Thumbnail { get; set; }

        public ISystemProperty Properties { get; set; }
        #endregion

        #region ICloneable Members

        public object Clone()
        {
            // The copy carries only the path; Name, Date, Rating, Thumbnail and the other
            // properties start unset.
            return new File(_absolutePath);
        }
        #endregion
    }
}
