/*
 * Describes the view model the module resolves: a collection of media, the current selection, and
 * the delete and select commands.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;
using Zennevia.MediaManager.IO;

namespace Zennevia.Modules.Medias.ViewModels
{
    public interface IMediasViewModel
    {
        IMedia SelectedMedia { get; set; }
        ObservableCollection<IMedia> Medias { get; }
        ICommand DeleteMediaCommand { get; set; }
        ICommand SelectMediaCommand { get; set; }
    }
}
