using Zennevia.IO;

namespace Zennevia.MediaManager.IO.Shell.Vista
{
    /// <summary>
    /// Shell factory for the Vista code path. It creates a new file object for every call.
    /// </summary>
    public class VistaShellFactory : ShellFactory
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="VistaShellFactory"/> class.
        /// </summary>
        public VistaShellFactory()
        {
        }

        #region IShellFactory Members

        public override IShellFile CreateFile(string fullName)
        {
            return new ShellFile(fullName);
        }

        #endregion
    }
}
