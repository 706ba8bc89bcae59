/*
 * Builds and delivers a banner publication. It gathers HTML, script and media files in a shared
 * staging folder, then copies that folder to a local folder or uploads it through a transfer
 * protocol to the selected server, and finally opens the result. PublishBanner drives a run: it
 * resets TempPath, copies template folders from the application data html folder, calls
 * ComputeMZFile and PublishHtml5 to write the filled templates, then branches on Location. Server
 * choice, a network path kept per server and the absolute paths derived from them are bindable
 * properties that raise PropertyChanged. Cancel and the transfer event handlers share the
 * cancellation source, the open transfer and the byte counters with a PublishBanner call in
 * progress.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows;
using Zennevia.Deployment;
using Zennevia.Flash;
using Zennevia.IO;
using Zennevia.Modules.RendaLin.Projects.Properties;
using Zennevia.Net;
using Zennevia.Text;
using Zennevia.Wpf.Events;
using Zennevia.Wpf.Net.Models;

namespace Zennevia.Modules.RendaLin.Projects.Models
{
    /// <summary>
    /// Holds the settings of one publication and carries it out. Its setters notify listeners
    /// through _propertyChanged, which the custom PropertyChanged accessors fill.
    /// </summary>
    public class Publish : IPublish, INotifyPropertyChanged
    {
        /// <summary>
        /// Cached result of GetAbsoluteNetworkPath. Null means not computed yet, and the
        /// AbsoluteNetworkPath getter then fills it from NetworkPath.
        /// </summary>
        private string _absoluteNetworkPath;
        /// <summary>
        /// Base folder for empty or relative local paths: the user's Personal folder, then
        /// Zennevia, then the application name. It is a public static field, so changing it affects
        /// every instance.
        /// </summary>
        public static string DefaultPublicationFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "Zennevia", Zennevia.Windows.Application.Name);

        /// <summary>
        /// Staging folder shared by all instances. PublishBanner deletes and recreates it on every
        /// run, so its contents last only until the next run.
        /// </summary>
        public static string TempPath = Path.Combine(Project.TempPath,"Publish");

        /// <summary>
        /// Cached result of the ChromePath registry lookup. It stays null when nothing is found, so
        /// the next read repeats the lookup.
        /// </summary>
        private static string _chromePath = null;
        private PropertyChangedEventHandler _propertyChanged;
        /// <summary>
        /// Network folder per server Id. Switching Server back restores the folder that was entered
        /// for that server.
        /// </summary>
        private Dictionary<string, string> _serversNetworkPath = new Dictionary<string, string>();
        private string _localPath;
        private LocationEnum _location;
        private IServer _server;
        private string _bannerName;
        /// <summary>
        /// Format for files and folders under the application data html folder. {0} receives a name
        /// from Settings, so the name x.html gives ApplicationDataFolder\html\x.html.
        /// </summary>
        private static string htmlPathFormat = AppDeployment.ApplicationDataFolder + "\\html\\{0}";
        private string _documentId;

         /// <summary>
         /// Upload byte counters. totalBytesToTransfer is the size of all staged files,
         /// bytesTransferred is the running sum, and lastBytesTransferred is the count last
         /// reported for the file being sent.
         /// </summary>
         private UInt64 totalBytesToTransfer;
        private UInt64 bytesTransferred;
        private UInt64 lastBytesTransferred;

        private double _progress = 0;
        private ITransferProtocol _transfer;
        /// <summary>
        /// Created on demand by CancelTokenSource and replaced by Cancel.
        /// </summary>
        private CancellationTokenSource _cancelTokenSource;
        /// <summary>
        /// Stays true outside the upload phase. PublishBanner sets it to false after connecting and
        /// back to true in its finally block.
        /// </summary>
        private bool _progressIsIndeterminate =true;

        /// <summary>
        /// Default size of 800 by 600. PublishBanner overwrites it from its size argument.
        /// </summary>
        public Publish()
        {
            BannerWidth = 800;
            BannerHeight = 600;
        }

        /// <summary>
        /// Created on first read as a GUID with its hyphens removed, giving 32 hex characters, and
        /// stable after that. Setting it to null or empty makes the next read create a new one.
        /// </summary>
        public string DocumentId
        {
            get
            {
                if (String.IsNullOrEmpty(_documentId))
                {
                    _documentId = Guid.NewGuid().ToString().Replace("-", "");
                }
                return _documentId;
            }
            set { _documentId = value; }
        }

        public string BannerName
        {
            get { return _bannerName; }
            set
            {
                _bannerName = value;
                _propertyChanged.Notify(() => BannerName);
            }
        }

        /// <summary>
        /// Resolves LocalPath. An empty value gives the default Publish folder, a path with no root
        /// such as banners goes under DefaultPublicationFolder, and a rooted path such as C:\out is
        /// returned unchanged. If a Path call throws, for example on invalid characters, LocalPath
        /// is cleared and the unresolved value is still returned.
        /// </summary>
        public string AbsoluteLocalPath
        {
            get
            {
                string path = LocalPath;
                try
                {
                    if (String.IsNullOrEmpty(LocalPath))
                    {
                        path = Path.Combine(DefaultPublicationFolder, "Publish");
                    }
                    else if (String.IsNullOrEmpty(Path.GetPathRoot(LocalPath)))
                    {
                        path = Path.Combine(DefaultPublicationFolder, LocalPath);
                    }
                }
                catch
                {
                    LocalPath = String.Empty;
                }
                return path;
            }
        }

        /// <summary>
        /// The getter computes the value from NetworkPath once and caches it. The setter recomputes
        /// it from the given value and notifies. Any exception in the setter is swallowed, so the
        /// previously cached value remains.
        /// </summary>
        public string AbsoluteNetworkPath
        {
            get
            {
                if (_absoluteNetworkPath == null)
                {
                    string path = String.IsNullOrEmpty(NetworkPath)
                                               ? String.Empty
                                               : NetworkPath;
                    _absoluteNetworkPath = GetAbsoluteNetworkPath(path);
                }
                return _absoluteNetworkPath;
            }
            set
            {
                try
                {
                    _absoluteNetworkPath = GetAbsoluteNetworkPath(value);

                    _propertyChanged.Notify(() => AbsoluteNetworkPath);
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Adds the server's root folder and normalises slashes. With RootFolder /www and
        /// NetworkPath site\a the result is /www/site/a. With no RootFolder the value only gets a
        /// leading slash. Whether the value is appended depends on NetworkPath, not on the
        /// argument: while NetworkPath is empty the result is RootFolder alone.
        /// </summary>
        private string GetAbsoluteNetworkPath(string value)
        {
            string path = value;

            if (Server != null)
            {
                if (!String.IsNullOrEmpty(Server.RootFolder))
                {
                    if (String.IsNullOrEmpty(NetworkPath))
                    {
                        path = Server.RootFolder;
                    }
                    else
                    {
                        path = String.Format("{0}/{1}", Server.RootFolder, path);
                    }
                }
                else
                {
                    path = "/" + path;
                }
            }

            if (!String.IsNullOrEmpty(path))
            {
                path = path.Replace("\\", "/");
                // Collapses runs of slashes, so //www///a becomes /www/a.
                path = Regex.Replace(path, @"(/)+", "/");
            }
            return path;
        }

        public bool AlternativeBanner { get; set; }
        public string BannerSize { get; set; }
        public string HtmlCode { get; set; }
        public string HtmlCodeWithoutJavascript { get; set; }
        public string LastPublication { get; set; }
        public bool ShowMadeByZennevia { get; set; }
        /// <summary>
        /// An empty stored value is replaced by the default Publish folder and saved, so a read
        /// never returns empty.
        /// </summary>
        public string LocalPath
        {
            get
            {
                if (string.IsNullOrEmpty(_localPath))
                {
                    _localPath = Path.Combine(DefaultPublicationFolder, "Publish");
                }

                return _localPath;
            }
            set
            {
                _localPath = value;
                _propertyChanged.Notify(() => LocalPath);
            }
        }
        public LocationEnum Location
        {
            get { return _location; }
            set
            {
                _location = value;
                _propertyChanged.Notify(() => Location);
            }
        }
        /// <summary>
        /// Looked up by Server.Id, so each server keeps its own folder. It is null when there is no
        /// server. Reading Server can select the first configured server, and a first read for a
        /// server stores a null entry for it.
        /// </summary>
        public string NetworkPath
        {
            get
            {
                string path = null;
                if (Server != null)
                {
                    if (!_serversNetworkPath.ContainsKey(Server.Id))
                        _serversNetworkPath.Add(Server.Id, path);
                    path = _serversNetworkPath[Server.Id];
                }
                return path;
            }
            // Stores the value for the current server and recomputes AbsoluteNetworkPath from it.
            // With no server the value is dropped, but the notification is still raised.
            set
            {
                if (Server != null)
                {
                    if (!_serversNetworkPath.ContainsKey(Server.Id))
                        _serversNetworkPath.Add(Server.Id, "");
                    _serversNetworkPath[Server.Id] = value;
                    AbsoluteNetworkPath = value;
                }
                _propertyChanged.Notify(() => NetworkPath);
            }
        }
        public Guid PublishId { get; set; }
        public IProject PublishedProject { get; set; }
        /// <summary>
        /// When no server is set, the first entry of the configured ServersList is assigned through
        /// the setter. That first read therefore attaches the change handler and restores the
        /// stored path.
        /// </summary>
        public IServer Server
        {
            get
            {
                if (_server == null)
                {
                    ServersList serversList = Zennevia.Wpf.Net.Properties.Settings.Default.ServersList;
                    if (serversList != null && serversList.Count > 0)
                    {
                        this.Server = serversList[0];
                    }
                }
                return _server;
            }
            // Moves the PropertyChanged subscription from the old server to the new one, so edits
            // to the server, such as its RootFolder, recompute the absolute path. Reassigning
            // NetworkPath from the stored entry recomputes AbsoluteNetworkPath for the new server.
            // The Server notification is raised even when the value is unchanged.
            set
            {
                if (_server != value)
                {
                    if (_server != null)
                    {
                        _server.PropertyChanged -= new PropertyChangedEventHandler(this.Server_PropertyChanged);
                    }
                    _server = value;
                    if (_server != null)
                    {
                        _server.PropertyChanged += new PropertyChangedEventHandler(this.Server_PropertyChanged);
                        if (!_serversNetworkPath.ContainsKey(_server.Id))
                            _serversNetworkPath.Add(_server.Id, "");
                        NetworkPath = _serversNetworkPath[_server.Id];
                    }
                    else
                    {
                        // Cleared without going through the Server getter, which would pick the
                        // first server again and clear that server's path.
                        _absoluteNetworkPath = null;
                        _propertyChanged.Notify(() => NetworkPath);
                    }
                }
                _propertyChanged.Notify(() => Server);
            }
        }

        /// <summary>
        /// A change to any property of the current server rebuilds AbsoluteNetworkPath from that
        /// server's stored folder.
        /// </summary>
        void Server_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            AbsoluteNetworkPath = NetworkPath;
        }

        public event PropertyChangedEventHandler PropertyChanged
        {
            add { _propertyChanged += value; }
            remove { _propertyChanged -= value; }
        }

        public int BannerWidth
        {
            get;
            set;
        }

        public int BannerHeight
        {
            get;
            set;
        }

        /// <summary>
        /// For every type except Html5DigitalPublishing, fills two templates from the html folder
        /// and writes them into TempPath. The page template (Settings.Mz, or html5.html for Html5)
        /// is written as BannerName.html or html5.html. The frame template is written under
        /// Settings.MzFrame. TempPath must already exist, which PublishBanner ensures beforehand.
        /// </summary>
        public void ComputeMZFile(PublishType publishType)
        {
            string codeMz = string.Empty;
            string mzFrame = string.Empty;

             if (publishType != PublishType.Html5DigitalPublishing)
            {
                // Placeholder names passed to MultiReplace, each with its value. MC_WIDTH becomes
                // 800 for the default width.
                Dictionary<string, string> tags = new Dictionary<string, string> 
                {
                    { "MC_WIDTH",BannerWidth.ToString()},
                     { "MC_HEIGHT",BannerHeight.ToString()},
                       { "MC_TITLE", PublishResources.McTitle },
                        { "MC_LOCAL_PUBLICATION_TESTING",PublishResources.MC_LOCAL_PUBLICATION_TESTING},
                        { "MC_PUBLISH_ONLINE",PublishResources.MC_PUBLISH_ONLINE},
                        { "MC_WIKI_UPLOAD",PublishResources.MC_WIKI_UPLOAD},
                        { "MC_APP_LINK",PublishResources.MC_APP_LINK},
                        { "MC_ZENNEVIA_LINK",PublishResources.MC_ZENNEVIA_LINK},
                        { "MC_APP_NAME", Zennevia.Windows.Application.Name},
                        { "MC_NOT_SUPPORT_FRAME",PublishResources.MC_NOT_SUPPORT_FRAME},
                        { "MC_COPY_CODE",PublishResources.MC_COPY_CODE}
                };

                string fileName = Settings.Default.Mz;
                string pathName = BannerName;

                // Html5 uses a fixed template and output name. PublishBanner opens this html5.html
                // for the Html5 type.
                if (publishType == PublishType.Html5)
                {
                    fileName = "html5.html";
                    pathName = "html5";
                }

                using (StreamReader _streamReader = new StreamReader(String.Format(htmlPathFormat, fileName)))
                    codeMz = _streamReader.ReadToEnd();

                codeMz = codeMz.MultiReplace(tags);

                // FileMode.Create overwrites a file left in the staging folder.
                using (FileStream _fileStream = new FileStream(Path.Combine(TempPath, pathName + @".html"), FileMode.Create))
                using (StreamWriter _streamWriter = new StreamWriter(_fileStream))
                    _streamWriter.Write(codeMz);

                using (StreamReader _streamReader = new StreamReader(String.Format(htmlPathFormat, Settings.Default.MzFramePath)))
                    mzFrame = _streamReader.ReadToEnd();

                // The frame receives the new PublishId, the local time as 14 digits, and
                // mzForceHtml set to true only for the Html5 type.
                tags = new Dictionary<string, string> 
                {
                    { "mzDiv", this.PublishId.ToString() },
                    { "mzTimeStamp", DateTime.Now.ToString("yyyyMMddHHmmss") },
                    { "mzForceHtml", publishType == PublishType.Html5? "true": "false"},
                    { "mzTransparent", "false"}
                };

                mzFrame = mzFrame.MultiReplace(tags);

                using (FileStream _fileStream = new FileStream(Path.Combine(TempPath, Settings.Default.MzFrame), FileMode.Create))
                using (StreamWriter _streamWriter = new StreamWriter(_fileStream))
                    _streamWriter.Write(mzFrame);
            }

        }

        public string PublishFolder { get; set; }
        public string PublishBannerFile { get; set; }
        /// <summary>
        /// Percent of bytes uploaded, accumulated by transfer_TransferProgress. Setting it to
        /// exactly 0 also resets bytesTransferred, which PublishBanner does before each upload.
        /// </summary>
        public double Progress
        {
            get { return _progress; }
            set
            {
                _progress = value;
                if (_progress == 0)
                {
                    bytesTransferred = 0;
                }
                _propertyChanged.Notify(() => Progress);
            }
        }
        public string ProgressMessage { get; set; }

        /// <summary>
        /// Creates a source on first read. The private setter is used only by Cancel.
        /// </summary>
        public CancellationTokenSource CancelTokenSource
        {
            get
            {
                if (_cancelTokenSource == null)
                {
                    _cancelTokenSource = new CancellationTokenSource();
                }
                return _cancelTokenSource;
            }
            private set
            {
                _cancelTokenSource = value;
            }
        }

        /// <summary>
        /// Reads the document script template and copies every media file into a flat assets
        /// folder. It then points media paths in jsDoc at that folder and inserts jsDoc in place of
        /// the empty mzDoc literal. mzDoc.js is written only when jsDoc is not empty.
        /// </summary>
        private void PublishHtml5(string jsDoc, List<string> medias, PublishType publishType)
        {

            string docScript = File.ReadAllText(String.Format(htmlPathFormat, Settings.Default.MzDocPath));

            // Each distinct media folder, longest first.
            var commonDirPaths = medias
                .Select(m=> Path.GetDirectoryName(m))
                .Distinct()
                .OrderByDescending(d => d.Length);

            var assetsPath = Path.Combine(TempPath, "assets");

            if (!Directory.Exists(assetsPath))
                Directory.CreateDirectory(assetsPath);

            // File.Copy is called without overwrite, so two media files with the same name in
            // different folders make it throw and end the publish.
            medias.ForEach(x => File.Copy(x, Path.Combine(assetsPath,Path.GetFileName(x))));

            foreach (var commonDirPath in commonDirPaths)
            {
                // Media paths appear in jsDoc as escaped script strings, so the folder is matched
                // with doubled backslashes. Example: C:\\m\\a.png becomes ./assets/a.png. The
                // folder of every media item is rewritten, the longest first, so a folder inside
                // another is not cut at its parent.
                jsDoc = jsDoc.Replace(commonDirPath.Replace("\\", @"\\") + @"\\", @"./assets/");
            }

            // Removes this suffix from every media reference in jsDoc.
            jsDoc = jsDoc.Replace("/AFMediaVersionBest-image", "");

            // If the template lacks this exact text, the script is left without the document.
            docScript = docScript.Replace("var mzDoc = {};", jsDoc);

            // Outside digital publishing, the quoted mzDiv id is replaced by this run's PublishId,
            // the same id the frame template receives.
            if (publishType != PublishType.Html5DigitalPublishing)
                docScript = docScript.Replace("\"mzDiv\"", "\"" + this.PublishId.ToString() + "\"");

            if (!String.IsNullOrEmpty(jsDoc))
            {
                using (FileStream _fileStream = new FileStream(Path.Combine(TempPath, @"mzDoc.js"), FileMode.Create))
                using (StreamWriter _streamWriter = new StreamWriter(_fileStream))
                    _streamWriter.Write(docScript);
            }
        }

        /// <summary>
        /// Stages the files in TempPath and delivers them on the calling thread. Each run gets a
        /// new PublishId. The size is truncated to int, so a width of 300.7 becomes 300. The
        /// cancellation source is captured here, so Cancel during the run marks this token even
        /// though it installs a fresh source for the next run.
        /// </summary>
        public void PublishBanner(byte[] swf, Size size,string jsDoc, List<String> medias, PublishType publishType)
        {
            this.PublishId = Guid.NewGuid();
            this.BannerWidth = (int)size.Width;
            this.BannerHeight = (int)size.Height;
            CancellationTokenSource token = this.CancelTokenSource;
            try
            {
                // Clearing the folder drops files from an earlier run, such as an mz.swf left by
                // an SWF publish.
                if (Directory.Exists(Publish.TempPath))
                {
                    Directory.Delete(Publish.TempPath, true);
                }

                Directory.CreateDirectory(Publish.TempPath);

                // Non-digital types copy three template folders. Digital publishing copies only
                // the Mz mini folder and then removes its flash subfolder.
                if (publishType != PublishType.Html5DigitalPublishing)
                {
                    DirectoryInfo _copyCodeDir = new DirectoryInfo(String.Format(htmlPathFormat, Settings.Default.CopyCode));

                    _copyCodeDir.CopyTo(Path.Combine(Publish.TempPath, Settings.Default.CopyCode), true);

                    DirectoryInfo _cssDir = new DirectoryInfo(String.Format(htmlPathFormat, Settings.Default.CSS));

                    _cssDir.CopyTo(Path.Combine(Publish.TempPath, Settings.Default.CSS), true);

                    DirectoryInfo _mzMini = new DirectoryInfo(String.Format(htmlPathFormat, Settings.Default.MzMiniPath));

                    _mzMini.CopyTo(Path.Combine(Publish.TempPath, Settings.Default.MzMini), true);
                }
                else
                {
                    DirectoryInfo _mzMini = new DirectoryInfo(String.Format(htmlPathFormat, Settings.Default.MzMiniPath));
                    _mzMini.CopyTo(Path.Combine(Publish.TempPath, Settings.Default.MzMini), true);
                    Directory.Delete(Path.Combine(Publish.TempPath, Settings.Default.MzMini, "flash"),true);
                }

                //Création des fichier à publier MZ, MzDoc, MzFrame
                ComputeMZFile(publishType);

                PublishHtml5(jsDoc, medias, publishType);

                // Html5 opens html5.html with the browser from ChromePath and returns without
                // delivering anything. SWF writes the swf bytes as mz.swf. Digital publishing
                // forces Local and copies its script folder into the staging root. Any other type
                // skips this step.
                switch (publishType)
                {
                    case PublishType.Html5:

                        var uri = new Uri(Path.Combine(Publish.TempPath, "html5.html"));

                        Process.Start(ChromePath, uri.AbsoluteUri);

                        return;
                    case PublishType.SWF:

                        using (FileStream _fileStream = new FileStream(Path.Combine(Publish.TempPath, "mz.swf"), FileMode.Create))
                            _fileStream.Write(swf, 0, swf.Length);

                        break;
                    case PublishType.Html5DigitalPublishing:

                        this.Location = LocationEnum.Local;

                        DirectoryInfo _digitalJsPath = new DirectoryInfo(String.Format(htmlPathFormat, Settings.Default.DigitalJsPath));

                        _digitalJsPath.CopyTo(Publish.TempPath, true);

                        break;
                }

                // A local publish copies the staging folder into AbsoluteLocalPath\BannerName,
                // overwriting existing files. Digital publishing returns before the FlashPlayer
                // call and before ShowBanner.
                if (this.Location == LocationEnum.Local)
                {

                    string publishDir = Path.Combine(this.AbsoluteLocalPath, this.BannerName);

                    if (!Directory.Exists(publishDir))
                        Directory.CreateDirectory(publishDir);

                    DirectoryInfo _tempDir = new DirectoryInfo(Publish.TempPath);

                    _tempDir.CopyTo(publishDir, true);

                    if (publishType == PublishType.Html5DigitalPublishing)
                    {
                        return;
                    }

                    // Dispatcher.Invoke runs this call on the UI thread and waits for it to
                    // finish.
                    Application.Current.Dispatcher.Invoke((Action)(() =>
                    {
                        FlashPlayer.AddTrustedFolder(this.AbsoluteLocalPath, "Other", true, true, true);
                    }));
                }
                else
                {
                    // The total is the denominator for progress. Staged files of 300 and 700 bytes
                    // give 1000, so a 500-byte step adds 50 to Progress.
                    this.PublishFolder = Publish.TempPath;
                    totalBytesToTransfer = (ulong)new DirectoryInfo(TempPath).GetFiles("*.*", SearchOption.AllDirectories).Sum(f => f.Length);

                    this.Progress = 0;
                    // The transfer is stored in _transfer so Cancel can close it. The using block
                    // disposes it once the upload ends.
                    using (ITransferProtocol transfer = TransferProtocolFactory.Create(this.Server))
                    {
                        this._transfer = transfer;
                        if (token.Token.IsCancellationRequested) return;


                        transfer.Connect();
                        this.ProgressIsIndeterminate = false;

                        if (transfer.Connected)
                        {
                            transfer.TransferStart += new FileTransferEvent(transfer_TransferStart);
                            transfer.TransferProgress += new FileTransferEvent(transfer_TransferProgress);

                            // Remote paths mirror the staging layout. With AbsoluteNetworkPath
                            // /www/site, BannerName b and the file TempPath\assets\a.png, the
                            // target is /www/site/b/assets/a.png.
                            string absoluteNetworkPath = this.AbsoluteNetworkPath + "/" + this.BannerName;
                            IEnumerable<string> networkDirectories = Directory.GetDirectories(PublishFolder, "*", SearchOption.AllDirectories)
                                .Select(d => String.Format("{0}{1}", absoluteNetworkPath, d.Replace(PublishFolder, "").Replace("\\", "/")));
                            var networkFiles = Directory.GetFiles(PublishFolder, "*.*", SearchOption.AllDirectories)
                                .Select(f => new { LocalPath = f, NetworkPath = String.Format("{0}{1}", absoluteNetworkPath, f.Replace(PublishFolder, "").Replace("\\", "/")) });

                            // Creates NetworkPath one level at a time under RootFolder, so x/y
                            // creates root/x and then root/x/y. Errors at a level are ignored, so
                            // a failure there does not stop the later levels.
                            string partialPath = Server.RootFolder;
                            if (token.Token.IsCancellationRequested) return;
                            if (!String.IsNullOrEmpty(this.NetworkPath))
                            {
                                var folders = this.NetworkPath.Split('/');
                                foreach (var f in folders)
                                {
                                    if (token.Token.IsCancellationRequested) break;
                                    partialPath += "/" + f;
                                    try
                                    {
                                        if (!transfer.DirectoryExists(partialPath))
                                            transfer.MakeDir(partialPath);
                                    }
                                    catch (Exception) { }
                                }
                            }

                            if (token.Token.IsCancellationRequested) return;
                            // The banner folder is created before its subfolders and files are
                            // sent into it.
                            if (!transfer.DirectoryExists(absoluteNetworkPath))
                            {
                                transfer.MakeDir(absoluteNetworkPath);
                            }
                            if (token.Token.IsCancellationRequested) return;
                            foreach (var d in networkDirectories)
                            {
                                if (token.Token.IsCancellationRequested) break;
                                try
                                {
                                    if (!transfer.DirectoryExists(d))
                                        transfer.MakeDir(d);
                                }
                                catch (Exception) { }
                            }
                            if (token.Token.IsCancellationRequested) return;
                            // A failed upload ends the run unless it came from Cancel() closing
                            // the transfer.
                            foreach (var f in networkFiles)
                            {
                                try
                                {
                                    if (token.Token.IsCancellationRequested) break;
                                    transfer.Put(f.LocalPath, f.NetworkPath);
                                }
                                catch (Exception) { if (!token.Token.IsCancellationRequested) throw; };
                            }
                        }
                    }
                }

                // The page opens only when the run was not cancelled.
                if (token != null)
                {
                    if (!token.Token.IsCancellationRequested)
                        ShowBanner();
                }
             }
            catch 
            {
                // A failure reaches the caller; one caused by Cancel() closing the transfer ends
                // the run quietly.
                if (!token.Token.IsCancellationRequested)
                    throw;
            }
            finally
            {
                // Runs on success, failure and every early return, so the progress bar always
                // returns to indeterminate.
                this.ProgressIsIndeterminate = true;
            }
        }

        public bool ProgressIsIndeterminate
        {
            get { return _progressIsIndeterminate; }
            set
            {
                _progressIsIndeterminate = value;
                _propertyChanged.Notify(() => ProgressIsIndeterminate);
            }
        }

        /// <summary>
        /// Signals the current source so the checks in a running PublishBanner stop it. A fresh
        /// source is installed so the next PublishBanner starts uncancelled. Closing and disposing
        /// the open transfer interrupts a Put that is in progress, and the catch blocks then treat
        /// the resulting error as a cancellation.
        /// </summary>
        public void Cancel()
        {
            CancelTokenSource.Cancel();
            CancelTokenSource = new CancellationTokenSource();
            if (_transfer != null)
            {
                _transfer.Close();
                _transfer.Dispose();
            }
        }

        /// <summary>
        /// The transfer reports a cumulative count per file, so the difference from the last report
        /// gives the new bytes. Reports of 200 and then 500 give steps of 200 and 300, which with a
        /// total of 1000 add 20 and then 30 to Progress on the UI thread.
        /// </summary>
        private void transfer_TransferProgress(string src, string dst, ulong transferredBytes, ulong totalBytes, string message)
        {
            UInt64 diffBytes = transferredBytes - lastBytesTransferred;
            bytesTransferred += diffBytes;
            lastBytesTransferred = transferredBytes;

            Application.Current.Dispatcher.Invoke((Action)(() =>
            {
                Progress += (double)(diffBytes*100) / (double)(totalBytesToTransfer);
            }));
        }

        /// <summary>
        /// Resets the per-file baseline so the first report of each file is counted from 0.
        /// </summary>
        private void transfer_TransferStart(string src, string dst, ulong transferredBytes, ulong totalBytes, string message)
        {
            lastBytesTransferred = 0;
        }

        /// <summary>
        /// Adds to Progress and sets ProgressMessage on the UI thread. ProgressMessage raises no
        /// notification.
        /// </summary>
        protected void OnProgress(double progress, string message)
        {
            Application.Current.Dispatcher.Invoke((Action<double,string>)((prog, msg) => 
            {
                this.Progress += prog;
                this.ProgressMessage = msg;
            }),progress,message);
        }

        /// <summary>
        /// Points to BannerName/BannerName.html at the publication location, the page named after
        /// BannerName that ComputeMZFile writes for non-Html5 types.
        /// </summary>
        protected Uri BannerUrl
        {
            get
            {
                return GetPublishUrl(this.BannerName + "/" + BannerName + ".html");
            }
        }

        /// <summary>
        /// Searches the StartMenuInternet registry keys, trying WOW6432Node first and then the
        /// native view, and takes the first entry whose open command contains the searched name,
        /// ignoring case. Quotes are removed, and any arguments in the command stay in the result.
        /// If nothing matches, it falls back to the current user's uninstall entry InstallLocation
        /// plus Chrome.exe.
        /// </summary>
        public static string ChromePath
        {
            get
            {
                if (_chromePath == null)
                {

                    var localmachine = Microsoft.Win32.Registry.LocalMachine;
                    var key = localmachine
                        .OpenSubKey(@"SOFTWARE\WOW6432Node\Clients\StartMenuInternet");

                    if (key == null)
                        key = localmachine.OpenSubKey(@"SOFTWARE\Clients\StartMenuInternet");
                    var subKeys = key != null ? key.GetSubKeyNames() : new string[0];

                    for (int i = 0; i < subKeys.Length; i++)
                    {
                        var subKey = key.OpenSubKey(subKeys[i]);
                        var cmd = subKey != null ? subKey.OpenSubKey(@"shell\open\command") : null;
                        var command = cmd != null ? cmd.GetValue(null) as string : null;
                        if (command != null && command.ToLower().Contains("chrome"))
                        {
                            _chromePath = command.Replace("\"", "");
                            break;
                        }
                    }

                    if (String.IsNullOrEmpty(_chromePath))
                    {
                        var localuser = Microsoft.Win32.Registry.CurrentUser;

                        var chromeKey = localuser.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\Uninstall\Google Chrome");

                        if (chromeKey != null)
                        {
                            string installLocation = chromeKey.GetValue("InstallLocation") as string;

                            if (!String.IsNullOrEmpty(installLocation))
                            {
                                installLocation = installLocation.Replace("\"", "");
                                _chromePath = Path.Combine(installLocation, "Chrome.exe");
                            }

                        }
                    }
                }
                return _chromePath;
            }
        }

        /// <summary>
        /// True only when ChromePath names an existing file. File.Exists returns false for null.
        /// </summary>
        public static bool IsChromeInstalled
        {
            get
            {
                return File.Exists(ChromePath);
            }
        }

        /// <summary>
        /// For a local publish, checks that the file exists first and throws an IOException showing
        /// the missing path with backslashes. The URL is then opened by the shell. For a remote
        /// publish, BannerUrl is null when the server has no WebSite, and nothing opens.
        /// </summary>
        public void ShowBanner()
        {
            try
            {
                if (this.Location == LocationEnum.Local)
                {
                    if (!File.Exists(this.BannerUrl.LocalPath))
                        throw new IOException(String.Format(PublishResources.FileDoesNotExists, this.BannerUrl.AbsolutePath.Replace(@"/", @"\")));
                }
                if (this.BannerUrl != null) Process.Start(this.BannerUrl.ToString());
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        protected Uri GetPublishUrl(string file)
        {
            string publishUrl = String.Empty;
            if (this.Location == LocationEnum.Local)
            {
                if (!AbsoluteLocalPath.StartsWith("file://"))
                {
                    publishUrl = "file://" + Path.Combine(this.AbsoluteLocalPath, file);
                }
                else
                {
                    publishUrl = Path.Combine(this.AbsoluteLocalPath, file);
                }
            }
            else
                if (this.Server.WebSite != null)
                {
                    publishUrl = "";
                    string networkPath = String.IsNullOrEmpty(NetworkPath)
                                               ? String.Empty
                                               : NetworkPath;
                    publishUrl = Regex.Replace(String.Format("{0}/{1}/{2}/{3}", this.Server.WebSite.Host, this.Server.WebSite.AbsolutePath, networkPath, file), @"(/)+", "/");
                    publishUrl = String.Format("{0}://{1}", this.Server.WebSite.Scheme, publishUrl);
                }

            if (!String.IsNullOrEmpty(publishUrl))
            {
                return new Uri(publishUrl);
            }
            return null;
        }
    }
}
