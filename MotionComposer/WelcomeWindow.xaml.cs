using System.Windows;

namespace RendaLin
{
    /// <summary>
    /// Shown once, on the first run, over the shell.
    /// </summary>
    public partial class Welcome : Window
    {
        public Welcome()
        {
            InitializeComponent();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
