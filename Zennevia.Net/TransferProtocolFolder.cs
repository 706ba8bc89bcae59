/*
 * Holds the path, name and descriptive metadata of a remote folder as plain settable properties,
 * and also serves as a tree node through Data and Parent. Ftp builds instances when listing
 * folders or the root folder. When asked to list a folder's children, Ftp reads AbsolutePath first
 * and then RelativePath.
 */
using Zennevia.Collections;
using Zennevia.IO;
using System;
using System.Collections.Generic;

namespace Zennevia.Net
{
    /// <summary>
    /// Represents a folder on a transfer protocol
    /// </summary>
    public class TransferProtocolFolder : IFolder
    {
        #region Contructors inits

        /// <summary>
        /// Initializes a new instance of the TransferProtocolFolder class.
        /// </summary>
        public TransferProtocolFolder()
        { }

        /// <summary>
        /// Initializes a new instance of the TransferProtocolFolder class with specified path.
        /// If the path is a full path it will initializes AbsolutePath
        /// Else Relative Path will be initialized
        /// </summary>
        public TransferProtocolFolder(string path)
        {
            // Only one of the two paths is set, and the other stays null. IsPathRooted treats a
            // leading separator as rooted, so "/pub" becomes AbsolutePath and "pub" becomes
            // RelativePath; a null or empty path is not rooted and is stored as RelativePath.
            if (System.IO.Path.IsPathRooted(path))
                this.AbsolutePath = path;
            else
                this.RelativePath = path;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the absolute path of the file
        /// </summary>
        public string AbsolutePath
        {
            // Filled by Ftp listings, for example "/pub/docs", and preferred over RelativePath
            // when a folder's children are listed.
            get; 
            set;
        }

        /// <summary>
        /// Gets the relative path of the file
        /// </summary>
        public string RelativePath
        {
            get; 
            set;
        }

        /// <summary>
        /// Gets or sets the comment
        /// </summary>
        public string Comment
        {
            get; 
            set;
        }

        /// <summary>
        /// Gets or sets the creation date
        /// </summary>
        public DateTime? Date
        {
            get; 
            set;
        }

        /// <summary>
        /// Gets the extension of the file
        /// </summary>
        public string Extension
        {
            get; 
            set;
        }

        /// <summary>
        /// Gets the type of the file
        /// </summary>
        public FileType FileType
        {
            get; 
            set;
        }

        /// <summary>
        /// Gets or sets the relevant id
        /// </summary>
        public string Id
        {
            get; 
            set;
        }

        /// <summary>
        /// Gets the name of the file
        /// </summary>
        public string Name
        {
            // For the root folder Ftp sets "/"; otherwise it sets the last path segment.
            get; 
            set;
        }

        /// <summary>
        /// Gets or sets the rating
        /// </summary>
        public int Rating
        {
            get; 
            set;
        }

        /// <summary>
        /// Gets the uri of the file
        /// </summary>
        public Uri uri
        {
            get; 
            set;
        }

        #endregion

        #region ICloneable implement
        public object Clone()
        {
            throw new NotImplementedException();
        } 
        #endregion


        public IList<ITreeNode<IFolderData>> Children
        {
            get { throw new NotImplementedException(); }
        }

        /// <summary>
        /// Plain storage with no link to the path properties; setting it changes nothing else.
        /// </summary>
        public IFolderData Data
        {
            get;
            set;
        }

        /// <summary>
        /// Settable without checks; assigning a parent does not register this folder with that
        /// parent.
        /// </summary>
        public ITreeNode<IFolderData> Parent
        {
            get;
            set;
        }
    }
}
