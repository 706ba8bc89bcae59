using Zennevia.Wpf.Controls.MediaManager.ViewModels;

namespace Zennevia.Wpf.Controls.MediaManager
{
    /// <summary>
    /// The two view models of the media manager control: the sources tree and the files of the
    /// selected folder.
    /// </summary>
    public interface IControler
    {
        IExplorerViewModel ExplorerViewModel { get; }

        ISourcesExplorerViewModel SourcesExplorerViewModel { get; }
    }
}
