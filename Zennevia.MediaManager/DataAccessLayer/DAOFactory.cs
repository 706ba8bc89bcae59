using System;

using Zennevia.IO;

namespace Zennevia.MediaManager.DataAccessLayer
{
    /// <summary>
    /// Abstract class for DAOFactory.
    /// To create a DAOFactory, you have to call DAOFactories.CreateFactory method.    
    /// </summary>
    public abstract class DAOFactory :System.ICloneable
    {
        #region abstract property ---------------------------------------------------
        /// <summary>
        /// Accessors; implementations may build a new DAO on each read.
        /// </summary>
        public abstract IFileDAO FileDAO{get;}      
        public abstract IFolderDAO FolderDAO{get;}
        #endregion

        #region method      ---------------------------------------------------      
        /// <summary>
        /// Shallow copy: reference fields such as a database handle are shared between the
        /// prototype and every clone.
        /// </summary>
        public object Clone()
        {
            return this.MemberwiseClone();
        }    

        #endregion

        #region virutal method not mandatory to implement in derivate factory
        /// <summary>
        /// Initializes the DAOFactory.
        /// </summary>
        public virtual void Initialize()
        { ;}
        /// <summary>
        /// Initializes the DAOFactory.
        /// </summary>
        /// <param name="param">All needed param the be initialize by DAOFactory if needed</param>
        public virtual void Initialize(params Object[] param)
        { ;}

        #endregion
    }

}
