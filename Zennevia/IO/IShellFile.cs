/*
 * Describes one listed file: its location as a URI and as absolute and relative paths, its name,
 * extension and kind, and descriptive data and shell properties. Only uri, RelativePath, Id and
 * Rating can be set through this interface.
 */
using System;

namespace Zennevia.IO
{
    /// <summary>
    /// A file as the media sources list it.
    /// </summary>
    public interface IShellFile
    {
        Uri uri { get; set; }

        string AbsolutePath { get; }

        string RelativePath { get; set; }

        string Comment { get; }

        DateTime? Date { get; }

        string Extension { get; }

        FileType FileType { get; }

        string Id { get; set; }

        string Name { get; }

        int Rating { get; set; }

        IThumbnail Thumbnail { get; }

        ISystemProperty Properties { get; }
    }
}
