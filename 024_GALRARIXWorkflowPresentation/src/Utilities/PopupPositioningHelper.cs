/*
 * Positions a popup beside its target and shows one of four arrow quadrants to match where it
 * landed. The constructor installs a custom placement callback and an Opened handler on the popup.
 * The callback offers four candidate positions shifted by PopupOffset. After opening, the handler
 * hides all quadrants and then turns on exactly one, chosen from the popup's position relative to
 * its target.
 */
using System.Windows;
using System.Windows.Controls.Primitives;

namespace GALRARIX.Workflow.Presentation.Utilities
{
    public class PopupPositioningHelper
    {

        private readonly IPopup _popup;

        public PopupPositioningHelper(IPopup popup, int offset)
        {
            _popup = popup;
            PopupOffset = offset;
            // Registered before the popup opens so that every later open uses these candidates.
            popup.CustomPopupPlacementCallback = CustomPopupPlacementCallback2;
            popup.Opened += PopupOnOpened;
        }

        public int PopupOffset { get; set; }

        /// <summary>
        /// WPF tries the returned placements in order. With a 100x30 target, a 200x80 popup and an
        /// offset of 10, the points are right (100,-10), left (-200,-10), top (-10,-80) and the
        /// last (-190,-80).
        /// </summary>
        private CustomPopupPlacement[] CustomPopupPlacementCallback2(Size popupSize, Size targetSize, Point offset)
        {
            //Right
            var rightPlacement = new CustomPopupPlacement(new Point(targetSize.Width, -PopupOffset), PopupPrimaryAxis.Horizontal);
            //Left
            var leftPlacement = new CustomPopupPlacement(new Point(-popupSize.Width, -PopupOffset), PopupPrimaryAxis.Horizontal);
            //Top
            var topPopupPlacement = new CustomPopupPlacement(new Point(-PopupOffset, -popupSize.Height), PopupPrimaryAxis.Vertical);
            // Like the top candidate, this one has a negative Y equal to the popup height, so it
            // also sits above the target, aligned to the left of it.
            var bottomPlacement = new CustomPopupPlacement(new Point(-popupSize.Width + PopupOffset, -popupSize.Height), PopupPrimaryAxis.Vertical);

            return new[] { rightPlacement, leftPlacement, topPopupPlacement, bottomPlacement };
        }

        private void PopupOnOpened(object sender, System.EventArgs eventArgs)
        {
            //To Display distinct popup arrows pointing to the correct quadrant
            _popup.SetQuadrantVisibility(1, false);
            // All four are hidden first, so only the quadrant chosen below remains visible.
            _popup.SetQuadrantVisibility(2, false);
            _popup.SetQuadrantVisibility(3, false);
            _popup.SetQuadrantVisibility(4, false);

            Point popupPoint = _popup.GetRelativePopedUpPosition();

            // With offset 10, a point at (100,-10) gives quadrant 4, (-200,-10) gives 3, and
            // (-10,-80) falls through to 2. Quadrant 1 needs X at least 0 and Y below -10.
            if (popupPoint.X >= 0 && popupPoint.Y >= -PopupOffset)
            {
                _popup.SetQuadrantVisibility(4, true);
            }
            else if (popupPoint.X < 0 && popupPoint.Y >= -PopupOffset)
            {
                _popup.SetQuadrantVisibility(3, true);
            }
            else if (popupPoint.X >= 0 && popupPoint.Y < 0)
            {
                _popup.SetQuadrantVisibility(1, true);
            }
            else
            {
                _popup.SetQuadrantVisibility(2, true);
            }
        }
    }
}
