using Zennevia.Settings;

namespace Zennevia.Modules.Settings.ViewModels
{
    /// <summary>
    /// Settings view model: the settings shown by the view.
    /// </summary>
    public interface ISettingsViewModel
    {
        ISettings Settings { get; set; }
    }
}
