/*
 * Lets the publish module give the resolved view its view model.
 */
namespace Zennevia.Modules.BannerZest.Publish.Views
{
    public interface IPublishView
    {
        object DataContext { get; set; }
    }
}
