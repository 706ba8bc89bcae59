/*
 * Hands out data-access objects that all read through the one database given to the constructor;
 * each property access builds a new DAO around it.
 */
namespace Zennevia.MediaManager.DataAccessLayer.ADONet.SQLite.LightRoom
{
    public class LightRoomDAOFactory : DAOFactory
    {
        protected IDatabase _db;

        public LightRoomDAOFactory(IDatabase db)
            :base()
        {
            _db = db;
        }

        public override IFileDAO FileDAO
        {
            get { return new FileDAO(_db); }
        }

        public override IFolderDAO FolderDAO
        {
            get { return new FolderDAO(_db); }
        }
    }
}
