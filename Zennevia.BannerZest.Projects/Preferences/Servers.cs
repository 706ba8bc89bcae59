using System.Collections.ObjectModel;
using Zennevia.Net;
using Zennevia.Wpf.Net.Models;

namespace Zennevia.BannerZest.Preferences
{
    /// <summary>
    /// The servers the user has defined for publishing.
    /// </summary>
    public static class Servers
    {
        /// <summary>
        /// Gets the saved servers list, created empty when none was saved yet.
        /// </summary>
        public static ObservableCollection<Server> ServersList
        {
            get
            {
                if (Zennevia.Wpf.Net.Properties.Settings.Default.ServersList == null)
                {
                    Zennevia.Wpf.Net.Properties.Settings.Default.ServersList = new ServersList();
                }
                return Zennevia.Wpf.Net.Properties.Settings.Default.ServersList;
            }
        }
    }
}
