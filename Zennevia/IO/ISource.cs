using System;
using System.Collections.Generic;

namespace Zennevia.IO
{
    /// <summary>
    /// Something that lists folders and files: a disk, a catalogue, a server.
    /// </summary>
    public interface ISource<TFolder, TFile>
    {
        IEnumerable<TFolder> GetFolders();

        IEnumerable<TFolder> GetFolders(string path);

        IEnumerable<TFolder> GetFolders(TFolder folder);

        IEnumerable<TFile> GetFiles(TFolder folder);

        IEnumerable<TFile> GetFiles(string path);

        IEnumerable<TFile> GetFiles(TFolder folder, Predicate<TFile> filter);

        TFolder GetRootFolder();
    }
}
