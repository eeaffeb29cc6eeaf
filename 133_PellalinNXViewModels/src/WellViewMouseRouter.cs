/*
 * Routes mouse events from a well grid view to the handler list inherited from MouseRouterBase. It
 * keeps a pressed or unpressed state so that moves go to handlers either as drags or as plain
 * moves. MouseDown sets the pressed state only when a handler accepts the press, while MouseUp
 * always clears it. As handlers respond, their cursor is copied to MouseCursor. MouseMove and
 * MouseLeave also update the tracked position and plane location, and both raise the mouse-over
 * change event.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using BelleRo.Globals;
using BelleRo.Utilities;

namespace Pellalin.NX.ViewModels
{
    [CLSCompliant(true)]
    public class WellViewMouseRouter : MouseRouterBase
    {
        /// <summary>
        /// The state starts unpressed, and only MouseDown and MouseUp change it. The button in the
        /// event arguments is never checked.
        /// </summary>
        private enum MouseState
        {
            LeftPressed = 0,
            LeftUnpressed = 1
        }

        /// <summary>
        /// The press stops at the first handler whose HandleMouseDown returns true, so later
        /// handlers never see it. The grid item is told of the click whether or not a handler took
        /// it, and the return value says whether one did.
        /// </summary>
        public override bool MouseDown(object gridItem, ImageDisplayLayer topDisplayLayer, Point position, MouseButtonEventArgs eventArgs)
        {
            var anyMousedOver = false;

            var firstOneDown = Handlers.FirstOrDefault(h => (h.HandleMouseDown(topDisplayLayer, position, eventArgs)));

            if (firstOneDown != null)
            {
                _mouseState = MouseState.LeftPressed;
                MouseCursor = firstOneDown.DVCursor;
                anyMousedOver = true;
            }

            var wellGridViewModelBase = gridItem as WellGridDisplayViewModel;
            if (wellGridViewModelBase != null)
            {
                wellGridViewModelBase.PixelWasClicked(position);
            }

            return anyMousedOver;
        }

        public override void MouseMove(object gridItem, ImageDisplayLayer topDisplayLayer, Point position, MouseEventArgs eventArgs)
        {
            // Floor rather than a plain cast matters for negative positions: an X of -0.5 gives
            // -1, where a cast would give 0.
            MouseX = (int)Math.Floor(position.X);
            MouseY = (int)Math.Floor(position.Y);

            // MouseLeave sets PlaneLocation to null, so a zeroed location is created here for
            // later moves.
            if (PlaneLocation == null)
            {
                PlaneLocation = new BelleRo.Utilities.BaseTypes.PlaneLocation(0, 0, 0, 0);
            }

            IGridItemMouseHandler dragHandle;
            switch (_mouseState)
            {
                case MouseState.LeftPressed:
                    // While pressed, only the first handler that accepts the drag gets it and sets
                    // the cursor. If none accepts, the cursor keeps its previous value.
                    dragHandle = Handlers.FirstOrDefault(h => (h.HandleMouseDrag(topDisplayLayer, position, eventArgs)));

                    if (dragHandle != null)
                    {
                        MouseCursor = dragHandle.DVCursor;
                    }
                    break;

                case MouseState.LeftUnpressed:
                    // Handlers are tried in order until one accepts the move. A handler that
                    // declines still ends up with its cursor in MouseCursor, because the condition
                    // below only skips the assignment when the cursor already matches. When no
                    // handler accepts, the last handler's cursor remains.
                    foreach (var handler in Handlers)
                    {
                        if (handler.HandleMouseMove(topDisplayLayer, position, eventArgs))
                        {
                            MouseCursor = handler.DVCursor;
                            break;
                        }
                        if (handler.DVCursor != DVCursorType.Standard || MouseCursor != handler.DVCursor)
                        {
                            MouseCursor = handler.DVCursor;
                        }
                    }
                    break;

                default:
                    // Reached only if _mouseState holds a value outside the two defined members.
                    throw new NotSupportedException("DataViewMouseHandle, Mouse Move unexpected mouse state");
            }

            RaiseMouseOverChangedEvent();
        }

        public override void MouseUp(object gridItem, ImageDisplayLayer topDisplayLayer, Point position, MouseButtonEventArgs eventArgs)
        {
            // The first handler that accepts the release sets the cursor. The state returns to
            // unpressed even when no handler accepts.
            var mouserEnterHandler = Handlers.FirstOrDefault(h => (h.HandleMouseUp(topDisplayLayer, position, eventArgs)));

            if (mouserEnterHandler != null)
            {
                MouseCursor = mouserEnterHandler.DVCursor;
            }
            _mouseState = MouseState.LeftUnpressed;
        }

        public override void MouseLeave(object gridItem, MouseEventArgs eventArgs)
        {
            // The next MouseMove re-creates the location. Each handler with a non-standard cursor
            // sets MouseCursor in turn, so the last such handler's cursor remains; if there is
            // none, the cursor is left unchanged.
            PlaneLocation = null;
            foreach (var handler in Handlers.Where(handler => handler.DVCursor != DVCursorType.Standard))
            {
                MouseCursor = handler.DVCursor;
            }
            RaiseMouseOverChangedEvent();
        }

        private MouseState _mouseState = MouseState.LeftUnpressed;
    }
}
