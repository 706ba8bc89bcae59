/*
 * Splash window whose Version property joins a looked-up string with the application version cut
 * to its first three fields.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Zennevia.BannerZest
{
    /// <summary>
    /// Logique d'interaction pour SplashScreen.xaml
    /// </summary>
    public partial class SplashScreen : Window
    {
        public SplashScreen()
        {
            InitializeComponent();
        }

        public String Version
        {
            get
            {
                return global::StringResolver.Lookup(1568056366) + Zennevia.Windows.Application.Version.ToString(3);
            }
        }
    }
}
