/*
 * Computes a TreeViewItem's nesting depth by walking the visual tree up to the nearest enclosing
 * TreeViewItem and repeating until the TreeView is reached. Top-level items have depth 0.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;


namespace GALRARIX.LoadSaveDatabaseControl.Views
{
    public static class TreeViewItemExtensions
    {
        public static int GetDepth(this TreeViewItem item)
        {
            TreeViewItem parent;
            while ((parent = GetParent(item)) != null)
            {
                // Example: an item nested under one TreeViewItem returns GetDepth(parent) + 1 = 0
                // + 1 = 1.
                return GetDepth(parent) + 1;
            }
            return 0;
        }

        private static TreeViewItem GetParent(TreeViewItem item)
        {
            DependencyObject parent = VisualTreeHelper.GetParent(item);
            // This skips intermediate visuals such as panels and presenters. Reaching the TreeView
            // yields null, which ends the depth recursion.
            while (!(parent is TreeViewItem || parent is TreeView))
            {
                parent = VisualTreeHelper.GetParent(parent);
            }

            return parent as TreeViewItem;
        }
    }
}
