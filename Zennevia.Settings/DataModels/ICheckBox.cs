namespace Zennevia.Settings.DataModels
{
    /// <summary>
    /// Check box control with no members beyond IControl.
    /// </summary>
    public interface ICheckBox : IControl
    {
    }
}
