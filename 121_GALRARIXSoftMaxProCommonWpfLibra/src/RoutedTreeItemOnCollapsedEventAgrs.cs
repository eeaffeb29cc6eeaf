/*
 * Carries the node a tree just collapsed. The constructor binds it to
 * TreeViewBase<T>.OnCollapsedEvent, so it can be raised without further setup.
 */
using System.Windows;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;

namespace GALRARIX.SoftMaxPro.CommonWpfLibrary
{
    public class RoutedTreeItemOnCollapsedEventAgrs<T> : RoutedEventArgs where T : NodeModel
    {
        private readonly T _collapsedItem;


        public RoutedTreeItemOnCollapsedEventAgrs(T collapsedItem) : base(TreeViewBase<T>.OnCollapsedEvent)
        {
            _collapsedItem = collapsedItem;
        }

        public T CollapsedItem
        {
            get { return _collapsedItem; }
        }
    }
}
