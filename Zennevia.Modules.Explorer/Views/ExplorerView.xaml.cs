using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Zennevia.DataVirtualization;
using Zennevia.IO;
using Zennevia.Modules.Explorer.ViewModels;

namespace Zennevia.Modules.Explorer.Views
{
    /// <summary>
    /// Search box, list of the files of the selected folder and Add button, over the explorer view
    /// model. The list tells the view model which items are visible, so that only their
    /// thumbnails load.
    /// </summary>
    public partial class ExplorerView : UserControl, IExplorerView
    {
        private ScrollViewer _filesScrollViewer;
        private Point _dragStart;

        public ExplorerView()
        {
            InitializeComponent();
            ((INotifyCollectionChanged)_files.Items).CollectionChanged += FilesItemsChanged;
        }

        private ExplorerViewModel Explorer
        {
            get { return DataContext as ExplorerViewModel; }
        }

        private void SearchTextChanged(object sender, TextChangedEventArgs e)
        {
            string text = string.IsNullOrEmpty(_search.Text) ? null : _search.Text;
            if (Explorer != null && Explorer.SearchCommand.CanExecute(text))
                Explorer.SearchCommand.Execute(text);
        }

        private void FilesSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (Explorer != null)
                Explorer.SelectedItems = new ObservableCollection<DataRefBase<IShellFile>>(_files.SelectedItems.Cast<DataRefBase<IShellFile>>());
        }

        private void FilesScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            _filesScrollViewer = e.OriginalSource as ScrollViewer;
            UpdateVisibleItems();
        }

        /// <summary>
        /// A refilled or filtered list is seen only once laid out.
        /// </summary>
        private void FilesItemsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            Dispatcher.BeginInvoke(new Action(UpdateVisibleItems), System.Windows.Threading.DispatcherPriority.Loaded);
        }

        /// <summary>
        /// The list scrolls by items, so the offset is the first visible position and the viewport
        /// the number of visible items. The stop command then restarts the loading on a timer.
        /// </summary>
        private void UpdateVisibleItems()
        {
            ExplorerViewModel explorer = Explorer;
            if (explorer == null)
                return;

            if (_files.Items.Count == 0)
            {
                explorer.FirstVisibleItem = -1;
                explorer.LastVisibleItem = -1;
            }
            else
            {
                double offset = _filesScrollViewer == null ? 0 : _filesScrollViewer.VerticalOffset;
                double viewport = _filesScrollViewer == null ? _files.Items.Count : _filesScrollViewer.ViewportHeight;
                explorer.FirstVisibleItem = (int)offset;
                explorer.LastVisibleItem = Math.Min(_files.Items.Count - 1, (int)(offset + viewport));
            }
            explorer.StopProcessCommand.Execute(null);
        }

        private void FilesPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            _dragStart = e.GetPosition(null);
        }

        /// <summary>
        /// Dragging selected files out of the list carries their paths as a file drop.
        /// </summary>
        private void FilesPreviewMouseMove(object sender, MouseEventArgs e)
        {
            Vector move = _dragStart - e.GetPosition(null);
            if (e.LeftButton != MouseButtonState.Pressed || Explorer == null || _files.SelectedItems.Count == 0
                || (Math.Abs(move.X) < SystemParameters.MinimumHorizontalDragDistance && Math.Abs(move.Y) < SystemParameters.MinimumVerticalDragDistance))
                return;

            Explorer.StartDraggingCommand.Execute(null);
            string[] paths = (from DataRefBase<IShellFile> item in _files.SelectedItems
                              let file = item.GetData()
                              where file != null && file.AbsolutePath != null
                              select file.AbsolutePath).ToArray();
            if (paths.Length > 0)
                DragDrop.DoDragDrop(_files, new DataObject(DataFormats.FileDrop, paths), DragDropEffects.Copy);
        }
    }
}
