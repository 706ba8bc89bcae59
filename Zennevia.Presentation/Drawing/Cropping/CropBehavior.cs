namespace Zennevia.Wpf.Drawing.Cropping
{
    /// <summary>
    /// Drag behaviour of the image in the fixed crop view.
    /// </summary>
    public class CropBehavior : DragBehavior
    {
    }
}
