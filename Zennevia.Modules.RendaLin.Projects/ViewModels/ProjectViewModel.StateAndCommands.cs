/*
 * Holds the project editor's UI state, its commands and its bridge to the embedded web page.
 * Opening a file clears the current media list at once, then queues the actual load, which runs on
 * an STA thread and selects the first media afterwards. IsLoading detaches the media collection
 * and crop handlers while true and re-attaches them once when set false. Most commands are built
 * on first read and cached, and several have CanExecute rules based on the project's Publish
 * settings. Page interaction goes through WebBrowserViewModel.InvokeScript with named scripts, and
 * SaveXml copies the script result back into the project.
 */
using Zennevia.Collections;
using Zennevia.Composite.Infrastructure;
using Zennevia.Events;
using Zennevia.Wpf.Commands;
using Microsoft.Practices.Composite.Events;
using Zennevia.Modules.RendaLin.Projects.Models;
using Zennevia.Modules.Projects.ViewModels;
using Zennevia.Wpf.Behaviors;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Zennevia.MediaManager.IO;
using Zennevia.Wpf.Net.Models;
using Unity;
using Zennevia.Modules.WebBrowser.ViewModels;
using Zennevia.Wpf.Controls;
using Zennevia.Net;
using Zennevia.Wpf.Net.Properties;

namespace Zennevia.Modules.RendaLin.Projects.ViewModels
{
    public partial class ProjectViewModel : Modules.Projects.ViewModels.ProjectViewModel, IProjectViewModel
    {
        /// <summary>
        /// Precondition: Project must already be set, because the current project's media list is
        /// cleared right away. The file is opened into that project later, inside the queued task.
        /// </summary>
        public void Open(string filePath)
        {
                // Setting this first detaches Medias_CollectionChanged and Media_Cropped from the
                // current project's media list, so the Clear below and the later load do not reach
                // those handlers until IsLoading is set back to false.
                IsLoading = true;
                WebBrowserViewModel.Refreshed();
                // This work is queued rather than run inline, so the Clear below runs first. The
                // project is opened and given its first media as the selection only when the
                // queue executes.
                tasks.Enqueue(() =>
                {
                    // Opening crops the media with WPF controls, which need an STA thread. As
                    // with any queued action, an error leaves the project as it is.
                    var openThread = new System.Threading.Thread(() =>
                    {
                        try
                        {
                            (Project as RendaLin.Projects.Models.Project).Open(filePath);
                        }
                        catch
                        {
                        }
                    });
                    // The apartment state must be set before Start, as a thread's apartment cannot
                    // be changed once it is running.
                    openThread.SetApartmentState(System.Threading.ApartmentState.STA);
                    openThread.Start();
                    // Join blocks the queued task until the open attempt ends, so the count check
                    // below sees whatever media the load added.
                    openThread.Join();
                    // An empty project leaves SelectedMedia unchanged. The 'as' cast gives null
                    // when the first media is not an IRendaLinImage.
                    if ((((IProject)Project).Medias as CustomObservableCollection<IMedia>).Count > 0)
                    {
                        SelectedMedia = (((IProject)Project).Medias as CustomObservableCollection<IMedia>)[0] as IRendaLinImage;
                    }
                });
                ((Project as RendaLin.Projects.Models.Project).Medias as CustomObservableCollection<IMedia>).Clear();
        }

        /// <summary>
        /// Only raises the flag; turning the popup off goes through the IsPopupOn setter.
        /// </summary>
        public void PopupOn()
        {
            IsPopupOn = true;
        }

        public bool IsSnapShotActivate
        {
            get
            {
                return _isSnapShotActivate;
            }
            set
            {
                _isSnapShotActivate = value;
                OnNotifyPropertyChanged(() => IsSnapShotActivate);
            }
        }

        /// <summary>
        /// Setting false always removes the handlers before adding them, so repeated false
        /// assignments attach each handler only once.
        /// </summary>
        public bool IsLoading
        {
            get
            {
                return _isLoading;
            }
            set
            {
                _isLoading = value;
                // With Project null, both branches are skipped and only the flag and the
                // notification change.
                if (Project != null && _isLoading)
                {
                    (((IProject)Project).Medias as CustomObservableCollection<IMedia>).CollectionChanged -= Medias_CollectionChanged;
                    ((IProject)Project).Medias.MediaCropped -= Media_Cropped;
                }
                else if (Project != null && !_isLoading)
                {
                    (((IProject)Project).Medias as CustomObservableCollection<IMedia>).CollectionChanged -= Medias_CollectionChanged;
                    ((IProject)Project).Medias.MediaCropped -= Media_Cropped;
                    (((IProject)Project).Medias as CustomObservableCollection<IMedia>).CollectionChanged += Medias_CollectionChanged;
                    ((IProject)Project).Medias.MediaCropped += Media_Cropped;
                }
                // Raised after the handlers are updated, so listeners see the subscriptions
                // already matching the new value.
                OnNotifyPropertyChanged((() => IsLoading));
            }
        }

