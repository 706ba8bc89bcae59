using System.Collections.Generic;

namespace Zennevia.Collections
{
    /// <summary>
    /// Plain tree node. Children starts empty and never is null; adding a child does not set its
    /// Parent.
    /// </summary>
    public class TreeNode<T> : ITreeNode<T>
    {
        private readonly IList<ITreeNode<T>> _children = new List<ITreeNode<T>>();

        public IList<ITreeNode<T>> Children
        {
            get { return _children; }
        }

        public T Data { get; set; }

        public ITreeNode<T> Parent { get; set; }
    }
}
