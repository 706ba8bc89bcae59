/*
 * WPF control that exposes its inherited DataContext through IMediaLibraryView, so interface
 * callers read and write the same value.
 */
using System.Windows.Controls;

namespace Zennevia.Modules.RendaLin.Projects.Views
{
    public partial class MediaLibraryViewUserControl : UserControl, IMediaLibraryView
    {
        public MediaLibraryViewUserControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Explicit implementation, reachable only through an IMediaLibraryView reference.
        /// </summary>
        object IMediaLibraryView.DataContext
        {
            get { return DataContext; }
            set { DataContext = value; }
        }
    }
}
