using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Reflection;

using Zennevia.BannerZest.ThemesManager;
using Zennevia.Collections;
using Zennevia.Crypts;
using Zennevia.IO;
using Zennevia.IO.Packaging;
using Zennevia.MediaManager.IO;
using Zennevia.Serialization;
using Zennevia.Wpf.Events;
using Zennevia.Xml.Serialization;
using System.Threading;
using File = System.IO.File;

namespace Zennevia.BannerZest.Projects
{
    /// <summary>
    /// Represents a project
    /// </summary>
    public class Project : IProject, INotifyPropertyChanged, IDisposable
    {
        #region events

        /// <summary>
        /// Permet de se souscrire aux changements de la collection de média.
        /// Permet de faire un autosave du projet si ceci est souhaité
        /// </summary>
        public event EventHandler IsMediasChanged;

        /// <summary>
        /// Permet de se souscrire aux changements des propriétés du projet.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion

        #region variables

        /// <summary>
        /// Path for projects execution (executable path!)
        /// </summary>
        public static string ExecutionDirectory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);

        /// <summary>
        /// Path for projects cache/temporary
        /// </summary>
        private static string _tempPath = string.Empty;

        /// <summary>
        /// Determine if the object is disposed yet.
        /// </summary>
        private bool isDisposed;

        /// <summary>
        /// This is computed once from WorkspaceDirectory by BnzXmlFile.
        /// </summary>
        private string _bnzXmlFilePath;

        /// <summary>
        /// Project documentId
        /// </summary>
        private string _documentId;

        /// <summary>
        /// Project file path/name
        /// </summary>
        private string _fileName;

        /// <summary>
        /// Project Unique Identifier
        /// </summary>
        private Guid _id;

        /// <summary>
        /// List of media used in project
        /// </summary>
        private ObservableCollection<IMedia> _medias;

        /// <summary>
        /// Project path in temporary projects dir
        /// </summary>
        private string _projectPath;

        /// <summary>
        /// Serialize / Deserialize a pack bnz
        /// </summary>
        private IPublish _publish;

        /// <summary>
        /// Theme used in project to layout different elements
        /// </summary>
        private ITheme _selectedTheme;

        /// <summary>
        /// List of themes used in this project
        /// </summary>
        private Dictionary<string, ITheme> _themesDictionnary;

        /// <summary>
        /// Project workspace directory
        /// </summary>
        private string _workspaceDirectory;

        /// <summary>
        /// Background audio of this project
        /// </summary>
        private IBnzAudio _audio;

        /// <summary>
        /// This is the baseline plist used by HasChanged.
        /// </summary>
        private PList _originalPlist = null;

        #endregion
        
        #region constructor/destructor

