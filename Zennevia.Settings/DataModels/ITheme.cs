namespace Zennevia.Settings.DataModels
{
    /// <summary>
    /// Theme control with no members beyond IControl.
    /// </summary>
    public interface ITheme : IControl
    {
    }
}
