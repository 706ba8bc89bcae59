// Stand-in for Tamir.SharpSSH (Tamir.SharpSsh.Sftp): the SFTP client with PutDir and GetFileListDetails besides
// the SshTransferProtocolBase members. Hands on to SSH.NET's SftpClient (password login, any host key accepted);
// SSH.NET errors come out as jsch.SftpException (id 2 not found, 3 denied, 4 other).
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Threading;
using Renci.SshNet;
using Renci.SshNet.Common;
using Renci.SshNet.Sftp;
using Tamir.SharpSsh.jsch;

namespace Tamir.SharpSsh
{
    public class Sftp : SshTransferProtocolBase
    {
        private readonly string _host;
        private readonly string _user;
        private readonly string _password;
        private readonly int _port;
        private SftpClient _client;
        private SftpUploadAsyncResult _upload;
        private SftpDownloadAsyncResult _download;

        public Sftp(string sftpHost, string user, string password, int port)
        {
            _host = sftpHost;
            _user = user;
            _password = password;
            _port = port;
        }

        public override bool Connected
        {
            get { return _client != null && _client.IsConnected; }
        }

        public override void Connect()
        {
            _client = new SftpClient(_host, _port, _user, _password);
            _client.HostKeyReceived += (sender, e) => e.CanTrust = true;
            _client.Connect();
        }

        public override bool DirectoryExists(string path)
        {
            return Run(() => _client.Exists(path) && _client.GetAttributes(path).IsDirectory);
        }

        public override void Mkdir(string directory)
        {
            Run(() => _client.CreateDirectory(directory));
        }

        public override void Get(string fromFilePath, string toFilePath)
        {
            Run(() =>
            {
                int total = (int)_client.GetAttributes(fromFilePath).Size;
                using (FileStream stream = File.Create(toFilePath))
                    Transfer(fromFilePath, toFilePath, total, "Download", progress =>
                    {
                        _download = (SftpDownloadAsyncResult)_client.BeginDownloadFile(fromFilePath, stream, null, null, progress);
                        _client.EndDownloadFile(_download);
                        return _download.IsDownloadCanceled;
                    });
            });
        }

        public override void Put(string fromFilePath, string toFilePath)
        {
            Run(() =>
            {
                using (FileStream stream = File.OpenRead(fromFilePath))
                    Transfer(fromFilePath, toFilePath, (int)stream.Length, "Upload", progress =>
                    {
                        _upload = (SftpUploadAsyncResult)_client.BeginUploadFile(stream, toFilePath, null, null, progress);
                        _client.EndUploadFile(_upload);
                        return _upload.IsUploadCanceled;
                    });
            });
        }

        /// <summary>
        /// Raises the start, progress and end events around a transfer that returns whether it was cancelled.
        /// SSH.NET reports progress from pool threads: only rising counts are passed on, and none after the end.
        /// </summary>
        private void Transfer(string src, string dst, int total, string kind, Func<Action<ulong>, bool> run)
        {
            object gate = new object();
            int done = 0;
            bool ended = false;
            RaiseTransferStart(src, dst, 0, total, kind + " started.");
            bool cancelled = run(bytes =>
            {
                lock (gate)
                {
                    if (!ended && (int)bytes > done)
                        RaiseTransferProgress(src, dst, done = (int)bytes, total, kind + " in progress.");
                }
            });
            lock (gate)
                ended = true;
            RaiseTransferEnd(src, dst, cancelled ? done : total, total, kind + " finished.");
        }

        /// <summary>
        /// Puts the local directory as toDirectoryPath/&lt;directory name&gt;, with its files and subdirectories.
        /// </summary>
        public void PutDir(string directory, string toDirectoryPath)
        {
            string dest = toDirectoryPath + "/" + Path.GetFileName(directory);
            if (!DirectoryExists(dest))
                Mkdir(dest);
            foreach (string file in Directory.GetFiles(directory))
                Put(file, dest + "/" + Path.GetFileName(file));
            foreach (string subDirectory in Directory.GetDirectories(directory))
                PutDir(subDirectory, dest);
        }

        public override void Delete(string path)
        {
            Run(() => _client.DeleteFile(path));
        }

        public override string Pwd()
        {
            return Run(() => _client.WorkingDirectory);
        }

        /// <summary>
        /// Lists a remote directory, without "." and "..", as entries whose long name reads like "ls -l".
        /// </summary>
        public ArrayList GetFileListDetails(string path)
        {
            return Run(() =>
            {
                ArrayList entries = new ArrayList();
                foreach (ISftpFile file in _client.ListDirectory(path))
                {
                    if (file.Name != "." && file.Name != "..")
                        entries.Add(new ChannelSftp.LsEntry(file.Name, LongName(file)));
                }
                return entries;
            });
        }

        /// <summary>
        /// Stops the running upload or download: it ends early, without error.
        /// </summary>
        public override void Cancel()
        {
            SftpUploadAsyncResult upload = _upload;
            SftpDownloadAsyncResult download = _download;
            if (upload != null)
                upload.IsUploadCanceled = true;
            if (download != null)
                download.IsDownloadCanceled = true;
        }

        public override void Close()
        {
            SftpUploadAsyncResult upload = _upload;
            SftpDownloadAsyncResult download = _download;
            // A cancelled transfer is let stop first: disconnecting under it can leave it waiting for ever.
            if (upload != null && upload.IsUploadCanceled)
                SpinWait.SpinUntil(() => upload.IsCompleted);
            if (download != null && download.IsDownloadCanceled)
                SpinWait.SpinUntil(() => download.IsCompleted);
            if (_client != null)
                _client.Disconnect();
        }

        private static string LongName(ISftpFile file)
        {
            string type = file.IsDirectory ? "d" : file.IsSymbolicLink ? "l" : "-";
            string rights = string.Concat(
                file.OwnerCanRead ? "r" : "-", file.OwnerCanWrite ? "w" : "-", file.OwnerCanExecute ? "x" : "-",
                file.GroupCanRead ? "r" : "-", file.GroupCanWrite ? "w" : "-", file.GroupCanExecute ? "x" : "-",
                file.OthersCanRead ? "r" : "-", file.OthersCanWrite ? "w" : "-", file.OthersCanExecute ? "x" : "-");
            return string.Format(CultureInfo.InvariantCulture, "{0}{1} 1 {2} {3} {4} {5:MMM dd HH:mm} {6}", type, rights, file.UserId, file.GroupId, file.Length, file.LastWriteTime, file.Name);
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
            catch (SshException ex)
            {
                // Unlike jsch, whose SftpException carries the status code the server sent, this
                // stub picks the id from the SSH.NET exception type: only not-found (2) and
                // permission-denied (3) are kept, and every other SSH.NET error raised inside an
                // operation, connection losses included, becomes 4.
                int id = ex is SftpPathNotFoundException ? 2 : ex is SftpPermissionDeniedException ? 3 : 4;
                throw new jsch.SftpException(id, ex.Message);
            }
        }
    }
}
