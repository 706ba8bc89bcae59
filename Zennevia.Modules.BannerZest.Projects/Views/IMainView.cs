/*
 * Exposes the main view's data context, Loaded event and activation without its WPF type.
 */
using System.Windows;


namespace Zennevia.Modules.BannerZest.Projects.Views
{
    public interface IMainView
    {
        event RoutedEventHandler Loaded;

        object DataContext {
            get; set;
        }

        void Activate();
    }
}
