/*
 * Provides the shared base for media sources that serve folders and files through a data-access
 * layer. Each subclass supplies a DAOFactory through CreateDAOFactory. The base creates it on
 * first use and reuses it for every folder and file query. The path-string overloads wrap the path
 * in a new Folder before they delegate. Equality rests on the name alone, and the XmlInclude
 * attributes let XmlSerializer handle the three listed derived types through this base type.
 */
namespace Zennevia.MediaManager
{
    #region Usings

    using System;
    using System.Collections.Generic;
    using System.Xml.Serialization;

    using Zennevia.Collections;
    using Zennevia.IO;
    using Zennevia.MediaManager.DataAccessLayer;
    using Zennevia.MediaManager.IO;

    #endregion

    [XmlInclude(typeof(DatabaseSourceBase))]
    [XmlInclude(typeof(FolderSource))]
    [Serializable]
    [XmlInclude(typeof(LightRoomSource))]
    public abstract class SourceBase : IShellSource, ISource<IShellFolder, IShellFile>, ICloneable
    {
        protected string _name;

        private DAOFactory _factory;

        public SourceBase() { }

        public SourceBase(string name) 
        {
            _name = name;
        }

        #region [Properties]

        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                // Name can be written only once. After the parameterless constructor, the first
                // non-null value is kept, for example one set by XmlSerializer, and any later
                // assignment is ignored without an error.
                if (_name == null && value != null)
                {
                    _name = value;
                }
            }
        }

        protected DAOFactory Factory
        {
            get
            {
                // The first access calls the subclass's factory method, and later accesses return
                // that cached instance.
                if (_factory == null)
                {
                    _factory = CreateDAOFactory();
                }
                return _factory;
            }
        }

        protected IFileDAO FileDAO
        {
            get
            {
                return Factory.FileDAO;
            }
        }

        protected IFolderDAO FolderDAO
        {
            get
            {
                return Factory.FolderDAO;
            }
        }

        #endregion

        #region [ICloneable]

        public virtual object Clone()
        {
            // MemberwiseClone makes a shallow copy. A clone taken after the factory exists shares
            // that same DAOFactory instance, while a clone taken before then creates its own
            // factory on first use.
            return (SourceBase)MemberwiseClone();
        }

        #endregion

        #region [Virtual]

        internal abstract void Initialize(params object[] parameters);

        protected abstract DAOFactory CreateDAOFactory();

        #endregion

        #region [Virtual ISource]

        public override bool Equals(object obj)
        {
            bool isEquals = false;

            SourceBase source = obj as SourceBase;

            if (source == null)
            {
                isEquals = false;
            }
            else
            {
                // Compares the names only, with ordinal string equality. Sources of different
                // subclasses with the same name are therefore equal, and so are two sources whose
                // names are both null.
                isEquals = _name == source._name;
            }

            return isEquals;
        }

        public virtual IEnumerable<IShellFolder> GetFolders()
        {
            return FolderDAO.GetFolders();
        }

        public virtual IEnumerable<IShellFolder> GetFolders(string path)
        {
            return FolderDAO.GetFolders(new Folder(path));
        }

        public virtual IEnumerable<IShellFolder> GetFolders(IShellFolder f)
        {
            return FolderDAO.GetFolders(f);
        }

        public virtual IEnumerable<IShellFile> GetFiles(IShellFolder f)
        {
            return FileDAO.GetFiles(f);
        }

        public virtual IEnumerable<IShellFile> GetFiles(string path)
        {
            return FileDAO.GetFiles(new Folder(path));
        }

        public virtual IEnumerable<IShellFile> GetFiles(IShellFolder f, Predicate<IShellFile> filter)
        {
            return FileDAO.GetFiles(f, filter);
        }

        public override int GetHashCode()
        {
            // Matches Equals by hashing the name, but it throws NullReferenceException while _name
            // is still null.
            return _name.GetHashCode();
        }

        public virtual Zennevia.IO.IShellFolder GetRootFolder()
        {
            return null;
        }

        #endregion
    }
}
