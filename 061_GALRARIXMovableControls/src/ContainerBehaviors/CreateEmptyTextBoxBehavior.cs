/*
 * Adds a new rich text box to a movable object container when the user releases the left mouse
 * button directly on the container's own surface without holding Ctrl. Register must be called
 * with the container before any release is handled.
 */
using System;
using System.Windows.Input;

namespace GALRARIX.MovableControls.ContainerBehaviors
{
    public sealed class CreateEmptyTextBoxBehavior : IMovableControlExtendedBehavior
    {
        private MovableObjectContainer _container;

        public void Register(MovableObjectContainer container)
        {
            if (container == null)
            {
                throw new ArgumentNullException("container");
            }
            _container = container;

            _container.MouseLeftButtonUp += ContainerOnMouseLeftButtonUp;
        }

        private void ContainerOnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // A release that an earlier handler already marked as handled produces no text box.
            if (e.Handled)
            {
                return;
            }
            var isLeftMouseButtonReleased = !e.Handled;
            var isCtrlPressed = KeyboardUtilities.IsCtrlKeyPressed();

            if (isLeftMouseButtonReleased && isCtrlPressed == false && IsClickedOnMovableObjectContainer(e))
            {
                _container.AddRichTextBox();
            }
        }

        private bool IsClickedOnMovableObjectContainer(MouseButtonEventArgs e)
        {
            // OriginalSource is the element actually hit, so a release landing on a child control
            // does not match the container.
            return Equals(e.OriginalSource, _container);
        }
    }
}
