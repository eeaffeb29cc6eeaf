using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace BelleRo.NX.DataVisualizationControls
{
    /// <summary>
    /// Class to respond to events from the Canvas
    /// </summary>
    internal class ZoomHandler
    {
        #region Fields
        private readonly ImageZoomControl _zoomControl;
        private bool _isPanable;
        #endregion

        #region  Constructors
        /// <summary>
        /// Constructor
        /// </summary>
        public ZoomHandler(ImageZoomControl zoomControl)
        {
            if (zoomControl == null)
                throw new ArgumentNullException("zoomControl");

            _zoomControl = zoomControl;
        }
        #endregion

        #region Actions
        /// <summary>
        /// Set the cursorr and flag when the key is down
        /// </summary>
        public void HandleKeyDown()
        {
            // Panning only makes sense when the image is zoomed in, so at zoom 1 or less the key
            // does nothing and the cursor is left alone.
            if (_zoomControl.Zoom > 1)
            {
                _isPanable = true;
                Mouse.OverrideCursor = DVCursors.Grab;
            }
        }

        /// <summary>
        /// Reset the cursor and falg when the key is released
        /// </summary>
        public void HandleKeyUp()
        {
            // Always clears the flag and the cursor override, even if the key press never enabled
            // panning.
            _isPanable = false;
            Mouse.OverrideCursor = null;
            if (!_zoomControl.MouseIsDown)
                _zoomControl.WeAreDragging = false;
        }

        /// <summary>
        /// Provide access to click position
        /// </summary>
        public Point InitialClickPosition
        {
            get
            {
                return _zoomControl.InitialClickPosition;
            }
            set
            {
                _zoomControl.InitialClickPosition = value;
            }
        }

        /// <summary>
        /// Callback used when the mouse button is pressed
        /// </summary>
        public void HandleMouseDown(MouseEventArgs e, IInputElement canvas)
        {
            // The press is ignored unless zoomed in, so no drag starts on an image that already
            // fits.
            if (_zoomControl.Zoom > 1)
            {
                _zoomControl.MouseIsDown = true;
                _zoomControl.InitialClickPosition = e.GetPosition(canvas);
                Mouse.OverrideCursor = DVCursors.Grab;
            }
        }

        /// <summary>
        /// callback to use when the mouse button is released
        /// </summary>
        public void HandleMouseUp()
        {
            Mouse.OverrideCursor = null;
            // Clearing WeAreDragging makes the next drag record a fresh starting pan and scroll.
            _zoomControl.MouseIsDown = false;
            _zoomControl.WeAreDragging = false;
        }
        #endregion

        #region Helper Methods
        /// <summary>
        /// Helper function to determine if we are using the wheel mouse with 
        /// the Ctrl key pressed
        /// </summary>
        /// <returns></returns>
        private static bool _IsScrolling()
        {
            return Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl);
        }

        /// <summary>
        /// Helper function to determine if we are using the wheel mouse with 
        /// the SHIFT key pressed
        /// </summary>
        /// <returns></returns>
        private static bool _IsPanning()
        {
            return Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift);
        }

        /// <summary>
        ///  Callback used when the mouse wheel is used, along with CTRL, to scroll
        /// </summary>
        /// <param name="e"></param>
        public void HandleMouseWheel(MouseWheelEventArgs e)
        {
            // Ctrl and Shift are checked separately, so holding both scrolls and then pans from
            // the already updated Scroll value.
            if (_IsScrolling())
            {
                // scrolling up and down
                double scroll = _zoomControl.Scroll + (Math.Round(e.Delta / 12.0) / _zoomControl.Thumbnail.Height);
                _zoomControl.ApplyPanScrollWithLimits(_zoomControl.Pan, scroll);
            }
            if (_IsPanning())
            {
                // scrolling left and right
                double pan = _zoomControl.Pan + (Math.Round(e.Delta / 12.0) / _zoomControl.Thumbnail.Width);
                _zoomControl.ApplyPanScrollWithLimits(pan, _zoomControl.Scroll);
            }
        }

        /// <summary>
        /// Callback used when the mouse is moving
        /// </summary>
        public void HandleMouseMove(RoutedEventArgs e, FrameworkElement canvas, bool isImageTool)
        {
            // There is nothing to pan when the whole image is visible.
            if (_zoomControl.Zoom <= 1)
            {
                return;
            }

            if (_zoomControl.MouseIsDown || _isPanable)
            {
                // The first move only records the starting pan and scroll. Later moves are
                // measured from the original click, not from the last move, so rounding does not
                // build up.
                if (_zoomControl.WeAreDragging == false)
                {
                    _zoomControl.WeAreDragging = true;
                    _zoomControl.InitialPan = _zoomControl.Pan;
                    _zoomControl.InitialScroll = _zoomControl.Scroll;
                    if (!_zoomControl.MouseIsDown)
                        _zoomControl.InitialClickPosition = Mouse.GetPosition(canvas);
                    e.Handled = true;

                    return; // first time through, just record where we are.
                }
                else if (_zoomControl.Thumbnail != null)
                {
                    // this mess converts mouse movements to proportional mouse movements for panning
                    var rectFactoryX = _zoomControl.Thumbnail.Width / _zoomControl.theRect.ActualWidth;
                    var rectFactoryY = _zoomControl.Thumbnail.Height / _zoomControl.theRect.ActualHeight;
                    var currentPosition = Mouse.GetPosition(canvas);

                    // For tools other than the image tool, the view moves against the drag
                    // direction.
                    var multiplier = -1;
                    var divisor1 = canvas.ActualWidth * rectFactoryX;
                    var divisor2 = canvas.ActualHeight * rectFactoryY;

                    // only set these variables if selected item is image tool as this tool gets bigger as we zoom in.
                    // as other tools do not change size w.r.t zoom thus maintain previous values.
                    if (isImageTool)
                    {
                        multiplier = 1;
                        divisor1 = _zoomControl.Thumbnail.Width;
                        divisor2 = _zoomControl.Thumbnail.Height;
                    }

                    double diffX = Math.Round(multiplier * (currentPosition.X - _zoomControl.InitialClickPosition.X));
                    double diffY = Math.Round(multiplier * (currentPosition.Y - _zoomControl.InitialClickPosition.Y));
                    double pan = _zoomControl.InitialPan + diffX / divisor1;
                    double scroll = _zoomControl.InitialScroll + diffY / divisor2;
                    // The limits are applied by the zoom control, so pan and scroll here may go
                    // out of range before clamping.
                    _zoomControl.ApplyPanScrollWithLimits(pan, scroll);
                    e.Handled = true;
                }
            }
        }
        #endregion
    }
}
