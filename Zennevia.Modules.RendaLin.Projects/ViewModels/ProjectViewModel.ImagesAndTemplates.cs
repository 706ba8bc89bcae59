/*
 * Handles image and template commands for the project view model, each acting on the project's
 * media list through a media id. The image commands replace a picture through a file dialog, enter
 * crop mode, reapply or undo a saved crop, select an image and keep its asset count. New empties
 * the media list, asks the browser script for a blank document and saves. SaveTemplate works in
 * two stages. It starts publishing and queues a handler for the published output, and that handler
 * writes the template folder on a background task before it updates the UI on the dispatcher.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;
using Unity;
using Zennevia.Collections;
using Zennevia.Modules.RendaLin.Projects.Models;
using Zennevia.Modules.WebBrowser.ViewModels;
using Zennevia.Wpf.Controls;
using Zennevia.Win32;
using System.Windows.Media.Imaging;
using System.Xml.Serialization;
using Zennevia.MediaManager.IO;

namespace Zennevia.Modules.RendaLin.Projects.ViewModels
{
    /// <summary>
    /// Class ProjectViewModel
    /// </summary>
    public partial class ProjectViewModel : Zennevia.Modules.Projects.ViewModels.ProjectViewModel, IProjectViewModel
    {
        /// <summary>
        /// Lets the user pick a new picture file for the image with this id and puts a fresh
        /// RendaLinImage built from that file in its slot in the media list.
        /// </summary>
        public void ReplaceMediaImage(string id)
        {
            var medias = (Project as IProject).Medias;
            IRendaLinImage image = medias.GetMedia(id) as IRendaLinImage;

            bool computed = true;
            int x = (int)Application.Current.MainWindow.Left;
            int y = (int)Application.Current.MainWindow.Top;
            int w = (int)Application.Current.MainWindow.Width;
            int h = (int)Application.Current.MainWindow.Height;
            using (SubDialogManager subDialogManager = new SubDialogManager(Application.Current.MainWindow, ptr =>
            {
                if (!computed)
                {
                    SetWindowPos(ptr, IntPtr.Zero, x, y, w, h, 0);
                    computed = true;
                }
            }))
            {
                var dlg = new OpenFileDialog();
                dlg.Filter = "Pictures (.jpg,.jpeg,.tif,.tiff,.png,.gif)|*.jpg;*.jpeg;*.tif;*.tiff;*.png;*.gif";

                // The dialog opens in the folder stored in the application settings; nothing here
                // writes that setting back.
                dlg.InitialDirectory = Properties.Settings.Default.SaveOpenDirectory;

                var result = dlg.ShowDialog(Application.Current.MainWindow);
                // ShowDialog returns bool?, so a cancelled or closed dialog, giving false or null,
                // leaves the image untouched.
                if (result == true)
                {
                    var filename = dlg.FileName;

                    image.AbsolutePath = filename;

                    int mediaIndex = medias.IndexOf(image);
                    // If the image is not in the list, only its AbsolutePath changes and no new
                    // RendaLinImage is created.
                    if (mediaIndex > -1)
                    {
                        // The new RendaLinImage is built from the file path alone; nothing from
                        // the old object is passed to it.
                        medias[mediaIndex] = new RendaLinImage(filename);
                    }
                }
            }
        }

        public void SaveTemplate()
        {
            // Does nothing without a template name, because the name is also the folder name under
            // TemplateDir.
            if (string.IsNullOrEmpty(TemplateSaved.Name) == false)
            {
                // Publishing starts first. The action queued below takes the result as a base64
                // file plus its width and height.
                this.PublishScript();

                var templateDir = Path.Combine(TemplateDir, this.TemplateSaved.Name);

                if (!Directory.Exists(templateDir))
                {
                    Directory.CreateDirectory(templateDir);
                }

                // Set here and cleared only at the end of the background work, on the UI thread.
                IsPublishing = true;
                this.publishedActions.Enqueue((base64File, width, height) =>
                {
                    var project = Project as IProject;

                    // File writing runs on the task factory, and the task is kept in publishTask.
                    publishTask = factory.StartNew(() =>
                    {
                        // The decoded SWF bytes are written as preview.swf, replacing any earlier
                        // file from a template with the same name.
                        var b64BytesSwf = Convert.FromBase64String(base64File);

                        var newSwfFile = Path.Combine(templateDir, "preview.swf");
                        using (var fileStream = new FileStream(newSwfFile, FileMode.Create))
                        {
                            fileStream.Write(b64BytesSwf, 0, b64BytesSwf.Length);
                        };

                        var newImageFile = Path.Combine(templateDir, "preview.jpg");

                        JpegBitmapEncoder bmpEncoder = new JpegBitmapEncoder();

                        // The template stores its file names relative to AbsolutePath, the
                        // template folder, so template.xml describes that folder's own files.
                        var newTemplate = new Template()
                        {
                            Name = this.TemplateSaved.Name,
                            Category = this.TemplateSaved.Category,
                            SwfFile = "preview.swf",
                            Image = "preview.jpg",
                            ProjectFile = "project.mrz",
                            Size = new Size(width, height),
                            AbsolutePath = templateDir
                        };

                        using (var fileStream = new FileStream(newImageFile, FileMode.Create))
                        {
                            // The preview comes from TemplateSaved.ImageSource and is always
                            // stored as JPEG, matching the name preview.jpg.
                            bmpEncoder.Frames.Add(BitmapFrame.Create(TemplateSaved.ImageSource as BitmapSource));
                            bmpEncoder.Save(fileStream);
                        }

                        // The project is read-only only while it is written to project.mrz, even
                        // if that save throws. Its own file name and document id, which the save
                        // changes, are given back afterwards.
                        project.IsReadOnly = true;
                        string fileName = project.FileName;
                        string documentId = project.Publish.DocumentId;
                        try
                        {
                            SaveWithoutThread(Path.Combine(templateDir, "project.mrz"));
                        }
                        finally
                        {
                            project.FileName = fileName;
                            project.Publish.DocumentId = documentId;
                            project.IsReadOnly = false;
                        }

                        // template.xml is written last, after the preview files and the project
                        // copy exist.
                        var serializer = new XmlSerializer(typeof(Template));
                        using (var fileStream = new FileStream(Path.Combine(templateDir, "template.xml"), FileMode.Create))
                        {
                            serializer.Serialize(fileStream, newTemplate);
                        }
                        // Adding the template and changing IsPublishing and the preview touch
                        // UI-bound objects, so that work goes back to the UI thread. Invoke blocks
                        // the task until it is done.
                        Application.Current.Dispatcher.Invoke(new Action(() =>
                        {
                            this._container.Resolve<ITemplatesViewModel>().AddTemplate(newTemplate);

                            IsPublishing = false;
                            ((WebBrowserPreviewModel)this.WebBrowserPreviewViewModel).UpdatePreview(ProjectViewModel.PreviewSWFPath, "", width, height);
                        }));
                    });
                });
            }
        }

        public void Crop(string id)
        {
            // No image is changed here; the image only becomes SelectedMedia, with crop mode
            // switched on.
            IRendaLinImage mediaImage = (Project as IProject).Medias.GetMedia(id) as IRendaLinImage;
            SelectedMedia = mediaImage;
            IsCropModeActive = true;
        }


        /// <summary>
        /// cropData is an XML-serialized CropSetting. Non-empty data is applied and the crop is run
        /// again. Null or empty data undoes cropping by pointing the image back at OriginalPath and
        /// clearing its setting. In both cases UpdateImage gets the same cropData.
        /// </summary>
        public void RestoreCrop(string id, string cropData)
        {
            IRendaLinImage media = (Project as IProject).Medias.GetMedia(id) as IRendaLinImage;
            var serializer = new XmlSerializer(typeof(CropSetting));
            if (string.IsNullOrEmpty(cropData) == false)
            {
                using (var reader = new StringReader(cropData))
                {
                    var setting = serializer.Deserialize(reader) as ICropSetting;
                    media.CropSetting = setting;
                    media.Crop();
                }
            }
            else
            {
                media.AbsolutePath = media.OriginalPath;
                media.CropSetting = null;
            }
            this.UpdateImage(media, cropData);
        }

        public void SelectImage(string id)
        {
            this.SelectedMedia = (Project as IProject).Medias.GetMedia(id) as IRendaLinImage;
        }

        public void AssetCountChanged(string id, int assetCount)
        {
            IRendaLinImage media = (Project as IProject).Medias.GetMedia(id) as IRendaLinImage;

            if (media != null)
            {
                // A count of 0 means that no count was supplied, so it is recomputed with
                // GetMediaCount. Unknown ids are ignored.
                if (assetCount == 0)
                {
                    media.Count = this.GetMediaCount(id);
                }
                else
                {
                    media.Count = assetCount;
                }
            }
        }

        /// <summary>
        /// size gives the new document's width and height to the script "nStartNewDocument". The
        /// media are cleared before the script call, and the project is saved after the selection
        /// and the publishing state are reset.
        /// </summary>
        public void New(Size size)
        {
            (Project as Project).Medias.Clear();

            this.WebBrowserViewModel.InvokeScript(new Script
            {
                ScriptName = "nStartNewDocument",
                Params = new object[] { size.Width, size.Height }
            });

            this.SelectedMedia = null;
            IsPublishing = false;
            this.SaveXml();
        }
    }
}
