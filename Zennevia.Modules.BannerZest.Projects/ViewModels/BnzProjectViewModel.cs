using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Input;
using Microsoft.Practices.Composite.Events;
using Microsoft.Win32;
using Zennevia.BannerZest.Projects;
using Zennevia.BannerZest.ThemesManager;
using Zennevia.Composite.Infrastructure;
using Zennevia.IO;
using Zennevia.MediaManager.IO;
using Zennevia.Modules.BannerZest.Projects.Views;
using Zennevia.Settings;
using Zennevia.Wpf.Behaviors;
using Zennevia.Wpf.Commands;
using Zennevia.Wpf.Controls;
using Zennevia.Wpf.Drawing.Cropping;
using Zennevia.Wpf.Events;


namespace Zennevia.Modules.BannerZest.Projects.ViewModels
{
    /// <summary>
    /// One open project document: adds its images, crops them for the selected theme, follows the
    /// theme and its settings, saves the project, and previews the banner of the last sizing run.
    /// The page reaches it as window.external.
    /// </summary>
    [ComVisible(true)]
    public class BnzProjectViewModel : IBnzProjectViewModel
    {
        private IEventAggregator eventAggregator;
        private IProject project;
        private string projectName;
        private bool isActive;
        private bool previewSelected;
        private IBnzImage selectedMedia;
        private bool isCropModeActivated;
        private CropAction cropAction;
        private string source;
        private ICommand dropCommand;

        public BnzProjectViewModel() {
        }

        /// <summary>
        /// The preview shows the page of the banner the sizing run writes.
        /// </summary>
        public BnzProjectViewModel(IEventAggregator eventAggregator) {
            this.eventAggregator = eventAggregator;
            this.source = new Uri(Path.Combine(Zennevia.BannerZest.Projects.Publish.SizingTempPath, Zennevia.BannerZest.Projects.Properties.Settings.Default.BzHtmlFile)).AbsoluteUri;
        }

        public event EventHandler Closing;

        public event PropertyChangedEventHandler PropertyChanged;

        public IProject Project {
            get {
                return this.project;
            }
            set {
                if (this.project != null) {
                    this.project.Publish.PropertyChanged -= this.OnPublishPropertyChanged;
                }
                this.project = value;
                if (this.project != null) {
                    this.project.Publish.PropertyChanged += this.OnPublishPropertyChanged;
                }
                this.PropertyChanged.Notify(() => this.Project);
            }
        }

        public string ProjectName {
            get {
                return this.projectName;
            }
            set {
                this.projectName = value;
                this.PropertyChanged.Notify(() => this.ProjectName);
            }
        }

        /// <summary>
        /// Set true by the document when it becomes the active one; the projects view model
        /// follows it.
        /// </summary>
        public bool IsActive {
            get {
                return this.isActive;
            }
            set {
                this.isActive = value;
                this.PropertyChanged.Notify(() => this.IsActive);
            }
        }

        /// <summary>
        /// The preview shows the crops, so selecting it applies the crop under way.
        /// </summary>
        public bool PreviewSelected {
            get {
                return this.previewSelected;
            }
            set {
                this.previewSelected = value;
                this.PropertyChanged.Notify(() => this.PreviewSelected);
                if (value && this.IsCropModeActivated) {
                    this.IsCropModeActivated = false;
                }
            }
        }

        public IBnzImage SelectedMedia {
            get {
                return this.selectedMedia;
            }
            set {
                this.selectedMedia = value;
                this.PropertyChanged.Notify(() => this.SelectedMedia);
                this.PropertyChanged.Notify(() => this.CurrentCropSetting);
            }
        }

        /// <summary>
        /// The crop setting of the selected media for the selected theme, which the crop control
        /// edits; null while the media has none.
        /// </summary>
        public Zennevia.BannerZest.Projects.ICropSetting CurrentCropSetting {
            get {
                Zennevia.BannerZest.Projects.ICropSetting setting = null;
                if (this.SelectedMedia != null && this.Project.SelectedTheme != null && this.SelectedMedia.CropSettings.ContainsKey(this.Project.SelectedTheme.Id)) {
                    setting = this.SelectedMedia.CropSettings[this.Project.SelectedTheme.Id];
                }
                return setting;
            }
        }