        /// <summary>
        /// Initializes project
        /// </summary>
        static Project()
        {
            // The whole temp folder is wiped once per process when the type is first used. A
            // failed delete is ignored, and CreateDirectory does nothing when the folder still
            // exists.
            _tempPath = String.Empty;
            var fullPath = new StringBuilder();
            // GetTempPath ends with a separator, so the AppData setting is appended directly.
            fullPath.Append(Path.GetTempPath());
            fullPath.Append(Zennevia.BannerZest.Projects.Properties.Settings.Default.AppData);
            _tempPath = fullPath.ToString();
            if (Directory.Exists(_tempPath))
            {
                try
                {
                    Directory.Delete(_tempPath, true);
                }
                catch (Exception)
                {
                }
            }
            Directory.CreateDirectory(_tempPath);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Project"/> class.
        /// </summary>
        public Project()
        {
            _themesDictionnary = new Dictionary<string, ITheme>();
            _id = Guid.NewGuid();
            // When no theme named "Hanging" exists, SelectedTheme stays null and no theme is
            // added.
            SelectedTheme = ThemesFactory.Themes.Values.Where(v => v.Name == "Hanging").FirstOrDefault();
            Medias.CollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler(Medias_CollectionChanged);

            if (Preferences.Servers.ServersList.Count > 0)
            {
                Publish.Server = Preferences.Servers.ServersList[0];
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Project"/> class.
        /// </summary>
        /// <param name="themes">Themes.</param>
        public Project(Dictionary<string, ITheme> themes)
        {
            // The given dictionary itself becomes Themes. This constructor selects no theme and
            // does not subscribe to Medias changes.
            this._themesDictionnary = themes;
        }

        /// <summary>
        /// Finalizes an instance of the <see cref="Project"/> class.
        /// </summary>
        ~Project()
        {
            this.Dispose(false);
        }

        #endregion

        #region properties

        /// <summary>
        /// Gets the temp path.
        /// </summary>
        /// <value>The temp path.</value>
        public static string TempDirectory { get => _tempPath; }

        /// <summary>
        /// Gets the temp path.
        /// </summary>
        /// <value>The temp path.</value>
        public static string TempPath { get => _tempPath; }

        /// <summary>
        /// Gets the project XML file
        /// </summary>
        public string BnzXmlFile
        {
            get
            {
                if (_bnzXmlFilePath == null)
                {
                    // The path is cached, and reading it creates the workspace folder if needed.
                    _bnzXmlFilePath = Path.Combine(WorkspaceDirectory, Zennevia.BannerZest.Projects.Properties.Settings.Default.BnzXmlFile);
                }
                return _bnzXmlFilePath;
            }
        }

        /// <summary>
        /// Document Unique Identifier
        /// </summary>
        public string DocumentId
        {
            get
            {
                if (String.IsNullOrEmpty(_documentId))
                {
                    // A Guid without hyphens gives 32 hex characters, since 36 characters minus 4
                    // hyphens leaves 32.
                    _documentId = Guid.NewGuid().ToString().Replace("-", "");
                }
                return _documentId;
            }
            set
            {
                _documentId = value;
            }
        }

        /// <summary>
        /// Name of the project.
        /// </summary>
        /// <value>The name of the file.</value>
        public string FileName
        {
            get { return _fileName; }
            private set { _fileName = value; }
        }

        /// <summary>
        /// Unique Identifier
        /// </summary>
        public Guid Id
        {
            get { return _id; }
        }

        /// <summary>
        /// Determine si le projet est bien initialisé
        /// </summary>
        public bool IsInitialized
        {
            get;
            set;
        }

        /// <summary>
        /// Media list used in project
        /// </summary>
        public ObservableCollection<IMedia> Medias
        {
            get
            {
                if (_medias == null)
                {
                    _medias = new ObservableCollection<IMedia>();
                }
                return _medias;
            }
        }

        /// <summary>
        /// Project Path in Temp folder
        /// </summary>
        public string ProjectPath
        {
            get
            {
                if (string.IsNullOrEmpty(_projectPath))
                {
                    _projectPath = System.IO.Path.Combine(_tempPath, this.Id.ToString());
                }
                return _projectPath;
            }
        }


        /// <summary>
        /// Background audio of the project
        /// </summary>
        public IBnzAudio Audio
        {
            get
            {
                if (_audio == null)
                {
                    _audio = new BnzAudio();
                }
                return _audio;
            }
            set
            {
                _audio = value;
                this.PropertyChanged.Notify(() => this.Audio);
            }
        }


        /// <summary>
        /// Serialize / Deserialize a pack bnz
        /// </summary>
        public IPublish Publish
        {
            get
            {
                if (_publish == null)
                {
                    _publish = new Publish(this);
                }
                return _publish;
            }
            set
            {
                _publish = value;
                this.PropertyChanged.Notify(() => this.Publish);
            }
        }

        /// <summary>
        /// Theme used in project to layout different elements
        /// </summary>
        public ITheme SelectedTheme
        {
            get { return _selectedTheme; }
            set
            {
                ITheme theme = value;
                if (theme != null)
                {
                    // Themes holds the project's own copy of each theme, keyed by Id. A theme
                    // passed in is cloned once, and later assignments with the same Id get the
                    // stored copy back. This keeps settings edits per project.
                    if (!Themes.ContainsKey(theme.Id))
                    {
                        Themes.Add(theme.Id, theme.Clone() as ITheme);
                    }
                    theme = Themes[theme.Id];
                }
                _selectedTheme = theme;

                this.PropertyChanged.Notify(() => this.SelectedTheme);

                // Only the first assignment captures the baseline. Later theme changes are
                // measured against it, and Open replaces it with the opened project.
                if (this._originalPlist == null) { this._originalPlist = this.ToPList(); }

            }
        }

        /// <summary>
        /// List of themes used in this project
        /// </summary>
        public Dictionary<string, ITheme> Themes
        {
            get { return _themesDictionnary; }
        }

        /// <summary>
        /// Project workspace directory
        /// </summary>
        public string WorkspaceDirectory
        {
            get
            {
                if (_workspaceDirectory == null)
                {
                    // The workspace lives under the projects directory and ProjectPath under the
                    // temp folder. Clean deletes both.
                    _workspaceDirectory = Path.Combine(ProjectsManager.ProjectsDirectory, this.Id.ToString());
                    if (!Directory.Exists(_workspaceDirectory))
                    {
                        Directory.CreateDirectory(_workspaceDirectory);
                    }
                }
                return _workspaceDirectory;
            }
        }

        #endregion


        #region Implémentation de IDisposable

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources
        /// </summary>
        /// <param name="disposing"><c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.</param>
        protected void Dispose(bool disposing)
        {
            if (!isDisposed)//S'il n'est pas déjà disposed
            {
                if (Medias != null)
                {
                    // The handler is detached before Medias is cleared, so Clear does not start a
                    // thread. This also runs on the finalizer path.
                    Medias.CollectionChanged -= this.Medias_CollectionChanged;
                }
                if (disposing)
                {
                    //Cleaning managed ressources
                    if (Audio != null)
                        Audio.Dispose();

                    // Media items that implement IDisposable are disposed here before the list is
                    // dropped.
                    foreach (IMedia media in Medias)
                    {
                        IDisposable dispMedia = media as IDisposable;
                        if (dispMedia != null)
                        {
                            dispMedia.Dispose();
                            dispMedia = null;
                        }
                    }
                    _medias.Clear();
                    _medias = null;
                    _themesDictionnary.Clear();
                    _themesDictionnary = null;
                    _fileName = null;
                    _publish = null;
                }

                //Cleaning unmanaged ressources
                isDisposed = true;
            }
        }

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            // Dispose already released everything, so the finalizer is not needed.
            GC.SuppressFinalize(this);
        }


        #endregion


        #region Methods

        /// <summary>
        /// Closes the object.
        /// </summary>
        public void Close()
        {
            try
            {
                // Errors from cancelling or closing publishing are swallowed, so Close never
                // throws. The cast requires the concrete Publish type.
                Publish.CancelPublishingAsynch();
                ((Publish)Publish).Close();
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Creates a shallow copy of the project.
        /// </summary>
        /// <returns>The copy.</returns>
        public object Clone()
        {
            return this.MemberwiseClone();
        }

        /// <summary>
        /// Converts a bitmap to another format, to use it with a viewer that does not handle all formats.
        /// </summary>
        /// <param name="bnzMedia">The media.</param>
        /// <param name="size">The maximum size of the media.</param>
        public void ConvertImage(IBnzImage bnzMedia, int size)
        {
            BnzImage bnzImage = bnzMedia as BnzImage;
            if (bnzImage != null)
            {
                if (!bnzImage.IsDisposed)
                {
                    string destFile = Path.Combine(_tempPath, bnzImage.Id + this.GetExtension(bnzMedia.File.Extension));

                    ImageSource result = null;
                    // Images already marked as resized are left untouched, and their path is not
                    // changed.
                    if (!bnzImage._isResized)
                    {
                        // The converted file is named by image Id in the shared temp folder and
                        // reused when it already exists. No re-encoding takes place in that case.
                        if (!File.Exists(destFile))
                        {
                            result = bnzMedia.Resize(size);

                            // The extension test is case sensitive, so ".JPG" or ".PNG" goes
                            // through re-encoding instead of a plain copy.
                            if (result == null && (bnzMedia.File.Extension == ".png" || bnzMedia.File.Extension == ".jpg"))
                            {
                                File.Copy(bnzMedia.AbsolutePath, destFile);
                            }
                            else
                            {
                                BitmapFrame frame;
                                if (result == null)
                                {
                                    try
                                    {
                                        // The file is read through a stream, so a "%" or "#" in
                                        // its name is not taken for URI syntax.
                                        frame = BitmapFrame.Create(bnzImage.LoadBitmap(BitmapCreateOptions.None));
                                    }
                                    catch(ArgumentException)
                                    {
                                        // The fallback ignores the embedded color profile. OnLoad
                                        // decodes the image fully at EndInit, so the source file
                                        // is not held open afterwards.
                                        frame = BitmapFrame.Create(bnzImage.LoadBitmap(BitmapCreateOptions.IgnoreColorProfile));
                                    }
                                }
                                else
                                {
                                    frame = BitmapFrame.Create(result as BitmapSource);
                                }

                                // The encoder follows the same alpha rule as GetExtension, so the
                                // data in destFile matches its .png or .jpg name.
                                BitmapEncoder encoder = CreateBitmapEncoder(bnzMedia.File.Extension);

                                using (FileStream outStream = new FileStream(destFile, FileMode.OpenOrCreate))
                                {
                                    encoder.Frames.Add(frame);
                                    encoder.Save(outStream);
                                }
                            }
                        }

                        bnzImage.AbsolutePath = destFile;
                        bnzImage.InitFromPath(destFile);
                        this.OnMediasChanged();
                    }
                }
            }
        }

        /// <summary>
        /// Crops the specified BNZ media.
        /// </summary>
        /// <param name="bnzMedia">The BNZ media.</param>
        public void Crop(IBnzImage bnzMedia)
        {
            string themeId = SelectedTheme.Id;
            ImageSource result = null;

            // CropMedia returns null when the crop equals the last one for this theme. In that
            // case nothing is written and no change event is raised.
            result = this.CropMedia(bnzMedia);

            if (result != null)
            {
                BitmapEncoder encoder;

                // The crop format depends on ConvertToPNG, not on the source extension.
                string ext = ".jpg";
                if(bnzMedia.ConvertToPNG)
                {
                    ext = ".png";
                }

                encoder = CreateBitmapEncoder(ext);

                string destFile = GetCropMediaPath(bnzMedia, ext);
                using (FileStream outStream = new FileStream(destFile, FileMode.Create))
                {
                    encoder.Frames.Add(BitmapFrame.Create(result as BitmapSource));
                    encoder.Save(outStream);
                }

                // The crop path is recorded only when the media already has settings for the
                // current theme. CropAllMedias adds an empty entry first for that reason.
                if (bnzMedia.CropSettings.ContainsKey(themeId))
                {
                    bnzMedia.CropSettings[themeId].CropPath = destFile;
                }
                this.OnMediasChanged();
            }
        }

        /// <summary>
        /// Crops all media from the project, in order to export it after.
        /// </summary>
        public void CropAllMedias()
        {
            foreach (IMedia media in Medias)
            {
                BnzImage bnzMedia = media as BnzImage;

                if (!bnzMedia.CropSettings.ContainsKey(SelectedTheme.Id))
                    bnzMedia.CropSettings.Add(SelectedTheme.Id, new CropSetting());

                Crop(bnzMedia);
            }
        }

        /// <summary>
        /// Initialize the project from a plist
        /// </summary>
        /// <param name="pList">plist project</param>
        public void FromPList(PList pList)
        {
            // In fact, there is only one item in plist
            if (pList.Items.Count > 0)
            {
                NSDictionary proj = pList.Items[0] as NSDictionary;
                if (proj != null)
                {
                    // Init document id

                    if (proj.ContainsKey("AFBZDocumentId"))
                    {
                        string id = proj["AFBZDocumentId"] as string;
                        this.DocumentId = id;
                    }

                    // Init themes
                    if (proj.ContainsKey("AFBZParameters"))
                    {
                        NSDictionary themes = proj["AFBZParameters"] as NSDictionary;
                        this.InitThemes(themes);
                    }

                    // Init theme used -> SelectedTheme
                    if (proj.ContainsKey("AFBZThemeId"))
                    {
                        string selectedThemeId = proj["AFBZThemeId"] as string;
                        if (this.Themes.ContainsKey(selectedThemeId))
                        {
                            this.SelectedTheme = Themes[selectedThemeId];
                        }
                    }

                    // Init all medias
                    if (proj.ContainsKey("AFBZMediaArray"))
                    {
                        NSArray media = proj["AFBZMediaArray"] as NSArray;
                        foreach (var item in media)
                        {
                            BnzImage bnzMedia = DictionarySerializer<NSDictionary>.Deserialize<BnzImage>(item as Dictionary<string, object>);
                            // Files are resolved under the workspace "Save" folder, the same
                            // folder name Save passes to package.Add for media and audio.
                            bnzMedia.InitFromPath(GetSavedFilePath(bnzMedia.FileName));
                            this.Medias.Add(bnzMedia);
                        }
                    }

                    // Init publish information

                    if (proj.ContainsKey("AFBZPublishSettings"))
                    {
                        // Publish settings are read before the local folder and server. Otherwise
                        // those values would land on the object that this assignment replaces.
                        Publish publish = DictionarySerializer<NSDictionary>.Deserialize<Publish>(proj["AFBZPublishSettings"] as Dictionary<string, object>);
                        this.Publish = publish;
                        // The deserialized Publish is linked back to this project.
                        this.Publish.PublishedProject = this;
                    }

                    if (proj.ContainsKey("AFBZPublishLocalFolder"))
                    {
                        this.Publish.LocalPath = proj["AFBZPublishLocalFolder"] as string;
                    }

                    if (proj.ContainsKey("AFBZPublishServer"))
                    {
                        Dictionary<string, object> server = proj["AFBZPublishServer"] as Dictionary<string, object>;

                        // Id *MANDATORY!!
                        if (server.ContainsKey("id"))
                        {
                            // Servers are matched by id against the current preferences. An
                            // unknown id leaves the server already set, which the default
                            // constructor takes from the first configured server.
                            var values = from s in Zennevia.BannerZest.Preferences.Servers.ServersList where s.Id == server["id"] as string select s;
                            if (values.Count() > 0)
                            {
                                this.Publish.Server = values.First();
                            }
                        }

                        if (server.ContainsKey("subfolder"))
                        {
                            this.Publish.NetworkPath = server["subfolder"] as string;
                        }
                    }

                    // Audio
                    if (proj.ContainsKey("audioFile") && proj.ContainsKey("audioInfo"))
                    {
                        string audioFile = proj["audioFile"] as string;
                        NSDictionary audioInfo = proj["audioInfo"] as NSDictionary;

                        string audioFileName = System.IO.Path.GetFileName(audioFile);
                        if (audioInfo.ContainsKey("fileName"))
                        {
                            audioFileName = audioInfo["fileName"] as string;
                        }

                        this.Audio = new BnzAudio(GetSavedFilePath(audioFile))
                        {
                            FileName = audioFileName
                        };
                    }
                }
            }
        }

        /// <summary>
        /// Gets the crop path if it exists, otherwise the original file path.
        /// </summary>
        /// <param name="media">The media.</param>
        /// <returns>A string representing path of the media.</returns>
        public string GetMediaPath(IBnzImage media)
        {
            string path = media.AbsolutePath;
            string crop = this.GetCropMediaPath(media);

            // A media without crop settings for the current theme gets a null crop path.
            // File.Exists(null) returns false, so the original path is used.
            if (File.Exists(crop))
            {
                path = crop;
            }

            return path;
        }

        /// <summary>
        /// Initiliazed the original size of the image crop.
        /// </summary>
        /// <param name="ImageWidth">Width of the resulting image</param>
        /// <param name="ImageHeight">Height of the resulting image.</param>
        public void InitCrop(double ImageWidth, double ImageHeight, int cropType)
        {
            SelectedTheme.ImageWidth = ImageWidth;
            SelectedTheme.ImageHeight = ImageHeight;
            // A zero height gives a ratio of 1 instead of infinity or NaN. For example, 800 x 600
            // gives 1.333.
            SelectedTheme.ImageRatio = ImageHeight == 0 ? 1 : ImageWidth / ImageHeight;
            SelectedTheme.CropType = cropType;
        }

        /// <summary>
        /// Initiliazed the original size of the image crop.
        /// </summary>
        /// <param name="bnzMedia">The media.</param>
        public void InitCropSettings(IBnzImage bnzMedia)
        {
            string themeId = SelectedTheme.Id;
            ICropSetting settings;
            lock (bnzMedia)
            {
                if (bnzMedia.CropSettings.ContainsKey(themeId))
                {
                    settings = bnzMedia.CropSettings[themeId];
                    // Crop settings are copied only after InitCrop has set a non-zero width and
                    // height.
                    if (SelectedTheme.ImageWidth != 0 && SelectedTheme.ImageHeight != 0)
                    {
                        settings.ImageWidth = SelectedTheme.ImageWidth;
                        settings.ImageHeight = SelectedTheme.ImageHeight;
                        settings.Ratio = SelectedTheme.ImageRatio;
                        settings.CropType = SelectedTheme.CropType;
                    }
                }
            }
        }

        /// <summary>
        /// Opens a project
        /// </summary>
        /// <param name="fileName">path of the project (.bnz)</param>
        public void Open(string fileName)
        {
            if (!string.IsNullOrEmpty(fileName) && File.Exists(fileName))
            {
                using (ZipPackage package = new ZipPackage(fileName))
                {
                    package.Extract(WorkspaceDirectory);
                    var plist = PListSerializer.Deserialize(this.BnzXmlFile);
                    this.FileName = fileName;
                    this.FromPList(plist);
                    // The opened project, as ToPList writes it, becomes the baseline. The plist
                    // read from disk holds the media paths of the previous run.
                    _originalPlist = this.ToPList();
                }
            }
            else
            {
                throw new ArgumentException("Cannot open project!");
            }
        }

        /// <summary>
        /// Saves the project
        /// </summary>
        public void Save()
        {
            // This does nothing for a project that was never opened or saved under a name.
            if (!string.IsNullOrEmpty(this.FileName))
            {
                this.Save(this.FileName);
            }
        }

        /// <summary>
        /// Saves the project at specified file name.
        /// </summary>
        /// <param name="fileName">Path of the new project.</param>
        public void SaveAs(string fileName)
        {
            // Saving a named project under another path clears the id, so the copy gets a fresh
            // DocumentId when ToPList next reads it.
            if (!String.IsNullOrEmpty(this.FileName) && this.FileName != fileName)
            {
                DocumentId = null;
            }

            Save(fileName);
        }

        /// <summary>
        /// Saves the project at specified file name.
        /// </summary>
        /// <param name="fileName">Path of the new project.</param>
        private void Save(string fileName)
        {
            if (!String.IsNullOrEmpty(fileName))
            {
                // The existing file is moved aside to "name~" before the archive is written. On
                // failure it is moved back in place of whatever the archive wrote. The finally
                // block deletes any remaining "~" copy whether the save succeeded or not.
                string safetyFileName = fileName + "~";           
                bool movedAside = false;
                try
                {
                    // Move existing file, if exists
                    if (File.Exists(fileName))
                    {

                        FileInfo fileInfo = new FileInfo(fileName);
                        if (!fileInfo.IsReadOnly)
                        {
                            File.Move(fileName, safetyFileName);
                            movedAside = true;
                        }
                        else
                        {
                            // A read-only target is never moved or overwritten. The exception
                            // carries resource texts under the keys Title, Header and Comment.
                            throw new IOException()
                            {
                                Data = 
                                    {
                                        {"Title", Zennevia.BannerZest.Projects.Properties.Resource.WriteAccess},
                                        {"Header", Zennevia.BannerZest.Projects.Properties.Resource.ReadOnly},
                                        {"Comment", Zennevia.BannerZest.Projects.Properties.Resource.SaveInOtherFile}
                                    }
                            };
                        }
                    }

                    using (ZipPackage package = new ZipPackage(fileName))
                    {
                        this.SeparateMediaFileNames();
                        //Sérialiser en plist le projet
                        PList plist = this.ToPList();
                        PListSerializer.Serialize(this.BnzXmlFile, plist);
                        package.Add(BnzXmlFile);

                        lock (Medias)
                        {
                            // Add source file
                            foreach (IMedia file in Medias)
                            {
                                package.Add(file.AbsolutePath, "Save");
                            }

                            //Ajouter le son
                            if (Audio != null && !String.IsNullOrEmpty(Audio.AbsolutePath))
                            {
                                package.Add(Audio.AbsolutePath, "Save");
                            }
                        }

                        //Sauvegarder l'archive
                        package.Save();
                        // The saved plist becomes the new baseline, so HasChanged reports false
                        // right after a successful save.
                        _originalPlist = plist;
                        //Mettre à jour le nom du fichier
                        FileName = fileName;
                    }
                }
                catch (Exception e)
                {
                    if (movedAside)
                    {
                        //On crée le nouveau fichier à partir de la sauvegarde
                        File.Delete(fileName);
                        File.Move(safetyFileName, fileName);
                    }
                    //Renvoyer l'exception
                    throw e;
                }
                finally
                {
                    if (File.Exists(safetyFileName))
                    {
                        try
                        {
                            File.Delete(safetyFileName);
                        }
                        catch (Exception) 
                        {
                        }
                    }
                }
            }
            else
            {
                throw new ArgumentException("Cannot save project!");
            }
        }

        /// <summary>
        /// Save the project to a PList
        /// </summary>
        /// <returns>PList.</returns>
        public PList ToPList()
        {
            //Creation du PList
            PList pList = new PList();

            NSDictionary root = new NSDictionary();
            NSDictionary parameters = new NSDictionary();
            NSArray imgArray = new NSArray();

            // Save document id

            root.Add("AFBZDocumentId", this.DocumentId);

            // Save all medias
            lock (Medias)
            {
                // Every media item must be a BnzImage, or Cast throws InvalidCastException.
                foreach (BnzImage bnzFile in Medias.Cast<BnzImage>())
                {
                    NSDictionary media = DictionarySerializer<NSDictionary>.Serialize(bnzFile);
                    imgArray.Add(media);
                }
            }
            root.Add("AFBZMediaArray", imgArray);

            // Save themes settings

            foreach (ITheme theme in Themes.Values)
            {
                parameters.Add(theme.Id, theme.Settings.ToDictionary());
            }
            root.Add("AFBZParameters", parameters);

            // The Publish getter creates an instance when none exists, so publish settings and the
            // local folder are always written.
            if (this.Publish != null)
            {
                root.Add("AFBZPublishLocalFolder", this.Publish.AbsoluteLocalPath);

                NSDictionary publish = DictionarySerializer<NSDictionary>.Serialize(this.Publish);
                root.Add("AFBZPublishSettings", publish);
            }

            // Save selected server
            if (this.Publish != null && (this.Publish.Server != null))
            {
                NSDictionary publishServer = new NSDictionary();
                publishServer.Add("id", this.Publish.Server.Id);
                // A null network path is written as an empty string.
                publishServer.Add("subfolder", this.Publish.NetworkPath != null ? this.Publish.NetworkPath : String.Empty);
                root.Add("AFBZPublishServer", publishServer);
            }

            if (Audio != null && !String.IsNullOrEmpty(Audio.AbsolutePath))
            {
                // Only the file name is stored. For example, an AbsolutePath ending in "x.mp3" is
                // written as "x.mp3" and read back as WorkspaceDirectory\Save\x.mp3.
                root.Add("audioFile", Path.GetFileName(Audio.AbsolutePath));

                NSDictionary audioInfo = new NSDictionary();
                audioInfo.Add("fileName", Audio.FileName);
                root.Add("audioInfo", audioInfo);
            }

            // Save the theme used

            if (SelectedTheme != null)
            {
                root.Add("AFBZThemeId", SelectedTheme.Id);
            }

            //Ajouter les dico dans l'array
            pList.Items.Add(root);

            return pList;
        }

        #endregion

        #region Methods internal
        /// <summary>
        /// Cleans the project.
        /// </summary>
        internal void Clean()
        {
            int _try = 0;
            bool deleted = false;
            // There are at most three attempts, one second apart, so the wait is about three
            // seconds at worst. After the last failure the folders are left in place without an
            // error.
            while ((_try) < 3 && (!deleted))
            {
                try
                {
                    if (Directory.Exists(this.WorkspaceDirectory))
                    {
                        Directory.Delete(this.WorkspaceDirectory, true);
                    }
                    if (Directory.Exists(this.ProjectPath))
                    {
                        Directory.Delete(this.ProjectPath, true);
                    }
                    deleted = true;
                }
                catch (Exception)
                {
                    // Attente puis on réessaye jusqu'à ce qu'il n'y ai plus d'erreur
                    System.Threading.Thread.Sleep(1000);
                    _try++;
                }
            }
        }

        /// <summary>
        /// Crops the media.
        /// </summary>
        /// <param name="bnzMedia">The media.</param>
        internal ImageSource CropMedia(IBnzImage bnzMedia)
        {
            ImageSource result = null;
            BnzImage bnzImage = bnzMedia as BnzImage;
            if (bnzImage != null)
            {
                if (!bnzImage.IsDisposed)
                {
                    string themeId = SelectedTheme.Id;
                    if (!bnzImage.IsEqualToLastCrop(themeId, themeId))
                    {
                        result = bnzMedia.Crop(themeId);
                        bnzImage.SaveLastCrop(themeId, themeId);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Sets the audio file.
        /// </summary>
        /// <param name="audioFilePath">The audio file path.</param>
        /// <param name="fileName">Name of the file.</param>
        public void SetAudioFile(string audioFilePath, string fileName)
        {
            // The Audio getter never returns null. When no audio was set, this creates a BnzAudio
            // and disposes it at once.
            if (Audio != null)
            {
                Audio.Dispose();
            }

            if (!String.IsNullOrEmpty(audioFilePath))
            {
                // Copy audio file in temp directory (original file could be removed)
                Directory.CreateDirectory(ProjectPath);
                string destFile = System.IO.Path.Combine(ProjectPath, Crypt.Hash(audioFilePath) + ".mp3");
                File.Copy(audioFilePath, destFile, true);

                Audio = new BnzAudio(destFile)
                {
                    FileName = fileName
                };
            }
            else
            {
                // After this, reading Audio yields a new empty BnzAudio, whose empty AbsolutePath
                // keeps audio out of the plist and the archive.
                Audio = null;
            }
        }
        #endregion

        #region Methods protected

        /// <summary>
        /// Gets the file path of the crop media.
        /// </summary>
        /// <param name="media">The media.</param>
        /// <returns>A file path.</returns>
        protected string GetCropMediaPath(IBnzImage media)
        {
            string result = null;
            string themeId = SelectedTheme.Id;
            if (media.CropSettings.ContainsKey(themeId))
            {
                result = media.CropSettings[themeId].CropPath;
            }

            return result;
        }

        /// <summary>
        /// Gets the crop path of the media.
        /// </summary>
        /// <param name="media">The media.</param>
        /// <param name="extension">The extension.</param>
        /// <returns>A path</returns>
        protected string GetCropMediaPath(IBnzImage media, string extension)
        {
            string themeDirPath = Path.Combine(ProjectPath, SelectedTheme.Id);

            if (!Directory.Exists(themeDirPath))
            {
                Directory.CreateDirectory(themeDirPath);
            }

            // The crop path has the form ProjectPath\<theme id>\<CropGuid><extension>, one folder
            // per theme. Crops for different themes therefore never overwrite each other.
            return Path.Combine(themeDirPath, media.CropGuid + extension);
        }


        /// <summary>
        /// Called to update the dependencyObject
        /// </summary>
        protected void OnMediasChanged()
        {
            if (this.IsMediasChanged != null)
            {
                // The event is raised on the calling thread before the method returns.
                this.IsMediasChanged(this, new EventArgs());
            }
        }

        #endregion

        #region Methods private

        /// <summary>
        /// Gets the extension.
        /// </summary>
        /// <param name="extension">The original extension.</param>
        /// <returns>The new extension.</returns>
        private string GetExtension(string extension)
        {
            bool alpha = FileExtension.SupportAlpha(extension);
            string destExt = ".jpg";
            if (alpha)
            {
                destExt = ".png";
            }
            return destExt;
        }

        /// <summary>
        /// Gets the path of a file stored in the Save folder of the workspace.
        /// </summary>
        /// <param name="fileName">The file name read from the project.</param>
        /// <returns>The full path of the file.</returns>
        private string GetSavedFilePath(string fileName)
        {
            string saveDirectory = Path.GetFullPath(Path.Combine(WorkspaceDirectory, "Save"));
            // The trailing separator makes the prefix test match whole folder names only. Without
            // it, "…\Save" would also accept a path under a sibling such as "…\SaveOld\a.jpg".
            if (!saveDirectory.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                saveDirectory += Path.DirectorySeparatorChar;
            }
            // GetFullPath resolves any ".." in the stored name before the prefix test. For
            // example, "..\a.jpg" becomes the workspace's own "a.jpg", which does not start with
            // the Save folder, so the load stops with InvalidDataException.
            string path = Path.GetFullPath(saveDirectory + fileName);
            if (!path.StartsWith(saveDirectory, StringComparison.OrdinalIgnoreCase))
            {
                throw new InvalidDataException("Invalid file name in project!");
            }
            return path;
        }

        /// <summary>
        /// Media are saved under Save by file name and read back by it. A media whose file name
        /// another media's different file already has gets a copy named
        /// TempPath\<Id><extension>, which becomes its file.
        /// </summary>
        private void SeparateMediaFileNames()
        {
            Dictionary<string, string> files = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            lock (Medias)
            {
                foreach (BnzImage bnzImage in Medias.Cast<BnzImage>())
                {
                    string name = Path.GetFileName(bnzImage.AbsolutePath);
                    string file;
                    if (files.TryGetValue(name, out file) && file != bnzImage.AbsolutePath)
                    {
                        string copy = Path.Combine(_tempPath, bnzImage.Id + Path.GetExtension(bnzImage.AbsolutePath));
                        File.Copy(bnzImage.AbsolutePath, copy, true);
                        bnzImage.AbsolutePath = copy;
                        bnzImage.InitFromPath(copy);
                        name = Path.GetFileName(copy);
                    }
                    files[name] = bnzImage.AbsolutePath;
                }
            }
        }

        private void InitThemes(Dictionary<string, object> themes)
        {
            // Unknown ids are dropped and a null dictionary leaves Themes empty. SelectedTheme is
            // not reset here, so it can point to a theme no longer in Themes until AFBZThemeId is
            // applied.
            Themes.Clear();
            if (themes != null)
            {
                foreach (string id in themes.Keys)
                {
                    if (ThemesFactory.Themes.ContainsKey(id))
                    {
                        ITheme addTheme = (ITheme)ThemesFactory.Themes[id].Clone();
                        Themes.Add(id, addTheme);

                        NSDictionary param = themes[id] as NSDictionary;
                        if (param != null)
                        {
                            addTheme.Settings.Init(param);
                        }
                    }
                }
            }
        }

        private void Medias_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Each collection change starts its own thread. Only Remove actions dispose anything;
            // Add, Replace, Move and Reset never dispose the old items here.
            Thread thread = new Thread(new ThreadStart(
                () =>
                {
                    try
                    {
                        if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Remove && e.OldItems != null)
                        {
                            foreach (object removed in e.OldItems)
                            {
                                IBnzImage bnzImage = removed as IBnzImage;

                                string path = bnzImage.AbsolutePath;

                                lock (bnzImage)
                                {
                                    // An image is disposed only if it is no longer in Medias, so
                                    // an item that was removed and added back stays alive. The
                                    // lock on the image pairs with the one in InitCropSettings.
                                    if (!Medias.Contains(bnzImage))
                                    {
                                        bnzImage.Dispose();
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception) { }
                }
                ));

            thread.Start();
        }

        #endregion

        #region Methods statics

        /// <summary>
        /// Creates a BitmapEncoder.
        /// </summary>
        /// <param name="extension">The extension.</param>
        /// <returns>The BitmapEncoder.</returns>
        internal static BitmapEncoder CreateBitmapEncoder(string extension)
        {
            return CreateBitmapEncoder(extension, 100);
        }

        /// <summary>
        /// Creates a BitmapEncoder.
        /// </summary>
        /// <param name="extension">The extension.</param>
        /// <param name="imageQuality">The image quality.</param>
        /// <returns>The BitmapEncoder.</returns>
        internal static BitmapEncoder CreateBitmapEncoder(string extension,int imageQuality)
        {
            BitmapEncoder result;
            bool alpha = FileExtension.SupportAlpha(extension);
            if (alpha)
            {
                result = new PngBitmapEncoder();
            }
            else
            {
                // WPF JPEG quality ranges from 1 to 100, and the overload without a quality uses
                // 100.
                result = new JpegBitmapEncoder { QualityLevel = imageQuality };
            }
            return result;
        }

        #endregion

        #region sync methods

        public bool HasChanged() {
            // Unsaved changes are detected by rebuilding the plist and comparing it with the
            // baseline taken at the first theme selection, at Open, or at the last Save.
            return !(this.ToPList().Equals(this._originalPlist));
        }

        #endregion
    }
}
