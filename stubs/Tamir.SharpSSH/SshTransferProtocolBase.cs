// Stand-in for Tamir.SharpSSH (Tamir.SharpSsh): FileTransferEvent and SshTransferProtocolBase with the transfer
// events, Connected, Connect, DirectoryExists, Mkdir, Get, Put, Delete, Pwd, Cancel and Close. Plain: the work
// is done by the Sftp class, which hands on to SSH.NET.
namespace Tamir.SharpSsh
{
    public delegate void FileTransferEvent(string src, string dst, int transferredBytes, int totalBytes, string message);

    public abstract class SshTransferProtocolBase
    {
        public event FileTransferEvent OnTransferStart;
        public event FileTransferEvent OnTransferEnd;
        public event FileTransferEvent OnTransferProgress;

        public abstract bool Connected { get; }
        public abstract void Connect();
        public abstract bool DirectoryExists(string path);
        public abstract void Mkdir(string directory);
        public abstract void Get(string fromFilePath, string toFilePath);
        public abstract void Put(string fromFilePath, string toFilePath);
        public abstract void Delete(string path);
        public abstract string Pwd();
        public abstract void Cancel();
        public abstract void Close();

        protected void RaiseTransferStart(string src, string dst, int transferredBytes, int totalBytes, string message)
        {
            if (OnTransferStart != null)
                OnTransferStart(src, dst, transferredBytes, totalBytes, message);
        }

        protected void RaiseTransferEnd(string src, string dst, int transferredBytes, int totalBytes, string message)
        {
            if (OnTransferEnd != null)
                OnTransferEnd(src, dst, transferredBytes, totalBytes, message);
        }

        protected void RaiseTransferProgress(string src, string dst, int transferredBytes, int totalBytes, string message)
        {
            if (OnTransferProgress != null)
                OnTransferProgress(src, dst, transferredBytes, totalBytes, message);
        }
    }
}
