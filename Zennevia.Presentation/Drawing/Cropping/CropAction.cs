namespace Zennevia.Wpf.Drawing.Cropping
{
    /// <summary>
    /// Actions a view model can ask of a crop view through its Action property.
    /// </summary>
    public enum CropAction
    {
        Empty,
        Fit,
        Center,
        Reset
    }
}
