/*
 * Template filter kinds with the explicit values 0, 1 and 2.
 */
namespace Zennevia.Modules.RendaLin.Projects.ViewModels
{
    public enum TemplateTypeEnum
    {
        User = 0,
        Default = 1,
        All = 2
    }
}
