/*
 * Lets the module set the main view's data context through an interface.
 */
namespace Zennevia.Modules.ToolBar.Views
{
    public interface IMainView
    {
        object DataContext { get; set; }

    }
}
