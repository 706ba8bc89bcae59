namespace Zennevia.IO
{
    /// <summary>
    /// Data type of the shell folder tree nodes.
    /// </summary>
    public interface IShellFolderData
    {
    }
}
