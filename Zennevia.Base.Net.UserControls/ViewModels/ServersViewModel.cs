/*
 * Keeps the saved server list in application settings and offers commands to add and remove
 * servers, pick a server's root folder and test its connection. The test runs on a
 * BackgroundWorker. It uploads an empty temporary .htm file into the server's root folder, fetches
 * it over HTTP from the server's WebSite address, asking for a login on a 401, and then deletes it
 * on both sides. Progress, message and outcome reach the view through ProgressTestConnection,
 * ProgressTestConnectionText, ConnectionSuccessed and CrossVisible. They are shown in an overlay
 * adorner over the owning window, which ConnectTest adds and the completion handler removes. The
 * protocol choices are a static list shared by every instance.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Net;
using System.Windows.Input;
using Zennevia.Net;
using Zennevia.Wpf.Commands;
using Zennevia.IO;
using System.Windows.Threading;
using Zennevia.Wpf.Events;
using System.IO;
using Zennevia.Wpf.Net.Models;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Threading;
using Zennevia.Wpf.Net.Properties;
using System.Windows.Documents;
using Zennevia.Wpf.Controls;
using Zennevia.Wpf.Net;

namespace Zennevia.Wpf.Net.ViewModels
{
    public class ServersViewModel : System.ComponentModel.INotifyPropertyChanged
    {
        ICommand _removeCommand;
        ICommand _addCommand;
        IServer _selectedServer;
        static ObservableCollection<ServerType> _serversType;
        ICommand _connectTestCommand;
        ICommand _chooseFolderCommand;
        BackgroundWorker _testConnectionWorker;
        /// <summary>
        /// Cached after the first test. _adorner is non-null while the test overlay is shown and is
        /// cleared when the worker completes.
        /// </summary>
        AdornerLayer _adornerLayer;
        AdornerContentPresenter _adorner;
        double _testConnectionProgress;
        string _progressTestConnectionText;
        /// <summary>
        /// Captured at construction so the worker thread can show the login dialog on the
        /// constructing thread.
        /// </summary>
        Dispatcher _dispatch;
        /// <summary>
        /// Window found from the test command's parameter, and owner of the login dialog.
        /// </summary>
        Window _owner;
        /// <summary>
        /// Loaded once from TestConnection.xaml and reused by every later overlay.
        /// </summary>
        FrameworkElement _adornerContent;
        bool _isCrossVisible;
        bool _connectionSuccessed;

        /// <summary>
        /// Used by ChooseFolder to find the window that owns the folder dialog.
        /// </summary>
        FrameworkElement _parent;

        static ServersViewModel()
        {
            _serversType = new ObservableCollection<ServerType>();
            _serversType.Add(new ServerType() { Type = "ftp://", Name = Properties.Resources.FTP});
            _serversType.Add(new ServerType() { Type = "sftp://", Name = Properties.Resources.SFTP });
        }

        public FrameworkElement Parent
        {
            get { return _parent; }
            set { _parent = value; }
        }
       
        /// <summary>
        /// Set from DoWork on the worker thread, so its notification is raised there. ConnectTest
        /// resets CrossVisible but not this, so it keeps the last outcome until the new test ends.
        /// </summary>
        public bool ConnectionSuccessed
        {
            get { return _connectionSuccessed; }
            set {
                _connectionSuccessed = value;
                PropertyChanged.Notify(() => ConnectionSuccessed);
            }
        }

        public bool CrossVisible
        {
            get { return _isCrossVisible; }
            set {
                _isCrossVisible = value;
                PropertyChanged.Notify(() => CrossVisible);
            }
        }

        public ICommand ChooseFolderCommand
        {
            get
            {
                if (_chooseFolderCommand == null)
                {
                    _chooseFolderCommand = new DelegateCommand(() =>
                        {
                            ChooseFolder();
                        });
                }

                return _chooseFolderCommand;
            }
            set { _chooseFolderCommand = value; }
        }

        public ICommand ConnectTestCommand
        {
            get
            {
                if (_connectTestCommand == null)
                {
                    // The parameter is an element inside the window that should host the overlay.
                    _connectTestCommand = new DelegateCommand<object>((obj) =>
                        {
                            ConnectTest(obj);
                        });
                }

                return _connectTestCommand;
            }
            set { _connectTestCommand = value; }
        }

        public ICommand AddCommand
        {
            get
            {
                if (_addCommand == null)
                    _addCommand = new DelegateCommand(() => this.AddServer());

                return _addCommand;
            }
            set { _addCommand = value; }
        }

        public ICommand RemoveCommand
        {
            get
            {
                // The parameter is the server to remove, and null is ignored.
                if (_removeCommand == null)
                    _removeCommand = new DelegateCommand<IServer>((selectedServer) => this.RemoveServer(selectedServer));

                return _removeCommand;
            }
            set { _removeCommand = value; }
        }

        public static ObservableCollection<ServerType> ServersType
        {
            get
            {
                return _serversType;
            }
        }
        public ServersViewModel()
        {
            // The constructing thread's dispatcher is kept for the login dialog. Progress
            // reporting must be enabled, since DoWork calls ReportProgress and BackgroundWorker
            // throws otherwise. ProgressChanged and RunWorkerCompleted are raised through the
            // synchronization context that is current when RunWorkerAsync is called.
            _dispatch = Dispatcher.CurrentDispatcher;
            _testConnectionWorker = new BackgroundWorker();
            _testConnectionWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(ConnectionWorker_DoWork);
            _testConnectionWorker.WorkerReportsProgress = true;
            _testConnectionWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(ConnectionWorker_RunWorkerCompleted);
            _testConnectionWorker.ProgressChanged += new ProgressChangedEventHandler(ConnectionWorker_ProgressChanged);
        }

        void ConnectionWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // Each report carries a percentage (0, 30, 70 or 100) and a message string as its user
            // state.
            this.ProgressTestConnection = e.ProgressPercentage;
            this.ProgressTestConnectionText = e.UserState as string;
        }

        void ConnectionWorker_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            // Runs after DoWork's final 1.5-second pause, so the result message stays visible
            // before the overlay goes. It also runs when DoWork threw. Clearing _adorner lets the
            // next ConnectTest build a new one around the cached content.
            _adornerLayer.Remove(_adorner);
            _adorner = null;
        }

        void ConnectionWorker_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            //Test if we can access
            if (SelectedServer != null)
            {
                // A GUID name gives each test a fresh file name, both in the temp folder and on
                // the server.
                var strFileName = Guid.NewGuid().ToString() + ".htm";
                var strTempFilePath = Path.Combine(Path.GetTempPath(), strFileName);

                // Created and closed at once, so the upload sends an empty file.
                using (var tempFile = File.Create(strTempFilePath))
                {
                }

                string strServerFilPath = strFileName;

                try
                {
                    // The remote path joins RootFolder and the file name with exactly one slash.
                    // "/www" and "/www/" both give "/www/<name>.htm", and an empty RootFolder
                    // leaves the bare name.
                    if (!String.IsNullOrEmpty(SelectedServer.RootFolder))
                    {
                        if (SelectedServer.RootFolder.EndsWith("/"))
                            strServerFilPath = SelectedServer.RootFolder + strServerFilPath;
                        else
                            strServerFilPath = SelectedServer.RootFolder + "/" + strServerFilPath;
                    }
                    // Exceptions from Create or from the path building above are outside the catch
                    // below. They pass the outer finally and end the worker with an error, and the
                    // completion handler still removes the overlay.
                    using (var exTP = TransferProtocolFactory.Create(SelectedServer))
                    {
                        try
                        {
                            // Progress moves through 0, 30, 70 and 100 as connect, upload and web
                            // check succeed.
                            _testConnectionWorker.ReportProgress(0, string.Format(Properties.Resources.ConnectToServer, SelectedServer.Host));
                            exTP.Connect();
                            _testConnectionWorker.ReportProgress(30, string.Format(Properties.Resources.ConnectedToServer, SelectedServer.Host));
                            _testConnectionWorker.ReportProgress(30, Properties.Resources.TestFileTransfer);
 
                            exTP.Put(strTempFilePath, strServerFilPath);

                            _testConnectionWorker.ReportProgress(70, Properties.Resources.FileTransferSuccessed);
                            //Try to access online the html file.
                            if (SelectedServer.WebSite != null)
                            {
                                // For the check to pass, the file uploaded into RootFolder must be
                                // reachable at WebSite's AbsoluteUri followed by "/" and the file
                                // name.
                                var strWebSite = SelectedServer.WebSite.AbsoluteUri;
                                _testConnectionWorker.ReportProgress(70, string.Format(Properties.Resources.CheckUrl, strWebSite));
                                // Null on the first request, so that request goes out without
                                // credentials. The login dialog fills it in.
                                ICredentials credentials = null;

                                int iTries = 0;
                                bool success = false;

                                // The first failure is followed by up to three retries, so there
                                // are at most four requests, and the fourth failure is rethrown. A
                                // 401 response asks for credentials first, and cancelling that
                                // dialog aborts the test. Other errors are simply retried. Each try
                                // sends a new request with the credentials given so far, and the
                                // file is deleted once, after the last try.
                                try
                                {
                                    while (!success)
                                    {
                                        HttpWebRequest myReq = (HttpWebRequest)WebRequest.Create(strWebSite + "/" + strFileName);
                                        myReq.Method = "Get";
                                        // Each request waits at most 10 seconds (10000 ms).
                                        myReq.Timeout = 10000;
                                        myReq.Credentials = credentials;

                                        try
                                        {
                                            HttpWebResponse response = (HttpWebResponse)myReq.GetResponse();
                                            response.Close();
                                            success = true;
                                        }
                                        catch (WebException webEx)
                                        {
                                            if (iTries == 3)
                                            {
                                                throw webEx;
                                            }
                                            iTries++;

                                            // ProtocolError means the server answered with an HTTP
                                            // status, so the exception carries a response whose
                                            // status code can be read. The response is closed
                                            // right away.
                                            if (webEx.Status == WebExceptionStatus.ProtocolError)
                                            {
                                                HttpWebResponse response = (HttpWebResponse)webEx.Response;
                                                HttpStatusCode statusCode = response.StatusCode;
                                                response.Close();

                                                //Need to connect to the website
                                                if (statusCode == HttpStatusCode.Unauthorized)
                                                {
                                                    Nullable<bool> result = null;
                                                    // Invoke blocks the worker until the dialog closes
                                                    // on the UI thread. That way result and credentials
                                                    // are both set before the check below.
                                                    _dispatch.Invoke(new Action(() =>
                                                    {
                                                        Wpf.Controls.LoginDialogBox oDlg = new Wpf.Controls.LoginDialogBox();
                                                        oDlg.Owner = _owner;
                                                        oDlg.TextDescription = string.Format(Properties.Resources.ConnectToSite, strWebSite);
                                                        result = oDlg.ShowDialog();
                                                        // Credentials are read even when the dialog is
                                                        // cancelled, but the check below then aborts the
                                                        // test.
                                                        credentials = oDlg.GetCredential();

                                                    }));
                                                    // Throwing inside the catch leaves the retry loop.
                                                    // The finally still deletes the remote file, and the
                                                    // catch further down reports the message as a
                                                    // failure.
                                                    if (result.HasValue == false || result.Value == false)
                                                        throw new Exception(String.Format(Properties.Resources.CannotConnectToSite, strWebSite));
                                                }
                                            }
                                        }
                                    }
                                }
                                finally
                                {
                                    // If this Delete throws after a successful check, the test is
                                    // reported as failed.
                                    exTP.Delete(strServerFilPath);
                                }

                            }
                            else
                            {
                                // Without a WebSite the upload is undone and the test fails with
                                // the EnterUrl message.
                                exTP.Delete(strServerFilPath);
                                throw new Exception(Properties.Resources.EnterUrl);
                            }

                            _testConnectionWorker.ReportProgress(100, Properties.Resources.ConnectionSuccessed);
                            // CrossVisible turns true together with the outcome, and ConnectTest
                            // resets it at the start of the next test.
                            this.ConnectionSuccessed = true;
                            this.CrossVisible = true;
                            System.Threading.Thread.Sleep(1500);
                        }
                        catch (Exception ex)
                        {
                            // Any failure from connect, upload, web check or delete lands here.
                            // The exception message is shown at 0% with the same pause as on
                            // success.
                            this.ConnectionSuccessed = false;
                            this.CrossVisible = true;
                            _testConnectionWorker.ReportProgress(0, ex.Message);
                            System.Threading.Thread.Sleep(1500);
                        }
                    }
                }
                finally
                {
                    // Removes the local temp file however the test ended.
                    File.Delete(strTempFilePath);
                }
            }
        }

        public double ProgressTestConnection
        {
            get
            {
                return _testConnectionProgress;
            }
            set
            {
                _testConnectionProgress = value;
                PropertyChanged.Notify(() => ProgressTestConnection);
            }
        }

        public string ProgressTestConnectionText
        {
            get
            {
                return _progressTestConnectionText;
            }
            set
            {
                _progressTestConnectionText = value;
                PropertyChanged.Notify(() => ProgressTestConnectionText);
            }
        }

        public IServer SelectedServer
        {
            get { return this._selectedServer; }
            set
            {
                if (this._selectedServer != value)
                {
                    this._selectedServer = value;
                    PropertyChanged.Notify(() => SelectedServer);
                }
            }
        }

        public ServersList Servers
        {
            get
            {
                // The list lives in the application settings and is created on first use, so every
                // instance works on the same list.
                if (Wpf.Net.Properties.Settings.Default.ServersList == null)
                    Wpf.Net.Properties.Settings.Default.ServersList = new ServersList();

                return Wpf.Net.Properties.Settings.Default.ServersList;
            }
        }

        protected void ChooseFolder()
        {
            // The folder browser is owned by the window that contains Parent, and it only opens
            // when a server is selected.
            OpenNetFolderDialogBox exOpenDlg = new OpenNetFolderDialogBox();
            exOpenDlg.Owner = System.Windows.Window.GetWindow(this.Parent);
            exOpenDlg.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            exOpenDlg.ShowInTaskbar = false;

            if (SelectedServer != null)
            {
                // The same new protocol instance is both the dialog's Source and the using
                // resource, so it is disposed once the dialog closes.
                using (ITransferProtocol exTP = exOpenDlg.Source = TransferProtocolFactory.Create(SelectedServer))
                {
                    // The browser starts at the current RootFolder, or at an empty path when none
                    // is set. Only an accepted dialog writes the chosen path back.
                    exOpenDlg.SelectedPath = SelectedServer.RootFolder == null ? string.Empty : SelectedServer.RootFolder;
                    Nullable<bool> result = exOpenDlg.ShowDialog();
                    if (result.HasValue && result.Value)
                        SelectedServer.RootFolder = exOpenDlg.SelectedPath;
                }
            }
        }

        protected void ConnectTest(object obj)
        {
            // Hides the previous result before a new test starts.
            this.CrossVisible = false;
            _owner = System.Windows.Window.GetWindow(obj as DependencyObject);

            // The adorner layer is looked up once, from the first owner window's content, and
            // reused by later tests.
            if (_adornerLayer == null)
                _adornerLayer = System.Windows.Documents.AdornerLayer.GetAdornerLayer(_owner.Content as UIElement);

            // A test that is already showing its overlay keeps it, so repeated clicks add no
            // second overlay.
            if (_adorner == null)
            {
                _adorner = new AdornerContentPresenter(_owner.Content as UIElement);

                if (_adornerContent == null)
                {
                    Uri resourceLocater = new Uri("/Zennevia.Base.Net.UserControls;component/Wpf/Net/TestConnection.xaml", System.UriKind.RelativeOrAbsolute);
                    _adornerContent = Application.LoadComponent(resourceLocater) as FrameworkElement;
                    // The overlay's bindings read progress and result from this view model.
                    _adornerContent.DataContext = this;
                }

                _adorner.Content = _adornerContent;
                
                _adornerLayer.Add(_adorner);
            }

            // A click while a test is running starts nothing, because RunWorkerAsync would throw
            // on a busy worker.
            if (!_testConnectionWorker.IsBusy)
            {
                _testConnectionWorker.RunWorkerAsync();
            }
        }

        protected void AddServer()
        {
            // A new server gets a fresh GUID id, the default name resource and the SFTP protocol,
            // and then becomes the selection.
            IServer newServer = new Server()
            {
                Id = Guid.NewGuid().ToString(),
                Name = Wpf.Net.Properties.Resources.Name,
                Protocol = "sftp://"
            };

            // The settings list holds Server objects, hence the cast.
            this.Servers.Add(newServer as Server);

            SelectedServer = newServer;
        }

        protected void RemoveServer(IServer server)
        {
            // Null is ignored. SelectedServer is left as it was, even when it is the server being
            // removed.
            if (server != null)
                this.Servers.Remove(server as Server);
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
    }
}
