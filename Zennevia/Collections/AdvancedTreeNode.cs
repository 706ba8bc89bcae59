/*
 * Flattens a node's children according to a PassThrough mode: unchanged, level by level, or
 * depth-first from the top down. The caller supplies the recursion as a delegate. Both walks call
 * it for each child with SearchOption.All and their own mode, so every level below keeps walking
 * the same way. Both walks are lazy iterators, so no child is read until the result is enumerated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Zennevia.Linq;

namespace Zennevia.Collections
{
    public class AdvancedTreeNode<T> : TreeNode<T>
    {
        /// <summary>
        /// NONE gives the children as they are; Level and TopDown walk them with LevelOrder or
        /// TopDown.
        /// </summary>
        public static IEnumerable<TNode> PassThroughTree<TNode>(IEnumerable<TNode> children, SearchOption search, PassThrough passThrough, Func<TNode, SearchOption, PassThrough, IEnumerable<TNode>> recurse)
            where TNode : ITreeNode<T>
        {
            switch (passThrough)
            {
                case PassThrough.Level:
                    // LevelOrder reads the children twice; a deferred query runs only once.
                    return LevelOrder(children != null ? children.ToList() : null, search, recurse);
                case PassThrough.TopDown:
                    return TopDown(children, search, recurse);
                default:
                    return children;
            }
        }

        /// <summary>
        /// Yields every child first; then, only when search is not the enum's zero value, yields
        /// each child's recursive results in child order. A null list yields nothing.
        /// </summary>
        protected static IEnumerable<TNode> LevelOrder<TNode>(IEnumerable<TNode> children, SearchOption search, Func<TNode, SearchOption, PassThrough, IEnumerable<TNode>> recurse)
            where TNode : ITreeNode<T>
        {
            if (children != null)
            {
                foreach (TNode child in children)
                    yield return child;

                if (search != default(SearchOption))
                {
                    foreach (TNode child in children)
                    {
                        foreach (TNode node in recurse(child, SearchOption.All, PassThrough.Level))
                            yield return node;
                    }
                }
            }
        }

        /// <summary>
        /// Pre-order: each child is yielded, then everything recurse returns for it, before the
        /// next sibling, so the list is enumerated only once.
        /// </summary>
        protected static IEnumerable<TNode> TopDown<TNode>(IEnumerable<TNode> children, SearchOption search, Func<TNode, SearchOption, PassThrough, IEnumerable<TNode>> recurse)
            where TNode : ITreeNode<T>
        {
            // send depth-first nodes back to client
            if (children != null)
            {
                foreach (TNode child in children)
                {
                    yield return child;
                    if (search != default(SearchOption))
                    {
                        foreach (TNode node in recurse(child, SearchOption.All, PassThrough.TopDown))
                            yield return node;
                    }
                }
            }
        }
    }
}
