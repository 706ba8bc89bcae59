using Zennevia.Wpf.Controls;

namespace Zennevia.Modules.WebBrowser.ViewModels
{
    /// <summary>
    /// A page shown in a web browser: its address, the script calls made into it and its reload.
    /// </summary>
    public interface IWebBrowserViewModel
    {
        string Source { get; set; }

        /// <summary>
        /// Runs the page function named by the script with its Params and puts what it returned in
        /// Result.
        /// </summary>
        void InvokeScript(IScript script);

        /// <summary>
        /// Loads the page again, so its start-up scripts run again.
        /// </summary>
        void Refreshed();
    }
}
