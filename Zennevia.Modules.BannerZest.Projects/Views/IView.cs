/*
 * Lets a view's DataContext be set without knowing its WPF type.
 */
namespace Zennevia.Modules.BannerZest.Projects.Views
{
    public interface IView
    {
        object DataContext {
            get; set;
        }
    }
}
