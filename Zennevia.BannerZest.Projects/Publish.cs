using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using System.Xml.Serialization;
using SwfDotNet.IO;
using Zennevia.BannerZest.ThemesManager;
using Zennevia.Deployment;
using Zennevia.Flash;
using Zennevia.IO;
using Zennevia.MediaManager.IO;
using Zennevia.Net;
using Zennevia.Serialization;
using Zennevia.Wpf.Events;
using File = System.IO.File;

namespace Zennevia.BannerZest.Projects
{
    /// <summary>
    /// Publish settings of a project, and the publication of its banner to a local folder or a
    /// server.
    /// </summary>
    public class Publish : IPublish, INotifyPropertyChanged
    {
        #region Attributes

        /// <summary>
        /// The banner is built here before it is copied or uploaded.
        /// </summary>
        public static string TempPath = Path.Combine(Project.TempPath, Properties.Settings.Default.PublishFolder);

        /// <summary>
        /// The sizing run writes the banner here, as it is published, to measure it and to
        /// preview it.
        /// </summary>
        public static string SizingTempPath = Path.Combine(Project.TempPath, Properties.Settings.Default.PublishSizingFolder);

        private PropertyChangedEventHandler _propertyChanged;
        private Dictionary<string, string> _serversNetworkPath = new Dictionary<string, string>();
        private string _absoluteNetworkPath;
        private string _localPath;
        private LocationEnum _location;
        private IServer _server;

        private bool _alternativeBanner;
        private string _bannerSize;
        private bool _canCompressMedias;
        private bool _canPublish;
        private bool _convertImage;
        private string _htmlCode;
        private string _htmlCodeWithoutJavascript;
        private int _imageQuality = 80;
        private string _imageType = ".jpg";
        private string _lastPublication;
        private string _mediasExtension;
        private int _mediasSize;
        private MediasViewerType _mediasViewer;
        private double _progress;
        private double _progressMaximum = 100;
        private string _progressMessage;
        private double _progressMinimum;
        private IProject _publishedProject;
        private bool _publishingIsInProgress;
        private string _publishingStatus;
        private bool _showMadeByZennevia;
        private string _soundPath;
        private bool _swfStandAlone;
        private TargetURLEnum _targetUrl;
        private ObservableCollection<IWarning> _warnings = new ObservableCollection<IWarning>();

        /// <summary>
        /// Both workers are made on the UI thread, on first use, and report their end to it.
        /// </summary>
        private MyBackgroundWorker _publishWorker;
        private MyBackgroundWorker _sizingWorker;
        private volatile bool _publishingCancelled;
        private bool _publishingFailed;
        private volatile bool _sizingCancelled;
        private bool _sizingRequested;
        private string _sizedBannerSize;
        private string _sizedMediasExtension;
        private int _sizedMediasSize;

        /// <summary>
        /// Publishing and sizing crop the same media files, one at a time.
        /// </summary>
        private readonly object _cropLock = new object();

        private ITransferProtocol _transfer;
        private ulong totalBytesToTransfer;
        private ulong lastBytesTransferred;

        #endregion

        #region Events

        public event PropertyChangedEventHandler PropertyChanged
        {
            add { _propertyChanged += value; }
            remove { _propertyChanged -= value; }
        }

        /// <summary>
        /// Raised on the UI thread when a publication ends; Cancel is true when it was cancelled
        /// or failed.
        /// </summary>
        public event CancelEventHandler PublishingCompleted;

        public event EventHandler StartPublishing;

        #endregion

        #region Constructors

        public Publish()
        {
        }

        public Publish(IProject project)
        {
            this.PublishedProject = project;
        }

        #endregion

        #region Paths

