/*
 * Base for file-transfer clients tied to one server. Derived classes supply connecting, closing,
 * uploading, downloading, deleting, folder creation and folder listing, while this class holds the
 * server and the connection-caching flag, the connection and transfer events, and disposal.
 * Derived code reports activity by calling the protected On helpers, which forward to whatever
 * handlers are attached and do nothing when none are. Disposing runs the derived Close once.
 */
using Zennevia.IO;
using System;
using System.Collections.Generic;

namespace Zennevia.Net
{
    public abstract class TransferProtocol : ITransferProtocol, ISource<IFolder, IFile>, IDisposable
    {
        protected IServer _server;
        /// <summary>
        /// Set only by the two-argument constructor; otherwise it stays false.
        /// </summary>
        protected bool _cacheConnection;

        public abstract void Put(string file, string toFilePath);
        public abstract void Get(string fromFilePath, string toFilePath);
        public abstract void PutDirectory(string directory, string toDirectoryPath);
        public abstract void Delete(string file);
        public abstract void MakeDir(string dir);
        public abstract bool DirectoryExists(string dirPath);
        public abstract void Connect();
        public abstract void Close();



        #region Events

        public event EventHandler StartConnection;
        public event EventHandler IsConnected;
        public event FileTransferEvent TransferStart;
        public event FileTransferEvent TransferEnd;
        public event FileTransferEvent TransferProgress;

        protected void OnStartConnection()
        {
            if (StartConnection != null)
                StartConnection(this, new EventArgs());
        }
        protected void OnConnected()
        {
            if (IsConnected != null)
                IsConnected(this, new EventArgs());
        }
        /// <summary>
        /// Unlike the connection events, transfer events carry no sender: handlers receive the
        /// source, destination, byte counts and a message directly.
        /// </summary>
        protected void OnTransferStart(string src, string dst, ulong transferredBytes, ulong totalBytes, string message)
        {
            if (TransferStart != null)
                TransferStart(src, dst, transferredBytes, totalBytes, message);
        }

        protected void OnTransferEnd(string src, string dst, ulong transferredBytes, ulong totalBytes, string message)
        {
            if (TransferEnd != null)
                TransferEnd(src, dst, transferredBytes, totalBytes, message);
        }

        protected void OnTransferProgress(string src, string dst, ulong transferredBytes, ulong totalBytes, string message)
        {
            if (TransferProgress != null)
                TransferProgress(src, dst, transferredBytes, totalBytes, message);
        }


        #endregion

        #region ISource - IDestination

        public abstract IEnumerable<IFolder> GetFolders();
        public abstract IEnumerable<IFolder> GetFolders(IFolder f);
        public abstract IEnumerable<IFile> GetFiles(IFolder f);
        public abstract IEnumerable<IFolder> GetFolders(string path);
        public abstract IEnumerable<IFile> GetFiles(string path);
        public abstract IEnumerable<IFile> GetFiles(IFolder f, Predicate<IFile> filter);
        public abstract IFolder GetRootFolder();

        #endregion

        #region IDisposable

        /// <summary>
        /// Finalization is suppressed because the cleanup has already run by this point.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private bool _isDisposed;

        /// <summary>
        /// Close runs only on a disposing call, and the flag is set only after Close returns. A
        /// second Dispose therefore does nothing, while a Close that throws leaves the object able
        /// to try again. Dispose(false) does nothing at all.
        /// </summary>
        public void Dispose(bool disposing)
        {
            if (!_isDisposed)
            {
                if (disposing)
                {
                    Close();
                    _isDisposed = true;
                }
            }
        }

        #endregion

        #region Properties

        public string Name { get; set; }
        /// <summary>
        /// The internal setter lets only code in this assembly change the state, and derived types
        /// may override how it is read.
        /// </summary>
        public virtual bool Connected { get; internal set; }

        #endregion

        #region Constructors
        /// <summary>
        /// Leaves connection caching off.
        /// </summary>
        public TransferProtocol(IServer server)
        {
            _server = server;
        }

        public TransferProtocol(IServer server, bool cacheConnection)
        {
            _server = server;
            _cacheConnection = cacheConnection;
        }

        #endregion
    }
}
