/*
 * Maps a server's Protocol string to a transfer implementation and returns null for any protocol
 * it does not recognise, so callers must check the result.
 */
namespace Zennevia.Net
{
    /// <summary>
    /// The factory to produce transfer protocol object from the given protocol
    /// </summary>
    public static class TransferProtocolFactory
    {
        /// <summary>
        /// Creates the appropriate TransferProtocol object associated to the Protocol specified in the protocol attribute server
        /// </summary>
        /// <returns>TransferProtocol object</returns>
        public static ITransferProtocol Create(IServer server)
        {
            ITransferProtocol transferProtocol = null;
            switch (server.Protocol)
            {
                case "ftp://":
                    // Uses the constructor without cacheConnection.
                    transferProtocol = new Ftp(server);
                    break;
                case "sftp://":
                    transferProtocol = new Sftp(server);
                    break;
                default: 
                    transferProtocol = null;
                    break;
            }
            return transferProtocol;
        }
    }
}
