using Zennevia.BannerZest.Projects;

namespace Zennevia.Modules.BannerZest.Publish.ViewModels
{
    /// <summary>
    /// View model of the publish panel: the project whose publication it drives.
    /// </summary>
    public interface IPublishViewModel
    {
        IProject Project { get; set; }
    }
}
