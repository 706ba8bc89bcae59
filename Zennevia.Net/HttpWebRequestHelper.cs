using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;

namespace Zennevia.Net
{
    /// <summary>
    /// Handles the end of an asynchronous HTTP request
    /// </summary>
    public delegate void HttpResponseCompleteEventHandler(HttpResponseCompleteEventArgs e);

    /// <summary>
    /// Sends form values to an address on a worker thread and reports the reply through ResponseComplete
    /// </summary>
    public class HttpWebRequestHelper
    {
        #region Fields

        private Uri _uri;
        private string _method;

        #endregion

        #region Constructors inits

        /// <summary>
        /// Initializes a new instance of the HttpWebRequestHelper class.
        /// </summary>
        /// <param name="uri">The address to call</param>
        /// <param name="method">The HTTP method, such as "POST"</param>
        /// <param name="values">The form values to send</param>
        public HttpWebRequestHelper(Uri uri, string method, params KeyValuePair<string, string>[] values)
        {
            _uri = uri;
            _method = method;
            PostValues = new Dictionary<string, string>();
            foreach (KeyValuePair<string, string> value in values)
                PostValues.Add(value.Key, value.Value);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the form values sent with the request
        /// </summary>
        public IDictionary<string, string> PostValues { get; private set; }

        #endregion

        #region Events

        /// <summary>
        /// Raised once on the worker thread, with the reply or the error
        /// </summary>
        public event HttpResponseCompleteEventHandler ResponseComplete;

        #endregion

        #region Methods

        /// <summary>
        /// Starts the request on a worker thread and returns at once
        /// </summary>
        public void ExecuteAsynch()
        {
            ThreadPool.QueueUserWorkItem(state => Execute());
        }

        /// <summary>
        /// Sends the values as an url-encoded UTF-8 form and reads the reply. Errors are given to the
        /// handlers, never thrown.
        /// </summary>
        private void Execute()
        {
            HttpResponseCompleteEventArgs args = new HttpResponseCompleteEventArgs();
            try
            {
                byte[] body = Encoding.UTF8.GetBytes(string.Join("&", PostValues.Select(v => Uri.EscapeDataString(v.Key) + "=" + Uri.EscapeDataString(v.Value ?? string.Empty)).ToArray()));
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(_uri);
                request.Method = _method;
                request.ContentType = "application/x-www-form-urlencoded; charset=utf-8";
                request.ContentLength = body.Length;
                using (Stream stream = request.GetRequestStream())
                    stream.Write(body, 0, body.Length);
                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                using (StreamReader reader = new StreamReader(response.GetResponseStream()))
                    args.Response = reader.ReadToEnd();
            }
            catch (Exception ex)
            {
                args.Error = ex;
            }

            if (ResponseComplete != null)
                ResponseComplete(args);
        }

        #endregion
    }
}
