using System.Windows;
using System.Windows.Controls;

namespace Zennevia.Wpf.Controls
{
    /// <summary>
    /// List box showing its items as tiles that wrap onto the next row.
    /// </summary>
    public class TilePanel : ListBox
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TilePanel"/> class.
        /// </summary>
        public TilePanel()
        {
            ItemsPanel = new ItemsPanelTemplate(new FrameworkElementFactory(typeof(WrapPanel)));
            // Without horizontal scrolling the panel's width is bounded, so the tiles wrap.
            ScrollViewer.SetHorizontalScrollBarVisibility(this, ScrollBarVisibility.Disabled);
        }
    }
}
