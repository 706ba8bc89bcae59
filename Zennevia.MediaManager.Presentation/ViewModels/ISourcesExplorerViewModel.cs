using System;
using Zennevia.Events;
using Zennevia.IO;

namespace Zennevia.Wpf.Controls.MediaManager.ViewModels
{
    /// <summary>
    /// Tree of the media sources and their folders.
    /// </summary>
    public interface ISourcesExplorerViewModel
    {
        /// <summary>
        /// Raised when a folder is selected, with the folder and its source.
        /// </summary>
        event EventHandler<EventArgs<SourceExplorerChangedMessage<IShellFolder, IShellSource>>> SelectedFolderChanged;

        /// <summary>
        /// Builds the tree again from the sources and selects the first root.
        /// </summary>
        void Refresh();
    }
}
