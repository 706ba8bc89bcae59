/*
 * A TransferProtocolException subtype whose two constructors hand the message, and optionally an
 * inner cause, straight to the base.
 */
using System;

namespace Zennevia.Net
{
    public class SftpException : TransferProtocolException
    {
        public SftpException(string Message) : base(Message)
        {

        }
        public SftpException(string Message, Exception innerException)
            : base(Message, innerException)
        {

        }
    }
}
