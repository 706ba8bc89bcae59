// Stand-in for AlexPilotti.FTPS (AlexPilotti.FTPS.Common.FTPException): the error every FTPSClient call
// throws. Plain: it carries the message and the FluentFTP, I/O, timeout or socket error it wraps.
using System;

namespace AlexPilotti.FTPS.Common
{
    public class FTPException : Exception
    {
        public FTPException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
