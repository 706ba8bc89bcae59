using System.Collections.Generic;

namespace Zennevia.Collections
{
    /// <summary>
    /// A node of a tree: its data, its parent and its children.
    /// </summary>
    public interface ITreeNode<T>
    {
        IList<ITreeNode<T>> Children { get; }

        T Data { get; set; }

        ITreeNode<T> Parent { get; set; }
    }
}
