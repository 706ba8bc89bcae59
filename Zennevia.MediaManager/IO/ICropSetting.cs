/*
 * Contract for one crop: target crop size and position, the source image size, scale, optional
 * ratio and background colour, with change notification and cloning.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace Zennevia.MediaManager.IO
{
    public interface ICropSetting : INotifyPropertyChanged, ICloneable
    {
        string BackgroundColor { get; set; }
        double CropHeight { get; set; }

        string CropPath { get; set; }

        int CropType { get; set; }

        double CropWidth { get; set; }

        double ImageHeight { get; set; }

        double ImageWidth { get; set; }

        double? Ratio { get; set; }

        double Scale { get; set; }

        double X { get; set; }

        double Y { get; set; }

        bool IsEmpty { get; }
    }
}
