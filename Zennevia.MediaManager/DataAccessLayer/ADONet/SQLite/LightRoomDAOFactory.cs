/*
 * Opens a Lightroom catalog database and chooses which catalog-format factory serves its file and
 * folder DAOs. The two-argument constructor and both Initialize overloads follow the same order.
 * They create the database through DatabaseFactory, then call GetLightRoomFactory, which inspects
 * the SQLite schema and stores a LightRoom or LightRoom2 factory in _factory. FileDAO and
 * FolderDAO only delegate to that inner factory. After the parameterless constructor, one of the
 * Initialize overloads must run before those properties are read, or _factory is still null.
 */
using System;
using System.Data;
using System.Xml.XPath;
using System.Linq;

using Zennevia.MediaManager.IO;
using Zennevia.MediaManager.Properties;
using Zennevia.MediaManager.DataAccessLayer.ADONet;

using Microsoft.Practices.EnterpriseLibrary.ExceptionHandling;
using Zennevia.MediaManager.DataAccessLayer.ADONet.SQLite.LightRoom2;
using Zennevia.MediaManager.DataAccessLayer.ADONet.SQLite.LightRoom;
namespace Zennevia.MediaManager.DataAccessLayer.ADONet.SQLite
{
    public class LightRoomDAOFactory : DAOFactory
    {
        #region Attributes

        /// <summary>
        /// Set by the constructors and by Initialize; the Db property returns this same object.
        /// </summary>
        public IDatabase _db;

        protected string _currentSource;
        /// <summary>
        /// Inner factory picked by schema detection; every DAO request is forwarded to it.
        /// </summary>
        protected DAOFactory _factory;

        #endregion

        #region Constructor

        /// <summary>
        /// Leaves _db and _factory null until an Initialize overload is called.
        /// </summary>
        public LightRoomDAOFactory() { }

        /// <summary>
        /// Uses "Lightroom" as the provider name, the same one both Initialize overloads use.
        /// </summary>
        public LightRoomDAOFactory(string connectionString)
            : this("Lightroom", connectionString) { }

        /// <summary>
        /// The database must be usable here, because GetLightRoomFactory queries it straight away.
        /// </summary>
        public LightRoomDAOFactory(string provider, string connectionString)
        {
            // Create a database with provider and the connectionString
            _db = DatabaseFactory.CreateDatabase(provider, connectionString);
            _factory = GetLightRoomFactory();
        }

        #endregion

        #region DAOFactory Members

        /// <summary>
        /// Gets the db.
        /// </summary>
        /// <value>The db.</value>
        public IDatabase Db
        {

            get
            {
                return _db;
            }
        }

        public override IFileDAO FileDAO
        {
            get
            {
                return _factory.FileDAO;
            }
        }

        public override IFolderDAO FolderDAO
        {
            get
            {
                return _factory.FolderDAO;
            }
        }

        public override void Initialize()
        {

            // Reads the catalog location from the LightroomCatalog setting. Any %MyPictures% token
            // in it is replaced with the current user's Pictures folder path.
            try
            {
                // Get settings from Settings.settings file
                string connectionString = Settings.Default.LightroomCatalog.Replace("%MyPictures%", System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyPictures));

                // Create a database with provider and the connectionString
                _db = DatabaseFactory.CreateDatabase("Lightroom", connectionString);
                // If this step throws after _db was replaced, and the policy does not rethrow, _db
                // holds the new database while _factory keeps its earlier value.
                _factory = GetLightRoomFactory();
            }
            catch (Exception ex)
            {
                // The "Logging Policy" exception policy decides the outcome. When it returns
                // false, the error is swallowed and Initialize returns normally.
                bool rethrow = ExceptionPolicy.HandleException(ex, "Logging Policy");
                if (rethrow)
                {
                    throw;
                }
            }
        }


        /// <summary>
        /// Only param[0] is used; any further elements are ignored.
        /// </summary>
        public override void Initialize(params object[] param)
        {
            if (param == null)
            {
                throw new System.ArgumentNullException("param");
            }

            // Count() here is the LINQ extension over the array, so it counts its elements.
            if (param.Count() == 0)
            {
                throw new ArgumentException("Params table is empty");
            }
            // A first element that is not a string becomes null. It then ends at the
            // ArgumentException below, the same as an empty string.
            string connectionString = param[0] as string;
            if (!string.IsNullOrEmpty(connectionString))
            {
                try
                {
                    // Create a database with provider and the connectionString
                    _db = DatabaseFactory.CreateDatabase("Lightroom", connectionString);
                    _factory = GetLightRoomFactory();

                }
                catch (Exception ex)
                {
                    bool rethrow = ExceptionPolicy.HandleException(ex, "Logging Policy");
                    if (rethrow)
                    {
                        throw;
                    }
                }
            }
            else
            {
                // Raised outside the try block, so this error is not passed to the exception
                // policy.
                throw new ArgumentException("Params does not contains a connection strings.");
            }
        }

        #endregion

        #region private methods

        /// <summary>
        /// Assigns _factory itself and also returns it, so callers that store the result hold the
        /// same object.
        /// </summary>
        protected DAOFactory GetLightRoomFactory()
        {
            // Asks sqlite_master whether a table named AgLibraryRootFolder exists, giving zero or
            // one row.
            System.Data.DataTable dataTableAgLibraryRootFolder = Db.GetDataTable("SELECT name FROM sqlite_master WHERE type='table' AND name='AgLibraryRootFolder'");

            if (dataTableAgLibraryRootFolder.Rows.Count == 0)
            {
                // With no such table, the factory from the LightRoom namespace reads the catalog.
                _factory = new LightRoom.LightRoomDAOFactory(_db);
            }
            else
            {
                // When the table exists, the LightRoom2 factory is used.
                _factory = new LightRoom2.LightRoomDAOFactory(_db);
            }

            return _factory;
        }

        #endregion

    }
}
