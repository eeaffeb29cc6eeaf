using System;

namespace Nordanix.Analysis
{
    /// <summary>
    /// point to point analysis
    /// </summary>
    public class PointToPoint : CurveBase
    {
        /// <summary>
        /// constructor
        /// </summary>
        public PointToPoint()
        {
        }
        /// <summary>
        /// general curve calculation function for p2p
        /// </summary>
        /// <param name="Y">y-values</param>
        /// <param name="X">x-values</param>
        /// <param name="count">#count of values</param>
        /// <param name="yAxis">log10-/linear y-axis</param>
        /// <param name="xAxis">log10-/linear x-axis</param>
        /// <param name="extrapolation">extrapolation depending on sorted index</param>
        public override void CalculateCurve(double[] Y, double[] X, int count, AxisType yAxis, AxisType xAxis, 
            double extrapolation)
        {
            // Sorted by y rather than x, since concentration is looked up from the signal;
            // MonotonyCheck then requires x to be strictly monotonic as well.
            this._sortY = true;
            this.SortData(ref Y, ref X);
            this.SetParameters(Y, X, count, yAxis, xAxis, extrapolation);
            this.MonotonyCheck();
        }
        /// <summary>
        /// calculate concentration from measured absorbtion
        /// </summary>
        /// <param name="Y">absorbtion</param>
        /// <param name="State">virtual param returning status of op</param>
        /// <returns>calculated concentration value</returns>
        protected override double CalcXFromY(double Y, out AnalysisStatus State)
        {
            int actIndex = 0;
            int firstIndex = 0;
            int lastIndex = this.Count - 1;
            State = AnalysisStatus.OK;

            // Extrapolation Min/Max limits exactly
            if (Y == this.ExtrapolationYMin)
                firstIndex = 0;
            else if (Y == this.ExtrapolationYMax)
                lastIndex = Count - 1;
            // Direction comes from the first two original y values; requires Count >= 2.
            if (YValueOriginal(actIndex) < YValueOriginal(actIndex + 1))
            {
                for (actIndex = firstIndex; actIndex < lastIndex; actIndex++)
                {
                    // Picks the bracketing segment; a y beyond either end uses the outermost
                    // segment, so values outside the range are extrapolated linearly.
                    if (YValueOriginal(actIndex) <= Y && Y <= YValueOriginal(actIndex + 1) ||
                       actIndex == 0 && Y < YValueOriginal(actIndex) ||
                       actIndex == this.Count - 2 && (Y > YValueOriginal(actIndex + 1)))
                    {
                        break;
                    }
                }
            }
            else 
            { 
                for (actIndex = lastIndex - 1; actIndex >= firstIndex; actIndex--)
                {
                    if (YValueOriginal(actIndex + 1) <= Y && Y <= YValueOriginal(actIndex) ||
                       actIndex == lastIndex - 1 && Y < YValueOriginal(actIndex + 1) ||
                       actIndex == firstIndex && Y > YValueOriginal(actIndex))
                    {
                        break;
                    }
                }
            }
            // Linear interpolation on the calculation axes; e.g. y 0.5 between points (1, 0.2) and
            // (3, 0.8) gives x = 1 + 2 / 0.6 * 0.3 = 2.
            return ConvertPow_X(XValue(actIndex) + (XValue(actIndex + 1) - XValue(actIndex)) /
                (YValue(actIndex + 1) - YValue(actIndex)) * (ConvertLog_Y(Y) - YValue(actIndex)));
        }
        /// <summary>
        /// calculates absorbtion from concentration between two calibration points
        /// </summary>
        /// <param name="lowerY">lower limit</param>
        /// <param name="upperY">upper limit</param>
        /// <param name="lowerX">lower limit</param>
        /// <param name="upperX">upper limit</param>
        /// <param name="X">concentration</param>
        /// <returns>absorbtion</returns>
        private double CalcY(double lowerY, double upperY, double lowerX, double upperX, double X)
        {
            return lowerY + (upperY - lowerY) / (upperX - lowerX) * (X - lowerX);
        }
        /// <summary>
        /// calculates absorbtion from concentration
        /// </summary>
        /// <param name="X">concentration</param>
        /// <param name="State">analysis state</param>
        /// <returns>calculated absorbtion</returns>
        protected override double CalcYFromX(double X, out AnalysisStatus State)
        {
            State = AnalysisStatus.OK;
            // Out-of-range inputs return the x limit rather than a y value.
            if (X < this.ExtrapolationXMin)
            {
                State = AnalysisStatus.Underflow;
                return this.ExtrapolationXMin;
            }
            else if (X > this.ExtrapolationXMax)
            {
                State = AnalysisStatus.Overflow;
                return this.ExtrapolationXMax;
            }

            if (XValueOriginal(0) < XValueOriginal(Count - 1)) // ascending order
            {
                for (int i = 0; i < Count - 1; i++)
                {
                    // The condition mixes original x values with the original X, while
                    // interpolation uses converted values; the outer segments extend the line
                    // beyond the end points.
                    if (XValueOriginal(i) <= X && X <= XValueOriginal(i + 1) ||
                        (i == 0 && X < XValueOriginal(i) ||
                        i == Count - 2 && X > XValueOriginal(i)))
                    {
                        return ConvertPow_Y(CalcY(YValue(i), YValue(i + 1), XValue(i), XValue(i + 1), ConvertLog_X(X)));
                    }
                }
            }
            // descending order
            for (int i = 0; i < Count - 1; i++)
            {
                if (XValueOriginal(i) >= X && X >= XValueOriginal(i + 1) ||
                    (i == 0 && X > XValueOriginal(i) ||
                    i == Count - 2 && X < XValueOriginal(i)))
                {
                    return ConvertPow_Y(CalcY(YValue(i), YValue(i + 1), XValue(i), XValue(i + 1), ConvertLog_X(X)));
                }
            }
            throw new Exception("StandardCurveCannotCalculateConcentration");
        }
    }
}
