using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Win32;

namespace Zennevia.Modules.RendaLin.Projects.Views
{
    /// <summary>
    /// Interaction logic for NewProjectView.xaml
    /// </summary>
    public partial class NewProjectView : UserControl
    {


        /// <summary>
        /// The constructor only loads the XAML; the template button and the command binding are
        /// wired in markup. Each banner size raises New with its size.
        /// </summary>
        public NewProjectView()
        {
            InitializeComponent();
        }

        private void CommandBinding_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            ((ViewModels.NewProjectViewModel)DataContext).NewCommand.Execute(e.Parameter);
        }

        private void templateButton_Click(object sender, RoutedEventArgs e)
        {
            ((ViewModels.NewProjectViewModel)DataContext).OpenTemplateCommand.Execute(null);
        }
    }
}
