/*
 * Joins IFolderData, ITreeNode<IFolderData> and ICloneable without adding members.
 */
using System;
using Zennevia.Collections;

namespace Zennevia.IO
{
    public interface IFolder : IFolderData, ITreeNode<IFolderData>, ICloneable
    {
    }
}
