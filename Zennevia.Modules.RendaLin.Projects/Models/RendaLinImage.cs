/*
 * Wraps an image file on disk with a crop setting, shell file handles for its current and original
 * file, selection state and XML persistence. Setting AbsolutePath creates a shell file for it and,
 * while OriginalPath is still null, also sets OriginalPath, which derives FileName and its own
 * shell file. A replaced shell file is disposed when it implements IDisposable. CropSetting is
 * built on first use from the shell file's image size. Crop renders a new file only when the
 * setting differs from the copy saved at the last crop, then points AbsolutePath at the result
 * while OriginalPath keeps the uncropped source. ReadXml and WriteXml handle id, names, library id
 * and crop setting in the same order.
 */
using System;
using System.ComponentModel;
using System.Windows.Media;
using Zennevia.Wpf.Events;
using System.Windows.Media.Imaging;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Xml;
using Zennevia.Crypts;
using Zennevia.MediaManager.IO.Shell;
using System.IO;
using Zennevia.IO;
using Zennevia.MediaManager.IO;

namespace Zennevia.Modules.RendaLin.Projects.Models
{
    /// <summary>
    /// Represents an image which can be cropped
    /// </summary>
    [Serializable()]    
    public class RendaLinImage : IRendaLinImage, IMedia, IDisposable, INotifyPropertyChanged, IXmlSerializable
    {

        #region Fields

        /// <Summary>
        /// Associated shell file. Can be used to 
        /// persist crop or get file info.
        /// </Summary>
        [NonSerialized]
        protected IShellFile _file;

        /// <summary>
        /// Absolute path of the image
        /// </summary>
        protected string _absolutePath;
        #endregion

        #region Dispose

        protected string _name;
        private string _id;
        private bool _isDisposed;
        private bool _hasBeenModified;
        private string _subTitle;
        private string _url;
        private string _fileName;


        #endregion

        /// <summary>
        /// One serializer per instance, built for the concrete CropSetting type; ReadXml and
        /// WriteXml both use it for the crop element, and ReadXml casts the result back to
        /// ICropSetting.
        /// </summary>
        XmlSerializer serial = new XmlSerializer(typeof(CropSetting));

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="RendaLinImage"/> class.
        /// </summary>
        public RendaLinImage()
        {

        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RendaLinImage"/> class.
        /// </summary>
        /// <param name="absolutePath">The absolute path.</param>
        public RendaLinImage(String absolutePath)
        {
            // AbsolutePath fills OriginalPath here because it is still null, so the next
            // assignment sees the same value and does nothing.
            AbsolutePath = absolutePath;
            OriginalPath = absolutePath;
            // Name is only the file part of the path, e.g. C:\pics\a.jpg gives a.jpg.
            Name = System.IO.Path.GetFileName(absolutePath);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RendaLinImage"/> class.
        /// </summary>
        /// <param name="absolutePath">The absolute path.</param>
        /// <param name="originalPath">The original path.</param>
        public RendaLinImage(String absolutePath, String originalPath)
        {
            // The AbsolutePath setter first copies absolutePath into OriginalPath. The next line
            // then overwrites it when originalPath differs, which creates a second OriginalFile
            // and disposes the first. Name is not set by this constructor.
            AbsolutePath = absolutePath;
            OriginalPath = originalPath;
            // Starting with default settings here skips the size-based setting that the
            // CropSetting getter would otherwise build.
            _cropSetting = new CropSetting();
            _lastCrop = new CropSetting();
        }


        #endregion

        #region Properties

        /// <summary>
        /// Gets the associated shell file. Can be used to 
        /// persist crop or get file info.
        /// </summary>
        /// <value>The file.</value>
        [XmlIgnore]
        public IShellFile File
        {
            get
            {
                return _file;
            }
            private set
            {
                // Only a different reference is handled. The old shell file is disposed before it
                // is replaced, so callers should not keep using a File taken before AbsolutePath
                // changed.
                if (this._file != value)
                {
                    if (_file != null)
                    {

                        IDisposable dispobjFile = _file as IDisposable;
                        if (dispobjFile != null)
                        {
                            dispobjFile.Dispose();
                        }
                    }

                    this._file = value;
                    this.PropertyChanged.Notify(() => File);
                }
            }
        }

        /// <summary>
        /// Gets the absolute path of the image
        /// </summary>
        /// <value>The absolute path.</value>
        public string AbsolutePath
        {
            get
            {
                return _absolutePath;
            }
            set
            {
                if (_absolutePath != value)
                {
                    _absolutePath = value;

                    // OriginalPath is copied only when it has never been set, so later paths, such
                    // as crop outputs, leave the source path alone.
                    if (OriginalPath == null)
                        OriginalPath = _absolutePath;

                    // Every path change creates a new shell file, and the File setter disposes the
                    // previous one.
                    File = ShellFactory.Factory.CreateFile(_absolutePath);
                    PropertyChanged.Notify(() => AbsolutePath);
                }
            }
        }

        private string _originalPath;

        public string OriginalPath
        {
            get
            {
                return _originalPath;
            }
            private set
            {
                if (_originalPath != value)
                {
                    _originalPath = value;
                    // FileName follows the original path, so a cropped temp file still reports the
                    // source file name.
                    FileName = Path.GetFileName(_originalPath);
                    OriginalFile = ShellFactory.Factory.CreateFile(_originalPath);
                    PropertyChanged.Notify(() => OriginalPath);
                }
            }
        }

        /// <summary>
        /// Gets the image source of the original image.
        /// </summary>
        /// <value>The image source.</value>
        public ImageSource OriginalImageSource
        {
            get
            {
                // Each read builds a new bitmap. With OnLoad caching the file is read fully during
                // EndInit, so it is not kept open. Freeze makes the bitmap read-only and usable
                // from other threads.
                var original = new BitmapImage();
                original.BeginInit();
                original.CacheOption = BitmapCacheOption.OnLoad;
                original.UriSource = new Uri(OriginalPath);
                original.EndInit();
                original.Freeze();

                return original;
            }
        }

        /// <summary>
        /// Gets the name of the image
        /// </summary>
        /// <value>The name.</value>
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
            }
        }

