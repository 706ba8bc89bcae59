/*
 * A view that is bound to its view model through DataContext.
 */
namespace Zennevia.Modules.Projects.Views
{
    public interface IProjectView
    {
        object DataContext { get; set; }

      

    }
}
