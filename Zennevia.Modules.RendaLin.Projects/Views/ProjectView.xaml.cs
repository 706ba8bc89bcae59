using AvalonDock;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Drawing.Imaging;
using Zennevia.Activation;
using Zennevia.Wpf.Drawing;
using System.Windows.Media.Animation;
using Zennevia.Modules.Projects.Views;
using Microsoft.Practices.Composite.Presentation.Events;
using Microsoft.Practices.Composite.Events;

namespace Zennevia.Modules.RendaLin.Projects.Views
{
    /// <summary>
    /// Interaction logic for ProjectView.xaml
    /// </summary>
    public partial class ProjectView : ActiveDocumentContent, IProjectView
    {
        public ProjectView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Explicit implementation that forwards to the element's own DataContext, so a value set
        /// through IProjectView reaches bindings in this view and its children.
        /// </summary>
        object IProjectView.DataContext
        {
            get
            {
                return base.DataContext;
            }
            set
            {
                base.DataContext = value;
            }
        }

        private void ResetZoom_Click(object sender, RoutedEventArgs e)
        {
            ((ViewModels.ProjectViewModel)DataContext).ResetZoom();
        }

        private void ZoomIn_Click(object sender, RoutedEventArgs e)
        {
            ((ViewModels.ProjectViewModel)DataContext).ZoomIn();
        }

        private void ZoomOut_Click(object sender, RoutedEventArgs e)
        {
            ((ViewModels.ProjectViewModel)DataContext).ZoomOut();
        }

        /// <summary>
        /// Closes the drop layer when a drag leaves it without dropping, and when the mouse moves
        /// over it with no drag going on, as after a drag that ended elsewhere.
        /// </summary>
        private void DropLayer_Leave(object sender, RoutedEventArgs e)
        {
            ((ViewModels.ProjectViewModel)DataContext).IsPopupOn = false;
        }
    }
}
