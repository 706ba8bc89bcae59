using System.Windows.Media;

namespace Zennevia.Wpf.Drawing.Cropping
{
    /// <summary>
    /// A crop view.
    /// </summary>
    public interface ICrop
    {
        /// <summary>
        /// Fits the crop.
        /// </summary>
        void Fit();

        /// <summary>
        /// Centers the crop.
        /// </summary>
        void Center();

        /// <summary>
        /// Resets the crop.
        /// </summary>
        void Reset();

        /// <summary>
        /// Returns true if <see cref="Crop"/> will have some transparent area.
        /// </summary>
        bool ContainsAlpha();

        /// <summary>
        /// Crops the source.
        /// </summary>
        /// <param name="size">The length of the longer side, null for the source size.</param>
        ImageSource Crop(int? size);

        /// <summary>
        /// Scales the view.
        /// </summary>
        /// <param name="mode">The scale mode.</param>
        void ZoomTo(ScaleMode mode);
    }
}
