using System;
using Zennevia.MediaManager;
using Zennevia.MediaManager.IO;
using Zennevia.IO;

namespace Zennevia.Modules.RendaLin.Projects.Models
{
    /// <summary>
    /// Interface inherit form IMedia to have same treatment
    /// </summary>
    public interface IRendaLinImage : IMedia, IDisposable
    {
        /// <summary>
        /// Incremental number allowing to know how many time the file occures in the project
        /// </summary>
        int Count { get; set; }     

        /// <summary>
        /// The settings Crop works from, replaceable per image.
        /// </summary>
        ICropSetting CropSetting { get; set; }

        string LibraryId { get; set; }

        int InstanceNumber { get; set; }

        IShellFile OriginalFile { get; set; }

        string OriginalPath { get; }

        /// <summary>
        /// Takes a single size value; the image contract gives no separate width and height.
        /// </summary>
        void Resize(int size);

        void Crop();

        /// <summary>
        /// Read-only from outside, so callers can test it before deciding whether to call Crop.
        /// </summary>
        bool CropSettingHasChanged { get; }
    }
}
