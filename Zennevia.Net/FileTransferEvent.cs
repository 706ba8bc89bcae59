namespace Zennevia.Net
{
    /// <summary>
    /// Reports a file transfer: the bytes of this file sent so far and its size
    /// </summary>
    public delegate void FileTransferEvent(string src, string dst, ulong transferredBytes, ulong totalBytes, string message);
}
