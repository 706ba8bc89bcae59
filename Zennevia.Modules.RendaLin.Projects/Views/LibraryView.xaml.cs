/*
 * Code-behind for a WPF user control that loads its markup and exposes its data context through
 * ILibraryView.
 */
using System.Windows.Controls;

namespace Zennevia.Modules.RendaLin.Projects.Views
{
    /// <summary>
    /// Interaction logic for LibraryView.xaml
    /// </summary>
    public partial class LibraryView : UserControl, ILibraryView
    {
        public LibraryView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Explicit implementation forwards to the control's own DataContext, so code holding only
        /// ILibraryView sets the binding source.
        /// </summary>
        object ILibraryView.DataContext
        {
            get { return this.DataContext; }
            set { this.DataContext = value; }
        }
    }
}
