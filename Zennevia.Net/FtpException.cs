/*
 * A TransferProtocolException subtype whose two constructors hand the message, and optionally an
 * inner cause, straight to the base.
 */
using System;

namespace Zennevia.Net
{
    public class FtpException : TransferProtocolException
    {

        public FtpException(string Message) : base(Message)
        {

        }
        public FtpException(string Message, Exception innerException)
            : base(Message, innerException)
        {

        }
    }
}
