/*
 * Carries the node a tree just expanded. The constructor binds it to
 * TreeViewBase<T>.OnExpandedEvent, so it can be raised without further setup.
 */
using System.Windows;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;

namespace GALRARIX.SoftMaxPro.CommonWpfLibrary
{
    public class RoutedTreeItemOnExpandedEventAgrs<T> : RoutedEventArgs where T : NodeModel
    {
        private readonly T _expandedItem;

    
        public RoutedTreeItemOnExpandedEventAgrs(T expandedItem) : base(TreeViewBase<T>.OnExpandedEvent)
        {
            _expandedItem = expandedItem;
        }

        public T ExpandedItem
        {
            get { return _expandedItem; }
        }
    }
}
