namespace Zennevia.MediaManager.DataAccessLayer.ADONet.SQLite
{
    using Zennevia.Collections;
    using Zennevia.IO;
    using Zennevia.MediaManager.IO;

    #region Usings

    #endregion
}
