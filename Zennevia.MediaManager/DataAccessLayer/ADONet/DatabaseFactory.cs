/*
 * Wraps Enterprise Library data access objects in this program's own Database type and hands them
 * out as IDatabase. Two overloads take the database from configuration, either the configured
 * default or a named entry. The third builds a GenericDatabase from the connection string passed
 * in, taking only the provider name from the named configuration entry. Only that overload catches
 * errors: it passes them to the "Logging Policy" exception policy, which either rethrows them or
 * lets the method return null.
 */
using System;
using System.Data.Common;
using System.Configuration;

using Microsoft.Practices.EnterpriseLibrary.Data;
using Microsoft.Practices.EnterpriseLibrary.Common.Properties;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;
using Microsoft.Practices.EnterpriseLibrary.ExceptionHandling;

namespace Zennevia.MediaManager.DataAccessLayer.ADONet
{
    public static class DatabaseFactory
    {
        public static IDatabase CreateDatabase()
        {
            Microsoft.Practices.EnterpriseLibrary.Data.Database databaseEntLib = Microsoft.Practices.EnterpriseLibrary.Data.DatabaseFactory.CreateDatabase();

            // The wrapper is always labelled "Default", whatever name the configured default
            // connection actually has.
            return new Database(databaseEntLib,"Default");
        }

        public static IDatabase CreateDatabase(string name)
        {
            Microsoft.Practices.EnterpriseLibrary.Data.Database databaseEntLib = Microsoft.Practices.EnterpriseLibrary.Data.DatabaseFactory.CreateDatabase(name);

            return new Database(databaseEntLib, name);
        }

        public static IDatabase CreateDatabase(string name, string connectionString)
        {
            IDatabase database = null;

            try
            {
                IConfigurationSource configSource = new SystemConfigurationSource();
                DatabaseConfigurationView configurationView = new DatabaseConfigurationView(configSource);

                ConnectionStringSettings connectionStringSettings =configurationView.GetConnectionStringSettings(name);
                // Only the provider name comes from configuration, so the name must match a
                // configured entry even though its connection string is ignored; any failure here
                // goes to the catch block.
                DbProviderFactory factory = DbProviderFactories.GetFactory(connectionStringSettings.ProviderName);

                Microsoft.Practices.EnterpriseLibrary.Data.Database databaseEntLib = new GenericDatabase(connectionString, factory);

                database = new Database(databaseEntLib, name);
            }
            catch(Exception ex)
            {
                // HandleException returning true means the policy asks for a rethrow; otherwise
                // the error is swallowed and the caller gets null from the return below.
                if (ExceptionPolicy.HandleException(ex, "Logging Policy"))
                    throw;
            }

            return database;
        }
    }
}
