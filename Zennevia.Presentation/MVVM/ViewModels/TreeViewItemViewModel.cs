using System.Collections.ObjectModel;
using System.ComponentModel;

namespace Zennevia.Wpf.MVVM.ViewModels
{
    /// <summary>
    /// View model of one tree view item. A lazily loaded item starts with a single placeholder
    /// child, so the tree shows an expander; the first expansion replaces it with the children
    /// loaded by <see cref="LoadChildren"/>.
    /// </summary>
    public class TreeViewItemViewModel : INotifyPropertyChanged
    {
        private static readonly TreeViewItemViewModel DummyChild = new TreeViewItemViewModel();

        private readonly ObservableCollection<TreeViewItemViewModel> _children;
        private readonly TreeViewItemViewModel _parent;

        private bool _isExpanded;
        private bool _isSelected;

        /// <summary>
        /// Initializes a new instance of the <see cref="TreeViewItemViewModel"/> class.
        /// </summary>
        /// <param name="parent">The parent item, null for a root.</param>
        /// <param name="lazyLoadChildren">if set to <c>true</c> the children are loaded on first expansion.</param>
        protected TreeViewItemViewModel(TreeViewItemViewModel parent, bool lazyLoadChildren)
        {
            _parent = parent;
            _children = new ObservableCollection<TreeViewItemViewModel>();

            if (lazyLoadChildren)
            {
                _children.Add(DummyChild);
            }
        }

        /// <summary>
        /// Builds the placeholder child.
        /// </summary>
        private TreeViewItemViewModel()
        {
        }

        /// <summary>
        /// Gets the children of this item.
        /// </summary>
        public ObservableCollection<TreeViewItemViewModel> Children
        {
            get { return _children; }
        }

        /// <summary>
        /// Gets the parent item.
        /// </summary>
        public TreeViewItemViewModel Parent
        {
            get { return _parent; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this item is expanded. Expanding also expands
        /// the parent, and the first expansion of a lazily loaded item loads its children.
        /// </summary>
        public virtual bool IsExpanded
        {
            get { return _isExpanded; }
            set
            {
                if (value != _isExpanded)
                {
                    _isExpanded = value;
                    OnPropertyChanged("IsExpanded");
                }

                if (_isExpanded && _parent != null)
                {
                    _parent.IsExpanded = true;
                }

                if (_isExpanded && HasDummyChild)
                {
                    Children.Remove(DummyChild);
                    LoadChildren();
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this item is selected.
        /// </summary>
        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                if (value != _isSelected)
                {
                    _isSelected = value;
                    OnPropertyChanged("IsSelected");
                }
            }
        }

        private bool HasDummyChild
        {
            get { return Children.Count == 1 && Children[0] == DummyChild; }
        }

        /// <summary>
        /// Loads the children; called once, on the first expansion of a lazily loaded item.
        /// </summary>
        protected virtual void LoadChildren()
        {
        }

        /// <summary>
        /// Occurs when a property value changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
