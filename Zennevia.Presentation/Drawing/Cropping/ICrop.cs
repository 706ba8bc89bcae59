namespace Zennevia.Wpf.Drawing.Cropping
{
    /// <summary>
    /// A crop view.
    /// </summary>
    public interface ICrop
    {
    }
}
