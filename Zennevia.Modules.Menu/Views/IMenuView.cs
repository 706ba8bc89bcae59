/*
 * Abstraction of the menu view that exposes only its binding context.
 */
namespace Zennevia.Modules.Menu.Views
{
    public interface IMenuView
    {
        object DataContext { get; set; }
    }
}
