/*
 * Implements the transfer contract over SFTP by wrapping a SharpSsh client that exists only after
 * Connect. Connect builds the client from the server settings and bridges its transfer callbacks
 * into the base class's events. It then connects and raises the connected notification. Get, Put,
 * PutDirectory, Delete and GetFolders(string) turn any failure into an SftpException carrying a
 * message through ThrowException. Folder listings build TransferProtocolFolder objects from the
 * long-form entries the client returns.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Zennevia.Net;
using Tamir.SharpSsh;
using Zennevia.IO;
using System.Runtime.InteropServices;
using Tamir.SharpSsh.jsch;

namespace Zennevia.Net
{
    /// <summary>
    /// Provides access to sftp server
    /// </summary>
    public class Sftp : TransferProtocol
    {
        /// <summary>
        /// Null until Connect runs with a non-empty host. Every member except Connected and Close
        /// dereferences it unchecked, so they must follow a successful Connect.
        /// </summary>
        private SshTransferProtocolBase _sftp;

        /// <summary>
        /// Initializes a new instance of the Sftp class.
        /// </summary>
        public Sftp(IServer server)
            : base(server)
        {
        }

        /// <summary>
        /// The three handlers forward one client callback each unchanged, except that the byte
        /// counts are cast from int to ulong for the base class.
        /// </summary>
        void Sftp_OnTransferStart(string src, string dst, int transferredBytes, int totalBytes, string message)
        {
            OnTransferStart(src, dst, (ulong)transferredBytes, (ulong)totalBytes, message);
        }

        void Sftp_OnTransferEnd(string src, string dst, int transferredBytes, int totalBytes, string message)
        {
            OnTransferEnd(src, dst, (ulong)transferredBytes, (ulong)totalBytes, message);
        }

        void Sftp_OnTransferProgress(string src, string dst, int transferredBytes, int totalBytes, string message)
        {
            OnTransferProgress(src, dst, (ulong)transferredBytes, (ulong)totalBytes, message);
        }

        #region Properties
        public override Boolean Connected
        {
            get
            {
                // False before Connect, or when Connect returned early on an empty host; otherwise
                // the client's own state.
                if (_sftp != null)
                    return _sftp.Connected;
                return false;
            }
            // The setter ignores its value, so Connected always reflects the client.
            internal set
            {
            }

        }
        #endregion

        #region Methods

        /// <summary>
        /// Connects to sftp server
        /// </summary>
        public override void Connect()
        {
            // An empty or null host makes Connect do nothing: no event fires and _sftp keeps its
            // previous value.
            if (!string.IsNullOrEmpty(_server.Host))
            {
                OnStartConnection();
                // Each call builds a new client, and the handlers are attached to that instance
                // before it connects.
                _sftp = Create();
                _sftp.OnTransferStart += new Tamir.SharpSsh.FileTransferEvent(Sftp_OnTransferStart);
                _sftp.OnTransferEnd += new Tamir.SharpSsh.FileTransferEvent(Sftp_OnTransferEnd);
                _sftp.OnTransferProgress += new Tamir.SharpSsh.FileTransferEvent(Sftp_OnTransferProgress);
                _sftp.Connect();
                // Reached only if the client connected without throwing. A failed connect
                // propagates unwrapped after StartConnection has already fired.
                OnConnected();
            }
        }

        /// <summary>
        /// Creates a sftp client
        /// </summary>
        /// <returns>Sftp client object</returns>
        protected SshTransferProtocolBase Create()
        {
            string password = _server.Password;
            // A SecurePassword, when present, overrides the plain Password.
            if (_server.SecurePassword != null)
            {
                // The secure string is copied into an unmanaged BSTR and read back as a managed
                // string. The BSTR is zeroed and freed in finally even if reading fails.
                IntPtr unmanagedString = Marshal.SecureStringToBSTR(_server.SecurePassword);
                try
                {
                    password = Marshal.PtrToStringBSTR(unmanagedString);
                }
                finally
                {
                    Marshal.ZeroFreeBSTR(unmanagedString);
                }

            }
            // A null Port means 22, so a server with Port unset connects on 22 while Port 2222 is
            // used as given.
            return new Tamir.SharpSsh.Sftp(_server.Host, _server.Login, password, _server.Port.HasValue ? _server.Port.Value : 22);
        }

        /// <summary>
        /// Checks if the given directory exists on the server
        /// </summary>
        /// <param name="dirPath">The directory path</param>
        /// <returns>True if the directory exists</returns>
        public override bool DirectoryExists(string dirPath)
        {
            // Unlike the transfer methods, DirectoryExists and MakeDir let client exceptions pass
            // through without ThrowException.
            return _sftp.DirectoryExists(dirPath);
        }

        /// <summary>
        /// Creates directory, if it does not exists
        /// </summary>
        public override void MakeDir(string dir)
        {
            _sftp.Mkdir(dir);
        }

        /// <summary>
        /// Gets a file from the sftp server
        /// </summary>
        /// <param name="fromFilePath">The file to retrieve from the server</param>
        /// <param name="toFilePath">The destination file</param>
        public override void Get(string fromFilePath, string toFilePath)
        {
            try
            {
                _sftp.Get(fromFilePath, toFilePath);
            }
            catch (Exception ex)
            {
                ThrowException(ex);
            }
        }

        /// <summary>
        /// Puts a file to the server
        /// </summary>
        public override void Put(string file, string toDestinationPath)
        {
            try
            {
                _sftp.Put(file, toDestinationPath);
            }
            catch (Exception ex)
            {
                ThrowException(ex);
            }
        }

        /// <summary>
        /// Puts recursively a directory to the server
        /// </summary>
        public override void PutDirectory(string directory, string toDirectoryPath)
        {
            try
            {
                // The local source folder is checked first. The cast relies on Create always
                // building a Tamir.SharpSsh.Sftp.
                if (Directory.Exists(directory))
                {
                    ((Tamir.SharpSsh.Sftp)_sftp).PutDir(directory, toDirectoryPath);
                }
                else
                {
                    // Caught by the catch below and passed to ThrowException like any client
                    // failure.
                    throw new SftpException("Directory " + directory + " does not exist");
                }
            }
            catch (Exception ex)
            {
                ThrowException(ex);
            }
        }

        /// <summary>
        /// Deletes a file on the sftp server
        /// </summary>
        /// <param name="file">The file to remove from the server</param>
        public override void Delete(string file)
        {
            try
            {
                _sftp.Delete(file);
            }
            catch (Exception ex)
            {
                ThrowException(ex);
            }
        }


        #endregion

        /// <summary>
        /// Throw a specific exception
        /// </summary>
        /// <param name="param">Python-like params</param>
        protected void ThrowException(Exception ex, params object[] param)
        {
            // A client SftpException keeps its message, except id 2, which gets the fixed
            // not-found text. Any other exception is rethrown with its Message. The new exception
            // has no inner exception, so the original type and stack trace are dropped, and the
            // method always throws.
            if (ex is Tamir.SharpSsh.jsch.SftpException)
            {
                Tamir.SharpSsh.jsch.SftpException sftpEx = (Tamir.SharpSsh.jsch.SftpException)ex;
                if (sftpEx.id == 2)
                {
                    throw new SftpException(string.Format("File or directory does not exist."));
                }
                else { throw new SftpException(sftpEx.message); }
            }
            else
            {
                throw new SftpException(ex.Message);
            }
        }

        

        public override IEnumerable<IFolder> GetFolders()
        {
            throw new NotImplementedException();
        }

        public override IEnumerable<IFolder> GetFolders(Zennevia.IO.IFolder folder)
        {
            // AbsolutePath wins when non-empty, else RelativePath. A null RelativePath returns an
            // empty list, while an empty one reaches GetFolders(string) and lists the working
            // directory.
            string path = string.IsNullOrEmpty(folder.AbsolutePath ) ? folder.RelativePath : folder.AbsolutePath;
            return path == null ? new IFolder[]{} : this.GetFolders(path);

        }

        public override IEnumerable<IFile> GetFiles(IFolder folder)
        {
            throw new NotImplementedException();
        }

        public override IEnumerable<IFile> GetFiles(IFolder folder, Predicate<IFile> filter)
        {
            throw new NotImplementedException();            
        }

        public override IFolder GetRootFolder()
        {
            // The client's working directory serves as root, named by its last segment except for
            // "/". For example, /home/user gives Name user.
            string path = _sftp.Pwd();
            return new TransferProtocolFolder { Name = path == "/" ? path : Path.GetFileName(path), AbsolutePath= path};

        }
        public override IEnumerable<IFolder> GetFolders(string path)
        {
            try
            {
                List<IFolder> folders = new List<IFolder>();

                if (string.IsNullOrEmpty(path))
                    path = _sftp.Pwd();
                
                // Each entry's long name follows the ls -l layout, whose first character is the
                // entry type.
                foreach (ChannelSftp.LsEntry entry in ((Tamir.SharpSsh.Sftp)_sftp).GetFileListDetails(path))
                {
                    if (entry.getLongname().startsWith("d"))
                    {
                        // A slash is added only if missing, so both /data and /data/ yield
                        // /data/photos for entry photos.
                        var folderPath = path.EndsWith("/") ? path : path + "/";
                        folders.Add(new TransferProtocolFolder() { AbsolutePath = folderPath + entry.getFilename(), Name = entry.getFilename() });
                    }
                }

                return folders;
            }
            catch (Exception ex)
            {
                ThrowException(ex);
            }
            // Only here for the compiler, since ThrowException always throws.
            return new IFolder[] { };
        }

        public override IEnumerable<IFile> GetFiles(string path)
        {
            throw new NotImplementedException();
        } 
        #region IDisposable Members

        /// <summary>
        /// Cancel then Close, with any exception swallowed, so Close never throws, whether before
        /// Connect or when called twice.
        /// </summary>
        public override void Close()
        {
            try
            {
                if (_sftp != null)
                {
                    _sftp.Cancel();
                    _sftp.Close();
                }
            }
            catch (Exception)
            {
            }
        }

        #endregion
    }


}
