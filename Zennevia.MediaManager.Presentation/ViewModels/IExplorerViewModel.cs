using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using Zennevia.DataVirtualization;
using Zennevia.Events;
using Zennevia.IO;

namespace Zennevia.Wpf.Controls.MediaManager.ViewModels
{
    /// <summary>
    /// Files of the selected folder, with search, selection, visible range and the commands the
    /// explorer view binds.
    /// </summary>
    public interface IExplorerViewModel
    {
        /// <summary>
        /// Raised by the add command with the selected files.
        /// </summary>
        event EventHandler<EventArgs<List<IShellFile>>> AddSelectedMedia;

        /// <summary>
        /// Raised when the user starts dragging files out of the explorer.
        /// </summary>
        event EventHandler StartDragging;

        ObservableCollection<DataRefBase<IShellFile>> FilesCollection { get; set; }
        ObservableCollection<DataRefBase<IShellFile>> SelectedItems { get; set; }

        /// <summary>
        /// Positions in the files view of the first and last visible items; -1 when none is.
        /// </summary>
        int FirstVisibleItem { get; set; }
        int LastVisibleItem { get; set; }

        string SearchText { get; set; }
        ICommand SearchCommand { get; set; }
        ICommand AddCommand { get; set; }
        ICommand StopProcessCommand { get; set; }
        ICommand StartDraggingCommand { get; set; }
        double UniformChildSize { get; set; }
        Size ChildSize { get; set; }
    }
}
