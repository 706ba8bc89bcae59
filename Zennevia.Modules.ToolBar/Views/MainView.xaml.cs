/*
 * WPF user control behind the toolbar's main view. Its explicit IMainView.DataContext forwards to
 * the control's own DataContext, so the view model that the module assigns becomes the binding
 * source for the XAML.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Zennevia.Modules.ToolBar.Views
{
    /// <summary>
    /// Interaction logic for MainView.xaml
    /// </summary>
    public partial class MainView : UserControl, IMainView
    {
        public MainView()
        {
            InitializeComponent();

        }


        #region IMainView Membres

        object IMainView.DataContext
        {
            get
            {
                return this.DataContext;
            }
            set
            {
                this.DataContext = value;
            }
        }

        #endregion
    }
}
