/*
 * Carries the double-clicked tree node as routed event data. Its constructor binds no routed
 * event, so RoutedEvent stays null until the raiser assigns one.
 */
using System.Windows;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;

namespace GALRARIX.SoftMaxPro.CommonWpfLibrary
{
    public class RoutedTreeItemDoubleClickedEventArgs<T> : RoutedEventArgs where T : NodeModel
    {
        private readonly T clickedItem;

        public RoutedTreeItemDoubleClickedEventArgs(T clickedItem)
        {
            this.clickedItem = clickedItem;
        }

        public T ClickedItem
        {
            get { return clickedItem; }
        }
    }
}
