using System.Linq;

namespace Zennevia.MediaManager
{
    /// <summary>
    /// LightRoom Source represent a LightRoom2 database.
    /// </summary>
    public class LightRoomSource : DatabaseSourceBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LightRoomSource"/> class.
        /// </summary>
        public LightRoomSource() : base(Properties.Settings.Default.LightRoomSourceName) { ; }

        /// <summary>
        /// Initializes a new instance of the <see cref="LightRoomSource"/> class.
        /// </summary>
        public LightRoomSource(string name) : base(name) { ; }

        /// <summary>
        /// The root is the "Lightroom" folder, which GetFolders returns last.
        /// </summary>
        public override Zennevia.IO.IShellFolder GetRootFolder()
        {
            return GetFolders().LastOrDefault();
        }
    }
}
