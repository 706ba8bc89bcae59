namespace Zennevia.Wpf.Drawing.Cropping
{
    /// <summary>
    /// The crop views; the values are stored as integers in the crop settings.
    /// </summary>
    public enum CropTypeEnum
    {
        /// <summary>The image moves and scales under a frame of fixed ratio.</summary>
        Fixed = 0,
        /// <summary>A resizable frame over the image.</summary>
        Free = 1
    }
}
