/*
 * Reports a selection change in a tree by pairing the newly selected node with the one selected
 * before it.
 */
using System.Windows;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;

namespace GALRARIX.SoftMaxPro.CommonWpfLibrary
{
    /// <summary>
    /// Contains information about a <see cref="RoutedEvent" /> associated with a <see cref="TreeViewBase{T}.SelectedItemChangedEvent" />.
    /// </summary>
    public class RoutedTreeItemSelectedEventArgs<T> : RoutedEventArgs where T: NodeModel
    {
        private readonly T newItem;
        private readonly T oldItem;

        /// <summary>
        /// The routed event is fixed to SelectedItemChangedEvent, so handlers can compare NewItem
        /// against OldItem without having to identify the event.
        /// </summary>
        public RoutedTreeItemSelectedEventArgs(T newItem, T oldItem) : base(TreeViewBase<T>.SelectedItemChangedEvent)
        {
            this.newItem = newItem;
            this.oldItem = oldItem;
        }

        public T NewItem
        {
            get { return newItem; }
        }

        public T OldItem
        {
            get { return oldItem; }
        }
    }
}
