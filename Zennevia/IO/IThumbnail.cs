using System.Windows.Media;

namespace Zennevia.IO
{
    /// <summary>
    /// Preview images of a file.
    /// </summary>
    public interface IThumbnail
    {
        ImageSource Small { get; }

        ImageSource Medium { get; }

        ImageSource Large { get; }

        ImageSource ExtraLarge { get; }

        ImageSource BitmapSource { get; }
    }
}
