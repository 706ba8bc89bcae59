/*
 * A modal popup shown after publishing; clicking its banner button or its border closes it.
 */
using System.Windows;
using System.Windows.Input;

namespace Zennevia.Modules.BannerZest.Publish.Views
{
    /// <summary>
    /// Interaction logic for PublishDialog.xaml
    /// </summary>
    public partial class PublishDialog : Window
    {
        public PublishDialog()
        {
            InitializeComponent();
        }

        private void ShowBanner_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Any mouse button pressed on the border closes the window.
        /// </summary>
        private void Border_MouseDown(object sender, MouseButtonEventArgs e)
        {
            Close();
        }
    }
}
