/*
 * Specializes the scan area for an optical step of 0.05625, deriving the selectable point counts
 * and step sizes from the current labware lot's well dimensions. RecalculateParams sets the point
 * and step ranges from the well's X length and Y width, and it enlarges the step when the well
 * would need more points than the configured maximum. RecalculateBounds then limits the point
 * counts for the step sizes currently chosen. For non-microplate labware under an ABSMethodFluoro
 * parent, it uses CalcMaxDimensions to shrink the usable size. Both methods do nothing until
 * labware has been received.
 */
using System;
using Apex.LabwareLib;
using Apex.Device.Methods;
using Apex.Extensibility.Interfaces;

namespace Apex.Device
{
    /// <summary>
    /// Summary description for DetectionAreaFluoro.
    /// </summary>
    public class DetectionAreaFluoro : DetectionArea
    {
        /// <summary>
        /// Optical resolution step
        /// </summary>
        public override double ResStep
        {
            get
            {
                // Returns a constant, so it gives the same value when read during base
                // construction.
                return 0.05625;
            }
        }

        #region Constructors
        /// <summary>
        /// basic constructor
        /// </summary>
        public DetectionAreaFluoro()
        {
        }

        public DetectionAreaFluoro(int xMax, int yMax, IDetectMethod parent)
            : base(xMax, yMax, parent)
        {

        }

        /// <summary>
        /// constructor with preset parameters "X", "Y", "XRes", "YRes"
        /// </summary>
        /// <param name="xMin">Minimum X position</param>
        /// <param name="xMax">Maximum X position</param>
        /// <param name="x">Default  X position</param>
        /// <param name="yMin">Minimum Y position</param>
        /// <param name="yMax">Maximum Y position</param>
        /// <param name="y">Default Y position</param>
        public DetectionAreaFluoro(int xMin, int xMax, int x, int yMin, int yMax, int y, IDetectMethod parent)
            : base(xMin, xMax, x, yMin, yMax, y, parent)
        { }
        #endregion  

        #region Private methods
        protected override void RecalculateBounds()
        {
            if (_lbw == null)
                return;
            double xLength, yLength;
            if ((Apex.LabwareLib.Labware.GetPlateFormat(_lbw) & PlateFormats.Microplate) != 0)
            {
                xLength = _lbw.CurrentLabwareLot.WellLength_X;
                yLength = _lbw.CurrentLabwareLot.WellWidth_Y;
            }
            else
                CalcMaxDimensions(_lbw, out xLength, out yLength);

            // Counts the points that fit at the chosen step, truncates them, then caps them by the
            // configured maximum; a width of 6.96 at YRes 0.5 gives (int)(69.6 / 0.5) = 139.
            int iYPointMax = (int)(yLength * 10 / (double)(_yRes));
            if (iYPointMax > _maxPointsY)
                iYPointMax = _maxPointsY;

            int iXPointMax = (int)(xLength * 10 / (double)(_xRes));
            if (iXPointMax > _maxPointsX)
                iXPointMax = _maxPointsX;
            // In square mode both limits drop to the smaller one, so 139 and 120 become 120 and
            // 120.
            if (!_allowAsymSelection)
            {
                if (iXPointMax > iYPointMax)
                    iXPointMax = iYPointMax;
                if (iYPointMax > iXPointMax)
                    iYPointMax = iXPointMax;
            }
            // Only the upper limit changes; the lower bound stays at one point.
            _x.RefreshRange(1, iXPointMax);
            _y.RefreshRange(1, iYPointMax);
        }

