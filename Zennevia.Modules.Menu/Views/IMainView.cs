/*
 * Lets the module set the main view's binding context without knowing its concrete type.
 */
namespace Zennevia.Modules.Menu.Views
{
    public interface IMainView
    {
        object DataContext { get; set; }
    }
}
