/*
 * Contract for a view model exposing one settable image for binding.
 */
using System.Windows.Media;


namespace Zennevia.Modules.BannerZest.Projects.ViewModels
{
    public interface IDragViewModel
    {
        ImageSource Image {
            get; set;
        }
    }
}
