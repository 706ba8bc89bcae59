/*
 * Tells whether a listed entry is a file or a folder.
 */
namespace Zennevia.IO
{
    public enum FileType
    {
        File,
        Folder
    }
}
