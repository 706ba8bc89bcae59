using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using Microsoft.Practices.EnterpriseLibrary.Data;

namespace Zennevia.MediaManager.DataAccessLayer.ADONet
{
    /// <summary>
    /// Represent a database which can be used to retrieve meta information from data tables
    /// and create dataset and/or table.
    /// </summary>
    public interface IDatabase
    {
        /// <summary>
        /// Get a datatable from the given sql query
        /// </summary>
        /// <param name="sql"></param>
        /// <returns></returns>
        DataTable GetDataTable(string sql);
        /// <summary>
        /// Get a datatable from the given sql query
        /// </summary>
        /// <param name="sql"></param>
        /// <param name="param"></param>
        /// <returns></returns>
        DataTable GetDataTable(string sql, List<DbParameter> param);

        /// <summary>
        /// Get the connection string of this <see cref="Database"/>
        /// </summary>
        string ConnectionString { get; }

        /// <summary>
        /// Get the <see cref="DbProviderFactory"/> of this <see cref="Database"/>
        /// </summary>
        DbProviderFactory Factory { get; }

        /// <summary>
        /// Get the name of this <see cref="Database"/>
        /// </summary>
        string Name { get; }
    }
}
