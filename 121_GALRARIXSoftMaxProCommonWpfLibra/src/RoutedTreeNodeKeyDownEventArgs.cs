/*
 * Reports a key press on a tree node under UIElement.KeyDownEvent. T only constrains the type,
 * because the arguments carry just the pressed key.
 */
using System.Windows;
using System.Windows.Input;
using GALRARIX.SoftMaxPro.CommonWpfLibraryModel;

namespace GALRARIX.SoftMaxPro.CommonWpfLibrary
{
    public class RoutedTreeNodeKeyDownEventArgs<T> : RoutedEventArgs where T: NodeModel
    {
        private readonly Key keyPressed;

        public RoutedTreeNodeKeyDownEventArgs(Key keyPressed) : base(UIElement.KeyDownEvent)
        {
            this.keyPressed = keyPressed;
        }

        public Key Key { get { return keyPressed; }}
        
    }
}
