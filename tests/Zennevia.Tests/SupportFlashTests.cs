/*
 * Tests SupportManager, which gathers a support request and posts it as a URL-encoded form, and
 * FlashPlayer's list of trusted folders written to its config files. The static constructor points
 * the config home at a fresh temporary folder before any test runs. SupportServer accepts one
 * request on a probed loopback port, records its parts and releases Wait, and the send test points
 * the SupportUrl setting at it. FlashPlayer.TrustedFolders is static, so each Flash test clears it
 * before adding folders.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Xunit;
using Zennevia.Flash;
using Zennevia.Support;

namespace Zennevia.Tests
{
    public class SupportFlashTests
    {
        // FlashPlayer writes under ApplicationData, which Mono takes from XDG_CONFIG_HOME: pointed at a
        // folder made here before FlashPlayer is first used.
        private static readonly string ConfigHome;

        static SupportFlashTests()
        {
            // The GUID-named folder keeps files that other processes wrote out of the assertions.
            ConfigHome = Path.Combine(Path.GetTempPath(), "support-flash-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(ConfigHome);
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", ConfigHome);
        }

        // ---- Support ----

        // Stand-in for the support server: records the POST it receives and answers 200.
        private sealed class SupportServer : IDisposable
        {
            private readonly HttpListener _listener = new HttpListener();
            /// <summary>
            /// Set once the single request has been read and answered.
            /// </summary>
            private readonly ManualResetEvent _received = new ManualResetEvent(false);

            /// <summary>
            /// The port is probed through a TcpListener on port 0 and released before HttpListener
            /// takes it. The prefix ends in a slash, as HttpListener requires.
            /// </summary>
            public SupportServer()
            {
                TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                int port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
                Url = "http://127.0.0.1:" + port + "/support/";
                _listener.Prefixes.Add(Url);
                _listener.Start();
                // Only one BeginGetContext is issued, so only the first request is recorded.
                _listener.BeginGetContext(Receive, null);
            }

            public string Url { get; private set; }
            public string Method { get; private set; }
            public string Path { get; private set; }
            public string ContentType { get; private set; }
            public Dictionary<string, string> Form { get; private set; }

            private void Receive(IAsyncResult result)
            {
                HttpListenerContext context = _listener.EndGetContext(result);
                Method = context.Request.HttpMethod;
                Path = context.Request.Url.AbsolutePath;
                ContentType = context.Request.ContentType;
                using (StreamReader reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                {
                    // Each pair is split at its first = only, and both parts are URL-decoded, so +
                    // becomes a space and escapes are undone.
                    Form = reader.ReadToEnd().Split('&').Select(p => p.Split(new[] { '=' }, 2))
                        .ToDictionary(p => WebUtility.UrlDecode(p[0]), p => WebUtility.UrlDecode(p[1]));
                }
                context.Response.StatusCode = 200;
                context.Response.Close();
                // Set after all properties are assigned and the response is closed, so the
                // recorded values are complete once Wait returns true.
                _received.Set();
            }

            public bool Wait()
            {
                // True if the request arrived within ten seconds.
                return _received.WaitOne(10000);
            }

            public void Dispose()
            {
                _listener.Close();
            }
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void SendPostsTheFormWithTheLogTail(bool sendLog)
        {
            // 5000 'a' characters followed by 20000 'b' characters, so the expected description
            // shows that only the last 20000 characters are attached.
            string logFile = Path.Combine(Path.GetTempPath(), Zennevia.Windows.Application.Name + ".log");
            string log = new string('a', 5000) + new string('b', 20000);
            File.WriteAllText(logFile, log);
            Zennevia.Windows.Application.Id = "support-test";
            try
            {
                using (SupportServer server = new SupportServer())
                {
                    // Pointing the SupportUrl setting at the local listener makes Send post there.
                    Zennevia.Support.Properties.Settings.Default["SupportUrl"] = server.Url;
                    SupportManager manager = new SupportManager
                    {
                        Type = SupportTypeEnum.Feature,
                        FeaturePriority = FeaturePriorityEnum.Important,
                        EMail = "someone@example.com",
                        ShortSummary = "Crash & burn",
                        Description = "Steps = été",
                        SendLog = sendLog
                    };
                    manager.Send();

                    Assert.True(server.Wait());
                    Assert.Equal("POST", server.Method);
                    Assert.Equal("/support/", server.Path);
                    Assert.StartsWith("application/x-www-form-urlencoded", server.ContentType);
                    // Feature is sent as idType 2 and Important as priority 1. The description
                    // gets a newline plus the log tail when SendLog is true, and just the newline
                    // otherwise.
                    Dictionary<string, string> expected = new Dictionary<string, string>
                    {
                        { "idType", "2" },
                        { "idSoftware", "support-test" },
                        { "summary", "Crash & burn" },
                        { "description", "Steps = été" + Environment.NewLine + (sendLog ? new string('b', 20000) : "") },
                        { "locale", CultureInfo.CurrentCulture.ToString() },
                        { "build", Zennevia.Windows.Application.Version.ToString(4) },
                        { "OS", "Windows" },
                        { "vOS", Zennevia.OperatingSystem.Infos },
                        { "platform", "Intel" },
                        { "mail", "someone@example.com" },
                        { "priority", "1" },
                        { "postedBy", "Software" }
                    };
                    // Both sides are ordered by key, so field order in the body does not matter,
                    // but an extra or missing field fails.
                    Assert.Equal(expected.OrderBy(p => p.Key), server.Form.OrderBy(p => p.Key));
                }
            }
            finally
            {
                File.Delete(logFile);
            }
        }

        [Theory]
        [InlineData(SupportTypeEnum.BugReport, 2)]
        [InlineData(SupportTypeEnum.Feature, 1)]
        [InlineData(SupportTypeEnum.Support, 0)]
        public void PriorityFollowsTheType(SupportTypeEnum type, int expected)
        {
            // Both priorities are set so the result shows which one Type selects: Critical gives 2
            // for a bug report, Important gives 1 for a feature, and Support gives 0.
            SupportManager manager = new SupportManager
            {
                Type = type,
                BugPriority = BugPriorityEnum.Critical,
                FeaturePriority = FeaturePriorityEnum.Important
            };
            Assert.Equal(expected, manager.Priority);
        }

        [Theory]
        [InlineData("a@b", false)]
        [InlineData("a@b.com", true)]
        public void EMailIsValidated(string eMail, bool valid)
        {
            SupportManager manager = new SupportManager { EMail = eMail };
            Assert.Equal(valid ? "" : Zennevia.Support.Properties.Resources.EmailNotValid, manager["EMail"]);
        }

        // The e-mail is checked when CanSend is computed, whatever was set last; the view asks the
        // IDataErrorInfo indexer only after the setter has run.
        [Theory]
        [InlineData("a@b.com", true, true)]
        [InlineData("a@b", false, false)]
        public void CanSendOnceAllFieldsAreValid(string eMail, bool eMailFirst, bool expected)
        {
            SupportManager manager = new SupportManager { EMail = "" };
            if (eMailFirst)
            {
                manager.EMail = eMail;
            }
            manager.ShortSummary = "summary";
            // With a summary but no description, CanSend is false even when the e-mail is valid.
            Assert.False(manager.CanSend);
            manager.Description = "description";
            if (!eMailFirst)
            {
                manager.EMail = eMail;
            }
            Assert.Equal(expected, manager.CanSend);
        }

        // ---- Flash ----

        private static string[] TrustedFoldersInConfigFile(string vendorFolder)
        {
            string file = Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                Path.Combine(vendorFolder, "Flash Player\\#Security\\FlashPlayerTrust")), "zennevia.cfg");
            // Confirms that ApplicationData resolved under the redirected config home before the
            // file is read.
            Assert.StartsWith(ConfigHome, file);
            return File.ReadAllLines(file);
        }

        private static string MakeFolder()
        {
            // The folder is created on disk because a missing folder is not written to the files.
            string folder = Path.Combine(ConfigHome, Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        [Fact]
        public void TrustedFoldersAreWrittenToBothConfigFiles()
        {
            FlashPlayer.TrustedFolders.Clear();
            string folder = MakeFolder();

            FlashPlayer.AddTrustedFolder(folder);
            // A repeated folder and a nonexistent one still leave exactly one line, in both the
            // Adobe and the Macromedia file.
            FlashPlayer.AddTrustedFolder(folder);
            FlashPlayer.AddTrustedFolder(Path.Combine(ConfigHome, "missing"));

            Assert.Equal(new[] { folder }, TrustedFoldersInConfigFile("Adobe"));
            Assert.Equal(new[] { folder }, TrustedFoldersInConfigFile("Macromedia"));

            // RemoveFoldersForApplication("Other") leaves the Adobe file with no lines.
            FlashPlayer.RemoveFoldersForApplication("Other");
            Assert.Empty(TrustedFoldersInConfigFile("Adobe"));
        }

        [Fact]
        public void DisabledFoldersLeaveTheConfigFiles()
        {
            FlashPlayer.TrustedFolders.Clear();
            string kept = MakeFolder();
            string disabled = MakeFolder();
            FlashPlayer.AddTrustedFolder(kept);
            FlashPlayer.AddTrustedFolder(disabled);

            // Disabling one folder and saving rewrites the file with only the enabled folder.
            FlashPlayer.TrustedFolders.Single(f => f.Path == disabled).Enabled = false;
            FlashPlayer.SaveTrustedFolder();
            Assert.Equal(new[] { kept }, TrustedFoldersInConfigFile("Adobe"));
        }
    }
}
