using Zennevia.Net;

namespace Zennevia.Wpf.Net.ViewModels
{
    /// <summary>
    /// A view model browsing the folders of a transfer protocol
    /// </summary>
    public interface IRootFolderViewModel
    {
        ITransferProtocol Source { get; set; }
    }
}
