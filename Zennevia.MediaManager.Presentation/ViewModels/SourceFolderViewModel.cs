/*
 * Wraps one shell folder of a source as a tree node. LoadChildren asks the source for the folder's
 * subfolders and wraps each in a child node that shares the same owner and source, so every node
 * of a branch reports to one explorer. Selection reaches the explorer through the
 * OnPropertyChanged override rather than through a separate event.
 */
using Zennevia.IO;
using Zennevia.Wpf.MVVM.ViewModels;

namespace Zennevia.Wpf.Controls.MediaManager.ViewModels
{
    /// <summary>
    /// One folder of a source in the sources tree. Its children are read from the source on the
    /// first expansion; selecting it tells the tree.
    /// </summary>
    public class SourceFolderViewModel : TreeViewItemViewModel
    {
        private readonly SourcesExplorerViewModel _owner;
        private readonly IShellSource _source;
        private readonly IShellFolder _folder;

        public SourceFolderViewModel(SourcesExplorerViewModel owner, IShellSource source, IShellFolder folder, SourceFolderViewModel parent)
            : base(parent, true)
        {
            _owner = owner;
            _source = source;
            _folder = folder;
        }

        public IShellSource Source
        {
            get { return _source; }
        }

        public IShellFolder Folder
        {
            get { return _folder; }
        }

        public string Name
        {
            get { return _folder.Name; }
        }

        protected override void LoadChildren()
        {
            foreach (IShellFolder child in _source.GetFolders(_folder))
            {
                // Each child gets this node as parent, so the tree mirrors the folder hierarchy
                // one level per expansion.
                Children.Add(new SourceFolderViewModel(_owner, _source, child, this));
            }
        }

        protected override void OnPropertyChanged(string propertyName)
        {
            base.OnPropertyChanged(propertyName);

            // Only a change to true is forwarded, so deselecting a node tells the owner nothing.
            // The base notification runs first, and listeners see the new IsSelected before the
            // explorer reacts.
            if (propertyName == "IsSelected" && IsSelected)
            {
                _owner.OnFolderSelected(this);
            }
        }
    }
}
