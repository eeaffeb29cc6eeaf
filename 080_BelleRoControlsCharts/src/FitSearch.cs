using System;
using System.Linq;
using System.Windows;

namespace BelleRo.Controls.Charts
{
    static class FitSearch
    {
        // Distance limit constants.  These describe the distance between two points which
        //  are required for the two points to be deemed a match (fit).  All distance values
        //  are expressed in screen pixels.
        //      ClickDistanceFactor:  The percentage of a marker's size to use as the distance
        //          limit.  Larger values make it easier to get a "fit", smaller values require
        //          that the points be closer than larger values.
        //      ClickDistanceMinimum:  The minimum allowed value in pixels for much a point
        //          along an axis must deviate from the target point along the same axis.
        private const double ClickDistanceFactor = 1.0;

        private const double ClickDistanceMinimum = 5.0;

        // Fitting limits for x and y.
        private static double s_xLimit = 1;
        private static double s_yLimit = 1;

        // Scale values for calculating pixel distance using pixel offset values
        private static double s_pixelToGraphXScaling = 1;
        private static double s_pixelToGraphYScaling = 1;

        // Search routine to find the best fit functions
        public static FitData BestFit(FitData first, FitData second)
        {
            // On a tie the second argument wins.
            return (first.FitValue < second.FitValue) ? first : second;
        }

        public static FitData BestFit(        
            FitData first,
            Point targetPoint,
            Point dataPoint)
        {
            // On a tie the new data point replaces first, so the last equal candidate is kept.
            FitData data = new FitData(_ComputeFitValue(targetPoint, dataPoint), dataPoint);
            return first.FitValue < data.FitValue ? first : data;
        }

        // Compute the fit value.  A lower value reflects a better fit.
        private static double _ComputeFitValue(Point target, Point fitPoint)
        {
            double deltaX = _XDistanceInPixels(target, fitPoint);
            double deltaY = _YDistanceInPixels(target, fitPoint);
            // Squared distance in pixels; no square root is taken, so it is compared against the
            // squared limit from _FitLimit. Example: dx 3, dy 4 gives 25.
            return (deltaX * deltaX + deltaY * deltaY);
        }

        /// <summary>
        /// Sets shared static state used by every later fit test. Example: a marker size of 3 gives
        /// max(3 * 1.0, 5) = 5 pixels per axis.
        /// </summary>
        public static void SetDistanceLimit(double xScaling, double yScaling, double markerSize)
        {
            s_pixelToGraphXScaling = xScaling;
            s_pixelToGraphYScaling = yScaling;
            // The limit is never below ClickDistanceMinimum, so small markers still get a 5-pixel
            // clickable radius.
            double limit = Math.Max(markerSize * ClickDistanceFactor, ClickDistanceMinimum);
            s_xLimit = limit;
            s_yLimit = limit;
        }

        public static bool IsInFitLimit(FitData data)
        {
            return data.FitValue < _FitLimit;
        }

        static double _FitLimit
        {
            get
            {
                // Sum of the squared per-axis limits; with both at 5 this is 50, about 7.07 pixels
                // of straight-line distance.
                return s_xLimit * s_xLimit + s_yLimit * s_yLimit;
            }
        }

        // Compute the distance in pixels from target point to the fit point
        private static double _XDistanceInPixels(Point targetPoint, Point dataPoint)
        {
            double deltaX = Math.Abs(targetPoint.X - dataPoint.X);
            // Scaling is graph units per pixel; a zero scaling makes the result infinite or NaN.
            return deltaX / s_pixelToGraphXScaling;
        }

        private static double _YDistanceInPixels(Point targetPoint, Point dataPoint)
        {
            double deltaY = Math.Abs(targetPoint.Y - dataPoint.Y);
            return deltaY / s_pixelToGraphYScaling;
        }

        public static bool IsPointInXLimit(Point targetPoint, Point dataPoint)
        {
            // The X test is strict and the Y test is inclusive, so a point exactly at the limit
            // passes only on Y.
            return _XDistanceInPixels(targetPoint, dataPoint) < s_xLimit;
        }

        public static bool IsPointInYLimit(Point targetPoint, Point dataPoint)
        {
            return _YDistanceInPixels(targetPoint, dataPoint) <= s_yLimit;
        }
    }
}
