using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using Zennevia.Events;
using Zennevia.IO;
using Zennevia.MediaManager;
using Zennevia.Wpf.Events;

namespace Zennevia.Wpf.Controls.MediaManager.ViewModels
{
    /// <summary>
    /// Tree of the saved media sources, one root folder per source; without saved sources the
    /// My Pictures folder is the only root. Children are read when a folder is expanded.
    /// </summary>
    public class SourcesExplorerViewModel : ISourcesExplorerViewModel, INotifyPropertyChanged
    {
        private ObservableCollection<SourceFolderViewModel> _roots = new ObservableCollection<SourceFolderViewModel>();

        public event EventHandler<EventArgs<SourceExplorerChangedMessage<IShellFolder, IShellSource>>> SelectedFolderChanged;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Gets the root folders of the sources.
        /// </summary>
        public ObservableCollection<SourceFolderViewModel> Roots
        {
            get
            {
                return _roots;
            }
            private set
            {
                _roots = value;
                PropertyChanged.Notify(() => this.Roots);
            }
        }

        public void Refresh()
        {
            IList<SourceBase> sources = SourceController.GetSources();
            if (sources.Count == 0)
            {
                sources.Add(new FolderSource() { FolderPath = Environment.GetFolderPath(Environment.SpecialFolder.MyPictures) });
            }

            var roots = new ObservableCollection<SourceFolderViewModel>();
            foreach (SourceBase source in sources)
            {
                IShellFolder root = source.GetRootFolder();
                if (root != null)
                {
                    roots.Add(new SourceFolderViewModel(this, source, root, null));
                }
            }
            Roots = roots;

            if (Roots.Count > 0)
            {
                Roots[0].IsSelected = true;
            }
        }

        /// <summary>
        /// Called by a folder when it becomes selected.
        /// </summary>
        internal void OnFolderSelected(SourceFolderViewModel folder)
        {
            if (SelectedFolderChanged != null)
            {
                SelectedFolderChanged(this, new EventArgs<SourceExplorerChangedMessage<IShellFolder, IShellSource>>(
                    new SourceExplorerChangedMessage<IShellFolder, IShellSource>() { Folder = folder.Folder, Source = folder.Source }));
            }
        }
    }
}
