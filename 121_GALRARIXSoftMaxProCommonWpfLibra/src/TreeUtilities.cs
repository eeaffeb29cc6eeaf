/*
 * Lazily walks a TreeView item tree depth-first, yielding each TreeViewItem before its children.
 */
using System.Collections.Generic;
using System.Windows.Controls;

namespace GALRARIX.SoftMaxPro.CommonWpfLibrary 
{
    public static class TreeUtilities
    {
        /// <summary>
        /// Iterates over the child nodes of a TreeViewItem
        /// </summary>
        public static IEnumerable<TreeViewItem> BrowseNodes(ItemCollection nodes)
        {
            foreach (var node in nodes)
            {
                // The cast assumes every item is a TreeViewItem container; any other item throws
                // InvalidCastException.
                var childNode = (TreeViewItem)node;
                // A null header ends only this level. For items [A, B with null header, C], this
                // yields A and A's subtree, then stops before C, and the parent level continues.
                if (childNode.Header == null)
                    yield break;

                yield return childNode;

                foreach (var result in BrowseNodes(childNode.Items))
                    yield return result;
            }
        }

    }
}
