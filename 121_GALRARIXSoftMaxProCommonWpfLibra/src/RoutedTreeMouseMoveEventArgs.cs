/*
 * Carries a dragged tree node and the node under the pointer. It reuses UIElement.MouseMoveEvent
 * rather than a tree-specific event, so these arguments travel the same route as ordinary
 * mouse-move arguments.
 */
using System.Windows;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;

namespace GALRARIX.SoftMaxPro.CommonWpfLibrary
{
    /// <summary>
    /// Contains information about a <see cref="RoutedEvent" /> associated with a <see cref="UIElement.MouseMoveEvent"/>.
    /// </summary>
    public class RoutedTreeMouseMoveEventArgs<T> : RoutedEventArgs where T : NodeModel
    {
        private readonly T draggedItem;
        private readonly T target;

        /// <summary>
        /// Both nodes are stored exactly as given, with no check that they differ or are non-null.
        /// </summary>
        public RoutedTreeMouseMoveEventArgs(T draggedItem, T target) 
            : base(UIElement.MouseMoveEvent)
        {
            this.draggedItem = draggedItem;
            this.target = target;
        }

        public T DraggedItem
        {
            get { return draggedItem; }
        }

        public T Target
        {
            get { return target; }
        }
    }
}
