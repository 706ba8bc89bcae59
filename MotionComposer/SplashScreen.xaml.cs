using System.Windows;

namespace RendaLin
{
    /// <summary>
    /// Shown by App while the bootstrapper loads the shell and the modules.
    /// </summary>
    public partial class SplashScreen : Window
    {
        public SplashScreen()
        {
            InitializeComponent();
        }
    }
}
