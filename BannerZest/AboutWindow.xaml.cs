/*
 * Shows the About window, whose ApplicationName and Version properties pass on the application's
 * shared name and version for display.
 */
namespace Zennevia.BannerZest
{
    using System;
    using System.Windows;

    /// <summary>
    /// Logique d'interaction pour AboutWindow.xaml
    /// </summary>
    public partial class AboutWindow : System.Windows.Window
    {
        public AboutWindow()
        {
            InitializeComponent();
        }

        public string ApplicationName
        {
            get { return Zennevia.Windows.Application.Name; }
        }

        public string Version
        {
            get { return Zennevia.Windows.Application.Version.ToString(3); }
        }
    }
}
