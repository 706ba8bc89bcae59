using Zennevia.MediaManager.IO;

namespace Zennevia.BannerZest.Projects
{
    /// <summary>
    /// The background sound of a banner project.
    /// </summary>
    public interface IBnzAudio : IMedia
    {
    }
}
