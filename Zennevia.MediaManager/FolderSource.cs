using Zennevia.Collections;
using Zennevia.IO;
using Zennevia.MediaManager.DataAccessLayer;
using Zennevia.MediaManager.DataAccessLayer.ADONet;
using Zennevia.MediaManager.DataAccessLayer.FileSystem;
using Zennevia.MediaManager.IO;
using System;
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
namespace Zennevia.MediaManager
{
    /// <summary>
    /// Source whose content is one folder tree on disk. It only becomes usable after Initialize has
    /// set a valid folder path.
    /// </summary>
    [Serializable]
	public class FolderSource : SourceBase
    {
        protected IShellFolder _folder;
        #region Constructors
        /// <summary>
        /// Constructor of <see cref="FolderSource"/>
        /// </summary>
        public FolderSource()
            : base(Properties.Settings.Default.FileSystemSourceName)
        {
           
        }

        /// <summary>
        ///  Constructor of <see cref="FolderSource"/>
        /// </summary>
        /// <param name="name">Name of the source</param>
        public FolderSource(string name)
            : base(name)
        {            
        }

        #endregion

        #region Properties

        private string _folderName;
        private string _folderPath;
        
        /// <summary>
        /// Get the name of the folder represented by this <see cref="FolderSource"/>
        /// </summary>
        public string FolderName
        {
            get { return _folderName;}
        }

        /// <summary>
        /// Get or set the path of the folder represented by this <see cref="FolderSource"/>
        /// </summary>
        public string FolderPath
        {
            get { return _folderPath; }
            // The path can only be set once; later assignments, and assigning null, are ignored.
            set
            {
                if (_folderPath == null && value != null)
                {
                    _folderPath = value;
                    // The folder is looked up through the DAO at the moment the path is assigned,
                    // so the DAO factory must already be available.
                    _folder = FolderDAO.GetFolderById(_folderPath);
                    _folderName = Path.GetFileName(_folderPath);
                }
            }
        }

        #endregion

        #region Methods

        #region ICloneable
        /// <summary>
        /// Create a new FolderSource as a copy of this FolderSource
        /// </summary>
        /// <returns></returns>
        public override object Clone()
        {
            return (FolderSource)base.Clone();
        }
        #endregion

        #region Object overrides
        /// <summary>
        /// Determines whether the specified object is equal to the current object.
        /// </summary>
        /// <returns>
        /// true if the specified object  is equal to the current object; otherwise, false.
        /// </returns>
        /// <param name="obj">The object to compare with the current object. </param>
        public override bool Equals(object obj)
        {
            bool result = false;
            // A source of another type, or null, is never equal.
            FolderSource fs = obj as FolderSource;
            if (fs == null)
                result = false;
            else if (this._folder != null
                    && fs._folder != null)
                result = this._folder.AbsolutePath == fs._folder.AbsolutePath 
                    && base.Equals(obj);
            else result = base.Equals(obj);

            return result;
        }
        /// <summary>
        /// Serves as a hash function for a particular type. <see cref="M:System.Object.GetHashCode"/> is suitable for use in hashing algorithms and data structures like a hash table.
        /// </summary>
        /// <returns>
        /// A hash code for the current <see cref="T:System.Object"/>.
        /// </returns>
        public override int GetHashCode()
        {
            // Hashes the name that Equals always compares, so a source with no folder loaded (before
            // Initialize or after a failed lookup) hashes as the loaded source it equals.
            return base.GetHashCode();
        }

        /// <summary>
        /// Returns a <see cref="T:System.String"/> that represents the current <see cref="T:System.Object"/>.
        /// </summary>
        /// <returns>
        /// A <see cref="T:System.String"/> that represents the current <see cref="T:System.Object"/>.
        /// </returns>
        public override string ToString()
        {
            // Without a loaded folder the path that was set is shown.
            return String.Format("Folder source with root path {0}", this._folder != null ? this._folder.AbsolutePath : this.FolderPath);
        }

        #endregion

        #region Override ISourceBase methods

        public override IEnumerable<IShellFolder> GetFolders()
        {
            return FolderDAO.GetFolders(_folder);
        }

        public override IShellFolder GetRootFolder()
        {
            // Builds a new node from the stored path each time instead of returning the folder
            // looked up by the DAO.
            return new Folder(FolderPath) { Name = FolderName };
        }

        #endregion

        #region SourceBase methods

        /// <summary>
        /// Intialize the <see cref="FolderSource"/> with the given parameters.
        /// </summary>
        /// <param name="parameters">Only one string is required which represent the root path of the folder.</param>
        internal override void Initialize(params object[] parameters)
        {
            // Only the first parameter is used, and it must be a string path; anything else is
            // treated as null.
            if (parameters != null && parameters.Count() > 0)
            {
                this.FolderPath = parameters[0] as string;
                if (this.FolderPath != null)
                {
                    // This repeats the lookup the setter already did. On a second call the setter
                    // ignores the new path, so this step reads the folder again for the first
                    // path.
                    _folder = FolderDAO.GetFolderById(this.FolderPath);
                }

                // A missing folder, or one with a null or empty path, means the lookup failed; the
                // source is left unusable and an exception is raised.
                if (this._folder == null || this._folder.AbsolutePath == null || this._folder.AbsolutePath == String.Empty)
                {
                    throw new ArgumentException("Invalid parameters for intialization of FolderSource");
                }   
            }
            else
            {
                throw new ArgumentException("A folder path must be set.");
            }
        }

        protected override DataAccessLayer.DAOFactory CreateDAOFactory()
        {
            // The factory is chosen by the source name, which defaults to the file-system source
            // name from settings.
            return DAOFactories.CreateFactory(Name);
        }

        #endregion

        #endregion
    }
}
