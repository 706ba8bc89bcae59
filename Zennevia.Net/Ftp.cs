/*
 * Adapts the FTPSClient library to the TransferProtocol base, so callers can connect, upload,
 * download, create and delete remote paths and list folders through one interface. Each instance
 * creates one FTPSClient and keeps it for its lifetime; Connect must run before any other call,
 * and Close ends the session and clears the Connected flag. Most operations catch the library's
 * FTPException and rethrow it as Zennevia.Net.FtpException, carrying only the message.
 * PutDirectory and folder listing rely on the session's current remote directory, and PutDirectory
 * changes it.
 */
using System;
using System.IO;
using System.Net;
using Zennevia.IO;
using Zennevia.Net;
using AlexPilotti.FTPS.Client;
using AlexPilotti.FTPS.Common;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using System.Linq;

namespace Zennevia.Net
{
    /// <summary>
    /// Provides access to ftp server
    /// </summary>
    public class Ftp : TransferProtocol
    {
        #region Fields

        /// <summary>
        /// The timeout time
        /// </summary>
        private int? timeOut = 5000;
        /// <summary>
        /// Client shared by every method, so each Ftp object owns one session.
        /// </summary>
        FTPSClient _ftp; 
        #endregion
        #region Constructors inits

        /// <summary>
        /// Initializes a new instance of the Ftp class.
        /// </summary>
        public Ftp(IServer server)
            : base(server)
        {
            _ftp = new FTPSClient();
        }

        /// <summary>
        /// Initializes a new instance of the Ftp class with a cached connection
        /// </summary>
        public Ftp(IServer server, bool cacheConnection)
            : base(server, cacheConnection)
        {
            _ftp = new FTPSClient();
        } 
        #endregion
        #region Methods

        /// <summary>
        /// Connect to ftp server
        /// </summary>
        public override void Connect()
        {
            if (_ftp != null)
            {
                // Raised before credentials are built, so listeners hear of the attempt even if
                // the connection later throws.
                OnStartConnection();


                System.Net.NetworkCredential networkCredential = new System.Net.NetworkCredential(_server.Login, _server.Password);
                // Plain Login and Password are the default, and a non-null SecurePassword replaces
                // the password. The unmanaged copy is zeroed and freed in finally, even if
                // building the credential throws.
                if (_server.SecurePassword != null)
                {
                    IntPtr unmanagedString = Marshal.SecureStringToBSTR(_server.SecurePassword);
                    try
                    {
                        networkCredential = new System.Net.NetworkCredential(_server.Login, Marshal.PtrToStringBSTR(unmanagedString));
                    }
                    finally
                    {
                        Marshal.ZeroFreeBSTR(unmanagedString);
                    }
                }

                // With an explicit port, the overload that takes a port is used; without one, the
                // call requests ClearText mode.
                if (_server.Port != null)
                    _ftp.Connect(_server.Host, _server.Port.Value, networkCredential, this.timeOut);
                else
                    _ftp.Connect(_server.Host, networkCredential, ESSLSupportMode.ClearText, timeOut);


                // Set only after Connect returns, so a connection error leaves Connected unchanged
                // and OnConnected unraised.
                Connected = true;

                OnConnected();
            }
        }


        /// <summary>
        /// Creates directory, if it does not exists
        /// </summary>
        public override void MakeDir(string dirPath)
        {
            try
            {
                _ftp.MakeDir(dirPath);
            }
            catch (FTPException ex)
            {
                throw new Zennevia.Net.FtpException(ex.Message);
            }
        }

        /// <summary>
        /// Gets a file from the ftp server
        /// </summary>
        /// <param name="fromFilePath">The file to retrieve from the server</param>
        public override void Get(string fromFilePath, string toFilePath)
        {
            try
            {
                _ftp.GetFile(fromFilePath, toFilePath);
            }
            catch (FTPException ex)
            {
                throw new Zennevia.Net.FtpException(ex.Message);
            }
        }

        /// <summary>
        /// Puts a file to the server
        /// </summary>
        /// <param name="filePath">The local file to upload</param>
        /// <param name="toFilePath">The distant file to upload</param>
        public override void Put(string filePath, string toFilePath)
        {
            try
            {
                FileInfo info = new FileInfo(filePath);
                // The file length is read once, before the upload, and reported as both the total
                // size and the final byte count. If PutFile throws, the end event is not raised.
                OnTransferStart(filePath, toFilePath, 0,(ulong) info.Length, "Start transfer");
                _ftp.PutFile(filePath, toFilePath, OnTransfer);
                OnTransferEnd(filePath, toFilePath, (ulong)info.Length, (ulong)info.Length, "Transfer Ended");

            }
            catch (FTPException ex)
            {
                throw new Zennevia.Net.FtpException(ex.Message);
            }
        }
        /// <summary>
        /// Relays each library progress callback to OnTransferProgress and reports an unknown total
        /// size as 0. The cancel flag is never changed here.
        /// </summary>
        private void OnTransfer(FTPSClient sender, ETransferActions action, string localObjectName, string remoteObjectName, ulong fileTransmittedBytes, ulong? fileTransferSize, ref bool cancel)
        {
            OnTransferProgress(localObjectName, remoteObjectName, fileTransmittedBytes, fileTransferSize.HasValue ? fileTransferSize.Value : 0, "Progress");
        }

