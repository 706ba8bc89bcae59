using System.Collections.Generic;

namespace Zennevia.IO
{
    /// <summary>
    /// The files last opened, most recent first. Nothing records them yet, so the list stays null
    /// (no recent file).
    /// </summary>
    public class RecentFileList
    {
        private List<string> _recentFiles;

        public IEnumerable<string> RecentFiles
        {
            get { return _recentFiles; }
        }
    }
}
