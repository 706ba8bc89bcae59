// Stand-in for the vendor's activation server (Licence.ProcessActivationCode posts to
// <ActivationUrl>aqd/aqdaccount/activation). Works itself, on HttpListener at 127.0.0.1 and a free port:
// every activation request is refused ("InvalidRegistration"); it never answers with a success.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Zennevia.Tests
{
    public sealed class LicenceServerStandIn : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();

        public LicenceServerStandIn()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();

            BaseAddress = "http://127.0.0.1:" + port + "/";
            _listener.Prefixes.Add(BaseAddress);
            _listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        /// <summary>
        /// The address to use as ActivationUrl, ending in "/".
        /// </summary>
        public string BaseAddress { get; private set; }

        /// <summary>
        /// The form fields of the last activation request.
        /// </summary>
        public Dictionary<string, string> LastForm { get; private set; }

        private void Serve()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = _listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }

                string reply = null;
                if (context.Request.HttpMethod == "POST" && context.Request.Url.AbsolutePath == "/aqd/aqdaccount/activation")
                {
                    using (StreamReader reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                    {
                        Dictionary<string, string> form = new Dictionary<string, string>();
                        foreach (string pair in reader.ReadToEnd().Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
                        {
                            string[] parts = pair.Split(new[] { '=' }, 2);
                            form[Unescape(parts[0])] = parts.Length > 1 ? Unescape(parts[1]) : string.Empty;
                        }
                        LastForm = form;
                    }
                    reply = "InvalidRegistration";
                }
                else
                {
                    context.Response.StatusCode = 404;
                }

                byte[] body = Encoding.UTF8.GetBytes(reply ?? string.Empty);
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
        }

        private static string Unescape(string text)
        {
            return Uri.UnescapeDataString(text.Replace('+', ' '));
        }

        public void Dispose()
        {
            _listener.Close();
        }
    }
}
