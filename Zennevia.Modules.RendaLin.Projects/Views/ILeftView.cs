/*
 * Left view contract that exposes only DataContext, for binding a view model.
 */
namespace Zennevia.Modules.RendaLin.Projects.Views
{
    public interface ILeftView
    {
        object DataContext { get; set; }
    }
}
