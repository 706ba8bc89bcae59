using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Modularity;
using Microsoft.Practices.Composite.Regions;
using Zennevia.Composite.Infrastructure;
using Zennevia.IO;
using Zennevia.Modules.Explorer.Views;
using Zennevia.Wpf.Controls.MediaManager.ViewModels;

namespace Zennevia.Modules.Explorer
{
    /// <summary>
    /// Prism module loaded by the explorer module: puts the sources tree in the explorer's
    /// "SourcesExplorer" region and publishes each selected folder to the explorer.
    /// </summary>
    public class SourcesExplorerModule : IModule
    {
        private readonly IRegionManager _regionManager;
        protected IEventAggregator _eventAggregator;

        public SourcesExplorerModule(IRegionManager regionManager, IEventAggregator eventAggregator)
        {
            this._regionManager = regionManager;
            this._eventAggregator = eventAggregator;
        }

        #region IModule Members

        public void Initialize()
        {
            var viewModel = new SourcesExplorerViewModel();
            viewModel.SelectedFolderChanged += (sender, e) =>
                _eventAggregator.GetEvent<SourceExplorerChangedEvent<IShellFolder, IShellSource>>().Publish(e.Value);

            // The region is declared in the explorer's main view, already in the "Left" region.
            _regionManager.Regions["SourcesExplorer"].Add(new SourcesExplorerView() { DataContext = viewModel });

            // Selects the first source, which fills the explorer.
            viewModel.Refresh();
        }

        #endregion
    }
}
