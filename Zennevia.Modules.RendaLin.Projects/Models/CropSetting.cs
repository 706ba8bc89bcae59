using System;
using System.ComponentModel;
using System.Xml.Serialization;
using Zennevia.MediaManager.IO;
using Zennevia.Wpf.Events;

namespace Zennevia.Modules.RendaLin.Projects.Models
{
    /// <summary>
    /// Crop of one image, in fractions of the image: by default the whole image (width and height 1
    /// from 0, 0), scale 1, no ratio, crop type 0 and a transparent background. Saved in the project
    /// file and read from the page as a CropSetting element.
    /// </summary>
    [XmlRoot("CropSetting")]
    public class CropSetting : ICropSetting
    {
        private string _backgroundColor = "Transparent";
        private double _cropHeight = 1;
        private string _cropPath;
        private int _cropType;
        private double _cropWidth = 1;
        private double _imageHeight;
        private double _imageWidth;
        private double? _ratio;
        private double _scale = 1;
        private double _x;
        private double _y;

        public event PropertyChangedEventHandler PropertyChanged;

        public string BackgroundColor
        {
            get { return _backgroundColor; }
            set
            {
                _backgroundColor = value;
                PropertyChanged.Notify(() => BackgroundColor);
            }
        }

        public double CropHeight
        {
            get { return _cropHeight; }
            set
            {
                _cropHeight = value;
                PropertyChanged.Notify(() => CropHeight);
            }
        }

        public string CropPath
        {
            get { return _cropPath; }
            set
            {
                _cropPath = value;
                PropertyChanged.Notify(() => CropPath);
            }
        }

        /// <summary>
        /// 0 keeps Ratio, 1 is a free frame.
        /// </summary>
        public int CropType
        {
            get { return _cropType; }
            set
            {
                _cropType = value;
                PropertyChanged.Notify(() => CropType);
            }
        }

        public double CropWidth
        {
            get { return _cropWidth; }
            set
            {
                _cropWidth = value;
                PropertyChanged.Notify(() => CropWidth);
            }
        }

        public double ImageHeight
        {
            get { return _imageHeight; }
            set
            {
                _imageHeight = value;
                PropertyChanged.Notify(() => ImageHeight);
            }
        }

        public double ImageWidth
        {
            get { return _imageWidth; }
            set
            {
                _imageWidth = value;
                PropertyChanged.Notify(() => ImageWidth);
            }
        }

        public double? Ratio
        {
            get { return _ratio; }
            set
            {
                _ratio = value;
                PropertyChanged.Notify(() => Ratio);
            }
        }

        public double Scale
        {
            get { return _scale; }
            set
            {
                _scale = value;
                PropertyChanged.Notify(() => Scale);
            }
        }

        public double X
        {
            get { return _x; }
            set
            {
                _x = value;
                PropertyChanged.Notify(() => X);
            }
        }

        public double Y
        {
            get { return _y; }
            set
            {
                _y = value;
                PropertyChanged.Notify(() => Y);
            }
        }

        /// <summary>
        /// True when the crop has no area.
        /// </summary>
        [XmlIgnore]
        public bool IsEmpty
        {
            get { return CropWidth == 0 || CropHeight == 0; }
        }

        /// <summary>
        /// A copy of the values, without the subscribers of PropertyChanged.
        /// </summary>
        public object Clone()
        {
            var clone = (CropSetting)MemberwiseClone();
            clone.PropertyChanged = null;
            return clone;
        }

        /// <summary>
        /// Equal when every value is equal, so an image can tell whether its crop changed since the
        /// last one applied.
        /// </summary>
        public override bool Equals(object obj)
        {
            var other = obj as CropSetting;
            return other != null
                && other._backgroundColor == _backgroundColor
                && other._cropHeight == _cropHeight
                && other._cropPath == _cropPath
                && other._cropType == _cropType
                && other._cropWidth == _cropWidth
                && other._imageHeight == _imageHeight
                && other._imageWidth == _imageWidth
                && other._ratio == _ratio
                && other._scale == _scale
                && other._x == _x
                && other._y == _y;
        }

        public override int GetHashCode()
        {
            return _cropType ^ _cropWidth.GetHashCode() ^ _cropHeight.GetHashCode() ^ _x.GetHashCode() ^ _y.GetHashCode();
        }
    }

    /// <summary>
    /// Crop types of a default crop: the middle of the image at its own ratio.
    /// </summary>
    public static class EnumCropType
    {
        public const int Middle = 0;
    }

    /// <summary>
    /// Crop types of the crop made when an image replaces another: at the other image's ratio.
    /// </summary>
    public static class TypeCrop
    {
        public const int Auto = 0;
    }
}
