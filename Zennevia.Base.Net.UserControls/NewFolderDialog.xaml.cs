/*
 * A modal dialog whose OK handler sets DialogResult to true, which closes it and makes ShowDialog
 * return true; the caller then reads FolderName.
 */
using System.Windows;
using System.Windows.Controls;

namespace Zennevia.Wpf.Net
{
    /// <summary>
    /// Interaction logic for NewFolderDialog.xaml
    /// </summary>
    public partial class NewFolderDialog : Window
    {
        public string FolderName { get; set; }

        public NewFolderDialog()
        {
            InitializeComponent();
        }

        private void Ok_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
