using System.Windows.Controls;

namespace Zennevia.Modules.Explorer.Views
{
    /// <summary>
    /// Interaction logic for SourcesExplorerView.xaml: the sources tree.
    /// </summary>
    public partial class SourcesExplorerView : UserControl
    {
        public SourcesExplorerView()
        {
            InitializeComponent();
        }
    }
}
