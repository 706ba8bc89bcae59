/*
 * View contract for a data-bound panel that can be toggled.
 */
namespace Zennevia.Modules.MediaManager.Views
{
    public interface IMainView
    {
        object DataContext { get; set; }
        void ShowHide();
    }
}
