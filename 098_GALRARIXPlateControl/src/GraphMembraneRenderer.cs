using System.Windows;
using System.Windows.Controls;

namespace GALRARIX.PlateControl
{
    /// <summary>
    /// This membrane takes up a uielement, and resizes it to fit the membrane.
    /// </summary>
    public class GraphMembraneRenderer : MembraneControl
    {
        /// <summary>
        /// A fixed desired size of 100 by 323 is reported whatever space is offered.
        /// </summary>
        protected override Size MeasureOverride(Size availableSize)
        {
            return new Size(100, 323);
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            // Width and height are the final size less the border, so the content fits the membrane.
            Size finalVisualSize = new Size(finalSize.Width - BorderThickness.Left, finalSize.Height - BorderThickness.Bottom);

            return base.ArrangeOverride(finalVisualSize);
        }


        /// <summary>
        /// gets/sets MembraneUIElement
        /// </summary>
        public UIElement MembraneUIElement
        {
            get { return (UIElement)GetValue(MembraneUIElementProperty); }
            set { SetValue(MembraneUIElementProperty, value); }
        }

        /// <summary>
        /// Register the MembraneUIElement property.
        /// </summary>
        public static readonly DependencyProperty MembraneUIElementProperty =
            DependencyProperty.Register("MembraneUIElement", typeof(UIElement), typeof(GraphMembraneRenderer), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.None, new PropertyChangedCallback(OnMembraneUIElementChanged)));

        /// <summary>
        /// Handler for when the MembraneUIElement property changes.
        /// </summary>
        private static void OnMembraneUIElementChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            GraphMembraneRenderer membraneControl = (GraphMembraneRenderer)d;

            UIElement oldMembraneUIElement = (UIElement)e.OldValue;
            UIElement newMembraneUIElement = membraneControl.MembraneUIElement;

            membraneControl.OnMembraneUIElementChanged(oldMembraneUIElement, newMembraneUIElement);
        }

        /// <summary>
        /// Handler for when the MembraneUIElement property changes.
        /// </summary>
        protected virtual void OnMembraneUIElementChanged(UIElement oldMembraneUIElement, UIElement newMembraneUIElement)
        {
            // This will clear the list first.  In WPF, a UIElement can only have one parent, and it will throw an exception if we try to set the element to a new parent if it already had a parent.
            UIElementHolder.Children.Clear();
            // Setting the property to null leaves the holder empty.
            if (newMembraneUIElement == null)
                return;

            // The post-March 07 beta releases of WPF throw an exception if a valid visual element doesn't already have a "valid" parent.  
            // Otherwise it throws an Object Reference error instead of the horrendously vague "General Error" exception.  We need to force a valid parent.
            FrameworkElement syntheticMembraneUIElement = newMembraneUIElement as FrameworkElement;
            if (syntheticMembraneUIElement != null)
            {
                // An element still held by a Grid is detached by removing it from that Grid's children
                // before it is re-parented here.
                Grid emptyGrid = syntheticMembraneUIElement.Parent as Grid;
                if (emptyGrid != null)
                {
                    emptyGrid.Children.Remove(syntheticMembraneUIElement);
                }
            }

            // Set a new parent on the element and add it to the list.
            UIElementHolder.Children.Add(newMembraneUIElement);
        }

    }
}