        public string FileName
        {
            get
            {
                return _fileName;
            }
            set
            {
                _fileName = value;
            }
        }
        

        /// <summary>
        /// Gets the unique id of the image
        /// </summary>
        /// <value>The id.</value>
        public string Id
        {
            get
            {
                // The id is computed lazily by hashing the path together with the file's last
                // write time, so the same file gets a different id after it is rewritten. The
                // result is cached until Dispose clears it or Id is set.
                if (_id == null && !String.IsNullOrEmpty(AbsolutePath))
                {
                    _id = Crypt.Hash(AbsolutePath + System.IO.File.GetLastWriteTime(AbsolutePath));
                }
                return _id;
            }
            set
            {
                _id = value;
            }
        }

        /// <summary>
        /// Gets or sets the URL.
        /// </summary>
        /// <value>
        /// The URL.
        /// </value>
        public string Url
        {
            get
            {
                return _url;
            }
            set
            {
                _url = value;
            }
        }

        /// <summary>
        /// Gets or sets the subtitle.
        /// </summary>
        /// <value>The subtitle.</value>
        public string SubTitle
        {
            get
            {
                return _subTitle;
            }
            set
            {
                _subTitle = value;
            }
        }

        private bool _isSelected = false;

        /// <Summary>
        /// Indicates whether the item is selected in
        /// the grid
        /// </Summary>
        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }
            set
            {
                // Listeners are notified only on an actual change.
                if (value != _isSelected)
                {
                    _isSelected = value;
                    this.PropertyChanged.Notify(() => IsSelected);
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is disposed.
        /// </summary>
        /// <value><c>true</c> if this instance is disposed; otherwise, <c>false</c>.</value>
        public bool IsDisposed
        {
            get
            {
                return _isDisposed;
            }
            internal set
            {
                _isDisposed = value;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance has been modified.
        /// </summary>
        /// <value><c>true</c> if this instance has been modified; otherwise, <c>false</c>.</value>
        public bool HasBeenModified
        {
            get
            {
                return _hasBeenModified;
            }
            set
            {
                _hasBeenModified = value;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Dispose all resources
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
        }

        /// <summary>
        /// Clean all the resources.
        /// </summary>
        /// <param name="disposing">if set to <c>true</c> [disposing].</param>
        protected void Dispose(Boolean disposing)
        {
            // Dispose(false) does nothing, and the flag makes any call after the first a no-op.
            if (!disposing || _isDisposed)
                return;

            _id = null;
            _absolutePath = null;


            IDisposable dispobj;

            // Both shell files are disposed when they implement IDisposable, but the fields still
            // hold the references.
            dispobj = _file as IDisposable;
            if (dispobj != null)
            {
                dispobj.Dispose();
            }


            dispobj = _originalFile as IDisposable;

            if (dispobj != null)
            {
                dispobj.Dispose();
            }

            _absolutePath = null;
            this.IsDisposed = true;
        }

        public Boolean CropSettingHasChanged
        {
            get
            {
                // Reading CropSetting may first build the default setting. The comparison is
                // against the copy saved at creation or at the last Crop.
                return !this.CropSetting.Equals(this._lastCrop);
            }

        }

        #endregion

        [XmlIgnore()]
        public int Count { get; set; }



        /// <summary>
        /// This property is replaced the same way as File: the old handle is disposed before the
        /// new one is stored.
        /// </summary>
        [XmlIgnore]
        public IShellFile OriginalFile
        {
            get
            {
                return _originalFile;
            }
            set
            {
                if (this._originalFile != value)
                {
                    if (_originalFile != null)
                    {
                        IDisposable dispobjFile = _originalFile as IDisposable;
                        if (dispobjFile != null)
                        {
                            dispobjFile.Dispose();
                        }
                    }

                    this._originalFile = value;
                    this.PropertyChanged.Notify(() => OriginalFile);
                }
            }
        }




        private string _libraryId;

        /// <summary>
        /// Gets or sets the library id.
        /// </summary>
        /// <value>The library id.</value>
        public string LibraryId
        {
            get
            {
                // A new GUID is created on the first read while the field is empty, and kept after
                // that. WriteXml reads the field directly, so it does not trigger this.
                if (String.IsNullOrEmpty(_libraryId))
                {
                    _libraryId = Guid.NewGuid().ToString();
                }
                return _libraryId;
            }
            set
            {
                _libraryId = value;
            }
        }

        /// <summary>
        /// Gets or sets the instance number.
        /// </summary>
        /// <value>The instance number.</value>
        public int InstanceNumber { get; set; }

        ICropSetting _cropSetting;
        private ICropSetting _lastCrop;
        [NonSerialized]
        private IShellFile _originalFile;

        public ICropSetting CropSetting
        {
            get
            {
                // The setting is built only when none exists and a shell file is available. Its
                // Ratio is width divided by height. The clone stored in _lastCrop makes a fresh
                // default count as unchanged until it is edited.
                if (_cropSetting == null && File != null)
                {
                    var size = File.Properties.Image.Size;
                    _cropSetting = new CropSetting
                                       {
                                           CropType = EnumCropType.Middle,
                                           ImageWidth = size.Width,
                                           ImageHeight = size.Height,
                                           Ratio = size.Width / size.Height
                                       };
                    _lastCrop = (ICropSetting)_cropSetting.Clone();
                }

                return _cropSetting;
            }
            set
            {
                // The setter does not update _lastCrop, so a new setting that differs from the
                // last crop counts as changed and makes the next Crop render.
                _cropSetting = value;
                PropertyChanged.Notify(() => CropSetting);
            }
        }

        public void Resize(int size)
        {
            // The resized copy goes to Project.TempPath, and both paths move to it. OriginalPath
            // is already set, so it changes only through the explicit assignment that follows.
            var resizedPath = ImageUtils.Resize(this,size, Project.TempPath);
            AbsolutePath = resizedPath;
            OriginalPath = resizedPath;
        }

        public void Crop()
        {
            // The instance is marked modified even when the setting is unchanged and nothing is
            // rendered.
            HasBeenModified = true;

            if (!CropSetting.Equals(_lastCrop))
            {
                // AbsolutePath is reset to the source first, so the instance given to
                // ImageUtils.Crop points at the uncropped file rather than an earlier crop output
                // written to the crop folder under Project.TempPath.
                AbsolutePath = OriginalPath;
                 var newPath = ImageUtils.Crop(this, this.LibraryId, this.CropSetting, Project.TempPath + System.IO.Path.DirectorySeparatorChar + "crop");

                // Paths inside the crop temp folder are never promoted to OriginalPath, so
                // repeated crops keep the uncropped source as the base.
                if (!String.IsNullOrEmpty(AbsolutePath) && !AbsolutePath.StartsWith(Project.TempPath + System.IO.Path.DirectorySeparatorChar + "crop"))
                {
                    OriginalPath = AbsolutePath;
                }

                AbsolutePath = newPath;
                // The clone is taken after rendering, so calling Crop again with the same setting
                // skips the work.
                _lastCrop = (ICropSetting)CropSetting.Clone();
            }
        }


        public event PropertyChangedEventHandler PropertyChanged;

        #region IXmlSerializable Membres

        /// <summary>
        /// No schema is provided; the XML layout is defined only by ReadXml and WriteXml.
        /// </summary>
        public System.Xml.Schema.XmlSchema GetSchema()
        {
            return null;
        }

        public void ReadXml(System.Xml.XmlReader reader)
        {
            // The element must carry an Id attribute, then children in the order Name, FileName,
            // LibraryId, crop setting, matching WriteXml. Setting Id directly stops it from being
            // recomputed from the path. No path is stored, so a read instance has no AbsolutePath
            // or shell file until one is assigned.
            Id = reader.GetAttribute("Id");

            reader.Read();
            Name = reader.ReadElementString("Name");
            FileName = reader.ReadElementString("FileName");
            LibraryId = reader.ReadElementString("LibraryId");
            // The result is null when the deserialized object is not an ICropSetting. The setter
            // also raises PropertyChanged.
            CropSetting = serial.Deserialize(reader) as ICropSetting;
        }

        public void WriteXml(System.Xml.XmlWriter writer)
        {
            // Reading Id here may compute the hash, and reading CropSetting below may build the
            // default setting.
            writer.WriteAttributeString("Id", Id);
            writer.WriteElementString("Name", _name);
            writer.WriteElementString("FileName", _fileName);
            writer.WriteElementString("LibraryId", _libraryId);
            // An empty prefix mapping stops XmlSerializer from adding its default xsi and xsd
            // namespace declarations to the crop element.
            var ns = new XmlSerializerNamespaces();
            ns.Add("","");
            serial.Serialize(writer, CropSetting,ns);
        }

        #endregion
    }
}
