namespace Zennevia.Settings.DataModels
{
    /// <summary>
    /// Colour control with no members beyond IControl.
    /// </summary>
    public interface IColor : IControl
    {
    }
}
