using System.Collections.Generic;

namespace Zennevia.IO
{
    /// <summary>
    /// The files last opened or saved, most recent first. The list stays null until the first file
    /// is added (no recent file).
    /// </summary>
    public class RecentFileList
    {
        private List<string> _recentFiles;

        public IEnumerable<string> RecentFiles
        {
            get { return _recentFiles; }
        }

        /// <summary>
        /// Puts the file first; an earlier entry of the same file is dropped.
        /// </summary>
        public void Add(string fileName)
        {
            if (_recentFiles == null)
            {
                _recentFiles = new List<string>();
            }
            _recentFiles.Remove(fileName);
            _recentFiles.Insert(0, fileName);
        }
    }
}
