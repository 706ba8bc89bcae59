/*
 * Connects the project view model to a scripted page held by a web browser view model. Public
 * entry points such as SwfLoaded, Ready, SwfPublished, RefreshCount and Log take data in from the
 * page, and helpers such as PublsihJsScript, GetDocumentSize and PublishScript call named scripts
 * on it. Binary publishing has two steps: Publish(callback) asks the page to publish and queues a
 * handler, and SwfPublished later runs the queued handlers with the Base64 data and size it
 * receives. HTML5, digital and Ave exports read the script output and document size at once, then
 * run the project's PublishBanner on a background task, with cursor resets and fault dialogs
 * handled on the UI thread. The same class also holds the publish destination pickers, template
 * views over a container-resolved templates view model, and saving, which first copies media usage
 * counts and the page XML into the project.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using File = System.IO.File;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Interop;
using Zennevia.Ave;
using Zennevia.Composite.Infrastructure;
using Zennevia.Crypts;
using Zennevia.Deployment;
using Zennevia.Interop;
using Zennevia.MediaManager.IO;
using Zennevia.Modules.RendaLin.Projects.Models;
using Zennevia.Modules.WebBrowser.ViewModels;
using Zennevia.Net;
using Zennevia.Text;
using Zennevia.Wpf.Commands;
using Zennevia.Wpf.Controls;
using Zennevia.Wpf.Net;
using Ionic.Zip;
using Microsoft.Practices.EnterpriseLibrary.Logging;
using Unity;
using Microsoft.Win32;
using System.Windows.Threading;
using Microsoft.Practices.Composite.Events;
using Application = System.Windows.Application;
using DataObject = System.Windows.DataObject;
using DragDropEffects = System.Windows.DragDropEffects;
using DragEventArgs = System.Windows.DragEventArgs;
using Exception = System.Exception;
using FolderBrowserDialog = System.Windows.Forms.FolderBrowserDialog;
using MessageBox = System.Windows.MessageBox;
using Size = System.Windows.Size;
using Zennevia.Modules.RendaLin.Projects.Properties;
using System.Runtime.InteropServices;
using Zennevia.Modules.Projects.ViewModels;


namespace Zennevia.Modules.RendaLin.Projects.ViewModels
{
    public partial class ProjectViewModel : Zennevia.Modules.Projects.ViewModels.ProjectViewModel, IProjectViewModel
    {
        /// <summary>
        /// Moves the collection-changed and crop handlers from the old project's media collection
        /// to the new one. It unsubscribes before base.Project changes, so the old project no
        /// longer calls back into this view model. Handlers are not attached while _isLoading is
        /// set, so a project assigned during loading gets no media handlers from this setter.
        /// </summary>
        public override Zennevia.Modules.Projects.Models.IProject Project
        {
            get { return base.Project; }
            set
            {
                Zennevia.Modules.RendaLin.Projects.Models.IProject imzProject = base.Project as Zennevia.Modules.RendaLin.Projects.Models.IProject;
                if (base.Project != null)
                {
                    imzProject.Medias.CollectionChanged -= Medias_CollectionChanged;
                    imzProject.Medias.MediaCropped -= Media_Cropped;
                }
                base.Project = value;

                imzProject = base.Project as Zennevia.Modules.RendaLin.Projects.Models.IProject;
                if (imzProject != null && !this._isLoading)
                {
                    imzProject.Medias.CollectionChanged += Medias_CollectionChanged;
                    imzProject.Medias.MediaCropped += Media_Cropped;
                }
            }
        }

        /// <summary>
        /// Marks the new value as selected through the concrete RendaLinImage type, so any other
        /// IRendaLinImage implementation makes the cast throw. The previous selection's IsSelected
        /// is left as it is by this setter.
        /// </summary>
        public IRendaLinImage SelectedMedia
        {
            get { return _selectedMedia; }
            set
            {
                this._selectedMedia = value;
                if (this._selectedMedia != null)
                    ((Models.RendaLinImage)this._selectedMedia).IsSelected = true;
                OnNotifyPropertyChanged(() => SelectedMedia);
            }
        }

        /// <summary>
        /// The getter builds a fresh file URI to an HTML page in the application data folder on
        /// every read and does not use _rendalinSource. Setting the property only stores the field
        /// and raises the change notification; the value read back stays the same.
        /// </summary>
        public System.Uri RendaLinSource
        {
            get
            {
                return new Uri(string.Format("file://{0}/html/mzTest.html", AppDeployment.ApplicationDataFolder));
            }
            set
            {

                this._rendalinSource = value;
                OnNotifyPropertyChanged(() => RendaLinSource);
            }
        }

        public ExportType ExportType
        {
            get { return _exportType; }
            set
            {
                _exportType = value;
                OnNotifyPropertyChanged(() => this.ExportType);
            }
        }

        /// <summary>
        /// Decodes the incoming message with _swfKey, re-encodes it with _appKey, and passes it
        /// with the config path to the page's nInitializeWithConfig script. Only the key changes;
        /// the message text is never inspected here.
        /// </summary>
        public void SwfLoaded(string cryptedMsg)
        {
            string decodedMsg = Zennevia.Crypts.Crypt.XorDecode(cryptedMsg, _swfKey);
            string reEncodedMsg = Zennevia.Crypts.Crypt.XorEncode(decodedMsg, _appKey);
            WebBrowserViewModel.InvokeScript(new Script
            {
                ScriptName = "nInitializeWithConfig",
                Params = new object[]
                    {
                        _rendalinConfigPath,
                        reEncodedMsg
                    }
            });
        }

        /// <summary>
        /// Picks one of three cases in order: a queued load task, a pending new-document size, or
        /// neither. Each call takes at most one queued task and runs it on the factory. Whatever
        /// the outcome, the UI thread then clears IsLoading, adds each project medium to the
        /// library, loads the project XML into the page, saves it back and raises ProjectOpened.
        /// </summary>
        public void Ready()
        {
            if (tasks.Count > 0)
            {
                var act = tasks.Dequeue();
                factory.StartNew(() =>
                {
                    // An exception from the queued task is caught and dropped, so the finally
                    // block still completes the opening steps.
                    try
                    {
                        act();
                    }
                    catch (Exception)
                    {
                    }
                    finally
                    {
                        // Invoke blocks the factory thread until these UI-bound steps have run on
                        // the dispatcher.
                        Application.Current.Dispatcher.Invoke(new Action(() =>
                        {
                            IsLoading = false;
                            Application.Current.MainWindow.UpdateLayout();
                            foreach (var m in ((Zennevia.Modules.RendaLin.Projects.Models.IProject)Project).Medias)
                            {
                                AddMediaToLibrary(m);
                            }
                            this.OpenXml(((Zennevia.Modules.RendaLin.Projects.Models.IProject)Project).RendaLinXml);
                            this.SaveXml();
                            ProjectOpened?.Invoke(this, new EventArgs());
                        }));
                    }
                });
            }
            else if (_newSize.HasValue)
            {
                // A document size asked for before the page was loaded starts that document now.
                var size = _newSize.Value;
                _newSize = null;
                this.New(size);
            }
            else
            {
                this.SaveXml();
            }

            // Published after whichever branch ran. A queued load is still running on the factory
            // at this point, so subscribers can receive Ready before ProjectOpened is raised.
            _eventAggregator.GetEvent<ActionEvent<string>>().Publish(new ActionMessage<string> { Param = "Ready" });
        }

        /// <summary>
        /// Writes the XML text to path, creating the parent folder first. FileMode.Create replaces
        /// any existing file, and the StreamWriter uses its default UTF-8 encoding.
        /// </summary>
        public void SavePreset(string xml, string path)
        {
            string dir = Path.GetDirectoryName(path);
            if (!Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }

            using (var fs = new FileStream(path, FileMode.Create))
            {
                using (var sw = new StreamWriter(fs))
                {
                    sw.Write(xml);
                }
            }
        }

        /// <summary>
        /// Asks the project's publish object to show the banner, and does nothing when the project
        /// is not the RendaLin IProject. An IOException shows its message with a stop icon; any
        /// other exception shows the same title and text with no details.
        /// </summary>
        public void ShowBanner()
        {
            try
            {
                if (this.Project is Zennevia.Modules.RendaLin.Projects.Models.IProject imzProject)
                {
                    imzProject.Publish.ShowBanner();
                }
            }
            catch (IOException ioE)
            {
                TaskDialog.Show(Application.Current.MainWindow, Zennevia.Modules.RendaLin.Projects.Properties.Resources.Error, Zennevia.Modules.RendaLin.Projects.Properties.Resources.CanNotShowBanner, null, ioE.Message, null, TaskDialogButton.OK, TaskDialogResult.OK, TaskDialogIcon.Stop);
            }
            catch (Exception)
            {
                TaskDialog.Show(Application.Current.MainWindow, Zennevia.Modules.RendaLin.Projects.Properties.Resources.Error, Zennevia.Modules.RendaLin.Projects.Properties.Resources.CanNotShowBanner, null, null, null, TaskDialogButton.OK, TaskDialogResult.OK, TaskDialogIcon.Error);
            }
        }

        /// <summary>
        /// Collects the page's JS publish output and the absolute paths of media whose library
        /// count is above zero, then starts the two-step publish. PublishBanner runs only after
        /// SwfPublished delivers the data, using the jsDoc and media list captured here. Example:
        /// three media with counts 2, 0 and 1 give a list of two paths.
        /// </summary>
        public void Publish(PublishType publishType)
        {
            string jsDoc = PublsihJsScript();

            List<string> mediaList = ((Models.Project)Project).Medias
                                    .Cast<RendaLinImage>()
                                    .Where(m => GetMediaCount(m.LibraryId) > 0)
                                    .Select(m => m.AbsolutePath)
                                    .ToList();
            Publish((swf, sz) => ((Models.IProject)Project).Publish.PublishBanner(swf, sz, jsDoc, mediaList, publishType));
        }

        /// <summary>
        /// Sets the wait cursor, then reads the script output and document size on the calling
        /// thread before PublishBanner starts on a background task. That task gets no binary data
        /// and the Html5DigitalPublishing type. If anything throws before the task is set up, the
        /// arrow cursor is restored and null is returned, which Export and GenerateAve check for.
        /// The task returned is the publish task itself, not its continuation, so its completion
        /// does not wait for the cursor reset or the error dialog.
        /// </summary>
        public Task PublishDigital()
        {
            Task t = null;
            try
            {
                System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;

                string jsDoc = PublsihJsScript();

                Size sz = GetDocumentSize();
                List<string> mediaList = ((Models.Project)Project).Medias
                                        .Cast<RendaLinImage>()
                                        .Where(m => GetMediaCount(m.LibraryId) > 0)
                                        .Select(m => m.AbsolutePath)
                                        .ToList();

                t = Task.Factory.StartNew(() =>
                {
                    ((Models.Project)Project).Publish.PublishBanner(null, sz, jsDoc, mediaList, PublishType.Html5DigitalPublishing);
                });

                // The continuation is scheduled on the current synchronization context, so this
                // method must be called from the UI thread. It runs whether the task faulted or
                // not, and shows a fault to the user.
                t.ContinueWith(_ =>
                {
                    System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Arrow;
                    if (_.IsFaulted)
                        TaskDialog.Show(Application.Current.MainWindow, Zennevia.Modules.RendaLin.Projects.Properties.Resources.Error, Zennevia.Modules.RendaLin.Projects.Properties.Resources.CanNotShowBanner, null, _.Exception.InnerException.Message, null, TaskDialogButton.OK, TaskDialogResult.OK, TaskDialogIcon.Error);
                }, TaskScheduler.FromCurrentSynchronizationContext());
            }
            catch
            {
                System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Arrow;
            }

            return t;
        }

        /// <summary>
        /// Builds an Ave package at ZaveName from a fresh Ave temp folder. The digital publish
        /// output is moved in under MotionComposer, documentInfo.proj is copied from the template
        /// folder, magazine.xml gets its size and URL tokens filled in, a manifest is written with
        /// the .zavem extension next to the package, and the folder is zipped. Deleting and
        /// recreating the temp folder first keeps files from an earlier run out of the package.
        /// </summary>
        public Task GenerateAve()
        {
            Task t = null;

            string tempPath = Path.Combine(Models.Project.TempPath, "Ave");
            if (Directory.Exists(tempPath))
            {
                Directory.Delete(tempPath, true);
            }
            Directory.CreateDirectory(tempPath);


            Size sz = GetDocumentSize();

            // Example: a 300 by 250 document turns __WIDTH__ into 300 and __HEIGHT__ into 250. The
            // size is read before PublishDigital starts, from the page as it is now.
            Dictionary<string, string> tokensToReplace = new Dictionary<string, string>
                    {
                        {"__WIDTH__", sz.Width.ToString()},
                        {"__HEIGHT__", sz.Height.ToString()},
                        {"__URL__", "MotionComposer/motionComposerElement.html"}
                    };

            IPublish publish = ((Models.IProject)Project).Publish;
            string bannerName = publish.BannerName;
            string localPath = publish.LocalPath;
            publish.BannerName = "";
            publish.LocalPath = "";

            // BannerName and LocalPath are cleared first, so the digital publish leaves its output
            // in the publish temp folder that is moved below. They are given back once it is done.
            t = PublishDigital();
            // When PublishDigital could not start it returns null, so the saved values are
            // restored here at once instead of in the continuation.
            if (t != null)
            {
                // No scheduler is passed, so the continuation runs on TaskScheduler.Current once
                // the publish task ends, whether it faulted or not. It restores BannerName and
                // LocalPath before any file step can throw. GenerateAve returns this continuation,
                // so waiting on it also waits for the packaging.
                t = t.ContinueWith(_ =>
                {
                    publish.BannerName = bannerName;
                    publish.LocalPath = localPath;

                    // An existing package is deleted first. The ZipFile then starts empty under
                    // that name, and nothing is written until Save below.
                    if (File.Exists(ZaveName))
                        File.Delete(ZaveName);

                    ZipFile z = new ZipFile(ZaveName);

                    // Directory.Move needs a target that does not exist yet, and the Ave folder
                    // was recreated empty above, so MotionComposer is new.
                    Directory.Move(Models.Publish.TempPath, Path.Combine(tempPath, "MotionComposer"));
                    string aveModelDirectory = Path.Combine(AppDeployment.ApplicationDataFolder, "html", "ave");

                    #region dodument info

                    string documentInfo;
                    using (StreamReader sr = new StreamReader(Path.Combine(aveModelDirectory, "documentInfo.proj")))
                    {
                        documentInfo = sr.ReadToEnd();
                    }

                    string docPath = Path.Combine(tempPath, "documentInfo.proj");
                    // OpenOrCreate does not truncate, but the folder is new, so no longer older
                    // file can leave trailing bytes.
                    using (var fs = new FileStream(docPath, FileMode.OpenOrCreate))
                    {
                        using (var sw = new StreamWriter(fs))
                        {
                            sw.Write(documentInfo);
                        }
                    }

                    #endregion

                    #region magzine

                    string magazineXml;
                    using (StreamReader sr = new StreamReader(Path.Combine(aveModelDirectory, "magazine.xml")))
                    {
                        magazineXml = sr.ReadToEnd();
                    }

                    magazineXml = magazineXml.MultiReplace(tokensToReplace);

                    string magPath = Path.Combine(tempPath, "magazine.xml");
                    using (var fs = new FileStream(magPath, FileMode.OpenOrCreate))
                    {
                        using (var sw = new StreamWriter(fs))
                        {
                            sw.Write(magazineXml);
                        }
                    }
                    #endregion

                    // The manifest is given the filled temp folder, so it is built after both
                    // template files are written and before zipping.
                    Crypto.CreateManfifest(tempPath, Path.ChangeExtension(ZaveName, "zavem"));

                    z.AddDirectory(tempPath);
                    z.Save();

                    z.Dispose();

                });
            }
            else
            {
                publish.BannerName = bannerName;
                publish.LocalPath = localPath;
            }

            return t;
        }

        /// <summary>
        /// Clears FinishExporting, starts the export chosen by ExportType and sets the flag again
        /// when the returned task ends, faulted or not. Other ExportType values start nothing and
        /// leave the flag false. For AveMag the flag waits for the packaging continuation; for
        /// Digital it waits only for the publish task.
        /// </summary>
        public void Export()
        {
            Task exportTask = null;

            FinishExporting = false;

            switch (ExportType)
            {
                case ExportType.Digital:
                    exportTask = PublishDigital();
                    break;
                case ExportType.AveMag:
                    exportTask = GenerateAve();
                    break;
            }

            if (exportTask != null)
                exportTask.ContinueWith(_ =>
                {
                    FinishExporting = true;
                });
        }

        /// <summary>
        /// Parameterless form that publishes as SWF through the two-step path.
        /// </summary>
        public void Publish()
        {
            this.Publish(PublishType.SWF);
        }

        /// <summary>
        /// Unlike PublishDigital, this restores the arrow cursor in finally as soon as the task
        /// starts. The wait cursor therefore covers only the synchronous script and size reads, not
        /// PublishBanner. Exceptions before the task starts reach the caller.
        /// </summary>
        public void PublishHtml5()
        {
            try
            {
                System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;
                string jsDoc = PublsihJsScript();

                Size sz = GetDocumentSize();
                List<string> mediaList = ((Models.Project)Project).Medias
                                        .Cast<RendaLinImage>()
                                        .Where(m => GetMediaCount(m.LibraryId) > 0)
                                        .Select(m => m.AbsolutePath)
                                        .ToList();
                // The continuation is not bound to the UI thread, so the dialog is raised through
                // Dispatcher.Invoke.
                Task.Factory.StartNew(() =>
                {
                    ((Models.Project)Project).Publish.PublishBanner(null, sz, jsDoc, mediaList, PublishType.Html5);
                }).ContinueWith(t =>
                {
                    // A failed preview, such as one with no browser to open it, is shown to the user.
                    if (t.IsFaulted)
                        Application.Current.Dispatcher.Invoke(new Action(() => TaskDialog.Show(Application.Current.MainWindow, Zennevia.Modules.RendaLin.Projects.Properties.Resources.Error, Zennevia.Modules.RendaLin.Projects.Properties.Resources.CanNotShowBanner, null, t.Exception.InnerException.Message, null, TaskDialogButton.OK, TaskDialogResult.OK, TaskDialogIcon.Error)));
                });
            }
            finally
            {
                System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Arrow;
            }
        }

        /// <summary>
        /// Runs nPublish with two false flags and does not read a result. The output is handled
        /// later, when SwfPublished is called and runs the queued handlers.
        /// </summary>
        protected void PublishScript()
        {
            WebBrowserViewModel.InvokeScript(new Script
            {
                ScriptName = "nPublish",
                Params = new object[] { false, false }
            });
        }

        /// <summary>
        /// Runs nJsPublish synchronously through the browser view model and returns its result if
        /// it is a string. A null or non-string result gives null, which callers pass on as jsDoc.
        /// </summary>
        protected string PublsihJsScript()
        {
            string res = null;
            Script script = new Script
            {
                ScriptName = "nJsPublish",
                Params = new object[] { false, false }
            };
            WebBrowserViewModel.InvokeScript(script);

            if (script.Result != null)
            {
                res = script.Result as string;
            }
            return res;
        }

        /// <summary>
        /// Expects the page to return "width,height". Example: "300,250" gives a 300 by 250 Size. A
        /// null result, or text without exactly one comma, gives Size.Empty. A non-integer part
        /// makes int.Parse throw, and a non-string result makes the cast throw.
        /// </summary>
        protected Size GetDocumentSize()
        {
            Script script = new Script { ScriptName = "nGetDocumentSize", Params = new object[] {} };
            WebBrowserViewModel.InvokeScript(script);

            if (script.Result != null)
            {
                var size = ((string) script.Result).Split(new[] {','});
                if (size.Length == 2)
                {
                    return new Size(int.Parse(size[0]), int.Parse(size[1]));
                }
            }

            return Size.Empty;
        }
        /// <summary>
        /// First step of the two-step publish. It sets the wait cursor, asks the page to publish
        /// and queues a handler for the result. When SwfPublished runs the handler, a factory task
        /// decodes the Base64 text and passes the bytes and size to callBack; if the project's
        /// publish token is cancelled before the task starts, the callback never runs. publishTask
        /// keeps only the most recent of these tasks. If PublishScript throws, nothing is queued:
        /// the cursor and IsPublishing are reset and the exception is rethrown with its stack
        /// intact.
        /// </summary>
        protected void Publish(Action<byte[], Size> callBack)
        {
            try
            {
                System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;
                this.PublishScript();
                this.publishedActions.Enqueue((string base64File, int width, int height) =>
                {
                    // Read when the handler runs, so the cancellation token comes from whichever
                    // project is current when SwfPublished is called.
                    var mzProject = Project as Zennevia.Modules.RendaLin.Projects.Models.IProject;
                    publishTask = factory.StartNew(() =>
                    {
                        byte[] decodeBytes = System.Convert.FromBase64String(base64File);
                        if (callBack != null)
                            callBack.Invoke(decodeBytes, new Size(width, height));
                    }, mzProject.Publish.CancelTokenSource.Token);

                    // IsPublishing is cleared on the dispatcher after the task ends, whether it
                    // completed, faulted or was cancelled; a fault is shown to the user.
                    publishTask.ContinueWith(_ =>
                    {
                        Application.Current.Dispatcher.Invoke(new Action(() =>
                        {
                            this.IsPublishing = false;
                            if (_.IsFaulted)
                                TaskDialog.Show(Application.Current.MainWindow, Zennevia.Modules.RendaLin.Projects.Properties.Resources.Error, Zennevia.Modules.RendaLin.Projects.Properties.Resources.CanNotShowBanner, null, _.Exception.InnerException.Message, null, TaskDialogButton.OK, TaskDialogResult.OK, TaskDialogIcon.Error);
                        }));
                    });
                });
            }
            catch
            {
                System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Arrow;
                this.IsPublishing = false;
                throw;
            }
        }

        /// <summary>
        /// Second step of the publish. It sets IsPublishing, restores the arrow cursor, and runs
        /// every queued handler in order with the same data, so two Publish calls made before one
        /// SwfPublished both get that single result. Each handler only starts a task, so this
        /// method returns before any callback finishes, and those tasks' continuations clear
        /// IsPublishing.
        /// </summary>
        public void SwfPublished(string base64File, int width, int height)
        {

            this.IsPublishing = true;
            System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Arrow;
            while (this.publishedActions.Count > 0)
            {
                var act = this.publishedActions.Dequeue();
                act(base64File, width, height);
            }
        }

        public void Replace(string componentId, string propertyName, string libraryId)
        {
        }

        /// <summary>
        /// Stores the page's instance count on the media with that id. When GetMedia gives null or
        /// a value that is not an IRendaLinImage, nothing changes.
        /// </summary>
        public void RefreshCount(string mediaId, int count)
        {
            var m = ((Models.Project)Project).Medias.GetMedia(mediaId) as IRendaLinImage;
            if (m != null)
            {
                m.InstanceNumber = count;
            }
        }

        /// <summary>
        /// Sends the message with a fixed prefix to the Enterprise Library logger and to the
        /// console.
        /// </summary>
        public void Log(string msg)
        {
            Logger.Write("Rendalin Log :" + msg);
            System.Console.WriteLine("Rendalin Log :" + msg);
        }

        public void DropResult(string rendalinId, string oldMediaLibraryId, string newMediaLibraryId)
        {
        }

        /// <summary>
        /// Created on first read and cached. The setter can replace it; if null is set, the next
        /// read creates a new command. The two commands below follow the same pattern.
        /// </summary>
        public ICommand ChooseLocalFolderCommand
        {
            get
            {
                if (_chooseLocalFolderCommand == null)
                    _chooseLocalFolderCommand = new DelegateCommand(ChooseLocalFolder);

                return _chooseLocalFolderCommand;
            }
            set { _chooseLocalFolderCommand = value; }
        }

        public ICommand ChooseLocalFileCommand
        {
            get
            {
                if (_chooseLocalFileCommand == null)
                    _chooseLocalFileCommand = new DelegateCommand(ChooseLocalFile);

                return _chooseLocalFileCommand;
            }
            set { _chooseLocalFileCommand = value; }
        }

        public ICommand ChooseNetworkFolderCommand
        {
            get
            {
                if (_chooseNetworkFolderCommand == null)
                    _chooseNetworkFolderCommand = new DelegateCommand(ChooseNetworkFolder);

                return _chooseNetworkFolderCommand;
            }
            set { _chooseNetworkFolderCommand = value; }
        }

        /// <summary>
        /// Shows the network folder dialog over a transfer protocol built from the project's
        /// publish server, starting at the server's root folder, or at an empty path when no root
        /// is set. The protocol is disposed as soon as the dialog closes. On OK, NetworkPath
        /// becomes the chosen path unchanged when no root is set, or the path passed through
        /// ReplaceStart with the root and an empty string. Without a server, no dialog opens.
        /// </summary>
        private void ChooseNetworkFolder()
        {
            var mzProject = this.Project as Zennevia.Modules.RendaLin.Projects.Models.Project;
            OpenNetFolderDialogBox dlg = new OpenNetFolderDialogBox();
            dlg.TopDir = false;
            dlg.Owner = Application.Current.MainWindow;
            dlg.ShowInTaskbar = false;
            if (Project != null && mzProject.Publish.Server != null)
            {
                using (ITransferProtocol protocol = TransferProtocolFactory.Create(mzProject.Publish.Server))
                {
                    dlg.Source = protocol;
                    dlg.SelectedPath = mzProject.Publish.Server.RootFolder == null ? string.Empty : mzProject.Publish.Server.RootFolder;

                    bool? result = dlg.ShowDialog();
                    if (mzProject != null && result.HasValue && result.Value)
                    {
                        mzProject.Publish.NetworkPath = string.IsNullOrEmpty(mzProject.Publish.Server.RootFolder) ? dlg.SelectedPath : dlg.SelectedPath.ReplaceStart(mzProject.Publish.Server.RootFolder, "");
                    }
                }
            }
        }

        /// <summary>
        /// Tries to create the absolute local path so the folder dialog can open on it. If that
        /// fails, LocalPath is cleared and the dialog opens wherever AbsoluteLocalPath then points.
        /// The dialog is owned by the WPF main window through a Win32Window wrapper of its handle.
        /// A new LocalPath is stored only on OK with a non-empty selection; any other failure shows
        /// a stop dialog with the exception message.
        /// </summary>
        private void ChooseLocalFolder()
        {
            if (Project != null)
            {
                try
                {
                    var mzProject = this.Project as Zennevia.Modules.RendaLin.Projects.Models.Project;
                    FolderBrowserDialog dlg = new FolderBrowserDialog();
                    dlg.ShowNewFolderButton = true;
                    try
                    {
                        if (!string.IsNullOrEmpty(mzProject.Publish.AbsoluteLocalPath) && !Directory.Exists(mzProject.Publish.AbsoluteLocalPath))
                        {
                            Directory.CreateDirectory(mzProject.Publish.AbsoluteLocalPath);
                        }
                    }
                    catch (Exception)
                    {
                        mzProject.Publish.LocalPath = string.Empty;
                    }
                    dlg.SelectedPath = mzProject.Publish.AbsoluteLocalPath;

                    var parentWindow = new WindowInteropHelper(Application.Current.MainWindow);
                    var windowHandle = new Win32Window(parentWindow.Handle);

                    System.Windows.Forms.DialogResult result = dlg.ShowDialog(windowHandle);

                    if (!string.IsNullOrEmpty(dlg.SelectedPath) && mzProject != null && result == System.Windows.Forms.DialogResult.OK)
                    {
                        mzProject.Publish.LocalPath = dlg.SelectedPath;
                    }
                }
                catch (Exception ex)
                {
                    TaskDialog.Show(Zennevia.Modules.RendaLin.Projects.Properties.Resources.Error, ex.Message, null, TaskDialogIcon.Stop);
                }
            }
        }

        /// <summary>
        /// Picks the .zave target that GenerateAve writes to, starting in the saved open/save
        /// directory. Only a confirmed choice changes ZaveName.
        /// </summary>
        private void ChooseLocalFile()
        {
            if (Project != null)
            {
                try
                {
                    Microsoft.Win32.SaveFileDialog dlg = new SaveFileDialog();
                    dlg.FileName = "project";
                    dlg.DefaultExt = ".zave";
                    dlg.Filter = "MotionComposer documents (.zave)|*.zave";
                    dlg.InitialDirectory = Settings.Default.SaveOpenDirectory;
                    var result = dlg.ShowDialog();
                    if (result.HasValue && result.Value)
                    {
                        ZaveName = dlg.FileName;
                    }
                }
                catch (Exception ex)
                {
                    TaskDialog.Show(Zennevia.Modules.RendaLin.Projects.Properties.Resources.Error, ex.Message, null, TaskDialogIcon.Stop);
                }
            }
        }

        public ICommand SaveTemplateCommand
        {
            get
            {
                if (_saveTemplateCommand == null)
                    _saveTemplateCommand = new DelegateCommand(() => this.SaveTemplate());
                return _saveTemplateCommand;
            }
            set { _saveTemplateCommand = value; }
        }

        /// <summary>
        /// Has no setter, so unlike the other commands this cached command cannot be replaced.
        /// </summary>
        public ICommand BuildPreviewCommand
        {
            get
            {
                if(_buildPreviewCommand==null)
                    _buildPreviewCommand = new DelegateCommand(() => this.BuildPreview());
                return _buildPreviewCommand;
            }
        }

        /// <summary>
        /// Publishes through the two-step path. Once SwfPublished supplies the data, the factory
        /// task writes the bytes to PreviewSWFPath. Then, on the UI thread, the preview is updated
        /// with that file and size, the size is stored on TemplateSaved and IsPublishing is
        /// cleared; Publish's continuation clears it again afterwards.
        /// </summary>
        public void BuildPreview()
        {
            Publish((swf, size) =>
            {
                File.WriteAllBytes(PreviewSWFPath, swf);
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    (this.WebBrowserPreviewViewModel as WebBrowserPreviewModel).UpdatePreview(PreviewSWFPath, "", size.Width, size.Height);
                    this.TemplateSaved.Size = size;
                    this.IsPublishing = false;
                }));
            });
        }

        /// <summary>
        /// Built on first read over the templates collection of the container-resolved templates
        /// view model. The filter shows only custom templates, and items that are not
        /// Models.Template pass through. Each template is locked while IsCustom is read, so the
        /// filter waits for any code holding that template's lock.
        /// </summary>
        public ICollectionView TemplatesView
        {
            get
            {
                if (this._templatesView == null)
                {
                    this._templatesView = new CollectionViewSource
                    {
                        Source = this._container.Resolve<ITemplatesViewModel>().Templates
                    }.View;
                    this._templatesView.Filter = obj =>
                    {

                        bool res = true;
                        if (obj is Models.Template t)
                        {
                            lock (t)
                            {
                                res = t.IsCustom;

                            }
                        }

                        return res;
                    };
                }

                return this._templatesView;
            }
            set
            {
                this._templatesView = value;
                OnNotifyPropertyChanged(() => TemplatesView);
            }
        }

        /// <summary>
        /// A second, separate view over the same source, grouped and sorted by Category with no
        /// filter, so non-custom templates appear here too.
        /// </summary>
        public ICollectionView TemplatesCategoriesView
        {
            get
            {
                if (this._categoriesView == null)
                {
                    this._categoriesView = new CollectionViewSource
                    {
                        Source = this._container.Resolve<ITemplatesViewModel>().Templates
                    }.View;
                    this._categoriesView.GroupDescriptions.Add(new PropertyGroupDescription("Category"));
                    this._categoriesView.SortDescriptions.Add(new SortDescription("Category", ListSortDirection.Ascending));
                }

                return this._categoriesView;
            }
            set
            {
                this._categoriesView = value;
                OnNotifyPropertyChanged(() => TemplatesCategoriesView);
            }
        }

        /// <summary>
        /// Resolves the templates view model on every read, the same source the two views above are
        /// built on.
        /// </summary>
        public ObservableCollection<Models.Template> Templates
        {
            get
            {
                return this._container.Resolve<ITemplatesViewModel>().Templates;
            }
        }

        /// <summary>
        /// Clears the project's read-only flag, then saves on the calling thread.
        /// </summary>
        public void Save(string fileName)
        {
            ((Models.IProject)this.Project).IsReadOnly = false;
            SaveWithoutThread(fileName);
        }

        /// <summary>
        /// On the UI thread, copies each media's library usage count into its Count and saves the
        /// page XML. It then saves the project file on the calling thread and raises ProjectSaved
        /// on the UI thread. Dispatcher.Invoke blocks until each step finishes, so the file is
        /// written only after the counts and XML are up to date; when called from the UI thread,
        /// Invoke runs the actions directly. Every media must be an IRendaLinImage, or the foreach
        /// cast throws.
        /// </summary>
        private void SaveWithoutThread(String fileName)
        {
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                foreach (IRendaLinImage m in ((Models.Project)Project).Medias)
                {
                    m.Count = GetMediaCount(m.LibraryId);
                }
                this.SaveXml();
            }));

            Project.Save(fileName);
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                ProjectSaved?.Invoke(this, new EventArgs());
            }));
        }

        /// <summary>
        /// Raises the notification on every set, even when the value does not change. The publish
        /// continuations set it through the dispatcher, while SwfPublished sets it on its calling
        /// thread.
        /// </summary>
        public bool IsPublishing
        {
            get { return this._isPublishing; }
            set
            {
                 this._isPublishing = value;
                OnNotifyPropertyChanged(() => IsPublishing);
            }
        }

        public bool IsBusy
        {
            get { return this._isBusy; }
            set
            { this._isBusy = value; OnNotifyPropertyChanged(() => IsBusy); }
        }
    }
}