        public bool IsPopupOn {
            get {
                return _popupOn;
            }
            set {
                _popupOn = value;
                OnNotifyPropertyChanged((() => IsPopupOn));
            }
        }

        /// <summary>
        /// Toggles the selected media between CropType 0 and 1. Nothing happens without a selected
        /// media or a crop setting.
        /// </summary>
        public ICommand ChangeCropModeCommand {
            get {
                if (_changeCropModeCommand == null)
                {
                    _changeCropModeCommand = new DelegateCommand(() =>
                    {
                        if (SelectedMedia != null && SelectedMedia.CropSetting != null)
                        {
                            // Going from 0 to 1 moves the crop offset back to the origin and
                            // leaves the stored Ratio untouched.
                            if (SelectedMedia.CropSetting.CropType == 0)
                            {
                                SelectedMedia.CropSetting.CropType = 1;
                                SelectedMedia.CropSetting.X = 0.0;
                                SelectedMedia.CropSetting.Y = 0.0;
                            }
                            else
                            {
                                // Ratio is the crop's pixel aspect. Example: CropWidth 0.5 on a
                                // 2000-wide image over CropHeight 0.5 on a 1000-high image gives
                                // 1000 / 500 = 2.
                                var ratio = (((SelectedMedia.CropSetting.CropWidth) * SelectedMedia.OriginalFile.Properties.Image.Size.Width) / (SelectedMedia.CropSetting.CropHeight * SelectedMedia.OriginalFile.Properties.Image.Size.Height));
                                SelectedMedia.CropSetting.Ratio = ratio ;
                                SelectedMedia.CropSetting.X = 0.0;
                                SelectedMedia.CropSetting.Y = 0.0;
                                // CropType changes last, after Ratio and the offset are already
                                // updated.
                                SelectedMedia.CropSetting.CropType = 0;
                            }
                        }

                    });
                }
                return _changeCropModeCommand;
            }
            // Assigning replaces the cached command; assigning null makes the next read build the
            // default toggle again.
            set {
                _changeCropModeCommand = value;
            }
        }

        public Mode Mode
        {
            get {
                return _mode;
            }
            set {
                _mode = value;
                OnNotifyPropertyChanged(() => Mode);
            }
        }

        public ICommand NavigateToCommand
        {
            get {
                if(_navigateToCommand == null)
                {
                    // A null media parameter is ignored, leaving the current selection as it is.
                    _navigateToCommand = new DelegateCommand<IMedia>((IMedia media) =>  {
                        if(media != null)
                        {
                            SelectedMedia = media as IRendaLinImage;
                            (media as Models.RendaLinImage).IsSelected = true;
                        }
                    });
                }
                return _navigateToCommand;
            }
        }

        /// <summary>
        /// The getter creates an empty Template on first read, so it never returns null.
        /// </summary>
        public Template TemplateSaved
        {
            get
            {
                if (_template == null)
                {
                    _template = new Template();
                }
                return _template;
            }
            set
            {
                // A null value is ignored with no notification. Otherwise the field holds what
                // Clone returns rather than the object passed in.
                if (value != null)
                {
                    _template = value.Clone() as Template;
                    OnNotifyPropertyChanged(()=>TemplateSaved);
                }
            }
        }

        /// <summary>
        /// Setting false applies the crops through CropMedias every time, even if crop mode was
        /// already off. Setting true switches Mode to Crop.
        /// </summary>
        public bool IsCropModeActive
        {
            get
            {
                return _isCropModeActive;
            }
            set
            {
                _isCropModeActive = value;
                if (!_isCropModeActive)
                {
                    CropMedias();

                }
                else
                {
                    Mode = Mode.Crop;
                }
                // Entering crop mode with nothing selected picks the first media, if the list has
                // any.
                if (_isCropModeActive && this.SelectedMedia == null && ((this.Project as IProject).Medias as CustomObservableCollection<IMedia>).Count > 0)
                {
                    this.SelectedMedia = ((this.Project as IProject).Medias as CustomObservableCollection<IMedia>)[0] as IRendaLinImage;
                }
                OnNotifyPropertyChanged(() => IsCropModeActive);
            }
        }

