/*
 * Keeps a RendaLin project in memory (name, read-only flag, image collection and a RendaLin XML
 * string) and moves it to and from a zip archive through a temporary folder set up by the static
 * constructor. Save writes project.xml by serializing the object through WriteXml, writes the
 * RendaLin XML beside it, and packs both with the kept images. Open extracts an archive into the
 * temporary Project folder, deserializes project.xml into a second Project whose ReadXml collects
 * the images, and then hands those images to Medias.Load while forwarding its progress. The
 * RendaLin XML is compared with a baseline copy so HasChanged can tell whether it was edited since
 * the last load or save. ReadXml and Resize send part of their work to the WPF dispatcher.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using File = System.IO.File;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using Zennevia.Collections;
using Zennevia.IO.Packaging;
using Zennevia.Threading.Tasks;
using Zennevia.Wpf.Events;
using Zennevia.IO;
using Zennevia.MediaManager.IO;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;


namespace Zennevia.Modules.RendaLin.Projects.Models
{
    /// <summary>
    /// Serialized through its own ReadXml and WriteXml. The archive holds project.xml, rendalin.xml
    /// and the image files under "Save".
    /// </summary>
    [Serializable]
    public class Project : IProject, INotifyPropertyChanged, IXmlSerializable
    {
        #region Constants

        /// <summary>
        /// A folder named after the application under the user's temporary path, created in the
        /// static constructor. Resized images, the XML files written before packing and the
        /// extracted archive all live under it, and every Project instance shares it.
        /// </summary>
        internal static readonly string TempPath ;
       
        #endregion
        
        #region Static & const

        private static readonly string ProjectFile;
        private static readonly string RendalinFile;
        private static readonly string ProjectDir ;
        private static readonly string SaveDir ;
        
        /// <summary>
        /// Open extracts an archive to ProjectDirPath, so the Archive* paths point into the
        /// extracted copy. ProjectFilePath and RendalinFilePath are the loose files SaveProject
        /// writes before they are packed.
        /// </summary>
        private static readonly string ProjectDirPath;
        private static readonly string ProjectFilePath;
        private static readonly string RendalinFilePath;
        private static readonly string ArchiveProjectFilePath;
        private static readonly string ArchiveRendalinFilePath;
        private static readonly string ArchiveSaveDirPath;        
        private static LimitedConcurrencyLevelTaskScheduler _taskScheduler;
        private static TaskFactory _taskFactory;
        /// <summary>
        /// Because the class implements IXmlSerializable, this serializer calls WriteXml and
        /// ReadXml. Deserialize creates the new Project through the public parameterless
        /// constructor.
        /// </summary>
        private static XmlSerializer ser = new XmlSerializer(typeof(Project));

        #endregion

        #region Members

        protected Guid _id;
        protected string _name;
        protected MediaCollection<IMedia> _medias;
        /// <summary>
        /// ReadXml fills this list on the deserialized instance, and Open on the instance being
        /// loaded reads it; its items reach Medias only through Medias.Load.
        /// </summary>
        private List<IMedia> _loadedMedia;
        /// <summary>
        /// Starts at 1 and is set by Open to the number of images read from the archive.
        /// </summary>
        private int _itemsInProgress = 1;
 
        #endregion
        
        #region Properties

        #region OriginalRendaLinXml

        private string _originalRendaLintXml;

        public string OriginalRendaLinXml
        {
            get { return _originalRendaLintXml; }
            set { _originalRendaLintXml = value; }
        }

        #endregion

        
        #region RendaLinXml

        private string _rendalinXml;

        public string RendaLinXml
        {
            get { return _rendalinXml; }
            set
            {
                // A value becomes the baseline only when the current baseline is null or empty.
                // Later assignments change only the current value.
                if (String.IsNullOrEmpty(OriginalRendaLinXml))
                {
                    OriginalRendaLinXml = value;
                }

                _rendalinXml = value;
            }
        }

        #endregion
        
       
        #region Images

        // Medias holds IMedia, so no MediaCollection<RendaLinImage> can be it: reading gives a new
        // collection of the same images, and assigning replaces the images in Medias. Neither
        // goes through Add, so the images are not resized again.
        public MediaCollection<RendaLinImage> Images
        {
            get
            {
                var images = new MediaCollection<RendaLinImage>();
                // The cast on each element throws InvalidCastException if Medias holds an IMedia
                // that is not a RendaLinImage.
                foreach (RendaLinImage image in Medias)
                    ((Collection<RendaLinImage>)images).Add(image);
                return images;
            }
            set
            {
                Medias.Clear();
                foreach (IMedia image in value)
                    ((Collection<IMedia>)Medias).Add(image);
            }
        }

        #endregion
              

        /// <summary>
        /// ImageUtils.Resize writes a resized copy into TempPath. The swap of the item is then
        /// queued on the dispatcher, so Medias changes on the UI thread and only after this method
        /// has returned.
        /// </summary>
        public void Resize(IMedia media, int size)
        {
            var mediaResizedPath = ImageUtils.Resize(media, size, TempPath);

            // The position is taken now, and the queued action writes to that position whatever
            // the collection holds there when it runs. An item that is absent from Medias gives
            // -1.
            var index = Medias.IndexOf(media);
            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                                                        {
                                                                            Medias[index] = new RendaLinImage(mediaResizedPath);
                                                                        }));
            
        }

        #region FileName

        /// <summary>
        /// Set only after a successful Open or Save. Save() with no argument does nothing while
        /// this is empty.
        /// </summary>
        public string FileName
        {
            get;
            set;
        }

        #endregion

        #region Publish

        public IPublish Publish { get; set; }

        #endregion
        #region Medias

        [XmlIgnore]
        public MediaCollection<IMedia> Medias
        {
            get
            {
                // The collection is created once on first read and then kept, so FilterRemove is
                // in place before any item can be added.
                if (_medias == null)
                {
                    var medias = new MediaCollection<IMedia>();
                    // Predicate: true for anything that is not an IRendaLinImage, or for one whose
                    // InstanceNumber is not 0.
                    medias.FilterRemove =
                        (media) =>
                        {
                         
                            var rendaLinImage = media as IRendaLinImage;
                            return (rendaLinImage == null || rendaLinImage.InstanceNumber != 0);
                        };
                    _medias = medias;
                }
                return _medias;
            }
        }

        #endregion

        #region ProjectDirectory

        private string _projectDirectory;

        public string ProjectDirectory
        {
            get { return _projectDirectory; }
            set { _projectDirectory = value; }
        }

        #endregion

        #region Id

        public Guid Id
        {
            get
            {
                // An unset Id is replaced by a new Guid on first read and kept. Assigning
                // Guid.Empty makes the next read generate another one.
                if (_id == Guid.Empty)
                {
                    _id = Guid.NewGuid();
                }
                return _id;
            }
            set { _id = value; }
        }

        #endregion

        #region Name

        public string Name
        {
            get { return _name; }
            set
            {
                _name = value;
                PropertyChanged.Notify(() => Name);
            }
        }

        #endregion

        #endregion

        #region Constructors

        static Project()
        {
            ProjectFile = "project.xml";
            RendalinFile = "rendalin.xml";
            ProjectDir = "Project";
            SaveDir = "Save";


            // GetTempPath ends with a separator, so appending the application name gives
            // "...\Temp\" + Name with no trailing separator. Path.Combine adds one for the derived
            // paths below.
            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.Append(Path.GetTempPath());
            stringBuilder.Append(Zennevia.Windows.Application.Name);

            if (!Directory.Exists(stringBuilder.ToString()))
            {
                Directory.CreateDirectory(stringBuilder.ToString());
            }

            TempPath = stringBuilder.ToString();

            ProjectDirPath = Path.Combine(TempPath, ProjectDir);
            ProjectFilePath = Path.Combine(TempPath, ProjectFile);
            RendalinFilePath = Path.Combine(TempPath, RendalinFile);
            ArchiveProjectFilePath = Path.Combine(ProjectDirPath, ProjectFile);
            ArchiveRendalinFilePath = Path.Combine(ProjectDirPath, RendalinFile);
            ArchiveSaveDirPath = Path.Combine(ProjectDirPath, SaveDir);


            _taskScheduler = new LimitedConcurrencyLevelTaskScheduler(1);
            _taskFactory = new TaskFactory(_taskScheduler);
        }

        public Project()
        {
            // XmlSerializer creates instances through this constructor, and ReadXml clears
            // _loadedMedia first, so the list must already exist here.
            _loadedMedia = new List<IMedia>();            
            this.ProgressIsIndeterminate = true;
            this.Publish = new Publish();            
        }

        #endregion

        #region Methods

        #region Open

        /// <summary>
        /// Loads an archive into this instance instead of returning a new one: a temporary Project
        /// is deserialized and only its name, read-only flag and image list are copied over. An
        /// empty or missing path throws ArgumentException, and in every case the finally block
        /// resets the progress display.
        /// </summary>
        public void Open(string fileName)
        {
            try
            {
                Project newProject = null;
                if (!String.IsNullOrEmpty(fileName) && File.Exists(fileName))
                {
                    ProgressText = Zennevia.Modules.RendaLin.Projects.Properties.Resources.ExtractArchive;
                    // Extraction puts project.xml, rendalin.xml and the Save folder under
                    // ProjectDirPath, which is where the Archive* paths and ReadXml look.
                    using (ZipPackage package = new ZipPackage(fileName))
                    {
                        // extract
                        package.Extract(ProjectDirPath);

                        // read project xml

                        using (FileStream fs = new FileStream(ArchiveProjectFilePath, FileMode.Open))
                        {
                            newProject = ser.Deserialize(fs) as Project;
                            this.Name = newProject.Name;
                            this.IsReadOnly = newProject.IsReadOnly;

                            // Gives a view the number of images to load; for example, 12 images in
                            // the archive set this to 12.
                            this.ItemsInProgress = newProject._loadedMedia.Count;

                            // The handler is attached only around Load, so the collection's
                            // Progress updates are copied into this.Progress while the images load
                            // and stop being copied afterwards.
                            this.Medias.PropertyChanged += Medias_PropertyChanged;

                            ProgressText = Zennevia.Modules.RendaLin.Projects.Properties.Resources.LoadResize;
                            ProgressIsIndeterminate = false;

                            Medias.Load(newProject._loadedMedia);

                            this.Medias.PropertyChanged -= Medias_PropertyChanged;

                        }
                        

                        #region Read RendaLin XML

                        RendaLinXml = File.ReadAllText(ArchiveRendalinFilePath);
                        // Clearing the baseline means the next assignment to RendaLinXml becomes
                        // the unchanged state. Until then, HasChanged reports true for any
                        // non-empty XML.
                        OriginalRendaLinXml = null;

                        #endregion

                        // Set only after extraction, deserialization and the XML read have all
                        // succeeded.
                        FileName = fileName;


                    }
                }
                else
                {
                    throw new ArgumentException("Cannot open project!");
                }                
            }
            finally
            {
                // Runs on success and on failure, including the ArgumentException above, so the
                // view leaves the extract or load state either way.
                ProgressIsIndeterminate = true;
                ProgressText = String.Empty;
            }
        }

        #endregion

        #region IsReadOnly

        public bool IsReadOnly { get; set; }

        #endregion
        #region ProgressText

        private string _progressText;

        public string ProgressText
        {
            get { return _progressText; }
            set
            {
                _progressText = value;
                PropertyChanged.Notify(() => ProgressText);
            }
        }

        #endregion

        /// <summary>
        /// Forwards only the collection's Progress property, reading the value from the collection
        /// that raised the event.
        /// </summary>
        void Medias_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var medias = sender as MediaCollection<IMedia>;

            if (e.PropertyName == "Progress")
            {
                this.Progress = medias.Progress;
            }
        }

        #region ProgressIsIndeterminate


        private bool _progressIsIndeterminate;

        public bool ProgressIsIndeterminate
        {
            get { return _progressIsIndeterminate; }
            set
            {
                _progressIsIndeterminate = value;
                PropertyChanged.Notify(() => ProgressIsIndeterminate);
            }
        }

        #endregion

        #region Progress

        /// <summary>
        /// Backed by the public auto-property _progress, which raises no notification when it is
        /// set directly.
        /// </summary>
        public int Progress
        {
            get { return _progress; }
            set
            {
                _progress = value;
                PropertyChanged.Notify(() => Progress);
            }
        }
        public int _progress { get; set; }

        #endregion

        #region ItemsInProgress

        public int ItemsInProgress
        {
            get { return _itemsInProgress; }
            set
            {
                _itemsInProgress = value;
                PropertyChanged.Notify(() => ItemsInProgress);
            }
        }

        #endregion

        private void package_Progress(object sender, ProgressEventArgs e)
        {
            Progress = e.Progress;
        }

        /// <summary>
        /// Re-saves to the current FileName. With no FileName set it returns without error, unlike
        /// Save(string), which throws.
        /// </summary>
        public void Save()
        {
            if (!String.IsNullOrEmpty(FileName))
            { 
                Save(FileName);       
            }
        }

        /// <summary>
        /// Writes both XML files to the loose temporary paths so that Save can add them to the
        /// package. It then makes the current RendaLin XML the baseline, so HasChanged returns
        /// false until RendaLinXml gets a different value. This happens before package.Save, so the
        /// baseline stays updated even if packing later throws.
        /// </summary>
        protected void SaveProject()
        {
            // create project xml
            using (FileStream fs = new FileStream(ProjectFilePath, FileMode.Create))
            {
                // Serialize calls WriteXml, which writes only an empty root element when Medias is
                // empty.
                ser.Serialize(fs, this);
            }

            // write rendalin xml
            using (FileStream fs = new FileStream(RendalinFilePath, FileMode.Create))
            {
                using (StreamWriter sw = new StreamWriter(fs))
                {
                    sw.Write(RendaLinXml);
                }
            }

            OriginalRendaLinXml = RendaLinXml;
        }

        /// <summary>
        /// Compares by value in both branches; the split matters only for null and empty. Both null
        /// gives false, while an empty RendaLinXml against a null baseline gives true, because ""
        /// != null.
        /// </summary>
        public bool HasChanged()
        {
            if (!String.IsNullOrEmpty(RendaLinXml) && !String.IsNullOrEmpty(OriginalRendaLinXml))
            {
                return !(RendaLinXml.Equals(OriginalRendaLinXml));
            }
            else
            {
                return RendaLinXml != OriginalRendaLinXml;
            }


        }


        #region Save
        /// <summary>
        /// Writes the archive to fileName. An existing file is first moved to fileName + "~". If
        /// saving then throws, that backup is moved back over whatever was written at fileName; in
        /// every case any leftover backup is deleted afterwards.
        /// </summary>
        public void Save(string fileName)
        {
            // Saving to a different file than the current one clears Publish.DocumentId on this
            // project. A first save (empty FileName) or a re-save to the same name keeps it.
            if (!String.IsNullOrEmpty(FileName) && FileName != fileName && this.Publish != null )
                this.Publish.DocumentId = null;


            if (!String.IsNullOrEmpty(fileName))
            {
                // For example, saving to x.zip uses x.zip~ as the backup name.
                string tempFileName = fileName + "~";
                bool backedUp = false;

                try
                {
                    // backup original file
                    if (File.Exists(fileName))
                    {
                        FileInfo fileInfo = new FileInfo(fileName);
                        // A read-only target is not moved. An IOException is thrown whose Data
                        // entries Title, Header and Comment hold resource strings for the caller;
                        // backedUp stays false, so the catch leaves the file alone.
                        if (!fileInfo.IsReadOnly)
                        {
                            File.Move(fileName, tempFileName);
                            backedUp = true;
                        }
                        else
                        {
                            var exception = new IOException();

                            exception.Data["Title"] = Zennevia.Modules.RendaLin.Projects.Properties.Resources.WriteAccess;
                            exception.Data["Header"] = Zennevia.Modules.RendaLin.Projects.Properties.Resources.ReadOnly;
                            exception.Data["Comment"] = Zennevia.Modules.RendaLin.Projects.Properties.Resources.SaveInOtherFile;

                            throw exception;
                            
                            
                    }
                    }

                    using (var package = new ZipPackage(fileName))
                    {                      
                        // Medias is locked while the XML is written and the image files are
                        // listed, so both see the collection in the same state, as long as other
                        // code that changes Medias also locks it.
                        lock (Medias)
                        {
                            // Creation project xml
                            SaveProject();

                            // add project
                            package.Add(ProjectFilePath);

                            // add Rendalin XML
                            package.Add(RendalinFilePath);


                            // save project files
                            foreach (RendaLinImage media in Medias)
                            {
                                // This is the same Count > -1 test WriteXml uses, so the files
                                // packed under Save match the images listed in project.xml.
                                if (media.Count > -1)
                                {
                                    package.Add(media.OriginalPath, SaveDir);
                                }
                            }
                        }


                        // save package                        
                        package.Save();

                        // FileName changes only after package.Save succeeds; on failure it keeps
                        // the previous name.
                        FileName = fileName;

                    }

                }

                catch (Exception e)
                {
                    // The backup made above replaces any file this save already created at
                    // fileName.
                    if (backedUp)
                    {
                        // The partially written file is deleted and the backup moved back before
                        // the exception is rethrown.
                        File.Delete(fileName);
                        File.Move(tempFileName, fileName);                        
                    }

                    throw e;
                }
                finally
                {
                    if (File.Exists(tempFileName))
                    {
                        try
                        {
                            File.Delete(tempFileName);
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

        #endregion

        #region Close

        /// <summary>
        /// Does nothing; the temporary files under TempPath stay in place.
        /// </summary>
        public void Close()
        {
        }
        #endregion

        #endregion

        #region Events

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        #region IXmlSerializable Members

        /// <summary>
        /// Returning null is the usual IXmlSerializable implementation; the XML format is defined
        /// only by ReadXml and WriteXml.
        /// </summary>
        public System.Xml.Schema.XmlSchema GetSchema()
        {
            return null;
        }

        /// <summary>
        /// Runs on the instance XmlSerializer creates during Open. Name and IsReadOnly are set
        /// inside Dispatcher.Invoke, which blocks until the UI thread has run them, so Name's
        /// change notification is raised on that thread.
        /// </summary>
        public void ReadXml(XmlReader reader)
        {
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                this.Name = reader.GetAttribute("Name");
                var isReadOnlyString = reader.GetAttribute("IsReadOnly");
                // A missing or empty attribute leaves the flag false, which is the case for a
                // project saved with no media. A value other than true or false in any letter case
                // makes Boolean.Parse throw FormatException.
                if (!String.IsNullOrEmpty(isReadOnlyString))
                {
                    this.IsReadOnly = Boolean.Parse(isReadOnlyString);
                }
            }));

            // Load Medias
            reader.ReadToDescendant(@"Medias");
            // Each item is read under the Media root name that WriteXml uses for it.
            XmlSerializer ser = new XmlSerializer(typeof(RendaLinImage), new XmlRootAttribute(@"Media"));

            _loadedMedia.Clear();

            // ReadToFollowing scans forward through the rest of the document, so every Media
            // element after the Medias start tag is read.
            while (reader.ReadToFollowing("Media"))
            {
                var media = ser.Deserialize(reader) as RendaLinImage;

                // FileName a.jpg becomes TempPath\Project\Save\a.jpg and is kept. A name like
                // ..\..\b.jpg resolves outside Save and is skipped, as is a rooted FileName, which
                // Path.Combine returns unchanged.
                var absolutePath = Path.Combine(ArchiveSaveDirPath, media.FileName);
                if (!IsInsideDirectory(absolutePath, ArchiveSaveDirPath))
                {
                    continue;
                }

                media.AbsolutePath = absolutePath;

                _loadedMedia.Add(media);
            }

        }

        /// <summary>
        /// Both paths are made absolute and the directory gets exactly one trailing separator. This
        /// way a sibling such as Save2\x.jpg fails the prefix test for Save. The comparison ignores
        /// case.
        /// </summary>
        private static bool IsInsideDirectory(string path, string directory)
        {
            string fullDirectory = Path.GetFullPath(directory).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            return Path.GetFullPath(path).StartsWith(fullDirectory, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// With no media, no attributes and no Medias element are written, so reading the file back
        /// gives a null Name. Only IRendaLinImage items with Count &gt; -1 are written.
        /// </summary>
        public void WriteXml(XmlWriter writer)
        {
            if (Medias.Count > 0)
            {
                // properties
                writer.WriteAttributeString(@"Name", Name);
                
                
                // bool.ToString writes True or False, which Boolean.Parse in ReadXml accepts.
                writer.WriteAttributeString(@"IsReadOnly", IsReadOnly.ToString());
                
                
                // Medias list
                writer.WriteStartElement(@"Medias");
                XmlSerializer ser = new XmlSerializer(typeof(RendaLinImage), new XmlRootAttribute(@"Media"));

                foreach (var media in Medias)
                {
                    var iMiro = media as IRendaLinImage;
                    if (iMiro != null && iMiro.Count > -1)
                        ser.Serialize(writer, media);
                }

                writer.WriteEndElement();
            }
        }

        #endregion
    }
}