        /// <summary>
        /// An application-named folder under the user's documents. Relative local paths are
        /// resolved against it.
        /// </summary>
        public static string DefaultPublicationFolder
        {
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "Zennevia", Zennevia.Windows.Application.Name); }
        }

        public string AbsoluteLocalPath
        {
            get
            {
                string path = LocalPath;
                try
                {
                    // A relative LocalPath is resolved under DefaultPublicationFolder. Example:
                    // "Banners" becomes <default>\Banners.
                    if (String.IsNullOrEmpty(Path.GetPathRoot(LocalPath)))
                    {
                        path = Path.Combine(DefaultPublicationFolder, LocalPath);
                    }
                }
                catch
                {
                    // GetPathRoot throws on invalid path characters. LocalPath is then cleared, so
                    // later reads fall back to the default folder, but this read returns the raw
                    // value.
                    LocalPath = String.Empty;
                }
                return path;
            }
        }

        public string AbsoluteNetworkPath
        {
            get
            {
                // Cached. The NetworkPath setter, the Server setter and server property changes
                // all recompute it.
                if (_absoluteNetworkPath == null)
                {
                    _absoluteNetworkPath = GetAbsoluteNetworkPath(String.IsNullOrEmpty(NetworkPath) ? String.Empty : NetworkPath);
                }
                return _absoluteNetworkPath;
            }
        }

        public string LocalPath
        {
            get
            {
                // An empty path is replaced by the default and stored, so LocalPath is never empty
                // when read.
                if (String.IsNullOrEmpty(_localPath))
                {
                    _localPath = Path.Combine(DefaultPublicationFolder, "Publish");
                }
                return _localPath;
            }
            set
            {
                _localPath = value;
                _propertyChanged.Notify(() => LocalPath);
                _propertyChanged.Notify(() => CanShowBanner);
            }
        }

        public LocationEnum Location
        {
            get { return _location; }
            set
            {
                _location = value;
                _propertyChanged.Notify(() => Location);
                _propertyChanged.Notify(() => CanShowBanner);
            }
        }

        public string NetworkPath
        {
            get
            {
                string path = null;
                if (Server != null)
                {
                    // Network paths are kept per server Id, so switching servers restores each
                    // server's own folder.
                    if (!_serversNetworkPath.ContainsKey(Server.Id))
                        _serversNetworkPath.Add(Server.Id, path);
                    path = _serversNetworkPath[Server.Id];
                }
                return path;
            }
            set
            {
                if (Server != null)
                {
                    _serversNetworkPath[Server.Id] = value;
                    // Keeps AbsoluteNetworkPath in step with the per-server path.
                    SetAbsoluteNetworkPath(value);
                }
                _propertyChanged.Notify(() => NetworkPath);
                _propertyChanged.Notify(() => CanShowBanner);
            }
        }

        public IServer Server
        {
            get
            {
                // With no server chosen, the first configured server is used. Assigning it through
                // the setter hooks its events and loads its path.
                if (_server == null)
                {
                    if (Preferences.Servers.ServersList.Count > 0)
                    {
                        this.Server = Preferences.Servers.ServersList[0];
                    }
                }
                return _server;
            }
            set
            {
                // Handlers move from the old server to the new one, so only the current server's
                // changes trigger a recompute.
                if (_server != value)
                {
                    if (_server != null)
                    {
                        _server.PropertyChanged -= new PropertyChangedEventHandler(this.Server_PropertyChanged);
                    }
                    _server = value;
                    _absoluteNetworkPath = null;
                    if (_server != null)
                    {
                        _server.PropertyChanged += new PropertyChangedEventHandler(this.Server_PropertyChanged);
                        if (!_serversNetworkPath.ContainsKey(_server.Id))
                            _serversNetworkPath.Add(_server.Id, "");
                        NetworkPath = _serversNetworkPath[_server.Id];
                    }
                }
                _propertyChanged.Notify(() => Server);
            }
        }

        /// <summary>
        /// Joins RootFolder and NetworkPath, or prefixes "/" when there is no root. Backslashes
        /// become slashes and runs of slashes collapse. Example: root "/www/" with "a\b" gives
        /// "/www/a/b".
        /// </summary>
        private string GetAbsoluteNetworkPath(string value)
        {
            string path = value;

            if (Server != null)
            {
                if (!String.IsNullOrEmpty(Server.RootFolder))
                {
                    if (String.IsNullOrEmpty(value))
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
                path = Regex.Replace(path, @"(/)+", "/");
            }
            return path;
        }

        private void SetAbsoluteNetworkPath(string value)
        {
            _absoluteNetworkPath = GetAbsoluteNetworkPath(value);
            _propertyChanged.Notify(() => AbsoluteNetworkPath);
        }

        void Server_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            SetAbsoluteNetworkPath(NetworkPath);
        }

        /// <summary>
        /// Gets the address of the published page: a file under AbsoluteLocalPath, or under the web
        /// site of the server (null when the server has none).
        /// </summary>
        protected Uri BannerUrl
        {
            get { return GetPublishUrl(Properties.Settings.Default.BzHtmlFile); }
        }

        protected Uri GetPublishUrl(string file)
        {
            if (this.Location == LocationEnum.Local)
            {
                return new Uri(Path.Combine(this.AbsoluteLocalPath, file));
            }

            if (this.Server != null && this.Server.WebSite != null)
            {
                string networkPath = String.IsNullOrEmpty(NetworkPath) ? String.Empty : NetworkPath;
                // Slashes are collapsed before the scheme is added, so the scheme's "//"
                // survives. RootFolder is not part of the URL.
                string publishUrl = Regex.Replace(String.Format("{0}/{1}/{2}/{3}", this.Server.WebSite.Authority, this.Server.WebSite.AbsolutePath, networkPath, file), @"(/)+", "/");
                return new Uri(String.Format("{0}://{1}", this.Server.WebSite.Scheme, publishUrl));
            }
            return null;
        }

        /// <summary>
        /// Gets the address of the published folder, ending with "/", or an empty string when it
        /// has none.
        /// </summary>
        private string GetBaseUrl()
        {
            Uri url = BannerUrl;
            return url == null ? String.Empty : url.AbsoluteUri.Substring(0, url.AbsoluteUri.LastIndexOf('/') + 1);
        }

        /// <summary>
        /// Gets a path under the application data folder from a setting written with "\".
        /// </summary>
        private static string GetApplicationDataPath(string relativePath)
        {
            return Path.Combine(AppDeployment.ApplicationDataFolder, relativePath.Replace('\\', Path.DirectorySeparatorChar));
        }

        #endregion

        #region Properties

        [DictionaryKey("alternativeBanner")]
        public bool AlternativeBanner
        {
            get { return _alternativeBanner; }
            set
            {
                _alternativeBanner = value;
                _propertyChanged.Notify(() => AlternativeBanner);
            }
        }

        public string BannerSize
        {
            get { return _bannerSize; }
            set
            {
                _bannerSize = value;
                _propertyChanged.Notify(() => BannerSize);
            }
        }

        [DictionaryKey("canCompressMedias")]
        public bool CanCompressMedias
        {
            get { return _canCompressMedias; }
            set
            {
                _canCompressMedias = value;
                _propertyChanged.Notify(() => CanCompressMedias);
            }
        }

        public bool CanPublish
        {
            get { return _canPublish; }
            set
            {
                _canPublish = value;
                _propertyChanged.Notify(() => CanPublish);
            }
        }

        /// <summary>
        /// True when the last publication went to the current target and succeeded.
        /// </summary>
        public bool CanShowBanner
        {
            get
            {
                Uri url = BannerUrl;
                return url != null && LastPublication == url.ToString();
            }
            set
            {
                Uri url = BannerUrl;
                LastPublication = value && url != null ? url.ToString() : null;
            }
        }

        [DictionaryKey("convertImage")]
        public bool ConvertImage
        {
            get { return _convertImage; }
            set
            {
                _convertImage = value;
                _propertyChanged.Notify(() => ConvertImage);
            }
        }

        public string HtmlCode
        {
            get { return _htmlCode; }
            set
            {
                _htmlCode = value;
                _propertyChanged.Notify(() => HtmlCode);
            }
        }

        public string HtmlCodeWithoutJavascript
        {
            get { return _htmlCodeWithoutJavascript; }
            set
            {
                _htmlCodeWithoutJavascript = value;
                _propertyChanged.Notify(() => HtmlCodeWithoutJavascript);
            }
        }

        [DictionaryKey("imageQuality")]
        public int ImageQuality
        {
            get { return _imageQuality; }
            set
            {
                _imageQuality = value;
                _propertyChanged.Notify(() => ImageQuality);
            }
        }

        /// <summary>
        /// Extension the media are encoded to when ConvertImage is set: ".jpg" or ".png".
        /// </summary>
        [DictionaryKey("imageType")]
        public string ImageType
        {
            get { return _imageType; }
            set
            {
                _imageType = value;
                _propertyChanged.Notify(() => ImageType);
            }
        }

        /// <summary>
        /// Address of the page of the last successful publication.
        /// </summary>
        [DictionaryKey("lastPublication")]
        public string LastPublication
        {
            get { return _lastPublication; }
            set
            {
                _lastPublication = value;
                _propertyChanged.Notify(() => LastPublication);
                _propertyChanged.Notify(() => CanShowBanner);
            }
        }

        public string MediasExtension
        {
            get { return _mediasExtension; }
            set
            {
                _mediasExtension = value;
                _propertyChanged.Notify(() => MediasExtension);
            }
        }

        public int MediasSize
        {
            get { return _mediasSize; }
            set
            {
                _mediasSize = value;
                _propertyChanged.Notify(() => MediasSize);
            }
        }

        public MediasViewerType MediasViewer
        {
            get { return _mediasViewer; }
            set
            {
                _mediasViewer = value;
                _propertyChanged.Notify(() => MediasViewer);
            }
        }

        public double Progress
        {
            get { return _progress; }
            set
            {
                _progress = value;
                _propertyChanged.Notify(() => Progress);
            }
        }

        public double ProgressMaximum
        {
            get { return _progressMaximum; }
            set
            {
                _progressMaximum = value;
                _propertyChanged.Notify(() => ProgressMaximum);
            }
        }

        public string ProgressMessage
        {
            get { return _progressMessage; }
            set
            {
                _progressMessage = value;
                _propertyChanged.Notify(() => ProgressMessage);
            }
        }

        public double ProgressMinimum
        {
            get { return _progressMinimum; }
            set
            {
                _progressMinimum = value;
                _propertyChanged.Notify(() => ProgressMinimum);
            }
        }

        public IProject PublishedProject
        {
            get { return _publishedProject; }
            set
            {
                _publishedProject = value;
                _propertyChanged.Notify(() => PublishedProject);
            }
        }

        public bool PublishingIsInProgress
        {
            get { return _publishingIsInProgress; }
            set
            {
                _publishingIsInProgress = value;
                _propertyChanged.Notify(() => PublishingIsInProgress);
            }
        }

        /// <summary>
        /// Message of the error that stopped the last publication, if any.
        /// </summary>
        public string PublishingStatus
        {
            get { return _publishingStatus; }
            set
            {
                _publishingStatus = value;
                _propertyChanged.Notify(() => PublishingStatus);
            }
        }

        [DictionaryKey("showMadeByZennevia")]
        public bool ShowMadeByZennevia
        {
            get { return _showMadeByZennevia; }
            set
            {
                _showMadeByZennevia = value;
                _propertyChanged.Notify(() => ShowMadeByZennevia);
            }
        }

        /// <summary>
        /// Path of the sound of the last publication, relative to the banner.
        /// </summary>
        public string SoundPath
        {
            get { return _soundPath; }
            set
            {
                _soundPath = value;
                _propertyChanged.Notify(() => SoundPath);
            }
        }

        [DictionaryKey("swfStandAlone")]
        public bool SwfStandAlone
        {
            get { return _swfStandAlone; }
            set
            {
                _swfStandAlone = value;
                _propertyChanged.Notify(() => SwfStandAlone);
            }
        }

        public TargetURLEnum TargetUrl
        {
            get { return _targetUrl; }
            set
            {
                _targetUrl = value;
                _propertyChanged.Notify(() => TargetUrl);
            }
        }

        public ObservableCollection<IWarning> Warnings
        {
            get { return _warnings; }
            set
            {
                _warnings = value;
                _propertyChanged.Notify(() => Warnings);
            }
        }

        /// <summary>
        /// Location by name, as the project file stores it.
        /// </summary>
        [DictionaryKey("location")]
        public string LocationName
        {
            get { return Location.ToString(); }
            set { Location = (LocationEnum)Enum.Parse(typeof(LocationEnum), value); }
        }

        /// <summary>
        /// MediasViewer by name, as the project file stores it.
        /// </summary>
        [DictionaryKey("mediasViewer")]
        public string MediasViewerName
        {
            get { return MediasViewer.ToString(); }
            set { MediasViewer = (MediasViewerType)Enum.Parse(typeof(MediasViewerType), value); }
        }

        /// <summary>
        /// TargetUrl by name, as the project file stores it.
        /// </summary>
        [DictionaryKey("targetUrl")]
        public string TargetUrlName
        {
            get { return TargetUrl.ToString(); }
            set { TargetUrl = (TargetURLEnum)Enum.Parse(typeof(TargetURLEnum), value); }
        }

        #endregion

        #region Checks

        /// <summary>
        /// Lists what stops the banner from being published in Warnings; CanPublish is true when
        /// there is nothing.
        /// </summary>
        public void CheckBannerAsynch()
        {
            List<IWarning> warnings = new List<IWarning>();

            if (PublishedProject == null || PublishedProject.Medias.Count == 0)
            {
                warnings.Add(new Warning() { Id = WarningIds.NoMedias, Message = Properties.Resource.NoMedias });
            }

            if (Location == LocationEnum.Network)
            {
                if (Server == null)
                {
                    warnings.Add(new Warning() { Id = WarningIds.SelectServer, Message = Properties.Resource.SelectServer });
                }
                else if (String.IsNullOrEmpty(NetworkPath))
                {
                    warnings.Add(new Warning() { Id = WarningIds.DefineSubFolders, Message = Properties.Resource.DefineSubFolders });
                }
            }

            Uri url;
            if (PublishedProject != null && PublishedProject.Medias.Any(m => !String.IsNullOrEmpty(m.Url) && !Uri.TryCreate(m.Url, UriKind.Absolute, out url)))
            {
                warnings.Add(new Warning() { Id = WarningIds.InvalidUrl, Message = Properties.Resource.InvalidUrl });
            }

            // Warnings compare by Id, so those still true stay in place and only the others come
            // and go.
            foreach (IWarning warning in Warnings.ToList())
            {
                if (!warnings.Contains(warning))
                {
                    Warnings.Remove(warning);
                }
            }
            foreach (IWarning warning in warnings)
            {
                if (!Warnings.Contains(warning))
                {
                    Warnings.Add(warning);
                }
            }

            CanPublish = (warnings.Count == 0);
        }

        #endregion

        #region Publishing

        /// <summary>
        /// Starts a publication on a worker thread. It does not start while one runs or while
        /// Warnings is not empty.
        /// </summary>
        public void PublishBannerAsynch()
        {
            CheckBannerAsynch();
            if (PublishingIsInProgress || !CanPublish)
            {
                return;
            }

            if (_publishWorker == null)
            {
                _publishWorker = new MyBackgroundWorker();
                _publishWorker.DoWork += new DoWorkEventHandler(PublishWorker_DoWork);
                _publishWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(PublishWorker_RunWorkerCompleted);
            }

            _publishingCancelled = false;
            _publishingFailed = false;
            PublishingStatus = null;

            if (this.StartPublishing != null)
            {
                this.StartPublishing(this, EventArgs.Empty);
            }
            PublishingIsInProgress = true;

            _publishWorker.RunWorkerAsync();
        }

        /// <summary>
        /// Stops the publication under way; an upload is interrupted by closing its connection.
        /// </summary>
        public void CancelPublishingAsynch()
        {
            if (PublishingIsInProgress)
            {
                _publishingCancelled = true;

                ITransferProtocol transfer = _transfer;
                if (transfer != null)
                {
                    try
                    {
                        transfer.Close();
                    }
                    catch (Exception) { }
                }
            }
        }

        private void PublishWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                PublishBanner();
            }
            catch (Exception ex)
            {
                // An error caused by the cancellation (a closed connection) is not a failure.
                if (!_publishingCancelled)
                {
                    _publishingFailed = true;
                    OnUIThread(() => PublishingStatus = ex.Message);
                }
            }
        }

        private void PublishWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            PublishingIsInProgress = false;

            if (this.PublishingCompleted != null)
            {
                this.PublishingCompleted(this, new CancelEventArgs(_publishingCancelled || _publishingFailed));
            }
        }

        /// <summary>
        /// Builds the banner of the project in TempPath, then copies it to AbsoluteLocalPath or
        /// uploads it to AbsoluteNetworkPath on the server. Stops early when cancelled.
        /// </summary>
        public void PublishBanner()
        {
            Properties.Settings settings = Properties.Settings.Default;

            OnUIThread(() =>
            {
                ProgressMinimum = 0;
                ProgressMaximum = 100;
                Progress = 0;
                ProgressMessage = null;
            });

            List<string> images;
            string soundPath;
            Publication publication = WriteBanner(TempPath, GetBaseUrl(), () => _publishingCancelled, out images, out soundPath);
            if (publication == null) return;

            string htmlCode = publication.HtmlCode;
            string htmlCodeWithoutJavascript = publication.HtmlCodeWithoutJavascript;
            publication.Date = DateTime.Now;
            using (FileStream stream = new FileStream(Path.Combine(TempPath, settings.PublicationXmlFile), FileMode.Create))
            {
                new XmlSerializer(typeof(Publication)).Serialize(stream, publication);
            }

            OnUIThread(() => Progress = 10);
            if (_publishingCancelled) return;

            // Copy or upload.
            Uri bannerUrl = BannerUrl;
            if (this.Location == LocationEnum.Local)
            {
                new DirectoryInfo(TempPath).CopyTo(this.AbsoluteLocalPath, true);

                // The publication folder is registered with the Flash player on the UI thread.
                OnUIThread(() => FlashPlayer.AddTrustedFolder(this.AbsoluteLocalPath, "Other", true, true, true));
            }
            else
            {
                Upload();
            }
            if (_publishingCancelled) return;

            OnUIThread(() =>
            {
                Progress = 100;
                SoundPath = soundPath;
                HtmlCode = htmlCode;
                HtmlCodeWithoutJavascript = htmlCodeWithoutJavascript;
                LastPublication = bannerUrl == null ? null : bannerUrl.ToString();
            });
        }

        /// <summary>
        /// Writes the banner of the project into the folder, which is rebuilt first: the media,
        /// bz.xml, bz.js, the loader, bz.html, the banner movie and the player and viewer files.
        /// Publishing writes it into TempPath, sizing into SizingTempPath. The page and the loader
        /// name the files under baseUrl (relative to the page when empty). Gives the publication
        /// (its code, without date), the media files written and the sound, relative to the
        /// banner; null when cancelled before the end.
        /// </summary>
        private Publication WriteBanner(string folder, string baseUrl, Func<bool> cancelled, out List<string> images, out string soundPath)
        {
            Properties.Settings settings = Properties.Settings.Default;
            IProject project = PublishedProject;
            ITheme theme = project.SelectedTheme;
            images = new List<string>();
            soundPath = null;

            // The folder is rebuilt on every run, so nothing from an earlier run is copied,
            // uploaded or shown.
            if (Directory.Exists(folder))
            {
                Directory.Delete(folder, true);
            }
            Directory.CreateDirectory(folder);

            lock (_cropLock)
            {
                project.CropAllMedias();
            }
            if (cancelled()) return null;

            // Media, their originals for the viewer, and the sound.
            List<IBnzImage> medias = project.Medias.OfType<IBnzImage>().ToList();
            string imageFolder = Path.Combine(folder, settings.PublishImagePath);
            Directory.CreateDirectory(imageFolder);

            foreach (IBnzImage media in medias)
            {
                if (cancelled()) return null;
                images.Add(WriteMedia(media, imageFolder));
            }

            List<string> largeImages = new List<string>();
            if (MediasViewer != MediasViewerType.None)
            {
                string largeFolder = Path.Combine(folder, settings.PublishLargeImagePath);
                Directory.CreateDirectory(largeFolder);

                foreach (IBnzImage media in medias)
                {
                    string largeImage = Path.Combine(largeFolder, media.Id + Path.GetExtension(media.AbsolutePath).ToLower());
                    File.Copy(media.AbsolutePath, largeImage, true);
                    largeImages.Add(largeImage);
                }
            }

            if (project.Audio != null && !String.IsNullOrEmpty(project.Audio.AbsolutePath))
            {
                soundPath = settings.AudioFile;
                File.Copy(project.Audio.AbsolutePath, Path.Combine(folder, soundPath), true);
            }
            if (cancelled()) return null;

            // Player and viewer files.
            foreach (string playerFolder in settings.FoldersToPublish)
            {
                string source = GetApplicationDataPath(playerFolder);
                new DirectoryInfo(source).CopyTo(Path.Combine(folder, Path.GetFileName(source)), true);
            }
            foreach (string file in settings.FilesToPublish)
            {
                string source = GetApplicationDataPath(file);
                File.Copy(source, Path.Combine(folder, Path.GetFileName(source)), true);
            }

            // The files that give the banner its media and settings and put it in a page.
            string documentId = project.DocumentId;
            string viewerFolder = GetViewerFolder();

            string xmlFile = Path.Combine(folder, settings.BzXmlFile);
            PublishFormats.WriteXml(xmlFile, this, medias, images.Select(i => settings.PublishImagePath + "/" + Path.GetFileName(i)).ToList(), soundPath);
            File.WriteAllText(Path.Combine(folder, settings.BzJsFile), PublishFormats.GetLinks(this, medias, largeImages.Select(i => Path.GetFileName(i)).ToList()));
            File.WriteAllText(Path.Combine(folder, settings.BzLoaderJsFile), PublishFormats.GetLoader(baseUrl, documentId, theme));

            // The page loads the player's scripts, the viewer's scripts and styles, then the
            // banner's own scripts.
            List<string> pageFiles = settings.FilesToPublish.Cast<string>().Select(f => Path.GetFileName(GetApplicationDataPath(f))).ToList();
            if (viewerFolder != null)
            {
                pageFiles.AddRange(Directory.GetFiles(Path.Combine(folder, viewerFolder)).OrderBy(f => f).Select(f => viewerFolder + "/" + Path.GetFileName(f)));
            }
            pageFiles.Add(settings.BzJsFile);
            pageFiles.Add(settings.BzLoaderJsFile);
            string htmlCode = PublishFormats.GetHtmlCode(baseUrl, documentId, pageFiles);
            string htmlCodeWithoutJavascript = PublishFormats.GetHtmlCodeWithoutJavascript(baseUrl, theme);
            File.WriteAllText(Path.Combine(folder, settings.BzHtmlFile), PublishFormats.GetPage(theme, htmlCode));

            // The banner itself: the theme, or the player with the theme, the media and the
            // settings inside.
            string bannerFile = Path.Combine(folder, settings.BannerSwfFile);
            if (SwfStandAlone)
            {
                Swf swf;
                using (FileStream stream = new FileStream(GetApplicationDataPath(settings.EmbedFlash), FileMode.Open, FileAccess.Read))
                {
                    swf = new SwfReader(stream).ReadSwf();
                }

                swf.ReplaceEmbedTags(theme.SwfAbsolutePath, xmlFile, images);

                using (FileStream stream = new FileStream(bannerFile, FileMode.Create))
                {
                    new SwfWriter(stream).Write(swf);
                }
            }
            else
            {
                File.Copy(theme.SwfAbsolutePath, bannerFile, true);
            }

            return new Publication()
            {
                HtmlCode = htmlCode,
                HtmlCodeWithoutJavascript = htmlCodeWithoutJavascript,
                Id = documentId
            };
        }

        /// <summary>
        /// Uploads TempPath to AbsoluteNetworkPath, creating the folders of NetworkPath one level
        /// at a time under RootFolder. Progress goes from 10 to 100 with the bytes sent.
        /// </summary>
        private void Upload()
        {
            totalBytesToTransfer = (ulong)new DirectoryInfo(TempPath).GetFiles("*.*", SearchOption.AllDirectories).Sum(f => f.Length);

            using (ITransferProtocol transfer = TransferProtocolFactory.Create(this.Server))
            {
                this._transfer = transfer;
                try
                {
                    if (_publishingCancelled) return;

                    transfer.Connect();

                    if (transfer.Connected)
                    {
                        transfer.TransferStart += new FileTransferEvent(transfer_TransferStart);
                        transfer.TransferProgress += new FileTransferEvent(transfer_TransferProgress);

                        string absoluteNetworkPath = this.AbsoluteNetworkPath;
                        // Remote paths are the local ones under TempPath, with "/" between names.
                        IEnumerable<string> networkDirectories = Directory.GetDirectories(TempPath, "*", SearchOption.AllDirectories)
                            .Select(d => absoluteNetworkPath + d.Substring(TempPath.Length).Replace(Path.DirectorySeparatorChar, '/'));
                        var networkFiles = Directory.GetFiles(TempPath, "*.*", SearchOption.AllDirectories)
                            .Select(f => new { LocalPath = f, NetworkPath = absoluteNetworkPath + f.Substring(TempPath.Length).Replace(Path.DirectorySeparatorChar, '/') });

                        // A failure on one level is ignored and the loop goes on: the level may
                        // exist without being listed.
                        string partialPath = Server.RootFolder;
                        if (!String.IsNullOrEmpty(this.NetworkPath))
                        {
                            foreach (var f in this.NetworkPath.Split('/'))
                            {
                                if (_publishingCancelled) return;
                                partialPath += "/" + f;
                                try
                                {
                                    if (!transfer.DirectoryExists(partialPath))
                                        transfer.MakeDir(partialPath);
                                }
                                catch (Exception) { }
                            }
                        }

                        if (_publishingCancelled) return;
                        if (!transfer.DirectoryExists(absoluteNetworkPath))
                        {
                            transfer.MakeDir(absoluteNetworkPath);
                        }
                        foreach (var d in networkDirectories)
                        {
                            if (_publishingCancelled) return;
                            if (!transfer.DirectoryExists(d))
                                transfer.MakeDir(d);
                        }
                        foreach (var f in networkFiles)
                        {
                            if (_publishingCancelled) return;
                            OnUIThread(() => ProgressMessage = Path.GetFileName(f.LocalPath));
                            transfer.Put(f.LocalPath, f.NetworkPath);
                        }
                    }
                }
                finally
                {
                    this._transfer = null;
                }
            }
        }

        private void transfer_TransferProgress(string src, string dst, ulong transferredBytes, ulong totalBytes, string message)
        {
            // transferredBytes counts up within one file, so only the bytes new since the previous
            // report are added. TransferStart sets lastBytesTransferred back to 0 for each file.
            ulong diffBytes = transferredBytes - lastBytesTransferred;
            lastBytesTransferred = transferredBytes;

            if (totalBytesToTransfer > 0)
            {
                OnUIThread(() => Progress += (double)(diffBytes * 90) / (double)totalBytesToTransfer);
            }
        }

        private void transfer_TransferStart(string src, string dst, ulong transferredBytes, ulong totalBytes, string message)
        {
            lastBytesTransferred = 0;
        }

        /// <summary>
        /// Writes the media as it is published, from its crop when there is one: copied, or
        /// encoded to ImageType with ImageQuality when ConvertImage is set. The file is named by
        /// the media Id.
        /// </summary>
        private string WriteMedia(IBnzImage media, string folder)
        {
            string source = PublishedProject.GetMediaPath(media);
            string extension = ConvertImage ? ImageType : Path.GetExtension(source).ToLower();
            string destFile = Path.Combine(folder, media.Id + extension);

            if (ConvertImage)
            {
                using (FileStream inStream = new FileStream(source, FileMode.Open, FileAccess.Read))
                using (FileStream outStream = new FileStream(destFile, FileMode.Create))
                {
                    BitmapEncoder encoder = Project.CreateBitmapEncoder(extension, ImageQuality);
                    encoder.Frames.Add(BitmapFrame.Create(inStream, BitmapCreateOptions.None, BitmapCacheOption.OnLoad));
                    encoder.Save(outStream);
                }
            }
            else
            {
                File.Copy(source, destFile, true);
            }

            return destFile;
        }

        /// <summary>
        /// Gets the folder of the viewer's files in the publication, or null without viewer.
        /// </summary>
        private string GetViewerFolder()
        {
            switch (MediasViewer)
            {
                case MediasViewerType.LightBox:
                    return Properties.Settings.Default.LightBoxFolder;
                case MediasViewerType.ShadowBox:
                    return Properties.Settings.Default.ShadowBoxFolder;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Runs the action on the UI thread, where the bound properties are changed.
        /// </summary>
        private static void OnUIThread(Action action)
        {
            Application.Current.Dispatcher.Invoke(action);
        }

        /// <summary>
        /// Opens the published page in the browser.
        /// </summary>
        public void ShowBanner()
        {
            // A local page is checked first, so a missing file surfaces as an IOException that
            // names it.
            if (this.Location == LocationEnum.Local && !File.Exists(this.BannerUrl.LocalPath))
            {
                throw new IOException(String.Format(Properties.Resource.FileDoesNotExists, this.BannerUrl.LocalPath));
            }

            if (this.BannerUrl != null)
            {
                Process.Start(this.BannerUrl.ToString());
            }
        }

        #endregion

        #region Sizing

        /// <summary>
        /// Measures the banner on a worker thread: it is written into SizingTempPath as it would be
        /// published, and its media are measured. A call while a sizing runs stops it and starts a
        /// new one after it.
        /// </summary>
        public void SizingBannerAsynch()
        {
            if (_sizingWorker == null)
            {
                _sizingWorker = new MyBackgroundWorker();
                _sizingWorker.DoWork += new DoWorkEventHandler(SizingWorker_DoWork);
                _sizingWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(SizingWorker_RunWorkerCompleted);
            }

            if (_sizingWorker.IsBusy)
            {
                _sizingCancelled = true;
                _sizingRequested = true;
            }
            else
            {
                _sizingCancelled = false;
                _sizingWorker.RunWorkerAsync();
            }
        }

        public void CancelSizingBannerAsynch()
        {
            _sizingCancelled = true;
            _sizingRequested = false;
        }

        private void SizingWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                IProject project = PublishedProject;
                if (project == null || project.SelectedTheme == null)
                {
                    _sizingCancelled = true;
                    return;
                }

                // Its page names the files relative to itself, so the preview shows it from there.
                List<string> images;
                string soundPath;
                if (WriteBanner(SizingTempPath, String.Empty, () => _sizingCancelled, out images, out soundPath) == null) return;

                long size = 0;
                List<string> extensions = new List<string>();
                foreach (string file in images)
                {
                    size += new FileInfo(file).Length;
                    extensions.Add(Path.GetExtension(file));
                }

                _sizedMediasSize = (int)(size / 1024);
                _sizedMediasExtension = String.Join(", ", extensions.Distinct().ToArray());
                _sizedBannerSize = String.Format("{0}x{1}", project.SelectedTheme.Width, project.SelectedTheme.Height);
            }
            catch (Exception)
            {
                // A media that cannot be read leaves the last sizes in place.
                _sizingCancelled = true;
            }
        }

        private void SizingWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (!_sizingCancelled)
            {
                MediasSize = _sizedMediasSize;
                MediasExtension = _sizedMediasExtension;
                BannerSize = _sizedBannerSize;
            }

            CheckBannerAsynch();

            if (_sizingRequested)
            {
                _sizingRequested = false;
                SizingBannerAsynch();
            }
        }

        #endregion

        #region Close, Clone

        /// <summary>
        /// Stops publishing and sizing, waits for both workers to end and lets go of the server.
        /// </summary>
        public void Close()
        {
            CancelPublishingAsynch();
            CancelSizingBannerAsynch();

            Join(_publishWorker);
            Join(_sizingWorker);

            if (_server != null)
            {
                _server.PropertyChanged -= new PropertyChangedEventHandler(this.Server_PropertyChanged);
            }
        }

        /// <summary>
        /// Waits for the worker to end. The worker ends on this thread's dispatcher, which is kept
        /// running meanwhile.
        /// </summary>
        private static void Join(MyBackgroundWorker worker)
        {
            while (worker != null && worker.IsBusy)
            {
                DispatcherFrame frame = new DispatcherFrame();
                Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() => frame.Continue = false));
                Dispatcher.PushFrame(frame);
            }
        }

        /// <summary>
        /// Creates a shallow copy of the settings.
        /// </summary>
        public object Clone()
        {
            return this.MemberwiseClone();
        }

        #endregion
    }
}
