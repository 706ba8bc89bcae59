/*
 * Holds one theme's metadata and file paths, and builds its settings from SettingsFile the first
 * time they are needed. Width and Height read the matching controls of those settings and fall
 * back to the last value read, which starts at 1; Ratio caches their quotient for fixed themes.
 * Clone makes a copy that loads its own settings but keeps the source's current size.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Windows.Media;
using Zennevia.Settings;


namespace Zennevia.BannerZest.ThemesManager
{
    public class Theme : ITheme
    {

        #region Constructors
        public Theme()
        {
        }
        #endregion

        #region Protected members

        /// <summary>
        /// Created on the first read of Settings and reused after that; Clone clears it so the copy
        /// loads its own.
        /// </summary>
        protected ISettings _settings;
        protected bool _settingsHasChanged;

        #endregion

        #region Private members

        private string _name;
        private string _id;
        protected double? _ratio = null;
        private AspectRatio _aspect;

        private string _version;
        private string _settingsFile;
        private string _infosFile;
        private string _themeAbsolutePath;
        private string _swfPath;
        private string _swfAbsolutePath;
        private ImageSource _preview;
        private ImageScaleMode _scaleMode;
        private int _cropType;
        private string _credits;
        private string _keywords;
        private ThemeType _type;

        /// <summary>
        /// Fallback sizes, returned when the settings have no Width or Height control; each
        /// successful read overwrites them.
        /// </summary>
        protected double _width = 1;
        protected double _height = 1;

        private Dictionary<string, object> _settingsDictionnary;

        private double _imageWidth;
        private double _imageHeight;
        private double? _imageRatio;

        private string _signature;
        private string _signaturePath;
        #endregion

        #region Accessors


        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public string Id
        {
            get { return _id; }
            set { _id = value; }
        }

        /// <summary>
        /// For a Fixed theme the first read caches Width / Height, e.g. 800 by 600 gives about
        /// 1.333, and later size changes don't update it. A Free theme gets null unless _ratio was
        /// set beforehand.
        /// </summary>
        public double? Ratio
        {
            get
            {
                if (!_ratio.HasValue)
                {
                    if (this.AspectRatio == AspectRatio.Fixed)
                        _ratio = Width / Height;
                }
                return _ratio;
            }
        }

        public AspectRatio AspectRatio
        {
            get { return _aspect; }
            set { _aspect = value; }
        }

        public string Version
        {
            get { return _version; }
            set { _version = value; }
        }

        public string SettingsFile
        {
            get { return _settingsFile; }
            set { _settingsFile = value; }
        }

        public string InfosFile
        {
            get { return _infosFile; }
            set { _infosFile = value; }
        }

        public string ThemeAbsolutePath
        {
            get { return _themeAbsolutePath; }
            set { _themeAbsolutePath = value; }
        }

        public string SwfPath
        {
            get { return _swfPath; }
            set { _swfPath = value; }
        }

        public string SwfAbsolutePath
        {
            get { return _swfAbsolutePath; }
            set { _swfAbsolutePath = value; }
        }

        public ImageSource Preview
        {
            get { return _preview; }
            set { _preview = value; }
        }

        public ImageScaleMode ScaleMode
        {
            get { return _scaleMode; }
            set { _scaleMode = value; }
        }

        public int CropType
        {
            get { return _cropType; }
            set { _cropType = value; }
        }

        public string Credits
        {
            get { return _credits; }
            set { _credits = value; }
        }

        public string Keywords
        {
            get { return _keywords; }
            set { _keywords = value; }
        }

        public ThemeType Type
        {
            get { return _type; }
            set { _type = value; }
        }

        public Dictionary<string, object> SettingsDictionnary
        {
            get { return _settingsDictionnary; }
            set { _settingsDictionnary = value; }
        }

        /// <summary>
        /// Loaded through SettingsFactory on first access and tagged with the Id current at that
        /// moment; an Id set afterwards isn't copied into these settings.
        /// </summary>
        public ISettings Settings
        {
            get
            {
                if (_settings == null)
                {
                    _settings = SettingsFactory.Create(this.SettingsFile);
                    _settings.Id = Id;
                }
                return _settings;
            }
        }

        public double Width
        {
            get
            {
                // The control's first value is unboxed as double, so a value stored as any other
                // numeric type throws InvalidCastException.
                if (this.Settings.Controls.ContainsKey(UI.SettingsTags.Settings.Width))
                    _width = (double)this.Settings.Controls[UI.SettingsTags.Settings.Width].First().Value;

                return _width;
            }
        }

        public double Height
        {
            get
            {
                if (this.Settings.Controls.ContainsKey(UI.SettingsTags.Settings.Height))
                    _height = (double)this.Settings.Controls[UI.SettingsTags.Settings.Height].First().Value;

                return _height;
            }
        }
        public double ImageWidth
        {
            get { return _imageWidth; }
            set { _imageWidth = value; }

        }

        public double ImageHeight
        {
            get { return _imageHeight; }
            set { _imageHeight = value; }

        }

        public double? ImageRatio
        {
            get { return _imageRatio; }
            set { _imageRatio = value; }

        }

        public string Signature
        {
            get { return _signature; }
            set { _signature = value; }
        }

        public string SignatureAbsolutePath
        {
            get { return _signaturePath; }
            set { _signaturePath = value; }
        }

        #endregion

        #region ICloneable Members

        public object Clone()
        {
            // Read before copying so the copy's fallback fields hold the source's current size
            // even if its reloaded settings have no such controls.
            var w = Width;
            var h = Height;

            // The copy is shallow, so Preview and the cached _ratio are shared or copied as they
            // stand.
            var ret = this.MemberwiseClone() as Theme;

            ret._width = w;
            ret._height = h;
            // Clearing _settings makes ret.Settings load a separate instance from SettingsFile;
            // the next lines then write the source's current width and height over the values from
            // the file.
            ret._settings = null;
            if (ret.Settings.Controls.ContainsKey(UI.SettingsTags.Settings.Width))
                ret.Settings.Controls[UI.SettingsTags.Settings.Width].First().Value = w;
            if (ret.Settings.Controls.ContainsKey(UI.SettingsTags.Settings.Height))
                ret.Settings.Controls[UI.SettingsTags.Settings.Height].First().Value = h;

            // Settings here belongs to the source, so the copy's dictionary is a snapshot of the
            // source's settings.
            ret.SettingsDictionnary = Settings.ToDictionary();
            ret._settingsHasChanged = false;

            return ret;
        }

        #endregion
    }
}
