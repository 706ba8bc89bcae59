/*
 * Subscribes at construction to the sources view model's folder-change event and passes each
 * selected folder and source message to the explorer view model, which refills its file list from
 * it.
 */
using Zennevia.Events;
using Zennevia.IO;
using Zennevia.Wpf.Controls.MediaManager.ViewModels;

namespace Zennevia.Wpf.Controls.MediaManager
{
    /// <summary>
    /// Joins the sources tree to the explorer: the files of each selected folder fill the
    /// explorer.
    /// </summary>
    public class Controler : IControler
    {
        #region Members
        private ISourcesExplorerViewModel _sourcesExplorerViewModel;
        private IExplorerViewModel _explorerViewModel;
        #endregion

        public Controler(ISourcesExplorerViewModel sourcesExplorerViewModel, IExplorerViewModel explorerViewModel)
        {
            _sourcesExplorerViewModel = sourcesExplorerViewModel;
            _explorerViewModel = explorerViewModel;
            // Both fields are set before subscribing, so the handler can reach the explorer as
            // soon as the event fires.
            _sourcesExplorerViewModel.SelectedFolderChanged += SourcesExplorerViewModelSelectedFolderChanged;
        }

        public IExplorerViewModel ExplorerViewModel
        {
            get { return _explorerViewModel; }
        }

        public ISourcesExplorerViewModel SourcesExplorerViewModel
        {
            get { return _sourcesExplorerViewModel; }
        }

        /// <summary>
        /// FillCollection is reached through a cast, so the explorer must be the concrete
        /// ExplorerViewModel; any other IExplorerViewModel makes the cast throw.
        /// </summary>
        void SourcesExplorerViewModelSelectedFolderChanged(object sender, EventArgs<SourceExplorerChangedMessage<IShellFolder, IShellSource>> e)
        {
            ((ViewModels.ExplorerViewModel)_explorerViewModel).FillCollection(e.Value);
        }
    }
}
