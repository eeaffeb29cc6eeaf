/*
 * Draws a translucent rubber-band rectangle on a movable object container while the left button is
 * dragged, then selects each movable content control it overlaps when the button is released.
 * Button-down without Ctrl records the anchor point, adds a zero-size Border to the container's
 * children and captures the mouse. Mouse move resizes and positions that Border through the
 * Canvas.Left and Canvas.Top attached properties. Button-up selects, removes the Border and
 * releases capture. The _selectionRectangle field doubles as the drag flag: it is non-null only
 * while a drag is in progress and is reset to null at the end of each drag.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace GALRARIX.MovableControls.ContainerBehaviors
{
    public sealed class SelectionBoxBehavior : IMovableControlExtendedBehavior
    {
        /// <summary>
        /// An alpha of 100 out of 255 keeps the fill translucent so the controls beneath stay
        /// visible.
        /// </summary>
        private static readonly Color SelectionRectanglesColor = new Color { A = 100, R = 135, G = 206, B = 250 };
        private static readonly Color SelectionRectangleBorderColor = Colors.DarkBlue;
        private static readonly Thickness SelectionRectangleBorderThickness = new Thickness(1.0);
        /// <summary>
        /// A drag smaller than this in both width and height counts as a plain click: nothing is
        /// selected and the rectangle is simply removed.
        /// </summary>
        private const Int32 SelectionRectangleMinimumSize = 1;

        private MovableObjectContainer _container;
        private Border _selectionRectangle;
        /// <summary>
        /// Anchor corner of the drag in container coordinates; the rectangle extends from here
        /// toward the current pointer.
        /// </summary>
        private Point _lastMouseClickPosition;

        public void Register(MovableObjectContainer container)
        {
            _container = container;
            if (container == null)
            {
                throw new ArgumentNullException("container");
            }

            _container.MouseLeftButtonDown += ContainerOnMouseLeftButtonDown;
            _container.MouseMove += ContainerOnMouseMove;
            _container.MouseLeftButtonUp += ContainerOnMouseLeftButtonUp;
        }

        private void ContainerOnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var ctrlIsPressed = KeyboardUtilities.IsCtrlKeyPressed();
            // Ctrl-clicks are left to other handlers, and a second button-down during an active
            // drag does not start another rectangle.
            if (ctrlIsPressed)
            {
                return;
            }
            if (_selectionRectangle != null)
            {
                return;
            }

            _lastMouseClickPosition = e.GetPosition(_container);
            _selectionRectangle = BuildNewSelectionBorder();

            _container.Children.Add(_selectionRectangle);

            // Capturing the mouse keeps MouseMove and MouseLeftButtonUp arriving at the container
            // even after the pointer leaves its bounds, so the drag can still finish there.
            Mouse.Capture(_container);
        }

        private static Border BuildNewSelectionBorder()
        {
            return new Border
            {
                Background = new SolidColorBrush(SelectionRectanglesColor),
                BorderBrush = new SolidColorBrush(SelectionRectangleBorderColor),
                BorderThickness = SelectionRectangleBorderThickness,
                Width = 0d,
                Height = 0d,
            };
        }

        private void ContainerOnMouseMove(object sender, MouseEventArgs e)
        {
            if (_selectionRectangle != null)
            {
                MoveSelectionRectangle(e);
            }
        }

        private void MoveSelectionRectangle(MouseEventArgs e)
        {
            var initialPosition = _lastMouseClickPosition;
            Point currentPosition = e.GetPosition(_container);

            // Dragging right keeps the left edge at the anchor and caps the width at the
            // container's right edge, e.g. anchor X 50, pointer X 300 and ActualWidth 200 give
            // Left 50 and Width min(150, 250) = 150.
            if (currentPosition.X > initialPosition.X)
            {
                _selectionRectangle.SetValue(Canvas.LeftProperty, initialPosition.X);
                var currentWidthIncludingBorders = Math.Max(0, currentPosition.X - initialPosition.X);
                _selectionRectangle.Width = Math.Min(_container.ActualWidth - initialPosition.X,
                    currentWidthIncludingBorders);
            }
            else
            {
                // Dragging left makes the pointer the left edge, clamped at 0, with the width
                // running back to the anchor, e.g. anchor X 50 and pointer X -20 give Left 0 and
                // Width 50.
                var minimalLeft = Math.Max(0, currentPosition.X);
                _selectionRectangle.SetValue(Canvas.LeftProperty, minimalLeft);
                var currentWidthIncludingBorders = Math.Max(0, initialPosition.X - minimalLeft);

                _selectionRectangle.Width = currentWidthIncludingBorders;
            }

            // The vertical axis repeats the horizontal logic, using ActualHeight and Canvas.Top.
            if (currentPosition.Y > initialPosition.Y)
            {
                _selectionRectangle.SetValue(Canvas.TopProperty, initialPosition.Y);
                var currentHeightIncludingBorders = Math.Max(0, currentPosition.Y - initialPosition.Y);
                _selectionRectangle.Height = Math.Min(_container.ActualHeight - initialPosition.Y, currentHeightIncludingBorders);
            }
            else
            {
                var minimalTop = Math.Max(0, currentPosition.Y);
                _selectionRectangle.SetValue(Canvas.TopProperty, minimalTop);
                var currentHeightIncludingBorders = Math.Max(0, initialPosition.Y - minimalTop);

                _selectionRectangle.Height = Math.Max(0, currentHeightIncludingBorders);
            }
        }

        private void ContainerOnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (_selectionRectangle == null)
            {
                return;
            }

            // Either dimension reaching the minimum counts as a drag, so a purely horizontal or
            // vertical swipe still selects.
            if (_selectionRectangle.Width >= SelectionRectangleMinimumSize ||
                _selectionRectangle.Height >= SelectionRectangleMinimumSize)
            {
                _container.RemoveEmptyRichTextBox();

                SelectObjectUnderRectangle(e);

                Keyboard.Focus(_container); // after adding text box to canvas new text box is focused, to move this focus back to container
            }

            // Cleanup runs for plain clicks and drags alike, so the next button-down can start a
            // fresh rectangle.
            _container.Children.Remove(_selectionRectangle);
            _selectionRectangle = null;
            Mouse.Capture(null);
        }

        private void SelectObjectUnderRectangle(MouseButtonEventArgs e)
        {
            // Reads the rectangle's final bounds back from its attached Canvas position and its
            // set size.
            var selectionRect = new Rect
            {
                X = (double)_selectionRectangle.GetValue(Canvas.LeftProperty),
                Y = (double)_selectionRectangle.GetValue(Canvas.TopProperty),
                Width = _selectionRectangle.Width,
                Height = _selectionRectangle.Height
            };

            // Each control's bounds come from its Canvas position plus its rendered ActualWidth
            // and ActualHeight, and any overlap, even partial, selects it. Controls outside the
            // rectangle keep their current IsSelected value; it is not cleared.
            foreach (var control in _container.Children.OfType<MovableContentControl>()
                .Select(child => new { child, childRectangle = new Rect((double)child.GetValue(Canvas.LeftProperty), (double)child.GetValue(Canvas.TopProperty), child.ActualWidth, child.ActualHeight) })
                .Where(item => selectionRect.IntersectsWith(item.childRectangle))
                .Select(item => item.child))
            {
                control.IsSelected = true;
                _container.FocusedForDeleteContent = true;
            }
            // Marking the release as handled makes handlers that run later and check e.Handled, as
            // the empty-text-box behavior does, skip it.
            e.Handled = true;
        }
    }
}