        public ICommand ActivateCropModeCommand
        {
            get
            {
                if (_activateCropModeCommand == null)
                {
                    _activateCropModeCommand = new DelegateCommand<IRendaLinImage>(
                       (IRendaLinImage media) =>
                       {
                           // Activation runs first, so any first-media auto-selection it makes is
                           // then overridden by the command's parameter, even when that is null.
                           IsCropModeActive = true;
                           SelectedMedia = media;
                       });
                }
                return _activateCropModeCommand;
            }
        }

        /// <summary>
        /// Executes Publish. It can run only with a BannerName. A Local publish also needs an
        /// AbsoluteLocalPath; any other location needs a non-null Server instead.
        /// </summary>
        public ICommand PublishCommand 
        {
            get 
            {
                if (_publishCommand == null)
                {
                    _publishCommand = new DelegateCommand(() =>
                        {
                            Publish();
                        }, () =>
                        {
                            // Example: Location Local with BannerName set but AbsoluteLocalPath
                            // empty gives false. With Server set in place of the local path and a
                            // non-Local location, it gives true.
                            return ((this.Project as Modules.RendaLin.Projects.Models.IProject).Publish.Location == LocationEnum.Local) ? !string.IsNullOrEmpty((this.Project as Modules.RendaLin.Projects.Models.IProject).Publish.BannerName) && !string.IsNullOrEmpty((this.Project as Modules.RendaLin.Projects.Models.IProject).Publish.AbsoluteLocalPath) : (this.Project as Modules.RendaLin.Projects.Models.IProject).Publish.Server != null && !string.IsNullOrEmpty((this.Project as Modules.RendaLin.Projects.Models.IProject).Publish.BannerName);
                        });
                }
                return _publishCommand;
            }
        }

        /// <summary>
        /// A Digital export needs the publish BannerName and AbsoluteLocalPath; every other
        /// ExportType only needs a non-empty ZaveName.
        /// </summary>
        public ICommand ExportCommand
        {
            get
            {
                if (_exportCommand == null)
                {
                    _exportCommand = new DelegateCommand(() =>
                        {
                            Export();
                        }, () =>
                        {
                            return (ExportType == ExportType.Digital) ? !string.IsNullOrEmpty((this.Project as Modules.RendaLin.Projects.Models.IProject).Publish.BannerName) && !string.IsNullOrEmpty((this.Project as Modules.RendaLin.Projects.Models.IProject).Publish.AbsoluteLocalPath)  : !string.IsNullOrEmpty(ZaveName);
                        });
                }
                return _exportCommand;
            }
        }

        /// <summary>
        /// Built without a CanExecute, so the command stays enabled and Cancel decides whether
        /// anything happens.
        /// </summary>
        public ICommand CancelCommand { 
            get {
                if(_cancelCommand == null)
                {
                    _cancelCommand = new DelegateCommand(() =>
                    {
                        Cancel();
                    });
                }
                return _cancelCommand;
            }
        }

        /// <summary>
        /// Acts only while publishTask is in the Running state; a task that is still waiting or has
        /// already finished leaves Publish untouched.
        /// </summary>
        private void Cancel()
        {
            var rendaLinProject = Project as Modules.RendaLin.Projects.Models.IProject;
            if(publishTask != null && publishTask.Status == TaskStatus.Running)
            {
                rendaLinProject.Publish.Cancel();
            }

        }

        public IWebBrowserViewModel WebBrowserViewModel
        {
            get {
                return _webBrowserViewModel;
            }
            set {
                _webBrowserViewModel = value;
                this.OnNotifyPropertyChanged(() => WebBrowserViewModel);
            }
        }

        public IWebBrowserViewModel WebBrowserPreviewViewModel
        {
            get
            {
                return _webBrowserPreviewViewModel;
            }
            set
            {
                _webBrowserPreviewViewModel = value;
                this.OnNotifyPropertyChanged(() => WebBrowserPreviewViewModel);
            }
        }

