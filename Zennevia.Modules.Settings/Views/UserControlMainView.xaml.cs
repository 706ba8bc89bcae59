/*
 * Code-behind for a user control whose content is declared entirely in its XAML markup.
 */
using System.Windows.Controls;
using System.Windows;

namespace Zennevia.Modules.Settings.Views
{
    /// <summary>
    /// Interaction logic for UserControlMainView.xaml
    /// </summary>
    public partial class UserControlMainView : UserControl
    {
        public UserControlMainView()
        {
            // Builds the XAML-declared element tree; without this call the control stays empty.
            InitializeComponent();
        }
    }
}
