/*
 * Lets SettingsModule set the shared settings view model as the view's DataContext without knowing
 * the view's concrete type.
 */
namespace Zennevia.Modules.Settings.Views
{
    public interface ISettingsView
    {
        object DataContext { get; set; }
    }
}
