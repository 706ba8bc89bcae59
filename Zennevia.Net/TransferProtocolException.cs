/*
 * Exception whose two constructors pass the message, and optionally the inner exception, unchanged
 * to Exception; FtpException and SftpException derive from it.
 */
using System;

namespace Zennevia.Net
{
    public class TransferProtocolException : Exception
    {
        public TransferProtocolException(string Message) : base(Message)
        {

        }

        public TransferProtocolException(string Message, Exception innerException) : base(Message, innerException)
        {

        }
    }
}
