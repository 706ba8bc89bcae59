/*
 * Extends the general project contract with RendaLin XML, a media collection, publish settings, a
 * change check and a read-only flag.
 */
using Zennevia.MediaManager.IO;

namespace Zennevia.Modules.RendaLin.Projects.Models
{
    public interface IProject : Zennevia.Modules.Projects.Models.IProject
    {
        string RendaLinXml { get; set; }

        MediaCollection<IMedia> Medias { get; }
    
        IPublish Publish { get; set; }

        bool HasChanged();

        bool IsReadOnly { get; set; }
    }
}
