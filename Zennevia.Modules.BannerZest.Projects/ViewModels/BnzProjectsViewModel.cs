using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Regions;
using Microsoft.Win32;
using Unity;
using Zennevia.BannerZest.Projects;
using Zennevia.BannerZest.Resources.Properties;
using Zennevia.BannerZest.ThemesManager;
using Zennevia.Composite.Infrastructure;
using Zennevia.IO;
using Zennevia.MediaManager.IO;
using Zennevia.Modules.BannerZest.Projects.Views;
using Zennevia.Settings;
using Zennevia.Wpf.Commands;
using Zennevia.Wpf.Events;


namespace Zennevia.Modules.BannerZest.Projects.ViewModels
{
    /// <summary>
    /// Keeps the open project documents, each a view in the "Center" region, and the File menu.
    /// The active document is announced to the other panels, and their events go to it only.
    /// </summary>
    public class BnzProjectsViewModel : IBnzProjectsViewModel
    {
        private IUnityContainer container;
        private IRegionManager regionManager;
        private IEventAggregator eventAggregator;
        private List<IBnzProjectViewModel> viewModels = new List<IBnzProjectViewModel>();
        private IBnzProjectViewModel activeViewModel;
        private bool canSaveCloseDocument;
        private bool canEditMedias;

        /// <summary>
        /// Subscribes to the panels' events, publishes the File menu and its shortcuts, then makes
        /// the first document.
        /// </summary>
        public BnzProjectsViewModel(IUnityContainer container, IRegionManager regionManager, IEventAggregator eventAggregator) {
            this.container = container;
            this.regionManager = regionManager;
            this.eventAggregator = eventAggregator;

            this.eventAggregator.GetEvent<OpenEvent>().Subscribe(this.Open);
            this.eventAggregator.GetEvent<ActionEvent<IList<IShellFile>>>().Subscribe(this.OnFilesAction);
            this.eventAggregator.GetEvent<ActionEvent<object>>().Subscribe(this.OnMediaAction);
            this.eventAggregator.GetEvent<AudioChangedEvent<string>>().Subscribe(this.OnAudioChanged);
            this.eventAggregator.GetEvent<SelectEvent<IMedia>>().Subscribe(this.OnMediaSelected);
            this.eventAggregator.GetEvent<ChangedEvent<ITheme>>().Subscribe(this.OnThemeChanged);
            this.eventAggregator.GetEvent<SettingsChangedEvent>().Subscribe(this.OnSettingsChanged);

            MenuItemData file = new MenuItemData { Id = "File", Name = Resources._File };
            file.MenuItems.Add(new MenuItemData { Id = "New", Name = Resources.New, InputGestureText = Resources.Ctrl_N, Command = new DelegateCommand(this.New) });
            file.MenuItems.Add(new MenuItemData { Id = "Open", Name = Resources.Open, InputGestureText = "Ctrl+O", Command = new DelegateCommand(this.Open) });
            file.MenuItems.Add(new MenuItemData { Id = "Save", Name = Resources.Save, InputGestureText = "Ctrl+S", Command = new DelegateCommand(this.Save) });
            file.MenuItems.Add(new MenuItemData { Id = "SaveAs", Name = Resources.SaveAs, Command = new DelegateCommand(this.SaveAs) });
            file.MenuItems.Add(new MenuItemData { Id = "Close", Name = Resources.Close, Command = new DelegateCommand(this.Close) });
            this.eventAggregator.GetEvent<MenuActionEvent>().Publish(file);

            // The gesture texts only label the menu items; the keys work through these bindings.
            Application.Current.MainWindow.InputBindings.Add(new KeyBinding(new DelegateCommand(this.New), new KeyGesture(Key.N, ModifierKeys.Control)));
            Application.Current.MainWindow.InputBindings.Add(new KeyBinding(new DelegateCommand(this.Open), new KeyGesture(Key.O, ModifierKeys.Control)));
            Application.Current.MainWindow.InputBindings.Add(new KeyBinding(new DelegateCommand(this.Save), new KeyGesture(Key.S, ModifierKeys.Control)));

            this.New();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// A new active document is announced: its project to the publish panel, its media and
        /// audio to the medias panel, its theme to the themes and settings panels, and its banner
        /// is sized. Without one, the publish panel lets go of the project.
        /// </summary>
        public IBnzProjectViewModel ActiveViewModel {
            get {
                return this.activeViewModel;
            }
            set {
                if (this.activeViewModel == value) {
                    return;
                }
                if (this.activeViewModel != null) {
                    this.activeViewModel.Project.Publish.PropertyChanged -= this.OnPublishPropertyChanged;
                }
                this.activeViewModel = value;
                IProject project = value == null ? null : value.Project;
                this.eventAggregator.GetEvent<SelectEvent<IProject>>().Publish(project);
                if (project != null) {
                    project.Publish.PropertyChanged += this.OnPublishPropertyChanged;
                    this.eventAggregator.GetEvent<LoadedEvent<ObservableCollection<IMedia>>>().Publish(project.Medias);
                    this.eventAggregator.GetEvent<AudioChangedEvent<IMedia>>().Publish(project.Audio);
                    if (project.SelectedTheme != null) {
                        this.eventAggregator.GetEvent<LoadedEvent<ISettings>>().Publish(project.SelectedTheme.Settings);
                        this.eventAggregator.GetEvent<SelectEvent<ITheme>>().Publish(project.SelectedTheme);
                    }
                    this.eventAggregator.GetEvent<ActionEvent<IPublish>>().Publish(new ActionMessage<IPublish> { Type = "Calculate", Param = project.Publish });
                }
                this.PropertyChanged.Notify(() => this.ActiveViewModel);
                this.CanSaveCloseDocument = project != null;
                this.CanEditMedias = project != null && !project.Publish.PublishingIsInProgress;
            }
        }

        public bool CanSaveCloseDocument {
            get {
                return this.canSaveCloseDocument;
            }
            set {
                this.canSaveCloseDocument = value;
                this.PropertyChanged.Notify(() => this.CanSaveCloseDocument);
            }
        }

        /// <summary>
        /// Media are added or cropped only in an active document that is not being published.
        /// </summary>
        public bool CanEditMedias {
            get {
                return this.canEditMedias;
            }
            set {
                this.canEditMedias = value;
                this.PropertyChanged.Notify(() => this.CanEditMedias);
            }
        }

        public void New() {
            this.AddDocument(new Project(), null);
        }

        /// <summary>
        /// File > Open: the project file the user picks.
        /// </summary>
        public void Open() {
            OpenFileDialog dlg = new OpenFileDialog();
            dlg.Filter = "BannerZest projects (.bnz)|*.bnz";
            if (dlg.ShowDialog(Application.Current.MainWindow) == true) {
                this.Open(dlg.FileName);
            }
        }

        /// <summary>
        /// A file already open is only made active; another is opened into a new document before
        /// the document is announced. No file name opens nothing.
        /// </summary>
        public void Open(string fileName) {
            if (string.IsNullOrEmpty(fileName)) {
                return;
            }
            IBnzProjectViewModel opened = this.viewModels.FirstOrDefault(vm => vm.Project.FileName == fileName);
            if (opened != null) {
                opened.IsActive = true;
                return;
            }
            IProject project = new Project();
            project.Open(fileName);
            this.AddDocument(project, Path.GetFileName(fileName));
        }

        public void Save() {
            if (this.CanSaveCloseDocument) {
                this.ActiveViewModel.SaveProject();
            }
        }

        public void SaveAs() {
            if (this.CanSaveCloseDocument) {
                this.ActiveViewModel.SaveProjectAs();
            }
        }

        public void Close() {
            if (this.CanSaveCloseDocument) {
                this.ActiveViewModel.Close();
            }
        }

        /// <summary>
        /// The shell opens the file it is started with, or a file opened from the shell; the
        /// dialogs it is asked for are its own.
        /// </summary>
        private void Open(OpenAction openAction) {
            if (openAction.Action == OpenActionEnum.OpenDocument) {
                this.Open(openAction.Params[0] as string);
            }
        }

        /// <summary>
        /// The view model is given its view before the view enters the region, so the view's
        /// activation reaches it.
        /// </summary>
        private void AddDocument(IProject project, string projectName) {
            IBnzProjectViewModel viewModel = this.container.Resolve<IBnzProjectViewModel>();
            viewModel.Project = project;
            viewModel.ProjectName = projectName;
            viewModel.PropertyChanged += this.OnViewModelPropertyChanged;
            viewModel.Closing += this.OnViewModelClosing;
            this.viewModels.Add(viewModel);

            IMainView view = this.container.Resolve<IMainView>();
            view.DataContext = viewModel;
            this.regionManager.Regions["Center"].Add(view);
            this.ActiveViewModel = viewModel;
        }

        private void OnViewModelPropertyChanged(object sender, PropertyChangedEventArgs e) {
            IBnzProjectViewModel viewModel = (IBnzProjectViewModel)sender;
            if (e.PropertyName == "IsActive" && viewModel.IsActive) {
                this.ActiveViewModel = viewModel;
            }
        }

        /// <summary>
        /// The closed document's view leaves the region and its project is closed; the last
        /// document opened becomes active, or a new one is made when none is left.
        /// </summary>
        private void OnViewModelClosing(object sender, EventArgs e) {
            IBnzProjectViewModel viewModel = (IBnzProjectViewModel)sender;
            IRegion region = this.regionManager.Regions["Center"];
            foreach (IMainView view in region.Views.OfType<IMainView>().Where(v => v.DataContext == viewModel).ToList()) {
                region.Remove(view);
                IDisposable disposableView = view as IDisposable;
                if (disposableView != null) {
                    disposableView.Dispose();
                }
            }
            viewModel.PropertyChanged -= this.OnViewModelPropertyChanged;
            viewModel.Closing -= this.OnViewModelClosing;
            this.viewModels.Remove(viewModel);
            if (this.ActiveViewModel == viewModel) {
                this.ActiveViewModel = null;
            }
            ProjectsManager.Close(viewModel.Project);
            viewModel.Dispose();

            if (this.viewModels.Count > 0) {
                this.viewModels.Last().IsActive = true;
            }
            else {
                this.New();
            }
        }

        private void OnPublishPropertyChanged(object sender, PropertyChangedEventArgs e) {
            if (e.PropertyName == "PublishingIsInProgress") {
                this.CanEditMedias = !((IPublish)sender).PublishingIsInProgress;
            }
        }

        private void OnFilesAction(ActionMessage<IList<IShellFile>> message) {
            if (message.Type == "Add" && this.CanEditMedias) {
                this.ActiveViewModel.Add(message.Param);
            }
        }

        /// <summary>
        /// "Crop" selects the media and turns crop mode on for it.
        /// </summary>
        private void OnMediaAction(ActionMessage<object> message) {
            IBnzImage media = message.Param as IBnzImage;
            if (message.Type == "Crop" && media != null && this.CanEditMedias) {
                this.ActiveViewModel.ChangeSelectedMedia(media);
                this.ActiveViewModel.IsCropModeActivated = true;
            }
        }

        private void OnAudioChanged(string audioFilePath) {
            if (this.ActiveViewModel != null) {
                this.ActiveViewModel.ChangeAudio(audioFilePath);
            }
        }

        private void OnMediaSelected(IMedia media) {
            if (this.ActiveViewModel != null) {
                this.ActiveViewModel.ChangeSelectedMedia(media as IBnzImage);
            }
        }

        private void OnThemeChanged(ITheme theme) {
            if (this.ActiveViewModel != null) {
                this.ActiveViewModel.ChangeTheme(theme);
            }
        }

        private void OnSettingsChanged(List<Zennevia.Collections.Tuple<string, object>> settings) {
            if (this.ActiveViewModel != null) {
                this.ActiveViewModel.ChangeSettings(settings);
            }
        }
    }
}