        /// <summary>
        /// Checks if the given directory exists on the server
        /// </summary>
        /// <param name="dirPath">The directory path</param>
        /// <returns>True if the directory exists</returns>
        public override bool DirectoryExists(string dirPath)
        {
            // Not wrapped, so a library FTPException reaches the caller unchanged.
            return _ftp.DirectoryExists(dirPath);
        }

        /// <summary>
        /// Puts recursively a directory to the server
        /// </summary>
        /// <param name="directory">The directory to put on the server</param>
        /// <param name="toDirectoryPath">The destination directory</param>
        public override void PutDirectory(string directory, string toDirectoryPath)
        {
            try
            {
                if (!string.IsNullOrEmpty(toDirectoryPath))
                    _ftp.SetCurrentDirectory(toDirectoryPath);
                
                // Example: directory "/home/me/logs" with toDirectoryPath "/backup" gives dest
                // "/backup/logs"; an empty toDirectoryPath gives "/logs".
                string dest = toDirectoryPath + "/" + Path.GetFileName(directory);

                try
                {
                    // Any exception here, not only FTPException, is treated as a missing
                    // directory, which is then created and entered.
                    _ftp.SetCurrentDirectory(dest);
                }
                catch (Exception)
                {
                    _ftp.MakeDir(dest);
                    _ftp.SetCurrentDirectory(dest);
                }

                // Uploads the local directory's contents into the current directory, passing true
                // as the recursion flag. The session is left in dest afterwards, which affects
                // later relative paths.
                _ftp.PutFiles(directory, true);
            }
            catch (FTPException ex)
            {
                throw new Zennevia.Net.FtpException(ex.Message);
            }
        }

        /// <summary>
        /// Deletes a file on the ftp server
        /// </summary>
        /// <param name="file">The file to remove from the server</param>
        public override void Delete(string file)
        {
            try
            {
                _ftp.DeleteFile(file);
            }
            catch (FTPException ex)
            {
                throw new Zennevia.Net.FtpException(ex.Message);
            }
        }

        #endregion

        #region TransferProtocol override

        public override IEnumerable<IFolder> GetFolders()
        {
            throw new NotImplementedException();
        }

        public override IEnumerable<IFolder> GetFolders(string path)
        {
            try
            {
                // A null or empty path lists the session's current directory.
                if (string.IsNullOrEmpty(path))
                    path = _ftp.GetCurrentDirectory();
                // Ensures exactly one separator before child names: "/pub" and "/pub/" both give
                // children such as "/pub/docs".
                string abspath = path.EndsWith("/") ? path : path + "/";
                // Only directory entries are kept. The listing call runs here, but the Where and
                // Select projection runs lazily when the result is enumerated.
                return _ftp.GetDirectoryList(path).Where(f => f.IsDirectory).Select(f=> new TransferProtocolFolder() {Name = f.Name, AbsolutePath= abspath+f.Name});
            }
            catch (FTPException ex)
            {
                throw new Zennevia.Net.FtpException(ex.Message);
            }
        }

        public override IEnumerable<IFolder> GetFolders(Zennevia.IO.IFolder folder)
        {
            // AbsolutePath is used first; if it is empty, RelativePath is used, and if both are
            // empty the current directory is listed.
            string path = string.IsNullOrEmpty(folder.AbsolutePath) ? folder.RelativePath : folder.AbsolutePath;
            return this.GetFolders(path);
        }

        public override IEnumerable<IFile> GetFiles(IFolder folder)
        {
            throw new NotImplementedException();
        }

        public override IEnumerable<IFile> GetFiles(string path)
        {
            TransferProtocolFolder folder = new TransferProtocolFolder(path);
            return this.GetFiles(folder);
        }
        public override IEnumerable<IFile> GetFiles(IFolder folder, Predicate<IFile> filter)
        {
            throw new NotImplementedException();
        }

        #endregion


        public override IFolder GetRootFolder()
        {
            string path = _ftp.GetCurrentDirectory();
            // The current directory is taken as the root. "/" keeps its own name; otherwise the
            // last segment is used, so "/home/user" is named "user".
            return new TransferProtocolFolder { Name = path == "/" ? path : Path.GetFileName(path), AbsolutePath = path };
        }

        public override void Close()
        {
            if (_ftp != null)
            {
                _ftp.Close();
                // Cleared only after Close returns; if Close throws, the flag stays set.
                this.Connected = false;
            }
        }
    }
}
