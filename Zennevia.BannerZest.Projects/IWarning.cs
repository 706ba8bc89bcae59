/*
 * Warning kinds, and the id-and-message shape held by the publish settings' Warnings collection.
 */
namespace Zennevia.BannerZest.Projects
{
    public enum WarningIds
    {
        NoMedias,
        DefineSubFolders,
        SelectServer,
        InvalidUrl
    }
    public interface IWarning
    {
        #region Members

        WarningIds Id { get; set; }
        string Message { get; set; }
        #endregion
    }
}