        protected override void RecalculateParams()
        {
            if (_lbw == null)
                return;
            double yStep, yMax, xStep, xMax;
            int iResDivider = 2;
            // Counts the points the well would need at the finest step; if that exceeds the
            // maximum, the step grows to the smallest ResStep multiple that fits. For an X length
            // of 6.96 and a maximum of 200, 69.6 / 0.05625 gives 1237 points, which is too many,
            // so ceil(69.6 / 11.25) = 7 and xStep = 0.39375.
            int iCurrentPointsX = (int)(_lbw.CurrentLabwareLot.WellLength_X * 10 / ResStep);
            if (iCurrentPointsX <= _maxPointsX)
                xStep = ResStep;
            else
            {
                iCurrentPointsX = _maxPointsX;
                xStep = Math.Round(Math.Ceiling(_lbw.CurrentLabwareLot.WellLength_X * 10 / (ResStep * iCurrentPointsX)) * ResStep, 5);
            }
            int iCurrentPointsY = (int)(_lbw.CurrentLabwareLot.WellWidth_Y * 10 / ResStep);
            if (iCurrentPointsY <= _maxPointsY)
                yStep = ResStep;
            else
            {
                iCurrentPointsY = _maxPointsY;
                yStep = Math.Round(Math.Ceiling(_lbw.CurrentLabwareLot.WellWidth_Y * 10 / (ResStep * iCurrentPointsY)) * ResStep, 5);
            }
            // The largest step is half the scaled length, rounded up to a ResStep multiple, which
            // keeps at least two points; for 6.96, ceil(69.6 / 0.1125) = 619 and xMax = 34.81875.
            xMax = Math.Round(Math.Ceiling(_lbw.CurrentLabwareLot.WellLength_X * 10 / (ResStep * iResDivider)) * ResStep, 5);
            yMax = Math.Round(Math.Ceiling(_lbw.CurrentLabwareLot.WellWidth_Y * 10 / (ResStep * iResDivider)) * ResStep, 5);
            // Recounts the points with the chosen step, so (int)(69.6 / 0.39375) = 176, then caps
            // them by the maximum again.
            iCurrentPointsX = (int)(_lbw.CurrentLabwareLot.WellLength_X * 10 / xStep);
            iCurrentPointsY = (int)(_lbw.CurrentLabwareLot.WellWidth_Y * 10 / yStep);
            if (iCurrentPointsX > _maxPointsX)
                iCurrentPointsX = _maxPointsX;
            if (iCurrentPointsY > _maxPointsY)
                iCurrentPointsY = _maxPointsY;
            // Square mode evens out both axes: the point counts drop to the smaller value and the
            // largest steps rise to the larger one.
            if (!_allowAsymSelection)
            {
                if (iCurrentPointsX > iCurrentPointsY)
                    iCurrentPointsX = iCurrentPointsY;
                if (iCurrentPointsY > iCurrentPointsX)
                    iCurrentPointsY = iCurrentPointsX;
                if (xMax < yMax)
                    xMax = yMax;
                if (yMax < xMax)
                    yMax = xMax;
            }
            // Point ranges are refreshed first and step ranges last; the callers then run
            // RecalculateBounds to narrow the point ranges to the steps currently selected.
            X.RefreshRange(1, iCurrentPointsX);
            Y.RefreshRange(1, iCurrentPointsY);
            XRes.RefreshRange(xStep, xMax);
            YRes.RefreshRange(yStep, yMax);

        }
        /// <summary>
        /// Returns the usable size through the out parameters, with true when a capped square size
        /// replaced the well dimensions.
        /// </summary>
        private bool CalcMaxDimensions(ILabware lw, out double WellLength, out double WellWidth)
        {
            if (_parent != null && _parent is ABSMethodFluoro)
            {

                // The fixed limits are pulled inward by minDistance, so 8.049 becomes 7.999 and
                // 0.574 becomes 0.624. Each candidate is twice the distance from a well coordinate
                // to a limit: Well1_Y is measured against the plate's Y length and Well3_Y against
                // the low limits. The smallest candidate becomes the cap.
                double minDistance = 0.05;
                double xMax = 8.049 - minDistance;
                double yMax = 7.973 - minDistance;
                double xMin = 0.574 + minDistance;
                double yMin = 0.649 + minDistance;
                double xMax1 = (lw.CurrentLabwareLot.Well1_Y - (lw.PlateLength_Y - xMax)) * 2;
                double yMax1 = (lw.CurrentLabwareLot.Well3_Y - yMin) * 2;
                double xMax2 = (lw.CurrentLabwareLot.Well1_Y - (lw.PlateLength_Y - yMax)) * 2;
                double yMax2 = (lw.CurrentLabwareLot.Well3_Y - xMin) * 2;
                if (xMax1 > xMax2)
                    xMax1 = xMax2;
                if (yMax1 > yMax2)
                    yMax1 = yMax2;
                if (xMax1 > yMax1)
                    xMax1 = yMax1;
                // Only a well longer than the cap is replaced, and then by a square of the cap on
                // both axes; otherwise the well's own length and width are returned.
                if (lw.CurrentLabwareLot.WellLength_X > xMax1)
                {
                    WellLength = xMax1;
                    WellWidth = xMax1;
                    return true;
                }
            }
            WellLength = lw.CurrentLabwareLot.WellLength_X;
            WellWidth = lw.CurrentLabwareLot.WellWidth_Y;
            return false;
        }

        #endregion
    }
}
