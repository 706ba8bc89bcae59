/*
 * Lets callers set a view's data context without knowing its concrete type.
 */
namespace Zennevia.Modules.Explorer.Views
{
    public interface IExplorerView
    {
        object DataContext { get; set; }
    }
}
