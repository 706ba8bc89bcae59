using AvalonDock;

namespace Zennevia.Modules.Explorer.Views
{
    /// <summary>
    /// Interaction logic for MainView.xaml: the sources region above the explorer.
    /// </summary>
    public partial class MainView : DockableContent, IMainView
    {
        public MainView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Shows the panel when it is hidden, hides it otherwise.
        /// </summary>
        public void ShowHide()
        {
            if (State == DockableContentState.Hidden)
                Show();
            else
                Hide();
        }
    }
}
