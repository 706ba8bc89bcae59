/*
 * Library view contract that exposes only DataContext, for binding a view model.
 */
namespace Zennevia.Modules.RendaLin.Projects.Views
{
    public interface ILibraryView
    {
        object DataContext { get; set; }
    }
}
