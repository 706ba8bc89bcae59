using System;
using Zennevia.Collections;

namespace Zennevia.IO
{
    /// <summary>
    /// A folder of a media source: a shell file that is also a tree node.
    /// </summary>
    public interface IShellFolder : IShellFile, ITreeNode<IShellFolderData>, ICloneable
    {
    }
}
