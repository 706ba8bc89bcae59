using System.ComponentModel;
using System.Windows;
using Zennevia.Modules.RendaLin.Projects.ViewModels;

namespace Zennevia.Modules.RendaLin.Projects.Views
{
    /// <summary>
    /// Interaction logic for CreateWindow.xaml
    /// </summary>
    public partial class CreateWindow : Window
    {
        public CreateWindow()
        {
            InitializeComponent();
        }

        private void Window_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var viewModel = e.NewValue as INotifyPropertyChanged;
            if (viewModel != null)
            {
                viewModel.PropertyChanged += ViewModel_PropertyChanged;
            }
        }

        /// <summary>
        /// A choice made in either pane (a size, a recent project or a template) closes the window.
        /// </summary>
        private void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "NewProjectWindowDialogResult" && ((ICreateWindowViewModel)sender).NewProjectWindowDialogResult == true)
            {
                Close();
            }
        }
    }
}
