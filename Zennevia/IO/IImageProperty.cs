using System.Windows;

namespace Zennevia.IO
{
    public interface IImageProperty
    {
        /// <summary>
        /// Pixel size as text, "640x480".
        /// </summary>
        string Dimension { get; }

        double? HorizontalResolution { get; }

        double? VerticalResolution { get; }

        Size Size { get; }
    }
}
