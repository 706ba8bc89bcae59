/*
 * Keeps one image's crop for one theme as plain values. The DictionaryKey attributes name the key
 * each saved value is stored under, and every setter raises PropertyChanged so bound views follow
 * edits. Project fills the image size, ratio and crop type from the selected theme. Equals
 * compares every saved value, and Clone gives a copy that shares no subscribers.
 */
using System;
using System.ComponentModel;
using Zennevia.Serialization;
using Zennevia.Wpf.Events;

namespace Zennevia.BannerZest.Projects
{
    /// <summary>
    /// Crop of one image for one theme. A new setting is the identity crop: no offset, scale 1, a
    /// 1x1 crop and a transparent background.
    /// </summary>
    public class CropSetting : ICropSetting
    {
        #region Attributes

        /// <summary>
        /// Kept as color text rather than a Color, so it is saved as a string and compared with
        /// case-sensitive == in Equals.
        /// </summary>
        private string _backgroundColor = "#00000000";
        private double _cropHeight = 1;
        private string _cropPath;
        private int _cropType;
        private double _cropWidth = 1;
        private double _imageHeight;
        private double _imageWidth;
        /// <summary>
        /// Null until set. Project's InitCropSettings copies the theme's ImageRatio here, so for
        /// example an 800 x 600 image gives 1.333.
        /// </summary>
        private double? _ratio;
        private double _scale = 1;
        private double _x;
        private double _y;

        #endregion

        #region Events

        /// <summary>
        /// Raised on every set, even when the new value equals the old one, since no setter
        /// compares first.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        #region Properties

        [DictionaryKey("backgroundColor")]
        public string BackgroundColor
        {
            get { return _backgroundColor; }
            set
            {
                _backgroundColor = value;
                // Notify is an extension method, so calling it on a null PropertyChanged (no
                // subscribers) is valid C#, and no null check precedes it.
                this.PropertyChanged.Notify(() => this.BackgroundColor);
            }
        }

        [DictionaryKey("cropHeight")]
        public double CropHeight
        {
            get { return _cropHeight; }
            set
            {
                _cropHeight = value;
                this.PropertyChanged.Notify(() => this.CropHeight);
            }
        }

        /// <summary>
        /// Not saved: the crop file lives in the temporary folder of the running project.
        /// </summary>
        public string CropPath
        {
            get { return _cropPath; }
            set
            {
                _cropPath = value;
                this.PropertyChanged.Notify(() => this.CropPath);
            }
        }

        /// <summary>
        /// Stored as a plain int copied from the theme's CropType; GetHashCode XORs it in directly.
        /// </summary>
        [DictionaryKey("cropType")]
        public int CropType
        {
            get { return _cropType; }
            set
            {
                _cropType = value;
                this.PropertyChanged.Notify(() => this.CropType);
            }
        }

        [DictionaryKey("cropWidth")]
        public double CropWidth
        {
            get { return _cropWidth; }
            set
            {
                _cropWidth = value;
                this.PropertyChanged.Notify(() => this.CropWidth);
            }
        }

        /// <summary>
        /// Starts at 0 and is filled from the theme by InitCropSettings only when both theme sizes
        /// are non-zero.
        /// </summary>
        [DictionaryKey("imageHeight")]
        public double ImageHeight
        {
            get { return _imageHeight; }
            set
            {
                _imageHeight = value;
                this.PropertyChanged.Notify(() => this.ImageHeight);
            }
        }

        [DictionaryKey("imageWidth")]
        public double ImageWidth
        {
            get { return _imageWidth; }
            set
            {
                _imageWidth = value;
                this.PropertyChanged.Notify(() => this.ImageWidth);
            }
        }

        /// <summary>
        /// Nullable, so in Equals two unset ratios compare equal and an unset ratio never equals a
        /// number.
        /// </summary>
        [DictionaryKey("ratio")]
        public double? Ratio
        {
            get { return _ratio; }
            set
            {
                _ratio = value;
                this.PropertyChanged.Notify(() => this.Ratio);
            }
        }

        [DictionaryKey("scale")]
        public double Scale
        {
            get { return _scale; }
            set
            {
                _scale = value;
                this.PropertyChanged.Notify(() => this.Scale);
            }
        }

        [DictionaryKey("x")]
        public double X
        {
            get { return _x; }
            set
            {
                _x = value;
                this.PropertyChanged.Notify(() => this.X);
            }
        }

        [DictionaryKey("y")]
        public double Y
        {
            get { return _y; }
            set
            {
                _y = value;
                this.PropertyChanged.Notify(() => this.Y);
            }
        }

        #endregion

        #region Equals

        /// <summary>
        /// Two settings are equal when every value SaveLastCrop copies is equal. CropPath is not
        /// compared.
        /// </summary>
        public override bool Equals(object obj)
        {
            // Any ICropSetting is accepted, so another implementation holding the same values
            // counts as equal.
            ICropSetting setting = obj as ICropSetting;

            return setting != null &&
                setting.X == X &&
                setting.Y == Y &&
                setting.BackgroundColor == BackgroundColor &&
                setting.Ratio == Ratio &&
                setting.CropHeight == CropHeight &&
                setting.CropWidth == CropWidth &&
                setting.Scale == Scale &&
                setting.ImageHeight == ImageHeight &&
                setting.ImageWidth == ImageWidth &&
                setting.CropType == CropType;
        }

        public override int GetHashCode()
        {
            // Hashes only some of the compared fields, so equal settings still hash alike. XOR
            // lets equal values cancel: with the rest the same, X = Y = 5 and X = Y = 0 both give
            // the same hash.
            return X.GetHashCode() ^ Y.GetHashCode() ^ Scale.GetHashCode() ^ CropWidth.GetHashCode() ^ CropHeight.GetHashCode() ^ CropType;
        }

        #endregion

        #region ICloneable Members

        /// <summary>
        /// MemberwiseClone copies every field, CropPath included, so the copy points to the same
        /// crop file until its path is set again.
        /// </summary>
        public object Clone()
        {
            // The copy has no subscribers of its own yet.
            CropSetting setting = (CropSetting)this.MemberwiseClone();
            // Without this the copy would share the original's delegate list, and edits to the
            // copy would notify the original's subscribers.
            setting.PropertyChanged = null;

            return setting;
        }

        #endregion
    }
}
