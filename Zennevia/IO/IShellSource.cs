namespace Zennevia.IO
{
    /// <summary>
    /// A media source: folders and files of the shell.
    /// </summary>
    public interface IShellSource : ISource<IShellFolder, IShellFile>
    {
    }
}
