using System;
using System.Collections.Generic;
using Zennevia.MediaManager.IO;
using System.Linq.Expressions;
using System.Windows.Media;
using System.Windows.Media.Effects;


namespace Zennevia.BannerZest.Projects
{
    /// <summary>
    /// An image media item in a banner project, holding one crop setting per settings ID plus its
    /// converted and resized state.
    /// </summary>
    public interface IBnzImage : ICloneable, IMedia, IDisposable
    {
        #region Properties

        /// <summary>
        /// Gets or sets a value indicating whether the image has to be converted.
        /// </summary>
        /// <value>
        /// A <see cref="System.Boolean"/> value.
        /// </value>
        bool ConvertToPNG { get; set; }

        /// <summary>
        /// Gets or sets the name of the image generated after crop.
        /// </summary>
        /// <value>
        /// The name of the crop file.
        /// </value>
        string CropFileName { get; set; }

        /// <summary>
        /// Gets the crop guid.
        /// </summary>
        /// <value>
        /// The crop guid.
        /// </value>
        string CropGuid { get; }

        /// <summary>
        /// Gets the crop settings.
        /// </summary>
        /// <value>
        /// The crop settings.
        /// </value>
        Dictionary<string, ICropSetting> CropSettings { get; }

        /// <summary>
        /// Gets a indicating whether the image is resized.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is resized; otherwise, <c>false</c>.
        /// </value>
        bool IsResized { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is valid.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is valid; otherwise, <c>false</c>.
        /// </value>
        bool IsValid { get; set; }

        /// <summary>
        /// Gets the publish path.
        /// </summary>
        /// <value>
        /// The publish path.
        /// </value>
        string PublishPath { get; set; }

        /// <summary>
        /// Gets the UTI.
        /// </summary>
        /// <value>
        /// The UTI.
        /// </value>
        string UTI { get; set; }
        #endregion

        #region Methods
        /// <summary>
        /// The image already have a crop with this setting Id.
        /// </summary>
        /// <param name="settingsId"></param>
        /// <returns></returns>
        bool ContainsCrop(string settingsId);

        /// <summary>
        /// Crops the specified setting.
        /// </summary>
        /// <param name="setting">The setting.</param>
        /// <returns></returns>
        ImageSource Crop(ICropSetting setting);

        /// <summary>
        /// Crops the specified settings ID.
        /// </summary>
        /// <param name="settingsId">The settings ID.</param>
        /// <returns>The cropped image.</returns>
        ImageSource Crop(string settingsId);

        /// <summary>
        /// Resizes the image to the specified size.
        /// </summary>
        /// <param name="size">The new size.</param>
        /// <returns>The resized image.</returns>
        ImageSource Resize(int size);

        #endregion
    }
}
