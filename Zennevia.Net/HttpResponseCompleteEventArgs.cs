using System;

namespace Zennevia.Net
{
    /// <summary>
    /// The reply of an HttpWebRequestHelper request
    /// </summary>
    public class HttpResponseCompleteEventArgs : EventArgs
    {
        /// <summary>
        /// Gets the body of the reply
        /// </summary>
        public string Response { get; internal set; }

        /// <summary>
        /// Gets the error of the request, null on success
        /// </summary>
        public Exception Error { get; internal set; }
    }
}
