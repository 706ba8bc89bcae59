/*
 * The three modes a view model can be in: adding, cropping or publishing.
 */
namespace Zennevia.Modules.RendaLin.Projects.ViewModels
{
    public enum Mode
    {
        Add,
        Crop,
        Publish
    }
}
