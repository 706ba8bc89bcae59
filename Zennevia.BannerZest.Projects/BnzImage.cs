/*
 * Wraps one image file on disk, keeping its paths, names and metadata in properties tagged for
 * dictionary serialization, and turns the file into WPF image sources. InitFromPath fills most of
 * the state from an existing file: the shell file, the size, the subtitle and the UTI. Crop
 * settings are stored per settings id in CropSettings and applied through a CropControl.
 * SaveLastCrop keeps a separate copy of a setting under a crop key, and IsEqualToLastCrop compares
 * the live setting against that copy. Clone gives the copy its own crop settings but shares the
 * other references, and Dispose releases the shell file.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using Zennevia.BannerZest.Projects.Properties;
using Zennevia.Crypts;
using Zennevia.Drawing.ThumbnailsManager;
using Zennevia.IO;
using Zennevia.MediaManager.IO;
using Zennevia.MediaManager.IO.Shell;
using Zennevia.Serialization;
using Zennevia.Wpf.Drawing.Cropping;
using Zennevia.Wpf.Events;

namespace Zennevia.BannerZest.Projects
{
    /// <summary>
    /// Describes an image
    /// </summary>
    public class BnzImage : IBnzImage, IMedia, IDisposable, ICloneable, INotifyPropertyChanged
    {
        #region Properties

        /// <summary>
        /// Set by Resize once it has either made a thumbnail or found the image already within the
        /// limit; while it is true, Resize returns null without making another thumbnail.
        /// </summary>
        internal bool _isResized;
        /// <summary>
        /// Gets the absolute path of the image
        /// </summary>
        [DictionaryKey("path")]
        public string AbsolutePath 
        {
            get { return _absolutePath; }
            set 
            {
                // Writing AbsolutePath also overwrites FileName with the last path segment, so
                // "C:\pics\a.jpg" gives "a.jpg", and a null or empty path gives an empty name;
                // InitFromPath writes the field directly and so bypasses this.
                _absolutePath = value;
                FileName = !string.IsNullOrEmpty(_absolutePath) ? Path.GetFileName(_absolutePath) : string.Empty;
            }
        }
        
        /// <summary>
        /// Convert to PNG force to cast the image to PNG
        /// (for image with alpha and different format/extension of png)
        /// </summary>
        [DictionaryKey("convert-to-png")]
        public bool ConvertToPNG
        {
            get { return _convertToPNG; }
            set { _convertToPNG = value; }
        }

        public string CropFileName { get; set; }

        /// <summary>
        /// GUID dedicated to cropped file
        /// </summary>
        public string CropGuid 
        {
            get 
            {
                if (this._guid == null)
                {
                    // Created on first read as 32 hex digits with the hyphens removed, then stable
                    // for this instance; Clone copies the field, so a clone shares the value if it
                    // already existed.
                    this._guid = Guid.NewGuid().ToString().Replace("-", "");
                }
                return this._guid;
            }
        }

        /// <summary>
        /// Gets the crop settings
        /// </summary>
        [DictionaryKey("cropSettings", typeof(System.Collections.IDictionary), typeof(CropSetting))]
        public Dictionary<string,ICropSetting> CropSettings
        {
            get { 
                // The getter never returns null, but the field can still be null until first read,
                // which is why IsEqualToLastCrop and SaveLastCrop test the field itself.
                if (_cropSettings == null)
                {
                    _cropSettings = new Dictionary<string, ICropSetting>();
                }

                return _cropSettings;
            }
        }

        /// <summary>
        /// Gets the extension
        /// </summary>
        public string Extension
        {
            get {
                return _extension;
            }
            set { _extension = value; }
        }

        /// <summary>
        /// Gets the shell file associated to this image
        /// </summary>
        public IShellFile File 
        {
            get 
            {
                // Built from AbsolutePath on first access and then cached, so a later change to
                // AbsolutePath is not reflected; InitFromPath clears the cache so the next read
                // rebuilds it for the new path.
                if (_file == null)
                {
                    _file = ShellFactory.Factory.CreateFile(AbsolutePath);
                }

                return _file;
            }
        }

        /// <summary>
        /// Gets the image filename
        /// </summary>
        [DictionaryKey("fileName")]
        public string FileName
        {
            get { return _fileName; }
            set { _fileName = value; }
        }

        /// <summary>
        /// Unique identifier for this image
        /// </summary>
        [DictionaryKey("id")]
        public string Id
        {
            get { 
                // The id is computed once, from OriginalPath plus the file's last write time, and
                // then cached. It is only computed when AbsolutePath and OriginalPath are set.
                // Changing the file afterwards does not change a cached id.
                if (_id == null && !string.IsNullOrEmpty(AbsolutePath) && !string.IsNullOrEmpty(OriginalPath))
                {
                    _id = Crypt.Hash(this.OriginalPath + System.IO.File.GetLastWriteTime(this.OriginalPath));
                }
                return _id; 
            }
            set { _id = value; }
        }

        /// <summary>
        /// true if the object has been disposed
        /// </summary>
        public bool IsDisposed
        {
            get { return _isDisposed; }
            set { _isDisposed = value; }
        }

        /// <summary>
        /// Gets if the image has been resized
        /// </summary>
        public bool IsResized
        {
            get { return _isResized; }
            set { _isResized = value; }
        }

        /// <summary>
        /// Gets if the image is valid
        /// </summary>
        [DictionaryKey("isValid")]
        public bool IsValid
        {
            get { return _isValid; }
            set { _isValid = value; }
        }

        /// <summary>
        /// Gets image name
        /// </summary>
        [DictionaryKey("name")]
        public string Name { get; set; }

        /// <summary>
        /// The Image Path property PATH PROPERTY name string, where original path has been retrieved
        /// </summary>
        [DictionaryKey("originalPath")]
        public string OriginalPath
        {
            get { return _originalPath; }
            set { _originalPath = value; }
        }

        /// <summary>
        /// The Image Path property name string, contains the image path of publication    
        /// CAN be RELATIVE (publish) or FULL
        /// </summary>
        public string PublishPath { get; set; }
        
        /// <summary>
        /// Gets the image sub title
        /// </summary>
        [DictionaryKey("subTitle")]
        public string SubTitle { get; set; }

        /// <summary>
        /// Gets the url of the image
        /// </summary>
        [DictionaryKey("url")]
        public string Url { get; set; }

        /// <summary>
        /// Gets the uniform type of the associated file
        /// </summary>
        [DictionaryKey("UTI")]
        public string UTI { get; set; }

        /// <summary>
        /// Boolean that indicate that the parent project has changed
        /// </summary>
        public bool HasBeenModified
        {
            get { return this._hasBeenModified; }
            set
            {
                // PropertyChanged is raised only on a real change, so setting the same value twice
                // raises nothing.
                if (_hasBeenModified != value)
                {
                    _hasBeenModified = value;
                    this.Notify(() => this.HasBeenModified);
                }
            }
        }


        #endregion

        #region Attributes
     
        protected Dictionary<string, ICropSetting>  _cropSettings;
        protected IShellFile _file;

        /// <summary>
        /// Shared by all instances and created once in the static constructor; Crop uses it to turn
        /// a setting's color string such as "#00000000" into a brush.
        /// </summary>
        private static TypeConverter _solidColorBrushConverter;
        
        private string _absolutePath;
        private bool _convertToPNG;
        /// <summary>
        /// Captured from the current thread by the parameterless constructor and again by
        /// InitFromPath.
        /// </summary>
        private Dispatcher _dispatcher;
        private string _extension;
        private string _fileName;
        private string _guid;
        private string _id;
        private bool _isDisposed;
        /// <summary>
        /// Images start out valid unless a caller clears the flag.
        /// </summary>
        private bool _isValid = true;
        private string _originalPath;
        /// <summary>
        /// Filled only by InitFromPath; otherwise it keeps the default 0 x 0, and Resize then marks
        /// the image resized without making a thumbnail.
        /// </summary>
        private Size _size;
        /// <summary>
        /// Holds copies of settings made by SaveLastCrop, keyed by crop key rather than by settings
        /// id.
        /// </summary>
        private Dictionary<string, ICropSetting> _lastCropSettings = new Dictionary<string, ICropSetting>();
        private ICropSetting emptyCrop = new CropSetting();
        private bool _hasBeenModified;
        
        #endregion

        #region Events

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        #region Constructors

        static BnzImage()
        {
            _solidColorBrushConverter = System.ComponentModel.TypeDescriptor.GetConverter(typeof(SolidColorBrush));
            
        }

        public BnzImage()
        {
            this._dispatcher = Dispatcher.CurrentDispatcher;
        }

        /// <summary>
        /// OriginalPath is recorded first so that InitFromPath keeps it; when the file does not
        /// exist, OriginalPath is the only value set.
        /// </summary>
        public BnzImage(string path)
        {
            this._originalPath = path;
            InitFromPath(path);
        }

        #endregion

        #region Crop

        /// <summary>
        /// Returns a frozen image, or null when the computed output size is zero. A setting equal
        /// to the identity crop at or above the file's size loads the file unchanged; any other
        /// setting is rendered by a CropControl. Both paths also set ConvertToPNG.
        /// </summary>
        public System.Windows.Media.ImageSource Crop(ICropSetting setting)
        {
            ImageSource imageSource = null;
            Size imageSize = Size.Empty;

            // Without shell properties imageSize stays Size.Empty, whose width and height are
            // negative infinity, so the size tests below pass for any requested size.
            var properties = File.Properties;
            if (properties != null)
            {
                imageSize = properties.Image.Size;
            }

            if (setting.ImageHeight >= imageSize.Height &&
                setting.ImageWidth >= imageSize.Width &&
                setting.X == 0 && setting.Y == 0 &&
                setting.Scale == 1 &&
                setting.CropHeight == 1 &&
                setting.CropWidth == 1 &&
                setting.BackgroundColor == "#00000000")
            {
                ConvertToPNG = FileExtension.SupportAlpha(File.Extension);
                imageSource = LoadBitmap(BitmapCreateOptions.None);
                imageSource.Freeze();
            }
            else
            {
                using (CropControl cropControl = new CropControl())
                {
                    // Runs a layout pass on the control, which belongs to no window, before its
                    // source and crop values are set.
                    cropControl.Measure(new System.Windows.Size(double.PositiveInfinity, double.PositiveInfinity));
                    cropControl.Arrange(new System.Windows.Rect(0, 0, 1d, 1d));

                    cropControl.CropType = (CropTypeEnum)setting.CropType;

                    BitmapImage bitmap;
                   
                    // When decoding throws ArgumentException the file is read again with its color
                    // profile ignored; any other exception propagates to the caller.
                    try
                    {
                        bitmap = LoadBitmap(BitmapCreateOptions.None);
                    }
                    catch (ArgumentException)
                    {
                        bitmap = LoadBitmap(BitmapCreateOptions.IgnoreColorProfile);
                    }

                    cropControl.Source = bitmap;

                    cropControl.Ratio = setting.Ratio;
                    cropControl.Scale = setting.Scale;
                    cropControl.X = setting.X;
                    cropControl.Y = setting.Y;

                    cropControl.CropWidth = setting.CropWidth;
                    cropControl.CropHeight = setting.CropHeight;

                    cropControl.BackgroundColor = (SolidColorBrush)_solidColorBrushConverter.ConvertFrom(setting.BackgroundColor);

                    // The output side is the image's larger side when the image is known and
                    // smaller than the request in both directions, so it is never enlarged;
                    // otherwise it is the request's larger side. Example: an 800 x 600 image with
                    // a request of 1000 x 1000 gives 800, and a request of 400 x 300 gives 400.
                    int? lMaxSize = ((imageSize != Size.Empty && imageSize.Width < setting.ImageWidth && imageSize.Height < setting.ImageHeight) ? (int)Math.Max(imageSize.Height, imageSize.Width) : (int)Math.Max(setting.ImageHeight, setting.ImageWidth));

                    // #24045: building the image at "max size" failed when the size was 0.
                    if (lMaxSize == 0 && lMaxSize != null)
                    {
                        // A zero size makes no image, so this method returns null.
                        imageSource = null;
                    }
                    else
                    {
                        imageSource = cropControl.Crop(lMaxSize);
                    }

                    // A format without alpha needs PNG only when the cropped result contains
                    // transparency, such as a transparent background; formats that support alpha
                    // are always flagged.
                    if (!FileExtension.SupportAlpha(File.Extension))
                    {
                        ConvertToPNG = cropControl.ContainsAlpha();
                    }
                    else
                    {
                        ConvertToPNG = true;
                    }

                    if (imageSource != null)
                    {
                        // Freezing makes the image read-only, so it can be used from threads other
                        // than the one that created it.
                        imageSource.Freeze();
                    }
                }
            }

            return imageSource;
        }

        /// <summary>
        /// True only when a setting exists for the id and differs from the identity crop in offset,
        /// scale, crop size or background; ImageWidth, ImageHeight, Ratio and CropType are not
        /// compared, and an unknown id gives false.
        /// </summary>
        public bool ContainsCrop(string settingsId)
        {
            bool state = false;

            if (CropSettings.ContainsKey(settingsId))
            {
                var setting = CropSettings[settingsId];

                state = setting.X != 0 ||
                    setting.Y != 0 ||
                    setting.Scale != 1 ||
                    setting.CropWidth != 1 ||
                    setting.CropHeight != 1 ||
                    setting.BackgroundColor != "#00000000";
            }

            return state;
        }

        /// <summary>
        /// Returns null when no setting is stored under the id; otherwise it defers to
        /// Crop(ICropSetting).
        /// </summary>
        public ImageSource Crop(string settingsId)
        {
            ImageSource source = null;
            ICropSetting currentSetting = null;

            if (CropSettings.ContainsKey(settingsId))
            {
                currentSetting = CropSettings[settingsId];

                source = Crop(currentSetting);
            }
                        
            return source;
        }

        #endregion

        #region Dispose, Resize
        /// <summary>
        /// Implemented explicitly, so callers reach it only through an IDisposable reference.
        /// </summary>
        void IDisposable.Dispose()
        {
            Dispose(true);

            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Returns a thumbnail only the first time the stored size exceeds the limit on either
        /// side. Example: a 1200 x 800 image with size 1000 gives a thumbnail, a second call gives
        /// null, and with size 1500 the image is simply marked resized.
        /// </summary>
        public ImageSource Resize(int size)
        {
            ImageSource imageSource = null;

            if (_size.Width > size || _size.Height > size)
            {
                if (!_isResized)
                {
                    imageSource = ThumbnailManager.GetThumbnail(File.AbsolutePath, size);

                    _isResized = true;
                }
            }
            else
            {
                _isResized = true;
            }

            return imageSource;
        }

        #endregion

        #region Private

        /// <summary>
        /// Does nothing when the file does not exist. Existing OriginalPath, Name, FileName and SubTitle
        /// values are kept. The shell file is always reset so it is rebuilt for the new path.
        /// </summary>
        internal void InitFromPath(string path)
        {
            if (System.IO.File.Exists(path))
            {
                if (string.IsNullOrEmpty(_originalPath))
                {
                    _originalPath = path;
                }
                
                // The old shell file is disposed and dropped so that the File read below builds a
                // new one for this path.
                if (_file != null)
                {
                    ((IDisposable)_file).Dispose();
                }

                _file = null;

                // Written to the field so the AbsolutePath setter does not overwrite a FileName
                // that is already set.
                _absolutePath = path;
                if (string.IsNullOrEmpty(Name))
                {
                    Name = Path.GetFileNameWithoutExtension(path);
                    
                }

                if (string.IsNullOrEmpty(FileName))
                {
                    _fileName = Path.GetFileName(path);
                }

                // Reads the pixel size through the newly rebuilt shell file; Resize depends on
                // this value.
                _size = File.Properties.Image.Size;

                this._dispatcher = Dispatcher.CurrentDispatcher;

                if (String.IsNullOrEmpty(SubTitle))
                    SubTitle = File.Properties.Photo.DateTaken.ToString();

                InitUTI(path);
            }
        }

        /// <summary>
        /// False when either the live setting or the saved copy is missing; otherwise the result
        /// comes from the saved copy's Equals against the live setting.
        /// </summary>
        internal bool IsEqualToLastCrop(string cropKey, string settingsId)
        {
            bool result = false;

            if (_cropSettings != null && _cropSettings.ContainsKey(settingsId))
            {
                ICropSetting currentSetting = _cropSettings[settingsId];

                if (_lastCropSettings != null && _lastCropSettings.ContainsKey(cropKey))
                {
                    var lastSetting = _lastCropSettings[cropKey];
                    result = lastSetting.Equals(currentSetting);
                }
            }
            
            return result;
        }

        /// <summary>
        /// Copies each value into a CropSetting owned by _lastCropSettings rather than storing the
        /// live object, so later edits to the live setting make IsEqualToLastCrop differ until this
        /// is called again; an unknown settings id changes nothing.
        /// </summary>
        internal void SaveLastCrop(string cropKey, string settingsId)
        {
            if (_cropSettings != null && _cropSettings.ContainsKey(settingsId))
            {
                var setting = _cropSettings[settingsId];
                
                if (_lastCropSettings.ContainsKey(cropKey) == false)
                {
                    _lastCropSettings.Add(cropKey, new CropSetting());
                }

                var lastSetting = _lastCropSettings[cropKey];
                lastSetting.X = setting.X;
                lastSetting.Y = setting.Y;
                lastSetting.BackgroundColor = setting.BackgroundColor;
                lastSetting.Ratio = setting.Ratio;
                lastSetting.CropHeight = setting.CropHeight;
                lastSetting.CropWidth = setting.CropWidth;
                lastSetting.Scale = setting.Scale;
                lastSetting.ImageHeight = setting.ImageHeight;
                lastSetting.ImageWidth = setting.ImageWidth;

                lastSetting.CropType = setting.CropType;
            }
        }

        /// <summary>
        /// Loads the file through a stream, so a "%" or "#" in its name is not taken for URI
        /// syntax. OnLoad decodes the image at EndInit, so the file is not held open afterwards.
        /// </summary>
        internal BitmapImage LoadBitmap(BitmapCreateOptions options)
        {
            BitmapImage bitmap = new BitmapImage();
            using (FileStream stream = new FileStream(AbsolutePath, FileMode.Open, FileAccess.Read))
            {
                bitmap.BeginInit();
                bitmap.CacheOption = BitmapCacheOption.OnLoad;
                bitmap.CreateOptions = options;
                bitmap.StreamSource = stream;
                bitmap.EndInit();
            }
            // The bitmap is returned unfrozen; the fast path in Crop freezes it, while the crop
            // path hands it to the control.
            return bitmap;
        }

        private void InitUTI(string path)
        {
            // The extension keeps its dot and is lowercased, so "photo.JPG" is looked up as
            // ".jpg".
            var extension = Path.GetExtension(path).ToLower();
            this.UTI = Zennevia.IO.UTI.GetUTI(extension);
        }

        private void Dispose(bool disposing)
        {
            // Runs only once, guarded by _isDisposed; with the paths cleared the Id getter no
            // longer recomputes a hash.
            if (disposing && !_isDisposed)
            {
                _originalPath = null;
                _fileName = null;
                _id = null;
                _absolutePath = null;

                var disp = this._file as IDisposable;
                if (disp != null)
                    disp.Dispose();

                _absolutePath = null;

                this.IsDisposed = true;
            }
        }
        #endregion

        #region ICloneable Members

        public object Clone()
        {
            // MemberwiseClone copies every field by reference, so the shell file, the last-crop
            // copies and the crop GUID are shared; only the crop settings are rebuilt from cloned
            // entries, so editing the clone's crops leaves this image's crops unchanged.
            BnzImage img = (BnzImage)this.MemberwiseClone();
            img._cropSettings = new Dictionary<string, ICropSetting>();
            foreach (string key in this.CropSettings.Keys)
            {
                img._cropSettings.Add(key, this.CropSettings[key].Clone() as ICropSetting);
            }
                
            return img;
        }

        #endregion
    }
}
