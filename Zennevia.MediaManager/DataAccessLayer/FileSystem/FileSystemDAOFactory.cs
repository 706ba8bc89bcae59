/*
 * Hands out file-system data-access objects that need no shared state; every property access
 * returns a newly built DAO.
 */
namespace Zennevia.MediaManager.DataAccessLayer.FileSystem
{
    public class FileSystemDAOFactory : DAOFactory
    {
        #region Constructors

        public FileSystemDAOFactory()
            : base()
        {
        }

        #endregion

        #region DAO getter

        public override IFileDAO FileDAO { get { return new FileDAO(); } }

        public override IFolderDAO FolderDAO { get { return new FolderDAO(); } }

        #endregion
    }
}
