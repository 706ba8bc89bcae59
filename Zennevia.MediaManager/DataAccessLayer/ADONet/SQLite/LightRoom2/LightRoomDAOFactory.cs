using System;
using Microsoft.Practices.EnterpriseLibrary.Data;
using Microsoft.Practices.EnterpriseLibrary.ExceptionHandling;

namespace Zennevia.MediaManager.DataAccessLayer.ADONet.SQLite.LightRoom2
{
    /// <summary>
    /// Derived DAOFactory to access a LightRoom2 database.
    /// </summary>
    public class LightRoomDAOFactory : DAOFactory
    {
        #region constructor -------------------------------------------------
        /// <summary>
        /// Set only in the constructor; because cloning is shallow, every clone shares this
        /// database.
        /// </summary>
        protected IDatabase _db;

        /// <summary>
        /// Initializes a new instance of the class.
        /// </summary>
        /// <param name="db">database used by the created DAOs</param>    
        public LightRoomDAOFactory(IDatabase db)
        {
            _db = db;
        }

        #endregion
        #region method ---------------------------------------------------

		// parameters are ignored
		public override void Initialize(params Object[] parm)
		{;}
	
        #endregion
        #region property ---------------------------------------------------

        public override IFileDAO FileDAO
        {
            // A new DAO is created on every access; callers should keep the instance if they need
            // the same one.
            get { return new FileDAO(_db); }      
        }

        public override IFolderDAO FolderDAO
        {
        get { return new FolderDAO(_db); }
        }      
        #endregion

    }

}
