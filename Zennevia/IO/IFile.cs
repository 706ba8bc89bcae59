namespace Zennevia.IO
{
    /// <summary>
    /// A file of a transfer source.
    /// </summary>
    public interface IFile
    {
    }
}
