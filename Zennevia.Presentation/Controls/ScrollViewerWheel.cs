using System.Windows.Controls;

namespace Zennevia.Wpf.Controls
{
    /// <summary>
    /// Scroll viewer of the crop views.
    /// </summary>
    public class ScrollViewerWheel : ScrollViewer
    {
    }
}
