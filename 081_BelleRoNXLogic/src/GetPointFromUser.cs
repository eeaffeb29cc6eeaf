using BelleRo.Globals;
using System.Windows;
using System.Windows.Input;
using BelleRo.Utilities;

namespace BelleRo.NX.Logic
{
    public class GetPointFromUser : IGridItemMouseHandler
    {
        private readonly UserClickCallback _clickCallback;

        public GetPointFromUser(UserClickCallback clickCallback)
        {
            _clickCallback = clickCallback;
        }

        #region IGridItemMouseInterface

        public bool HandleMouseDown(ImageDisplayLayer topDisplayLayer,       // Top drawing layer
                                    Point position,                          // Position of the mouse down event
                                    MouseButtonEventArgs eventArgs)          // Other relevant arguments            
        {
            // The press is claimed so that the matching release reaches HandleMouseUp. All the
            // work is done on release.
            return true;
        }

        public bool HandleMouseUp(ImageDisplayLayer topDisplayLayer,       // Top drawing layer
                                  Point position,                          // Position of the mouse up event
                                  MouseButtonEventArgs eventArgs)          // Other relevant arguments 
        {
            // return true to indicate that the up event was completely handled
            // !Note!  this class passes back that it has handled the mouse-up event completely, to simplify the caller's work
            if (_clickCallback != null)
            {
                // The callback receives the top layer and the position exactly as the grid passed
                // them. No conversion to other coordinates is done here.
                _clickCallback(topDisplayLayer, position, eventArgs);
            }
            // True is returned even when no callback is set, so the release is always consumed.
            return true;
        }

        public bool HandleMouseDrag(ImageDisplayLayer topDisplayLayer,     // Top drawing layer
                                    Point position,                        // Position of the mouse event
                                    MouseEventArgs eventArgs)              // Other relevant arguments 
        {
            // ignore drag, only handle click
            return false;
        }

        public bool HandleMouseMove(ImageDisplayLayer topDisplayLayer,     // Top drawing layer
                                    Point position,                        // Position of the mouse event
                                    MouseEventArgs eventArgs)              // Other relevant arguments 
        {
            // ignore move, only handle click
            return false;
        }

        public void OutsideClick()
        {
            // do nothing, caller will wait and eventually abort this if not needed anymore
        }

        public DVCursorType DVCursor
        {
            // The cursor stays the default arrow, so nothing on screen shows that a point is being
            // requested.
            get { return DVCursorType.Standard; }
        }

        #endregion
    }
}
