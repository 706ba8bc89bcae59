/*
 * Media library view contract that exposes only DataContext, for binding a view model.
 */
namespace Zennevia.Modules.RendaLin.Projects.Views
{
    public interface IMediaLibraryView
    {
        object DataContext { get; set; }
    }
}
