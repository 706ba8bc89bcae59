using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using Microsoft.Practices.EnterpriseLibrary.Data;

namespace Zennevia.MediaManager.DataAccessLayer.ADONet
{
    /// <summary>
    /// Implementation of <see cref="IDatabase"/>
    /// </summary>
    public class Database : IDatabase
    {
        #region Attributes

        protected readonly global::Microsoft.Practices.EnterpriseLibrary.Data.Database _database;
        protected readonly string _name;

        #endregion

        #region Constructors

        /// <summary>
        /// Wraps an Enterprise Library database under a name that callers use to look it up.
        /// </summary>
        public Database(Microsoft.Practices.EnterpriseLibrary.Data.Database db, string name)
        {
            _database = db;
            _name = name;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Execute a sql query
        /// </summary>
        /// <param name="sql"></param>
        /// <returns></returns>
        public DataTable GetDataTable(string sql)
        {
            return GetDataTable(sql, null);
        }

        /// <summary>
        /// Execute a sql query with the given parameters
        /// </summary>
        /// <param name="sql"></param>
        /// <param name="param"></param>
        /// <returns></returns>
        public DataTable GetDataTable(string sql, List<DbParameter> param)
        {
            // Runs the query and returns only its first result table.
            DataSet ds = null;
            try
            {
                DbCommand cmd = _database.GetSqlStringCommand(sql);

                if (param != null)
                {
                    // The parameters are added to the command as they are, so each list should be
                    // used for only one command.
                    param.ForEach(x => cmd.Parameters.Add(x));
                }
                ds = _database.ExecuteDataSet(cmd);

                if (ds.Tables.Count > 0)
                {
                    return ds.Tables[0];
                }
                // A query that produces no result set returns null rather than an empty table.
                return null;
            }catch(Exception ex)
            {
                // Rethrowing with "throw ex" resets the exception's stack trace to this line.
                throw ex;
            }
        }
        #endregion

        #region Properties

        /// <summary>
        /// Get the connection string of this <see cref="Database"/>
        /// </summary>
        public string ConnectionString
        {
            get { return _database.ConnectionString; }
        }

        /// <summary>
        /// Get the <see cref="DbProviderFactory"/> of this <see cref="Database"/>
        /// </summary>
        public DbProviderFactory Factory
        {
            get { return _database.DbProviderFactory; }
        }

        /// <summary>
        /// Get the name of this <see cref="Database"/>
        /// </summary>
        public string Name
        {
            get { return _name; }
        }
        #endregion
    }
}
