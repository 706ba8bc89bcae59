using Zennevia.IO;

namespace Zennevia.Net
{
    /// <summary>
    /// Represents a file on a transfer protocol
    /// </summary>
    public class TransferProtocolFile : IFile
    {
        #region Properties

        /// <summary>
        /// Gets the absolute path of the file
        /// </summary>
        public string AbsolutePath
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the name of the file
        /// </summary>
        public string Name
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the type of the file
        /// </summary>
        public FileType FileType
        {
            get;
            set;
        }

        #endregion
    }
}