        /// <summary>
        /// Turned on, the selected media gets a crop setting for the theme, sized to the theme's
        /// image slot; turned off, the media is cropped and the banner sized again. Crop mode
        /// needs a selected media and a theme.
        /// </summary>
        public bool IsCropModeActivated {
            get {
                return this.isCropModeActivated;
            }
            set {
                if (value) {
                    ITheme theme = this.Project.SelectedTheme;
                    if (this.SelectedMedia == null || theme == null) {
                        return;
                    }
                    if (!this.SelectedMedia.CropSettings.ContainsKey(theme.Id)) {
                        this.SelectedMedia.CropSettings.Add(theme.Id, new CropSetting());
                    }
                    // A fixed crop keeps the theme's ratio, a free one lets the frame be resized.
                    this.Project.InitCrop(theme.Width, theme.Height, theme.AspectRatio == AspectRatio.Fixed ? (int)CropTypeEnum.Fixed : (int)CropTypeEnum.Free);
                    this.Project.InitCropSettings(this.SelectedMedia);
                    this.PreviewSelected = false;
                }
                else if (this.isCropModeActivated) {
                    this.Project.Crop(this.SelectedMedia);
                    this.Calculate();
                }
                this.isCropModeActivated = value;
                this.PropertyChanged.Notify(() => this.IsCropModeActivated);
                this.PropertyChanged.Notify(() => this.CurrentCropSetting);
            }
        }

        public CropAction CropAction {
            get {
                return this.cropAction;
            }
            set {
                this.cropAction = value;
                this.PropertyChanged.Notify(() => this.CropAction);
            }
        }

        /// <summary>
        /// Files dropped on the thumbnails are added as the media manager's files are.
        /// </summary>
        public ICommand DropCommand {
            get {
                if (this.dropCommand == null) {
                    this.dropCommand = new DelegateCommand<ItemsControlShellDragDropBehavior.DragParam>(
                        param => this.Add(param.Items.OfType<IMedia>().Select(media => media.File).ToList()));
                }
                return this.dropCommand;
            }
        }

        public string Source {
            get {
                return this.source;
            }
            set {
                this.source = value;
                this.PropertyChanged.Notify(() => this.Source);
            }
        }

        /// <summary>
        /// The view showing this document's page; set by the view when it takes this view model.
        /// </summary>
        internal WebBrowserView View {
            get; set;
        }

        /// <summary>
        /// Runs the page function on the view's thread; with no view, Result is null.
        /// </summary>
        public void InvokeScript(IScript script) {
            WebBrowserView view = this.View;
            if (view == null) {
                script.Result = null;
                return;
            }
            script.Result = view.Dispatcher.Invoke(new Func<object>(() => view.InvokeScript(script.ScriptName, script.Params)));
        }

        public void Refreshed() {
            WebBrowserView view = this.View;
            if (view != null) {
                view.Dispatcher.Invoke(new Action(view.Navigate));
            }
        }

        /// <summary>
        /// Adds the image files as media, each converted to the larger side of the theme (728 for
        /// a 728x90 banner); other files are skipped. Nothing is added without a theme.
        /// </summary>
        public void Add(IList<IShellFile> files) {
            ITheme theme = this.Project.SelectedTheme;
            if (theme == null) {
                return;
            }
            int size = (int)Math.Max(theme.Width, theme.Height);
            TypeConverter converter = TypeDescriptor.GetConverter(typeof(IMedia));
            foreach (IShellFile file in files) {
                IBnzImage image = converter.ConvertFrom(file.AbsolutePath) as IBnzImage;
                if (image != null) {
                    this.Project.Medias.Add(image);
                    this.Project.ConvertImage(image, size);
                }
            }
            this.Calculate();
        }

        /// <summary>
        /// Copies the audio file into the project (a null path removes the audio) and sends the
        /// project's audio back to the medias panel.
        /// </summary>
        public void ChangeAudio(string audioFilePath) {
            this.Project.SetAudioFile(audioFilePath, Path.GetFileName(audioFilePath));
            this.eventAggregator.GetEvent<AudioChangedEvent<IMedia>>().Publish(this.Project.Audio);
        }

        /// <summary>
        /// Another media ends the crop of the current one, which is applied first.
        /// </summary>
        public void ChangeSelectedMedia(IBnzImage media) {
            if (this.IsCropModeActivated && media != this.SelectedMedia) {
                this.IsCropModeActivated = false;
            }
            this.SelectedMedia = media;
        }

