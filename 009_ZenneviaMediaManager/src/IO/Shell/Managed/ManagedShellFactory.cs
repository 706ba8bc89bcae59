namespace Zennevia.MediaManager.IO.Shell.Managed
{
    /// <summary>
    /// Shell factory for machines without the Windows shell: file details, image size, date taken
    /// and thumbnail are read from the file itself. Each call builds a new file object.
    /// </summary>
    public class ManagedShellFactory : ShellFactory
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ManagedShellFactory"/> class.
        /// </summary>
        public ManagedShellFactory()
        {
        }

        #region IShellFactory Members

        public override Zennevia.IO.IShellFile CreateFile(string fullName)
        {
            return new ShellFile(fullName);
        }

        #endregion
    }
}
