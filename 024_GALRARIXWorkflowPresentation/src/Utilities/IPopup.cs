using System;
using System.Windows;
using System.Windows.Controls.Primitives;

namespace GALRARIX.Workflow.Presentation.Utilities
{
    /// <summary>
    /// Interface of the stardart Popup.
    /// </summary>
    public interface IPopup
    {
        /// <summary>
        /// Opened event.
        /// </summary>
        event EventHandler Opened;

        /// <summary>
        /// Gets/Sets CustomPopupPlacementCallback.
        /// </summary>
        CustomPopupPlacementCallback CustomPopupPlacementCallback { get; set; }

        /// <summary>
        /// Change visibillity for the close, questions etc.
        /// </summary>
        /// <param name="quadrant">
        /// Quadrant number.
        /// </param>
        /// <param name="isVisible">
        /// Is visible.
        /// </param>
        void SetQuadrantVisibility(int quadrant, bool isVisible);

        /// <summary>
        /// Gets relative popup position.
        /// </summary>
        /// <returns>
        /// Relative popup position.
        /// </returns>
        Point GetRelativePopedUpPosition();
    }
}