        /// <summary>
        /// Each time the view model becomes active with a project, its media collection is
        /// published through LoadedEvent for subscribers to pick up.
        /// </summary>
        protected override void OnActiveStateChanged()
        {
            base.OnActiveStateChanged();
            if (IsActive && Project != null)
            {
                RendaLin.Projects.Models.Project prj = Project as RendaLin.Projects.Models.Project;

                _eventAggregator.GetEvent<LoadedEvent<ObservableCollection<IMedia>>>().Publish(prj.Medias);

            }

        }


        /// <summary>
        /// Static, so every instance shares one list stored in the application's Settings.Default.
        /// A missing list is created on first read, so callers never get null; it is not saved
        /// here.
        /// </summary>
        public static System.Collections.ObjectModel.ObservableCollection<Zennevia.Net.Server> ServersList
        {
            get
            {
                if (Zennevia.Wpf.Net.Properties.Settings.Default.ServersList == null)
                {
                    Zennevia.Wpf.Net.Properties.Settings.Default.ServersList = new Zennevia.Wpf.Net.Models.ServersList();
                }
                return Zennevia.Wpf.Net.Properties.Settings.Default.ServersList;
            }
        }

        
        #region Commands

        /// <summary>
        /// Crops the given image, then flips crop mode. Leaving crop mode this way also runs
        /// CropMedias through the IsCropModeActive setter.
        /// </summary>
        public ICommand CropCommand
        {
            get
            {
                if (_cropCommand == null)
                {
                    _cropCommand = new DelegateCommand<IRendaLinImage>(
                       (img) => {
                           CropMedia(img);
                           IsCropModeActive = !IsCropModeActive;
                       });
                }
                return _cropCommand;
            }
        }

       

        public ICommand DragOverCommand
        {
            get
            {
                if (_dragOverCommand == null)
                {
                    _dragOverCommand = new DelegateCommand<ItemsControlShellDragDropBehavior.DragParam>(
                       (ItemsControlShellDragDropBehavior.DragParam dragParam) =>
                       {
                            // The position is taken relative to the element that raised the drag
                            // event.
                            Point p = dragParam.DragEventArgs.GetPosition(dragParam.Sender as IInputElement);
                            // One nDragOver call is made per dragged item, each with the same
                            // coordinates and the type "image". Items must be a List<object> for
                            // the loop to run.
                            foreach(object o in (dragParam.Items as List<object>))
                            {
                                WebBrowserViewModel.InvokeScript(new Script()
                                {
                                    ScriptName = "nDragOver",
                                    Params = new object[] { p.X, p.Y, "image" }
                                });
                            }
                       });
                }
                return _dragOverCommand;
            }
        }

        #endregion

        #region private Method

        /// <summary>
        /// Page script parameters: library id first, then x and y.
        /// </summary>
        protected void AddImageToSlide(double x, double y, string libraryId)
        {
            WebBrowserViewModel.InvokeScript(new Script()
            {
                ScriptName = "nAddImageToSlide",
                Params = new object[] { libraryId, x, y }
            });
        }

        /// <summary>
        /// Unlike nAddImageToSlide, nDrop takes the coordinates first, then the type "image", then
        /// the library id.
        /// </summary>
        protected void DropImage(double x,double y,string libraryId)
        {
            WebBrowserViewModel.InvokeScript(new Script()
            {
                ScriptName = "nDrop",
                Params = new object[] { x, y, "image", libraryId }
            });
        }

        protected void RemoveMediaFromLibrary(string libraryId)
        {
            WebBrowserViewModel.InvokeScript(new Script()
            {
                ScriptName = "nRemoveMediaFromLibrary",
                Params = new object[] { libraryId }
            });
        }
        #endregion

        /// <summary>
        /// Asks the page for its document XML through nSaveDocumentXML, which takes no parameters.
        /// </summary>
        public void SaveXml()
        {
            var script = new Script()
            {
                ScriptName = "nSaveDocumentXML",
                Params = new object[] { },
            };
            WebBrowserViewModel.InvokeScript(script);
            // Result is read once InvokeScript returns. A null result keeps the project's previous
            // RendaLinXml.
            if (script.Result != null)
                ((IProject)Project).RendaLinXml = script.Result.ToString();
        }


        /// <summary>
        /// Passes the XML as the only parameter of nOpenDocumentXML; any result the script returns
        /// is not used.
        /// </summary>
        protected void OpenXml(string xml)
        {
            var script = new Script()
            {
                ScriptName = "nOpenDocumentXML",
                Params = new object[] {xml},
            };
            WebBrowserViewModel.InvokeScript(script);

        }
    }
}
