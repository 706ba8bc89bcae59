namespace Zennevia.MediaManager.IO.Shell.XP
{
    /// <summary>
    /// Shell factory for the XP code path. Each call builds a new file object and nothing is
    /// cached.
    /// </summary>
    public class XpShellFactory: ShellFactory
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="XpShellFactory"/> class.
        /// </summary>
        public XpShellFactory()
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
