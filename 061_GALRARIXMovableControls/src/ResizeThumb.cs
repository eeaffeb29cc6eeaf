using System.Windows.Controls.Primitives;
using System.Windows;
using System.Windows.Input;

namespace GALRARIX.MovableControls
{
    /// <summary>
    /// This is a special class for resizing thumbs like TopResizethumb, BottomResizeThumb etc.,(which minimizes the code).
    /// This class handles the all actions that need when we are trying to click on the resize thumb and also when we apply
    /// drag action on that resizing thumb. 
    /// </summary>
    public class ResizeThumb : Thumb
    {
        #region DELEGATES & EVENTS

        /// <summary>
        /// An event required to display borders around movable objects
        /// </summary>
        public event RoutedEventHandler BorderMouseButtonDown
        {
            // Wraps the routed event so handlers can be attached on any ancestor as the event
            // bubbles.
            add { this.AddHandler(ResizeThumb.BorderMouseButtonDownEvent, value); }
            remove { this.RemoveHandler(ResizeThumb.BorderMouseButtonDownEvent, value); }
        }

        /// <summary>
        /// An event reporting everytime the mouse buttons are clicked on any of the four thumbs in ResizeDecorator
        /// </summary>
        public static readonly RoutedEvent BorderMouseButtonDownEvent =
                                EventManager.RegisterRoutedEvent("BorderMouseButtonDown", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(ResizeThumb));

        /// <summary>
        /// Raise the mouse button down event
        /// </summary>
        private void RaiseBorderMouseButtonDownEvent()
        {
            RoutedEventArgs borderMouseDownEventArgs = new RoutedEventArgs(ResizeThumb.BorderMouseButtonDownEvent);
            this.RaiseEvent(borderMouseDownEventArgs);
        }

        /// <summary>
        /// An event reporting everytime the mouse drag operation occurs for resize thumb drag
        /// </summary>
        public event RoutedEventHandler Resize
        {
            add { this.AddHandler(ResizeThumb.ResizeEvent, value); }
            remove { this.RemoveHandler(ResizeThumb.ResizeEvent, value); }
        }

        /// <summary>
        /// Resize Event
        /// </summary>
        public static readonly RoutedEvent ResizeEvent = EventManager.RegisterRoutedEvent
                                                ("Resize", RoutingStrategy.Bubble, typeof(ResizeEventHandler), typeof(ResizeThumb));
        #endregion

        #region CONSTRUCTOR

        /// <summary>
        /// constructor
        /// </summary>
        public ResizeThumb()
        {
            // handledEventsToo is true so the drag still becomes a Resize event if something else
            // already handled DragDelta.
            this.AddHandler(Thumb.DragDeltaEvent, new DragDeltaEventHandler(ResizeThumb_DragDelta), true);
            this.PreviewMouseDown += new MouseButtonEventHandler(ResizeThumb_PreviewMouseButtonDown);
        }

        /// <summary>
        /// Focus goes to the clicked element before the border event bubbles, so containers see the
        /// focused thumb.
        /// </summary>
        void ResizeThumb_PreviewMouseButtonDown(object sender, MouseButtonEventArgs e)
        {
            (e.OriginalSource as UIElement).Focus();
            RaiseBorderMouseButtonDownEvent();
        }
        #endregion

        #region PROPERTIES

        /// <summary>
        /// An DependencyProperty indicating the position of the thumb in the ResizeDecorator
        /// </summary>
        public static readonly DependencyProperty ThumbPositionProperty =
                                                    DependencyProperty.Register("ThumbPosition", typeof(Position), typeof(ResizeThumb));

        /// <summary>
        /// Gets or sets the ThumbPosition property value
        /// </summary>
        public Position ThumbPosition
        {
            get { return (Position)this.GetValue(ThumbPositionProperty); }
            set { this.SetValue(ThumbPositionProperty, value); }
        }

        #endregion

        #region METHODS

        /// <summary>
        /// This function is called everytime there is a drag and raised event is handled
        /// for use in parents
        /// </summary>
        void ResizeThumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            this.RaiseEvent(new ResizeEventArgs(ResizeThumb.ResizeEvent, this, e.HorizontalChange, e.VerticalChange));
            // The drag delta is marked handled once converted, so ancestors receive only the
            // Resize event.
            e.Handled = true;
        }

        /// <summary>
        /// Removes all the thumb handlers resources and throws away the object for garbage collection
        /// </summary>
        public void Dispose()
        {
            this.PreviewMouseDown -= new MouseButtonEventHandler(ResizeThumb_PreviewMouseButtonDown);
            // Removes by an equal delegate, matching how the handler was added.
            this.RemoveHandler(Thumb.DragDeltaEvent, new DragDeltaEventHandler(ResizeThumb_DragDelta));
        }
        #endregion

    }

    /// <summary>
    /// This class is needed for hosting resize events to use across our app.
    /// We provide properties to get horizontal and vertical change during the drag.
    /// </summary>
    public class ResizeEventArgs : RoutedEventArgs
    {
        private double mHorizontalChange;
        /// <summary>
        /// gets horizontal change
        /// </summary>
        public double HorizontalChange
        {
            get { return mHorizontalChange; }
        }

        private double mVerticalChange;
        /// <summary>
        /// gets vertical change
        /// </summary>
        public double VerticalChange
        {
            get { return mVerticalChange; }
        }

        /// <summary>
        /// constructor
        /// </summary>
        public ResizeEventArgs(RoutedEvent routedEvent, object sender, double horizontalChange, double verticalChange)
            : base(routedEvent, sender)
        {
            // Values are the drag offset since the previous DragDelta, in device-independent
            // pixels.
            mHorizontalChange = horizontalChange;
            mVerticalChange = verticalChange;
        }
    }

    /// <summary>
    /// This class cannot be defined in generic resize thumb class as handlers
    /// should be handled separately for each thumb so that we can transfer resizing
    /// to proper direction.
    /// 
    /// This class extends normal resize thumb class to Top resize thumb.
    /// </summary>
    public class TopResizeThumb : ResizeThumb { }

    /// <summary>
    /// This class extends normal resize thumb class to Left resize thumb.
    /// </summary>
    public class LeftResizeThumb : ResizeThumb { }

    /// <summary>
    /// This class extends normal resize thumb class to Right resize thumb.
    /// </summary>
    public class RightResizeThumb : ResizeThumb { }

    /// <summary>
    /// This class extends normal resize thumb class to Bottom resize thumb.
    /// </summary>
    public class BottomResizeThumb : ResizeThumb { }

    /// <summary>
    /// This class extends normal resize thumb class to Right Bottom corner resize thumb.
    /// </summary>
    public class RightBottomCornerThumb : ResizeThumb { }
}
