using System;
using System.ComponentModel;
using System.Linq.Expressions;

namespace Zennevia.BannerZest.Projects
{
    /// <summary>
    /// Crop setting contains infos as the scale used to make a BnzImage zoom or the current position of the BnzImage in Crop
    /// </summary>
    public interface ICropSetting: INotifyPropertyChanged, ICloneable
    {
        #region Properties


        /// <summary>
        /// Gets or sets the color of the background.
        /// </summary>
        /// <value>
        /// The color of the background.
        /// </value>
        string BackgroundColor { get; set; }

        /// <summary>
        /// Gets or sets the height of the crop.
        /// </summary>
        /// <value>
        /// The height of the crop.
        /// </value>
        double CropHeight { get; set; }

        /// <summary>
        /// Gets or sets the path of the crop file.
        /// </summary>
        /// <value>
        /// The crop path.
        /// </value>
        string CropPath { get; set; }

        /// <summary>
        /// Gets or sets the type of the crop.
        /// </summary>
        /// <value>
        /// The type of the crop.
        /// </value>
        int CropType { get; set; }

        /// <summary>
        /// Gets or sets the width of the crop.
        /// </summary>
        /// <value>
        /// The width of the crop.
        /// </value>
        double CropWidth { get; set; }

        /// <summary>
        /// Gets or sets the height of the image.
        /// </summary>
        /// <value>
        /// The height of the image.
        /// </value>
        double ImageHeight { get; set; }

        /// <summary>
        /// Gets or sets the width of the image.
        /// </summary>
        /// <value>
        /// The width of the image.
        /// </value>
        double ImageWidth { get; set; }

        /// <summary>
        /// Gets or sets the ratio.
        /// </summary>
        /// <value>
        /// The ratio.
        /// </value>
        double? Ratio { get; set; }

        /// <summary>
        /// Gets or sets the scale.
        /// </summary>
        /// <value>
        /// The scale.
        /// </value>
        double Scale { get; set; }

        /// <summary>
        /// Gets or sets the X.
        /// </summary>
        /// <value>
        /// The X.
        /// </value>
        double X { get; set; }

        /// <summary>
        /// Gets or sets the Y.
        /// </summary>
        /// <value>
        /// The Y.
        /// </value>
        double Y { get; set; }
        #endregion
    }
}
