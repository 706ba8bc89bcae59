/*
 * WPF user control for the toolbar view, mapped to IToolBarView in the container. Its explicit
 * IToolBarView.DataContext reads and writes the control's own DataContext, which is the source for
 * bindings in its XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace Zennevia.Modules.ToolBar.Views
{
    /// <summary>
    /// Interaction logic for ToolBarView.xaml
    /// </summary>
    public partial class ToolBarView : UserControl, IToolBarView
    {
        public ToolBarView()
        {
            InitializeComponent();


        }

        private void RolloverButton_Click(object sender, RoutedEventArgs e)
        {

        }


        #region IToolBarView Membres

        object IToolBarView.DataContext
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
