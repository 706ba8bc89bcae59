/*
 * Popup button whose items are presets; it adds no members.
 */
namespace Zennevia.Settings.DataModels
{
    public interface IPresetPopupButton : IPopupButton
    {
    }
}
