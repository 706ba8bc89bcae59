/*
 * Defines what the explorer view binds to: a collection of data-virtualized file references,
 * search and stop commands with their search text, a command that starts dragging, and the sizes
 * used for items.
 */
using System.Collections.ObjectModel;
using Zennevia.IO;
using System.Windows.Input;
using Zennevia.DataVirtualization;
using System.Windows;
using System.Windows.Controls;

namespace Zennevia.Modules.Explorer.ViewModels
{
	public interface IExplorerViewModel
	{
		ObservableCollection<DataRefBase<IShellFile>> FilesCollection { get; }
		ICommand SearchCommand { get; set; }
		ICommand StopProcessCommand { get; set; }

		string SearchText { get; set; }
		ICommand StartDraggingCommand { get; set; }
		double UniformChildSize { get; set; }
		Size ChildSize { get; set; }
		
	}
}
