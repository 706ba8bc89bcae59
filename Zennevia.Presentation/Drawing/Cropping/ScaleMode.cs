namespace Zennevia.Wpf.Drawing.Cropping
{
    /// <summary>
    /// How a crop view scales the picture it shows.
    /// </summary>
    public enum ScaleMode
    {
        /// <summary>Actual size.</summary>
        None,
        /// <summary>Fitted in the view.</summary>
        ViewBox,
        /// <summary>Scaled to the zoom size.</summary>
        CropSize
    }
}
