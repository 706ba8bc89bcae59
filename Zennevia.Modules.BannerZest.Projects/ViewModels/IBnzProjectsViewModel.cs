/*
 * Exposes the active project view model and flags for saving or closing documents and for editing
 * media, with change notification.
 */
using System.ComponentModel;


namespace Zennevia.Modules.BannerZest.Projects.ViewModels
{
    public interface IBnzProjectsViewModel : INotifyPropertyChanged
    {
        IBnzProjectViewModel ActiveViewModel {
            get; set;
        }

        bool CanSaveCloseDocument {
            get; set;
        }

        bool CanEditMedias {
            get; set;
        }
    }
}
