/*
 * Contract for a remote file client that also acts as a browsable ISource of folders and files. In
 * Sftp, transfers and listings need a prior Connect. StartConnection and IsConnected bracket that
 * step, and the three FileTransferEvent events report each transfer's start, progress and end.
 */
using System;
using Zennevia.IO;

namespace Zennevia.Net
{
    /// <summary>
    /// Transfers and listings on a remote server
    /// </summary>
    public interface ITransferProtocol : ISource<IFolder, IFile>, IDisposable
    {
        void Put(string file, string toFilePath);
        void Get(string fromFilePath, string toFilePath);
        void PutDirectory(string directory, string toDirectoryPath);
        void Delete(string file);
        void MakeDir(string dir);
        bool DirectoryExists(string dirPath);
        void Connect();
        void Close();

        bool Connected { get; }
        string Name { get; set; }

        event EventHandler StartConnection;
        event EventHandler IsConnected;
        event FileTransferEvent TransferStart;
        event FileTransferEvent TransferEnd;
        event FileTransferEvent TransferProgress;
    }
}
