using Zennevia.Modules.WebBrowser.ViewModels;
using Zennevia.Wpf.Controls;

namespace Zennevia.Modules.RendaLin.Projects.ViewModels
{
    public partial class ProjectViewModel : Modules.Projects.ViewModels.ProjectViewModel, IProjectViewModel
    {
        #region IProjectViewModel

        #region IProjectSettingsViewModel

        /// <summary>
        /// Réinitialise le zoom de l'aperçu flash.
        /// </summary>
        public void ResetZoom()
        {
            // WebBrowserViewModel must be assigned before any of these methods is called, since
            // every one dereferences it and a null value throws a NullReferenceException. The
            // script name has to match a function defined in the preview page.
            WebBrowserViewModel.InvokeScript(new Script() { ScriptName = "nZoomTo1", Params = new object[] { } });
        }

        /// <summary>
        /// Zoom on flash preview
        /// </summary>
        public void ZoomIn()
        {
            // Each call zooms by one step relative to the current zoom; the empty Params array
            // invokes the page function with no arguments.
            WebBrowserViewModel.InvokeScript(new Script() { ScriptName = "nZoomIn", Params = new object[] { } });
        }

        /// <summary>
        /// Zoom out on flash preview
        /// </summary>
        public void ZoomOut()
        {
            // Same rules as ZoomIn, with the step applied in the other direction.
            WebBrowserViewModel.InvokeScript(new Script() { ScriptName = "nZoomOut", Params = new object[] { } });
        }

        #endregion

        /// <summary>
        /// Permet d'appeler une fonction présente dans le preview flash.
        /// </summary>
        public void callFlashMethod(string functionName, string[] param)
        {
            WebBrowserViewModel.InvokeScript(new Script() { ScriptName = "nCallMethod", Params = new object[] {10, 10} });
        }

        #endregion
    }
}
