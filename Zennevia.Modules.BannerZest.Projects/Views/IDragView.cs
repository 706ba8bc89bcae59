/*
 * Lets a drag view's DataContext be set without its WPF type.
 */
namespace Zennevia.Modules.BannerZest.Projects.Views
{
    public interface IDragView
    {
        object DataContext {
            get; set;
        }
    }
}
