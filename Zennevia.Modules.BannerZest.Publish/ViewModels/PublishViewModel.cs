/*
 * Backs the publish panel of a banner project by exposing option lists, location radio buttons and
 * commands that forward to the current project's Publish object. The project arrives through a
 * SelectEvent subscription, and the Project setter then moves the media-change, start and
 * completion handlers from the old project to the new one. Commands for the local folder, network
 * folder, server setup, preview and publishing either open dialogs or call the Publish object's
 * asynchronous methods, and an ActionEvent of type "Calculate" starts sizing. When publishing
 * completes without cancellation, a modal PublishDialog bound to this view model appears unless
 * the user has switched that popup off in saved settings.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using Zennevia.Activation;
using Zennevia.BannerZest;
using Zennevia.BannerZest.Preferences;
using Zennevia.BannerZest.Projects;
using Zennevia.Composite.Infrastructure;
using Zennevia.Interop;
using Zennevia.Modules.BannerZest.Publish.Properties;
using Zennevia.Modules.BannerZest.Publish.Views;
using Zennevia.Net;
using Zennevia.Text;
using Zennevia.Wpf;
using Zennevia.Wpf.Commands;
using Zennevia.Wpf.Controls;
using Zennevia.Wpf.Events;
using Zennevia.Wpf.Net;
using Microsoft.Practices.Composite.Events;
using DialogResult = System.Windows.Forms.DialogResult;
using FolderBrowserDialog = System.Windows.Forms.FolderBrowserDialog;

namespace Zennevia.Modules.BannerZest.Publish.ViewModels
{
    /// <summary>
    /// Most commands and several properties check Project first, because the view model starts with
    /// no project and only gets one when a SelectEvent is received.
    /// </summary>
    public class PublishViewModel : IPublishViewModel, INotifyPropertyChanged
    {
        #region private members
        /// <summary>
        /// The command fields are filled lazily by their property getters, and the property setters
        /// can replace them.
        /// </summary>
        private ICommand _chooseLocalFolderCommand;
        private ICommand _chooseNetworkFolderCommand;
        private ICommand _publishCommand;
        private ICommand _publishForSizingCommand;
        private IEventAggregator _eventAggregator;
        /// <summary>
        /// Holds the current project. Assign it through the Project setter, because that setter
        /// also detaches and attaches the event handlers.
        /// </summary>
        private IProject _project;
        /// <summary>
        /// This list and the two below are built on first read and cached, so every later read
        /// returns the same instance.
        /// </summary>
        private List<MediasExtensionsViewModel> _mediasExtensions;
        private List<UrlTargetViewModel> _targets;
        private List<MediasViewerViewModel> _mediasViewers;
        /// <summary>
        /// Backing field for BannerSize; nothing in this class writes it except that property's
        /// setter.
        /// </summary>
        private string _bannerSize;
        #endregion

        #region constructor
        public PublishViewModel(IEventAggregator eventAggregator)
        {
            _eventAggregator = eventAggregator;
            // ProjectSelected only forwards to the Project setter, which does the rewiring.
            _eventAggregator.GetEvent<SelectEvent<IProject>>().Subscribe(ProjectSelected);
            // OnPublish filters these messages by their Type string.
            _eventAggregator.GetEvent<ActionEvent<IPublish>>().Subscribe(OnPublish);            
        }
        #endregion

        public bool PublishingIsInProgress
        {
            get
            {
                // Reads straight through to the project's publish state, so it reflects publishing
                // started by any caller, not just this panel; false without a project.
                return Project != null && Project.Publish.PublishingIsInProgress;
            }
            // The write is dropped when there is no project or no Publish object; otherwise the
            // value goes to the project and the change is raised.
            set
            {
                if (Project != null && Project.Publish != null)
                {
                    Project.Publish.PublishingIsInProgress = value;
                    PropertyChanged.Notify(() => PublishingIsInProgress);
                }
            }
        }

        #region public properties
        public List<MediasExtensionsViewModel> MediasExtensions
        {
            get
            {
                if (_mediasExtensions == null)
                {
                    // The order here is the order in which the choices are listed.
                    _mediasExtensions = new List<MediasExtensionsViewModel>() 
                    { 
                        new MediasExtensionsViewModel() {MediasExtension=".jpg", Name="JPEG"}, 
                        new MediasExtensionsViewModel() {MediasExtension=".png", Name="PNG"},
                    };
                }
                return _mediasExtensions;
            }
        }
        public List<UrlTargetViewModel> Targets
        {
            get
            {
                if (_targets == null)
                {
                    // Five link targets, each pairing a TargetURLEnum value with a localized
                    // display name taken from Resources.
                    _targets = new List<UrlTargetViewModel>() 
                    { 
                        new UrlTargetViewModel() {TargetUrl=TargetURLEnum.AskJS,Name=Resources.AskTarget}, 
                        new UrlTargetViewModel() {TargetUrl=TargetURLEnum.Blank,Name=Resources.BlankTarget}, 
                        new UrlTargetViewModel() {TargetUrl=TargetURLEnum.Parent,Name=Resources.ParentTarget},
                        new UrlTargetViewModel() {TargetUrl=TargetURLEnum.Self,Name=Resources.SelfTarget},
                        new UrlTargetViewModel() {TargetUrl=TargetURLEnum.Top, Name=Resources.TopTarget},
                    };
                }
                return _targets;
            }
        }
        public List<MediasViewerViewModel> MediasViewers
        {
            get
            {
                if (_mediasViewers == null)
                {
                    // None comes first so that "no viewer" is the first choice offered.
                    _mediasViewers = new List<MediasViewerViewModel>()
                    { 
                        new MediasViewerViewModel() {Type=MediasViewerType.None, Name=Resources.None}, 
                        new MediasViewerViewModel() {Type=MediasViewerType.LightBox, Name=Resources.LightBoxMediasViewer}, 
                        new MediasViewerViewModel() {Type=MediasViewerType.ShadowBox,Name=Resources.ShadowBoxMediaViewer}
                    };
                }
                return _mediasViewers;
            }
        }
        public string path
        {
            get;
            set;
        }
        /// <summary>
        /// Reads the shared Servers.ServersList rather than anything on the project, so the list
        /// does not change when another project is selected.
        /// </summary>
        public ObservableCollection<Server> ServersList
        {
            get { return Servers.ServersList; }
        }
        public ICommand ProcessCommand
        {
            get
            {
                // Created on first read; the command parameter string is passed to ProcessUrl.
                if (_processCommand == null)
                {
                    _processCommand = new DelegateCommand<string>(ProcessUrl);
                }
                return _processCommand;
            }
            set { _processCommand = value; }
        }
        public ICommand DefineServerCommand
        {
            get
            {
                if (_defineServerCommand == null)
                {
                    _defineServerCommand = new DelegateCommand(DefineServer);
                }
                return _defineServerCommand;
            }
            set { _defineServerCommand = value; }
        }
        public ICommand ShowHtmlCommand
        {
            get
            {
                if (_showHtmlCommand == null)
                {
                    _showHtmlCommand = new DelegateCommand(ShowHtml);
                }
                return _showHtmlCommand;
            }
            set { _showHtmlCommand = value; }
        }
        public ICommand ShowBannerCommand
        {
            get
            {
                if (_showBannerCommand == null)
                {
                    _showBannerCommand = new DelegateCommand(ShowBanner);
                }
                return _showBannerCommand;
            }
            set { _showBannerCommand = value; }
        }
        public ICommand CancelPublishCommand
        {
            get
            {
                if (_cancelPublishCommand == null)
                {
                    _cancelPublishCommand = new DelegateCommand(CancelPublishingBanner);
                }
                return _cancelPublishCommand;
            }
            set { _cancelPublishCommand = value; }
        }
        public ICommand PublishCommand
        {
            get
            {
                if (_publishCommand == null)
                {
                    _publishCommand = new DelegateCommand(PublishBanner);
                }
                return _publishCommand;
            }
            set { _publishCommand = value; }
        }
        public ICommand PublishForSizingCommand
        {
            get
            {
                if (_publishForSizingCommand == null)
                {
                    _publishForSizingCommand = new DelegateCommand(PublishBannerForSizing);
                }
                return _publishForSizingCommand;
            }
            set
            {
                _publishForSizingCommand = value;
            }
        }
        public ICommand ChooseLocalFolderCommand
        {
            get
            {
                if (_chooseLocalFolderCommand == null)
                {
                    _chooseLocalFolderCommand = new DelegateCommand(ChooseLocalFolder);
                }
                return _chooseLocalFolderCommand;
            }
            set { _chooseLocalFolderCommand = value; }
        }
        public ICommand ChooseNetworkFolderCommand
        {
            get
            {
                if (_chooseNetworkFolderCommand == null)
                {
                    _chooseNetworkFolderCommand = new DelegateCommand(ChooseNetworkFolder);
                }
                return _chooseNetworkFolderCommand;
            }
            set { _chooseNetworkFolderCommand = value; }
        }
        public int ImageQuality { get; set; }
        public bool ConvertImage { get; set; }
        public ObservableCollection<string> ImageTypes { get; set; }
        public string BannerSize
        {
            get
            {
                return _bannerSize;
            }
            set
            {
                _bannerSize = value;
                PropertyChanged.Notify(() => BannerSize);
            }
        }
        /// <summary>
        /// A plain auto-property that raises no change notification.
        /// </summary>
        public bool CanPublish { get; set; }

        /// <summary>
        /// The local radio button: checking it publishes the project to its local folder.
        /// </summary>
        public bool IsLocalLocation
        {
            get { return Project != null && Project.Publish.Location == LocationEnum.Local; }
            set
            {
                // Setting false is ignored, so the location only changes when one of the two
                // buttons is set to true.
                if (value && Project != null)
                {
                    Project.Publish.Location = LocationEnum.Local;
                    // The opposite button is notified so that its checked state is re-read from
                    // the project.
                    PropertyChanged.Notify(() => IsNetworkLocation);
                }
            }
        }

        /// <summary>
        /// The distant radio button: checking it publishes the project to its server.
        /// </summary>
        public bool IsNetworkLocation
        {
            get { return Project != null && Project.Publish.Location == LocationEnum.Network; }
            set
            {
                if (value && Project != null)
                {
                    Project.Publish.Location = LocationEnum.Network;
                    // Same pattern as IsLocalLocation: the other radio button is refreshed after
                    // the location changes.
                    PropertyChanged.Notify(() => IsLocalLocation);
                }
            }
        }

        /// <summary>
        /// Handled only when a project is selected and the message Type is exactly "Calculate";
        /// every other message type is ignored.
        /// </summary>
        private void OnPublish(ActionMessage<IPublish> msg)
        {
            if (Project != null)
            {
                if (msg.Type=="Calculate")
                {
                    Project.Publish.SizingBannerAsynch();
                }
            }
        }
        #endregion

        #region project properties
        /// <summary>
        /// Goes through the Project setter so that handlers are rewired and the dependent
        /// properties are raised.
        /// </summary>
        private void ProjectSelected(IProject project)
        {
            Project = project;
        }

        #endregion

        #region commands methods
        private void ChooseLocalFolder()
        {
            if (Project != null)
            {
                try
                {
                    // The dialog lets the user create a new folder from inside it.
                    var fb = new FolderBrowserDialog {ShowNewFolderButton = true};

                    try
                    {
                        // The folder is created first so the dialog can open on it. If creating it
                        // throws, LocalPath is reset to empty and the dialog opens on whatever
                        // AbsoluteLocalPath returns after that reset.
                        if (!Directory.Exists(Project.Publish.AbsoluteLocalPath))
                        {
                            Directory.CreateDirectory(Project.Publish.AbsoluteLocalPath);
                        }
                    }
                    catch (Exception)
                    {                        
                        Project.Publish.LocalPath = string.Empty; 
                    }
                    
                    
                    fb.SelectedPath = Project.Publish.AbsoluteLocalPath;

                    // The main window's handle is wrapped so the WinForms dialog is owned by, and
                    // modal to, the WPF main window.
                    var helper = new WindowInteropHelper(Application.Current.MainWindow);
                    var window = new Win32Window(helper.Handle);

                    var result = fb.ShowDialog(window);
                    // LocalPath changes only on OK with a non-empty selection; cancelling leaves
                    // the previous path in place.
                    if (!String.IsNullOrEmpty(fb.SelectedPath) && _project != null && result == DialogResult.OK)
                    {
                        _project.Publish.LocalPath = fb.SelectedPath;
                    }
                }
                catch (IOException ex)
                {
                    // Only IOExceptions from the outer block are shown here, as a warning. The
                    // directory-creation step catches its own exceptions.
                    TaskDialog.Show(Resources.Error, ex.Message, null, TaskDialogIcon.Warning);
                }
            }
        }

        public IProject Project
        {
            get { return _project; }
            set
            {               
                // Handlers are removed from the outgoing project first, so that project can no
                // longer cancel publishing or show popups through this view model.
                if (_project != null)
                {
                    _project.Medias.CollectionChanged -= Medias_CollectionChanged;
                    _project.Publish.StartPublishing -= Publish_StartPublishing;
                    _project.Publish.PublishingCompleted -= Publish_PublishingCompleted;
                }
                _project = value;
                if (_project != null)
                {
                    // Removing each handler before adding it keeps exactly one subscription, even
                    // when the same project is assigned again.
                    _project.Medias.CollectionChanged -= Medias_CollectionChanged;
                    _project.Medias.CollectionChanged += Medias_CollectionChanged;

                    _project.Publish.StartPublishing -= Publish_StartPublishing;
                    _project.Publish.StartPublishing += Publish_StartPublishing;

                    _project.Publish.PublishingCompleted -= Publish_PublishingCompleted;
                    _project.Publish.PublishingCompleted += Publish_PublishingCompleted;

                }

                PropertyChanged.Notify(() => Project);
                // The location flags are derived from the project, so they are raised together
                // with Project and the radio buttons refresh.
                PropertyChanged.Notify(() => IsLocalLocation);
                PropertyChanged.Notify(() => IsNetworkLocation);
            }
        }

        public bool DontShowPublishPopup
        {
            get
            {
                return Properties.Settings.Default.DontShowPublishPopup;
            }
            set
            {
                // Stored in application settings and saved on every set, so the choice persists
                // beyond the current session.
                Properties.Settings.Default.DontShowPublishPopup = value;
                Properties.Settings.Default.Save();
                PropertyChanged.Notify(() => DontShowPublishPopup);
            }
        }

        void Publish_PublishingCompleted(object sender, CancelEventArgs e)
        {
            // The popup appears only when the sender is an IPublish, the completion was not
            // cancelled and the user has not opted out.
            IPublish publish = sender as IPublish;
            if (publish!=null && !e.Cancel)
            {
                if (!DontShowPublishPopup)
                {
                    PublishDialog dlg = new PublishDialog();
                 
                    // Using this view model as the DataContext means the dialog's bindings resolve
                    // against its members.
                    dlg.DataContext = this;
                    dlg.Owner = Application.Current.MainWindow;
                    // ShowDialog blocks this handler until the popup closes.
                    dlg.ShowDialog();
                }

               
            }
        }

        /// <summary>
        /// Attached and detached along with the other handlers, but it does nothing.
        /// </summary>
        void Publish_StartPublishing(object sender, EventArgs e)
        {
            
        }

        /// <summary>
        /// Every change to the project's Medias collection, whatever its kind, calls
        /// CancelPublishingAsynch on the project's Publish object.
        /// </summary>
        void Medias_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (Project != null)
            {
                Project.Publish.CancelPublishingAsynch();
            }
        }

        private void ChooseNetworkFolder()
        {
            var dlg = new OpenNetFolderDialogBox();
            dlg.TopDir = false;
           
            dlg.Owner = Application.Current.MainWindow;
            dlg.ShowInTaskbar = false;
            
            // Without a project or a configured server nothing further happens, and the dialog is
            // never shown.
            if (Project != null && Project.Publish.Server != null)
            {
                // The transfer source created from the server is disposed when the using block
                // ends, after the dialog has closed.
                using (dlg.Source = TransferProtocolFactory.Create(Project.Publish.Server))
                {
                    // The browser starts at the server's root folder, or at an empty path when
                    // RootFolder is null.
                    dlg.SelectedPath = Project.Publish.Server.RootFolder == null ? string.Empty: Project.Publish.Server.RootFolder;
                    var result = dlg.ShowDialog();
                    // Only a true dialog result stores a path. A false or null result leaves
                    // NetworkPath unchanged.
                    if (_project!=null && result.HasValue && result.Value)
                    {
                        
                        // When RootFolder is null or empty, the selection is stored as it is.
                        // Otherwise the selection goes through ReplaceStart with RootFolder and an
                        // empty replacement.
                        _project.Publish.NetworkPath = 
                            string.IsNullOrEmpty(Project.Publish.Server.RootFolder) ?  
                                dlg.SelectedPath: dlg.SelectedPath.ReplaceStart(Project.Publish.Server.RootFolder, "");
                    }
                }
            }
        }
        /// <summary>
        /// Makes the same SizingBannerAsynch call that a "Calculate" message triggers in OnPublish.
        /// </summary>
        private void PublishBannerForSizing()
        {
            if (Project != null)
            {
                Project.Publish.SizingBannerAsynch();
            }
        }
     
        private void DefineServer()
        {
            if (Project != null && Project.Publish != null)
            {
                // Asks the OpenEvent handler to open the settings dialog. The first parameter is
                // the SERVERS panel as an int and the second is the current server.
                OpenAction o = new OpenAction() 
                { 
                    Action = OpenActionEnum.OpenDialog, 
                    Params = new object[] 
                         { (int)ESettingsPanel.SERVERS, Project.Publish.Server} 
                };

                _eventAggregator.GetEvent<OpenEvent>().Publish(o);
            }
        }

        private void ShowBanner()
        {
            // An IOException shows its message as detail text with a warning icon. Any other
            // exception shows only the generic text with an error icon. The more specific handler
            // comes first.
            try
            {
                if (Project != null)
                {
                    Project.Publish.ShowBanner();
                }
            }            
            catch (IOException ex)
            {
                TaskDialog.Show(Application.Current.MainWindow,
                                Resources.Error,
                                Resources.CanNotShowBanner,
                                null,
                                ex.Message,
                                null,
                                TaskDialogButton.OK,
                                TaskDialogResult.OK,
                                TaskDialogIcon.Warning,
                                TaskDialogIcon.None);
            }
            catch (Exception)
            {
                TaskDialog.Show(Application.Current.MainWindow,
                                Resources.Error,
                                Resources.CanNotShowBanner,
                                null,
                                null,
                                null,
                                TaskDialogButton.OK,
                                TaskDialogResult.OK,
                                TaskDialogIcon.Error,
                                TaskDialogIcon.None);
            }
        }
        private void ShowHtml()
        {
            // A modal HTML dialog centered over the main window, whose bindings resolve against
            // this view model.
            var dlg = new HtmlDialog
                          {
                              Owner = Application.Current.MainWindow,
                              WindowStartupLocation = WindowStartupLocation.CenterOwner,
                              DataContext = this
                          };
            dlg.ShowDialog();
        }

        private void PublishBanner()
        {            
            if (Project != null)
            {
                // Without an activated licence, the result of an evaluation dialog decides what
                // happens next. With an activated licence, publishing starts directly.
                if (!Licence.IsActivated)
                {
                    var taskDialog = new TaskDialog
                                         {
                                             Button1Text =
                                                 string.Format(Resources.Register,
                                                               Zennevia.Windows.Application.MajorVersionedName),
                                             Button2Text = Resources.BuyOnline,
                                             Button3Text = Resources.Continue,
                                             Header =
                                                 string.Format(Resources.EvaluationVersionHeader,
                                                               Zennevia.Windows.Application.MajorVersionedName),
                                             Content =
                                                 string.Format(Resources.EvaluationVersionComment,
                                                               Zennevia.Windows.Application.MajorVersionedName,
                                                               Environment.NewLine),
                                             HeaderIcon = TaskDialogIcon.Error,
                                             TaskDialogButton = TaskDialogButton.Continue
                                         };



                    // Sets the dialog's text color and window title before showing it.
                    taskDialog.Foreground = Brushes.Black;
                    taskDialog.TaskDialogWindow.Title = Resources.EvaluationVersion;

                    var result = taskDialog.Show();
                    // TaskDialogResult.Close opens the registration panel through OpenEvent,
                    // Continue publishes anyway, and any other result starts the buy URL.
                    if (result == TaskDialogResult.Close)
                    {
                        OpenAction o = new OpenAction()
                        {
                            Action= OpenActionEnum.OpenDialog, 
                            Params = new object[] { (int)ESettingsPanel.REGISTRATION } 
                        };

                        _eventAggregator.GetEvent<OpenEvent>().Publish(o);
                    }
                    else if (result == TaskDialogResult.Continue)
                    {
                        Project.Publish.PublishBannerAsynch();
                    }
                    else
                    {
                        Process.Start(new ProcessStartInfo(Zennevia.Windows.Application.BuyUrl)); 
                    }
                }
                else
                {
                    Project.Publish.PublishBannerAsynch();
                }
            }
        }
        private void CancelPublishingBanner()
        {
            if (Project != null)
            {
                // Forwards to the same cancel call that a media change triggers.
                Project.Publish.CancelPublishingAsynch();
            }
        }
        private void ProcessUrl(string url)
        {
            // Every exception from starting the URL is swallowed, so a URL that cannot be opened
            // does nothing.
            try
            {
                Process.Start(url);
            }
            catch
            {
            }
        }

        #endregion


        #region PropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion

        #region knowmore
        /// <summary>
        /// Backing fields for the lazily created commands above and below.
        /// </summary>
        private Uri _toKnowMoreUrl;
        private ICommand _toKnowMoreCommand;
        private ICommand _processCommand;
        private ICommand _cancelPublishCommand;
        private ICommand _showHtmlCommand;
        private ICommand _defineServerCommand;
        private ICommand _showBannerCommand;

        public Uri ToKnowMoreUrl
        {
            get
            {
                if (_toKnowMoreUrl == null)
                {
                    // Parsed from the resource string on first read and cached after that.
                    _toKnowMoreUrl = new Uri(Resources.ToKnowMoreUrl);
                }
                return _toKnowMoreUrl;
            }
        }

        public ICommand ToKnowMoreCommand
        {
            get
            {
                if (_toKnowMoreCommand == null)
                {
                    // The command parameter string is used as the URL, not ToKnowMoreUrl, and is
                    // handed to Process.Start without a try/catch around it.
                    _toKnowMoreCommand = new DelegateCommand<string>(url =>
                                                                         {
                                                                             var startInfo =
                                                                                 new ProcessStartInfo(url);
                                                                             Process.Start(startInfo);
                                                                         });
                }
                return _toKnowMoreCommand;
            }
            set { _toKnowMoreCommand = value; }
        }

        #endregion
    }
}
