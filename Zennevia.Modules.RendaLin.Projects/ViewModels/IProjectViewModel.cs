/*
 * Extends the general project view model with open and save by file path, events for opened and
 * saved projects, crop and snapshot flags, a loading flag and a media crop action.
 */
using System;
using Zennevia.Modules.RendaLin.Projects.Models;

namespace Zennevia.Modules.RendaLin.Projects.ViewModels
{
    public interface IProjectViewModel : Zennevia.Modules.Projects.ViewModels.IProjectViewModel
    {
        event EventHandler ProjectOpened;

        event EventHandler ProjectSaved;

        void CropMedias();

        bool IsCropModeActive { get; set; }

        bool IsSnapShotActivate { get; set; }

        bool IsLoading { get; set; }

        void Save(string filePath);

        void Open(string filePath);
    }
}
