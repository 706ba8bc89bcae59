namespace Zennevia.Settings.DataModels
{
    /// <summary>
    /// Option of a preset popup button; its controls hold the preset values.
    /// </summary>
    public interface IPresetValueOfControl : IValueOfControl
    {
    }
}
