/*
 * Welcome window that exposes, through Url, an absolute URI built from a looked-up format string,
 * the deployment data folder and a localized file name, and closes when its button is clicked.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Zennevia.Deployment;
using System.Deployment.Application;

namespace Zennevia.BannerZest
{
    /// <summary>
    /// Logique d'interaction pour WelcomeWindow.xaml
    /// </summary>
    public partial class Welcome : Window
    {
        private Uri _source;

        public Welcome()
        {
            InitializeComponent();
        }

        public String Url
        {
            get
            {
                // The URI is built on the first read and cached in _source, so later reads reuse
                // it even if the folder or file name changes.
                if (this._source == null)
                {
                    this._source = new Uri(string.Format(global::StringResolver.Lookup(1568058665), AppDeployment.ApplicationDataFolder, global::LocalizedResources.WelcomeNetFile()));
                }
                return this._source.AbsoluteUri;
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

    }
}
