/*
 * Starts loopback FTP and SFTP server processes and runs the Zennevia.Net transfer, HTTP helper
 * and server-list tests against them. NetServers makes a temporary folder, writes the Python FTP
 * script and an sshd config with a fresh host key, and launches both servers. It blocks until each
 * port accepts a TCP connection. xUnit creates one instance per test class and hands it to
 * NetTests through IClassFixture. TransfersFilesAndFolders drives one ITransferProtocol per
 * protocol through connect, listing, upload, download, delete, directory upload and close, and
 * checks the results on the local disk the servers serve from. Dispose kills the processes and
 * removes what the tests left in the SFTP home and in the temporary folder.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security;
using System.Text;
using System.Threading;
using System.Xml.Serialization;
using Xunit;
using Zennevia.IO;
using Zennevia.Net;

namespace Zennevia.Tests
{
    // Local FTP (pyftpdlib, login directory "/home") and SFTP (sshd, login directory the test user's home) servers on
    // free 127.0.0.1 ports. .ci/run installs both packages and makes the test-only account User.
    public sealed class NetServers : IDisposable
    {
        /// <summary>
        /// SftpHome is the account's home, where sshd places the login, so CleanSftpHome and the
        /// SFTP half of the transfer test build their paths under it.
        /// </summary>
        public const string User = "zennevianet", Password = "net-test-only", SftpHome = "/home/" + User;

        /// <summary>
        /// The script reads the port from argv 1, the served root from argv 2, and the user and
        /// password from argv 3 and 4, in the order Start passes them. on_login moves each session
        /// to /home, so listings begin in Dir/ftp/home rather than at the served root.
        /// </summary>
        private const string FtpScript = @"import sys
from pyftpdlib.authorizers import DummyAuthorizer
from pyftpdlib.handlers import FTPHandler
from pyftpdlib.servers import FTPServer
a = DummyAuthorizer(); a.add_user(sys.argv[3], sys.argv[4], sys.argv[2], perm='elradfmwMT')
class H(FTPHandler):
    authorizer = a
    def on_login(self, username):
        self.fs.cwd = '/home'
FTPServer(('127.0.0.1', int(sys.argv[1])), H).serve_forever()
";

        /// <summary>
        /// Holds every process Start launches, so Dispose can kill each one.
        /// </summary>
        private readonly List<Process> _processes = new List<Process>();

        public NetServers()
        {
            // Creating Dir/ftp/home/sub gives the FTP login folder the single subfolder that the
            // transfer test expects from GetFolders("").
            Directory.CreateDirectory(Path.Combine(Dir, "ftp", "home", "sub"));
            // SftpHome is a fixed path outside Dir, so the names the transfer test creates there
            // are removed before the run as well as after it.
            CleanSftpHome();
            Directory.CreateDirectory(Path.Combine(SftpHome, "sub"));
            File.WriteAllText(Path.Combine(Dir, "ftp.py"), FtpScript);
            FtpPort = FreePort();
            // The arguments are passed in the script's argv order: port, served root, user,
            // password.
            Start("/usr/bin/python3", string.Join(" ", Path.Combine(Dir, "ftp.py"), FtpPort, Path.Combine(Dir, "ftp"), User, Password), FtpPort);

            string key = Path.Combine(Dir, "hostkey"), config = Path.Combine(Dir, "sshd_config");
            // The ed25519 host key is generated with an empty passphrase into Dir. The call waits
            // for ssh-keygen to exit, because sshd reads the key when it starts.
            Process.Start(new ProcessStartInfo("/usr/bin/ssh-keygen", "-q -t ed25519 -N \"\" -f " + key) { UseShellExecute = false }).WaitForExit();
            SftpPort = FreePort();
            // The config binds sshd to loopback on the probed port, keeps its pid file inside Dir,
            // admits only the test account and serves SFTP in-process through internal-sftp.
            File.WriteAllText(config, "Port " + SftpPort + "\nListenAddress 127.0.0.1\nHostKey " + key + "\nPidFile " + Path.Combine(Dir, "sshd.pid") +
                "\nPasswordAuthentication yes\nKbdInteractiveAuthentication no\nUsePAM yes\nAllowUsers " + User + "\nSubsystem sftp internal-sftp\n");
            // -D keeps sshd in the foreground, so the Process object tracks it and Kill stops it.
            // -e sends its log to stderr, which Start drains.
            Start("/usr/sbin/sshd", "-D -e -f " + config, SftpPort);
        }

        /// <summary>
        /// The initializer runs before the constructor body, so the constructor can already build
        /// paths under Dir. The random name gives each instance its own folder.
        /// </summary>
        public string Dir { get; } = Path.Combine(Path.GetTempPath(), "net-" + Path.GetRandomFileName());
        public int FtpPort { get; private set; }
        public int SftpPort { get; private set; }

        /// <summary>
        /// Binds port 0 on loopback so the OS assigns a free port, reads the assigned number and
        /// releases the port. The caller can then hand that number to a server that binds it later.
        /// </summary>
        public static int FreePort()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        /// <summary>
        /// Starts a server and waits until it accepts connections on its port.
        /// </summary>
        private void Start(string program, string arguments, int port)
        {
            // Both output streams are redirected and read asynchronously by empty handlers. This
            // keeps the child from blocking on a full pipe while its log is thrown away.
            Process process = Process.Start(new ProcessStartInfo(program, arguments)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            });
            process.OutputDataReceived += (s, e) => { };
            process.ErrorDataReceived += (s, e) => { };
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();
            _processes.Add(process);
            // Polls up to 100 times at 100 ms, about ten seconds in all. Each attempt opens and
            // closes a TcpClient, and the first successful connect returns.
            for (int i = 0; i < 100; i++)
            {
                try
                {
                    using (new TcpClient("127.0.0.1", port))
                        return;
                }
                catch (SocketException)
                {
                    Thread.Sleep(100);
                }
            }
            // Reached only when every connection attempt in the polling window failed.
            throw new InvalidOperationException(program + " did not start");
        }

        /// <summary>
        /// Deletes the folders and files that the transfer test creates under SftpHome. File.Delete
        /// does nothing for a missing file, so only the folders need an existence check.
        /// </summary>
        private static void CleanSftpHome()
        {
            foreach (string name in new[] { "sub", "made", "tree" })
                if (Directory.Exists(Path.Combine(SftpHome, name)))
                    Directory.Delete(Path.Combine(SftpHome, name), true);
            foreach (string name in new[] { "a.bin", "b.txt" })
                File.Delete(Path.Combine(SftpHome, name));
        }

        /// <summary>
        /// Each server is killed and awaited before the folders are deleted, so no server process
        /// is still running when Dir is removed.
        /// </summary>
        public void Dispose()
        {
            foreach (Process process in _processes)
            {
                process.Kill();
                process.WaitForExit();
            }
            CleanSftpHome();
            Directory.Delete(Dir, true);
        }
    }

    // Zennevia.Net: transfers against loopback FTP and SFTP servers, the HTTP helper, the server list.
    public class NetTests : IClassFixture<NetServers>
    {
        /// <summary>
        /// The single NetServers instance that xUnit shares across this class's tests.
        /// </summary>
        private readonly NetServers _servers;

        public NetTests(NetServers servers)
        {
            _servers = servers;
        }

        /// <summary>
        /// Copies the text one character at a time into a SecureString, the type
        /// Server.SecurePassword takes.
        /// </summary>
        private static SecureString Secure(string text)
        {
            SecureString secure = new SecureString();
            foreach (char c in text)
                secure.AppendChar(c);
            return secure;
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void ServerXmlRoundTripHidesCredentials(bool filled)
        {
            // Each credential field gets a distinct marker, so the test can tell which one, if
            // any, appears in the XML.
            Server server = new Server { Id = "id1", Name = "Site", Protocol = "sftp://", Host = "host", RootFolder = "/www", Login = "user-login", Password = "plain-pass", SecurePassword = Secure("secure-pass") };
            // When filled is false, Port and WebSite keep their defaults, which checks that unset
            // values also round-trip unchanged.
            if (filled)
            {
                server.Port = 2222;
                server.WebSite = new Uri("http://example.com/site/");
            }
            XmlSerializer serializer = new XmlSerializer(typeof(Server));
            StringWriter writer = new StringWriter();
            serializer.Serialize(writer, server);
            string xml = writer.ToString();

            Server read = (Server)serializer.Deserialize(new StringReader(xml));

            // None of the login, plain password or secure password may appear verbatim in the XML,
            // yet all three must read back equal.
            foreach (string secret in new[] { "user-login", "plain-pass", "secure-pass" })
                Assert.DoesNotContain(secret, xml);
            // NetworkCredential turns the read SecurePassword back into a string for the
            // comparison.
            Assert.Equal(new object[] { "id1", "Site", "sftp://", "host", "/www", "user-login", "plain-pass", "secure-pass", server.Port, server.WebSite },
                new object[] { read.Id, read.Name, read.Protocol, read.Host, read.RootFolder, read.Login, read.Password, new NetworkCredential("", read.SecurePassword).Password, read.Port, read.WebSite });
        }

        // ftp:// and sftp:// go through the factory in TransfersFilesAndFolders.
        [Fact]
        public void FactoryPicksTheProtocol()
        {
            Assert.Null(TransferProtocolFactory.Create(new Server { Protocol = "http://", Host = "127.0.0.1" }));
        }

        [Fact]
        public void HttpHelperPostsTheFormOnce()
        {
            // The listener takes a probed free port and answers exactly one request on a
            // background thread. It records the method, path, content type and body into locals
            // that the test reads after the reply.
            int port = NetServers.FreePort();
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            string method = null, path = null, type = null, body = null;
            new Thread(() =>
            {
                HttpListenerContext context = listener.GetContext();
                method = context.Request.HttpMethod;
                path = context.Request.Url.AbsolutePath;
                type = context.Request.ContentType;
                using (StreamReader reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                    body = reader.ReadToEnd();
                byte[] reply = Encoding.UTF8.GetBytes("Report received");
                context.Response.OutputStream.Write(reply, 0, reply.Length);
                context.Response.Close();
            }) { IsBackground = true }.Start();

            // The relative Uri resolves against the base to /support/script/doReport.php. The
            // value of code holds & and = to show that values are escaped, and email is null to
            // check that it is sent as an empty value.
            HttpWebRequestHelper helper = new HttpWebRequestHelper(new Uri(new Uri("http://127.0.0.1:" + port + "/"), "support/script/doReport.php"), "POST",
                new KeyValuePair<string, string>("code", "a&b=c"), new KeyValuePair<string, string>("email", null));
            // A value added through PostValues after construction, with non-ASCII letters, must
            // also be sent and decode back as UTF-8.
            helper.PostValues.Add("user", "Zoé Ünal");
            List<HttpResponseCompleteEventArgs> replies = new List<HttpResponseCompleteEventArgs>();
            ManualResetEvent done = new ManualResetEvent(false);
            // The handler collects every ResponseComplete call, so the test can assert that the
            // event fires once.
            helper.ResponseComplete += e => { replies.Add(e); done.Set(); };
            helper.ExecuteAsynch();
            // ExecuteAsynch returns before the reply arrives, so the event is awaited for up to
            // ten seconds.
            Assert.True(done.WaitOne(10000));
            // The short sleep gives a second, unwanted ResponseComplete time to arrive before
            // replies is counted.
            Thread.Sleep(200);
            listener.Close();

            // Splits the body into pairs on & and =, turns + back into spaces and undoes percent
            // escapes. An & or = inside a value is escaped on the wire, so it does not break the
            // split.
            Dictionary<string, string> form = body.Split('&').Select(p => p.Split('=')).ToDictionary(p => Uri.UnescapeDataString(p[0]), p => Uri.UnescapeDataString(p[1].Replace('+', ' ')));
            // Only the media type before any ';' is compared, so a charset parameter does not
            // matter.
            Assert.Equal(new[] { "POST", "/support/script/doReport.php", "application/x-www-form-urlencoded" }, new[] { method, path, type.Split(';')[0] });
            Assert.Equal(new Dictionary<string, string> { { "code", "a&b=c" }, { "email", "" }, { "user", "Zoé Ünal" } }, form);
            HttpResponseCompleteEventArgs single = Assert.Single(replies);
            // On success the event carries the response body as text and a null Error.
            Assert.Equal(new object[] { "Report received", null }, new object[] { single.Response, single.Error });
        }

        [Fact]
        public void HttpHelperReportsAClosedPortInTheArgs()
        {
            // The probed port has been released and nothing binds it, so the connection attempt
            // fails.
            HttpWebRequestHelper helper = new HttpWebRequestHelper(new Uri("http://127.0.0.1:" + NetServers.FreePort() + "/support"), "POST", new KeyValuePair<string, string>("a", "b"));
            HttpResponseCompleteEventArgs reply = null;
            ManualResetEvent done = new ManualResetEvent(false);
            helper.ResponseComplete += e => { reply = e; done.Set(); };

            helper.ExecuteAsynch();

            Assert.True(done.WaitOne(10000));
            // The connection failure arrives through the event's Error as a WebException, not as
            // an exception thrown from ExecuteAsynch.
            Assert.IsType<WebException>(reply.Error);
        }

        // Every transfer job through TransferProtocolFactory, as the publishing code calls them.
        [Theory]
        [InlineData("ftp://")]
        [InlineData("sftp://")]
        public void TransfersFilesAndFolders(string protocol)
        {
            // The FTP server sees its login folder as the virtual path /home, while SFTP sees real
            // paths, so root is the remote path of the login folder for each protocol.
            bool ftp = protocol == "ftp://";
            string root = ftp ? "/home" : NetServers.SftpHome;
            // Each protocol gets its own local folder, local-ftp or local-sftp, under Dir.
            string local = Path.Combine(_servers.Dir, "local-" + protocol.Substring(0, protocol.IndexOf(':')));
            Directory.CreateDirectory(Path.Combine(local, "tree", "inner"));
            File.WriteAllText(Path.Combine(local, "tree", "x.txt"), "x");
            File.WriteAllText(Path.Combine(local, "tree", "inner", "y.txt"), "y");
            // 200 KiB of seeded random bytes, 204800, is the total that the transfer events must
            // report, and it allows a byte-exact round-trip check.
            byte[] data = new byte[200 * 1024];
            new Random(1).NextBytes(data);
            File.WriteAllBytes(Path.Combine(local, "a.bin"), data);
            File.WriteAllText(Path.Combine(local, "b.txt"), "b");
            // FTP gets the SecureString password and SFTP the plain one, so both credential fields
            // are exercised.
            Server server = new Server { Protocol = protocol, Host = "127.0.0.1", Port = ftp ? _servers.FtpPort : _servers.SftpPort, Login = NetServers.User };
            if (ftp)
                server.SecurePassword = Secure(NetServers.Password);
            else
                server.Password = NetServers.Password;
            // The local folder behind the remote root, used to check uploads and deletes directly
            // on disk.
            string onServer = ftp ? Path.Combine(_servers.Dir, "ftp", "home") : root;

            ITransferProtocol transfer = TransferProtocolFactory.Create(server);
            transfer.Connect();
            Assert.True(transfer.Connected);
            IFolder top = transfer.GetRootFolder();
            // The root's name is the segment after its last slash: home for FTP, the user name for
            // SFTP.
            Assert.Equal(new[] { root, root.Substring(root.LastIndexOf('/') + 1) }, new[] { top.AbsolutePath, top.Name });
            // An empty path lists the login folder, and sub must be its only subfolder.
            Assert.Equal(new[] { root + "/sub" }, transfer.GetFolders("").Select(f => f.AbsolutePath));

            transfer.MakeDir(root + "/made");
            Assert.Equal(new[] { true, false }, new[] { transfer.DirectoryExists(root + "/made"), transfer.DirectoryExists(root + "/missing") });

            // events records each start and end with its byte counts. The progress handler only
            // folds into rising whether every count is at least the previous one and at most the
            // total.
            List<string> events = new List<string>();
            ulong last = 0;
            bool rising = true;
            transfer.TransferStart += (s, d, done, total, m) => events.Add("start " + done + "/" + total);
            transfer.TransferProgress += (s, d, done, total, m) => { rising &= done >= last && done <= total; last = done; };
            transfer.TransferEnd += (s, d, done, total, m) => events.Add("end " + done + "/" + total);
            transfer.Put(Path.Combine(local, "a.bin"), root + "/a.bin");
            // Start must report 0 of 204800 and end 204800 of 204800, each exactly once for one
            // Put.
            Assert.Equal(new[] { "start 0/204800", "end 204800/204800" }, events);
            // A last value above zero shows that at least one progress callback arrived.
            Assert.True(rising && last > 0);
            transfer.Put(Path.Combine(local, "b.txt"), root + "/b.txt");
            // Downloading the uploaded file and comparing bytes checks both transfer directions at
            // once.
            transfer.Get(root + "/a.bin", Path.Combine(local, "back.bin"));
            Assert.Equal(data, File.ReadAllBytes(Path.Combine(local, "back.bin")));

            transfer.Delete(root + "/b.txt");
            // Checked on the served disk: a.bin remains and b.txt is gone.
            Assert.Equal(new[] { true, false }, new[] { File.Exists(Path.Combine(onServer, "a.bin")), File.Exists(Path.Combine(onServer, "b.txt")) });

            // A missing remote folder: the library's error comes as the protocol's own, and nothing is made.
            TransferProtocolException error = Assert.ThrowsAny<TransferProtocolException>(() => transfer.Put(Path.Combine(local, "b.txt"), root + "/missing/b.txt"));
            // The concrete type must be the protocol's own subclass of TransferProtocolException.
            Assert.IsType(ftp ? typeof(Zennevia.Net.FtpException) : typeof(Zennevia.Net.SftpException), error);
            if (!ftp)
                Assert.Equal("File or directory does not exist.", error.Message);
            Assert.False(transfer.DirectoryExists(root + "/missing"));

            // PutDirectory copies the tree folder under root together with its own name, producing
            // root/tree/x.txt and root/tree/inner/y.txt.
            transfer.PutDirectory(Path.Combine(local, "tree"), root);
            Assert.Equal(new[] { root + "/tree/inner" }, transfer.GetFolders(root + "/tree").Select(f => f.AbsolutePath));
            Assert.Equal(new[] { "x", "y" }, new[] { File.ReadAllText(Path.Combine(onServer, "tree", "x.txt")), File.ReadAllText(Path.Combine(onServer, "tree", "inner", "y.txt")) });

            transfer.Close();
            // The second Close on a closed connection must not throw.
            transfer.Close();
            Assert.False(transfer.Connected);
        }
    }
}
