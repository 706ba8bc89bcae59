namespace Zennevia.Settings.DataModels
{
    /// <summary>
    /// Content control that is one option of a popup button; its name is the option key.
    /// </summary>
    public interface IValueOfControl : IContentControl
    {
    }
}
