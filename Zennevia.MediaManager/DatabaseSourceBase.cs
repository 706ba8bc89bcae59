/*
 * Holds a connection string for a source and turns it into a DAO factory. CreateDAOFactory passes
 * Name as the registry key and the connection string as the single parameter to
 * DAOFactories.CreateFactory, so Name must match a registered factory. Two sources are equal only
 * when their connection strings match and the base equality also holds.
 */
using System;
using System.Linq;
using Zennevia.MediaManager.DataAccessLayer;

namespace Zennevia.MediaManager
{
	[Serializable]	
    public abstract class DatabaseSourceBase : SourceBase    
    {
        #region fields
        protected string _connectionString;
        #endregion
        #region constructor -------------------------------------------------------------------

        public DatabaseSourceBase() { ; }
        public DatabaseSourceBase(String name): base(name) {; }
        #endregion 
       
        #region method ------------------------------------------------------------------

        public override object Clone()
        {
           return (DatabaseSourceBase)base.Clone();
        }

        public override bool Equals(object obj)
        {
            bool returnValue = false;
            DatabaseSourceBase other = obj as DatabaseSourceBase;
            if (other == null)
            { returnValue = false; }
            else
            { returnValue = _connectionString == other.ConnectionString && base.Equals(obj); }
            return returnValue;
        }
        public override int GetHashCode()            
        {
		    // The hash uses only the connection string, so objects that Equals treats as equal
		    // also get the same hash.
		    return _connectionString == null ? 0 : _connectionString.GetHashCode() ;
        }
        
        public override string ToString()
        {
            return string.Format("DatabaseSource with connectionString :{0}", _connectionString);
        }
       
	    internal override void Initialize(params object[] parameters )
        {
            // A null or empty parameter list leaves the connection string as it is. A first
            // parameter that is not a non-empty string throws an ArgumentException. Unlike the
            // property setter, this method overwrites any earlier value.
            if (parameters != null && parameters.Count()>0)
            {
                _connectionString = parameters[0] as string;
                if(_connectionString == null || _connectionString == string.Empty)
                    throw new System.ArgumentException("Invalid parameters for intialization of DbFileSource");
            }
        }
		protected override DAOFactory CreateDAOFactory()
        {
            return DAOFactories.CreateFactory(Name,ConnectionString);
        }
        #endregion
        #region property ----------------------------------------------------------------

        public string ConnectionString
        {
            get{ return _connectionString; }
            // The value can be set only once: starting from null, setting "a" stores "a", and a
            // later set to "b" is ignored.
            set{ if(_connectionString == null && value != null){ _connectionString = value;}}          
        }    
        #endregion
    }
}
