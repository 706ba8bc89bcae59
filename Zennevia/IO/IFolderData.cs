using System;

namespace Zennevia.IO
{
    /// <summary>
    /// What is known of a folder of a transfer source.
    /// </summary>
    public interface IFolderData
    {
        string AbsolutePath { get; }

        string RelativePath { get; set; }

        string Comment { get; }

        DateTime? Date { get; }

        string Extension { get; }

        FileType FileType { get; }

        string Id { get; set; }

        string Name { get; }

        int Rating { get; set; }

        Uri uri { get; set; }
    }
}
