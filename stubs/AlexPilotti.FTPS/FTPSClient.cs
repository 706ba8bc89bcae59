// Stand-in for AlexPilotti.FTPS (AlexPilotti.FTPS.Client): FTPSClient with Connect, MakeDir, GetFile, PutFile,
// PutFiles, DirectoryExists, SetCurrentDirectory, GetCurrentDirectory, GetDirectoryList, DeleteFile and Close;
// ESSLSupportMode, ETransferActions, FileTransferCallback, DirectoryListItem. Hands on to FluentFTP.
// Connections are plain text (no encryption); errors come out as FTPException.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using AlexPilotti.FTPS.Common;
using FluentFTP;

namespace AlexPilotti.FTPS.Client
{
    public enum ESSLSupportMode
    {
        ClearText
    }

    public enum ETransferActions
    {
        FileUploadingStatus
    }

    public delegate void FileTransferCallback(FTPSClient sender, ETransferActions action, string localObjectName, string remoteObjectName, ulong fileTransmittedBytes, ulong? fileTransferSize, ref bool cancel);

    public class DirectoryListItem
    {
        public string Name { get; set; }
        public bool IsDirectory { get; set; }
    }

    public class FTPSClient
    {
        private FtpClient _client;

        public void Connect(string hostname, int port, NetworkCredential credential, int? timeout)
        {
            Run(() =>
            {
                _client = new FtpClient(hostname, credential, port);
                _client.Config.EncryptionMode = FtpEncryptionMode.None;
                if (timeout.HasValue)
                    _client.Config.ConnectTimeout = timeout.Value;
                _client.Connect();
            });
        }

        public void Connect(string hostname, NetworkCredential credential, ESSLSupportMode sslSupportMode, int? timeout)
        {
            Connect(hostname, 21, credential, timeout);
        }

        /// <summary>
        /// Sends a single MKD: the parent must exist.
        /// </summary>
        public void MakeDir(string remoteDirectoryName)
        {
            Run(() =>
            {
                FtpReply reply = _client.Execute("MKD " + remoteDirectoryName);
                if (!reply.Success)
                    throw new FTPException(reply.ErrorMessage, null);
            });
        }

        public void GetFile(string remoteFileName, string localFileName)
        {
            Run(() => Check(_client.DownloadFile(localFileName, remoteFileName, FtpLocalExists.Overwrite), remoteFileName));
        }

        /// <summary>
        /// Reports the bytes sent so far to the callback; its cancel flag is not read (the callers never set it).
        /// </summary>
        public void PutFile(string localFileName, string remoteFileName, FileTransferCallback transferCallback)
        {
            ulong size = (ulong)new FileInfo(localFileName).Length;
            bool cancel = false;
            Run(() => Check(_client.UploadFile(localFileName, remoteFileName, FtpRemoteExists.Overwrite, false, FtpVerify.None, progress =>
            {
                if (transferCallback != null && progress.TransferredBytes > 0)
                    transferCallback(this, ETransferActions.FileUploadingStatus, localFileName, remoteFileName, (ulong)progress.TransferredBytes, size, ref cancel);
            }), localFileName));
        }

        /// <summary>
        /// Uploads the content of a local directory, subdirectories included, to the current remote
        /// directory; recursive is not read, as the only caller passes true.
        /// </summary>
        public void PutFiles(string localDirectory, bool recursive)
        {
            Run(() =>
            {
                string remoteDirectory = _client.GetWorkingDirectory();
                List<FtpResult> results = _client.UploadDirectory(localDirectory, remoteDirectory, FtpFolderSyncMode.Update, FtpRemoteExists.Overwrite);
                FtpResult failed = results.FirstOrDefault(r => r.IsFailed);
                if (failed != null)
                    throw new FTPException(failed.Exception != null ? failed.Exception.Message : failed.LocalPath, failed.Exception);
            });
        }

        public bool DirectoryExists(string remoteDirectoryName)
        {
            return Run(() => _client.DirectoryExists(remoteDirectoryName));
        }

        public void SetCurrentDirectory(string remoteDirectoryName)
        {
            Run(() => _client.SetWorkingDirectory(remoteDirectoryName));
        }

        public string GetCurrentDirectory()
        {
            return Run(() => _client.GetWorkingDirectory());
        }

        public IList<DirectoryListItem> GetDirectoryList(string remoteDirectoryName)
        {
            return Run(() => _client.GetListing(remoteDirectoryName)
                .Select(i => new DirectoryListItem { Name = i.Name, IsDirectory = i.Type == FtpObjectType.Directory })
                .ToList());
        }

        public void DeleteFile(string remoteFileName)
        {
            Run(() => _client.DeleteFile(remoteFileName));
        }

        /// <summary>
        /// Disconnects; may be called again, or from another thread during a transfer.
        /// </summary>
        public void Close()
        {
            FtpClient client = _client;
            if (client != null)
                Run(() => client.Disconnect());
        }

        private static void Check(FtpStatus status, string path)
        {
            if (status == FtpStatus.Failed)
                throw new FTPException("Transfer failed: " + path, null);
        }

        private static void Run(Action action)
        {
            Run<object>(() => { action(); return null; });
        }

        private static T Run<T>(Func<T> function)
        {
            try
            {
                return function();
            }
            catch (Exception ex) when (ex is FluentFTP.Exceptions.FtpException || ex is IOException || ex is TimeoutException || ex is SocketException)
            {
                throw new FTPException(ex.Message, ex);
            }
        }
    }
}
