namespace Zennevia.MediaManager.DataAccessLayer.ADONet.SQLite.LightRoom
{
    /// <summary>
    /// Lists the image files of a Lightroom 1 catalogue folder with the same query as Lightroom 2.
    /// </summary>
    public class FileDAO : LightRoom2.FileDAO
    {
        public FileDAO(IDatabase db)
            : base(db)
        {
        }
    }
}
