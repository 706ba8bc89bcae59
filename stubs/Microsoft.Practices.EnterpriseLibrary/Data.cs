// Stand-in for Enterprise Library Data (Microsoft.Practices.EnterpriseLibrary.Data): Database, GenericDatabase,
// DatabaseFactory and DatabaseConfigurationView. Works itself over ADO.NET: connection strings and their providers
// come from the configuration's connectionStrings; the default database is the one named by appSettings
// "defaultDatabase".
using System;
using System.Configuration;
using System.Data;
using System.Data.Common;
using System.Globalization;

using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;

namespace Microsoft.Practices.EnterpriseLibrary.Data
{
    /// <summary>
    /// A database reached through one connection string and one ADO.NET provider.
    /// </summary>
    public abstract class Database
    {
        private readonly string _connectionString;
        private readonly DbProviderFactory _dbProviderFactory;

        protected Database(string connectionString, DbProviderFactory dbProviderFactory)
        {
            if (string.IsNullOrEmpty(connectionString)) throw new ArgumentException("A database needs a connection string.", "connectionString");

            _connectionString = connectionString;
            _dbProviderFactory = dbProviderFactory;
        }

        public string ConnectionString
        {
            get { return _connectionString; }
        }

        public DbProviderFactory DbProviderFactory
        {
            get { return _dbProviderFactory; }
        }

        public DbCommand GetSqlStringCommand(string query)
        {
            DbCommand command = _dbProviderFactory.CreateCommand();
            command.CommandType = CommandType.Text;
            command.CommandText = query;
            return command;
        }

        /// <summary>
        /// Runs the command on a new connection and returns every result set it produces.
        /// </summary>
        public DataSet ExecuteDataSet(DbCommand command)
        {
            DataSet dataSet = new DataSet();
            dataSet.Locale = CultureInfo.InvariantCulture;

            using (DbConnection connection = _dbProviderFactory.CreateConnection())
            {
                connection.ConnectionString = _connectionString;
                connection.Open();
                command.Connection = connection;
                using (DbDataAdapter adapter = _dbProviderFactory.CreateDataAdapter())
                {
                    adapter.SelectCommand = command;
                    adapter.Fill(dataSet);
                }
            }
            return dataSet;
        }
    }

    public class GenericDatabase : Database
    {
        public GenericDatabase(string connectionString, DbProviderFactory dbProviderFactory)
            : base(connectionString, dbProviderFactory)
        {
        }
    }

    /// <summary>
    /// Reads the database settings of a configuration source.
    /// </summary>
    public class DatabaseConfigurationView
    {
        private readonly IConfigurationSource _configurationSource;

        public DatabaseConfigurationView(IConfigurationSource configurationSource)
        {
            _configurationSource = configurationSource;
        }

        /// <summary>
        /// Returns the named connection string; throws ConfigurationErrorsException when it is missing or has
        /// no provider.
        /// </summary>
        public ConnectionStringSettings GetConnectionStringSettings(string name)
        {
            ConnectionStringsSection section = _configurationSource.GetSection("connectionStrings") as ConnectionStringsSection;
            ConnectionStringSettings settings = section == null || string.IsNullOrEmpty(name) ? null : section.ConnectionStrings[name];
            if (settings == null)
                throw new ConfigurationErrorsException(string.Format(CultureInfo.CurrentCulture, "connectionStrings has no entry called {0}.", name));
            if (string.IsNullOrEmpty(settings.ProviderName))
                throw new ConfigurationErrorsException(string.Format(CultureInfo.CurrentCulture, "The connectionStrings entry {0} has no providerName.", name));
            return settings;
        }
    }

    public static class DatabaseFactory
    {
        /// <summary>
        /// Creates the default database, named by appSettings "defaultDatabase".
        /// </summary>
        public static Database CreateDatabase()
        {
            return CreateDatabase(ConfigurationManager.AppSettings["defaultDatabase"]);
        }

        public static Database CreateDatabase(string name)
        {
            ConnectionStringSettings settings = new DatabaseConfigurationView(new SystemConfigurationSource()).GetConnectionStringSettings(name);
            return new GenericDatabase(settings.ConnectionString, DbProviderFactories.GetFactory(settings.ProviderName));
        }
    }
}