        /// <summary>
        /// The settings panel edits the selected theme's own settings, so the values are already in
        /// place: the banner is sized again.
        /// </summary>
        public void ChangeSettings(List<Zennevia.Collections.Tuple<string, object>> settings) {
            this.Calculate();
        }

        /// <summary>
        /// No theme, or the one already selected, changes nothing; a crop under way is applied
        /// first. The themes and settings panels are then given the project's copy of the theme.
        /// </summary>
        public void ChangeTheme(ITheme theme) {
            if (theme == null || (this.Project.SelectedTheme != null && this.Project.SelectedTheme.Id == theme.Id)) {
                return;
            }
            if (this.IsCropModeActivated) {
                this.IsCropModeActivated = false;
            }
            this.Project.SelectedTheme = theme;
            this.PropertyChanged.Notify(() => this.CurrentCropSetting);
            this.eventAggregator.GetEvent<LoadedEvent<ISettings>>().Publish(this.Project.SelectedTheme.Settings);
            this.eventAggregator.GetEvent<SelectEvent<ITheme>>().Publish(this.Project.SelectedTheme);
            this.Calculate();
        }

        /// <summary>
        /// A project never saved asks for its file first.
        /// </summary>
        public void SaveProject() {
            if (string.IsNullOrEmpty(this.Project.FileName)) {
                this.SaveProjectAs();
                return;
            }
            try {
                this.Project.Save();
            }
            catch (IOException ex) {
                ShowSaveError(ex);
            }
        }

        public void SaveProjectAs() {
            SaveFileDialog dlg = new SaveFileDialog();
            dlg.DefaultExt = ".bnz";
            dlg.Filter = "BannerZest projects (.bnz)|*.bnz";
            if (dlg.ShowDialog(Application.Current.MainWindow) == true) {
                try {
                    this.Project.SaveAs(dlg.FileName);
                    this.ProjectName = Path.GetFileName(dlg.FileName);
                }
                catch (IOException ex) {
                    ShowSaveError(ex);
                }
            }
        }

        /// <summary>
        /// A changed project asks Yes (save), No (drop the changes) or Cancel; a save that does not
        /// happen keeps the document open.
        /// </summary>
        public bool Close() {
            if (this.Project.HasChanged()) {
                TaskDialog taskDialog = new TaskDialog {
                    Button1Text = Zennevia.Wpf.Properties.Resources.Cancel,
                    Button2Text = Zennevia.Wpf.Properties.Resources.Yes,
                    Button3Text = Zennevia.Wpf.Properties.Resources.No,
                    Header = this.ProjectName,
                    HeaderIcon = TaskDialogIcon.Question,
                    TaskDialogButton = TaskDialogButton.Continue
                };
                taskDialog.TaskDialogWindow.Title = Zennevia.BannerZest.Resources.Properties.Resources.Save;
                taskDialog.TaskDialogWindow.Owner = Application.Current.MainWindow;
                TaskDialogResult result = taskDialog.Show();
                if (result == TaskDialogResult.Close) {
                    return false;
                }
                if (result == TaskDialogResult.OK) {
                    this.SaveProject();
                    if (this.Project.HasChanged()) {
                        return false;
                    }
                }
            }
            if (this.Closing != null) {
                this.Closing(this, EventArgs.Empty);
            }
            return true;
        }

        public void Dispose() {
            this.View = null;
        }

        /// <summary>
        /// The publish panel sizes the banner of the active project.
        /// </summary>
        private void Calculate() {
            this.eventAggregator.GetEvent<ActionEvent<IPublish>>().Publish(new ActionMessage<IPublish> { Type = "Calculate", Param = this.Project.Publish });
        }

        /// <summary>
        /// A sizing run ends by setting the banner size; the preview then shows its page again.
        /// </summary>
        private void OnPublishPropertyChanged(object sender, PropertyChangedEventArgs e) {
            if (e.PropertyName == "BannerSize") {
                this.Refreshed();
            }
        }

        /// <summary>
        /// A read-only target brings the texts of its message in Data.
        /// </summary>
        private static void ShowSaveError(IOException ex) {
            TaskDialog.Show(Application.Current.MainWindow, ex.Data["Title"] as string, ex.Data["Header"] as string, ex.Data["Comment"] as string, ex.Message, null, TaskDialogButton.OK, TaskDialogResult.OK, TaskDialogIcon.Error);
        }
    }
}
