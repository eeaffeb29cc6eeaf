/*
 * Fits a natural cubic spline through calibration points on the linear or log10 calculation axes
 * and evaluates it in both directions. CalculateCurve sorts the points by x and hands them to the
 * base class for rounding, axis conversion and extrapolation limits. It then rejects non-monotonic
 * data, and SplineInit solves for the second derivative at each point. CalcYFromX evaluates the
 * spline piece containing x, and CalcXFromY inverts the curve by a halving search over CalcYFromX,
 * so CalculateCurve must run first.
 */
using System;

namespace Nordanix.Analysis
{
    /// <summary>
    /// analyzer for cubic spline
    /// </summary>
    public class Cubic_Spline : CurveBase
    {
        /// <summary>
        /// b and v weight the next and previous second derivative in each row of the tridiagonal
        /// system; d is its right-hand side, overwritten during elimination; Q is the eliminated
        /// diagonal.
        /// </summary>
        double[] b; 
        double[] d;
        double[] Q;
        double[] v;
        /// <summary>
        /// AM[i] is the second derivative at point i, zero at both ends; AH[i] is the
        /// calculation-axis width of the interval ending at point i.
        /// </summary>
        double[] AM; 
        double[] AH;
        
        /// <summary>
        /// constructor
        /// </summary>
        public Cubic_Spline()
        {
        }
        /// <summary>
        /// overridden curve calculation function
        /// </summary>
        /// <param name="Y">y-values</param>
        /// <param name="X">x-values</param>
        /// <param name="count">#count of x or y-values</param>
        /// <param name="yAxis">log / linear y-axis</param>
        /// <param name="xAxis">log / linear x-axis</param>
        /// <param name="extrapolation">extrapolation bands (sorted by index 0(x) or 1(y))</param>
        public override void CalculateCurve(double[] Y, double[] X, int count, AxisType yAxis, AxisType xAxis, 
            double extrapolation)
        {
            this._sortY = false;
            // Sorting swaps elements of the caller's arrays in place, ascending by x, and
            // SetParameters then rounds those same arrays.
            this.SortData(ref Y, ref X);
            this._y = Y;
            this._x = X;
            this.SetParameters(Y, X, count, yAxis, xAxis, extrapolation);
            // Throws on repeated or non-monotonic x or y, which keeps every AH width nonzero for
            // SplineInit.
            this.MonotonyCheck();
            this.SplineInit();
        }
        /// <summary>
        /// calculates concentration from absorbtion
        /// </summary>
        /// <param name="Y">absorbtion</param>
        /// <param name="State">state of calculation</param>
        /// <returns>concentration</returns>
        protected override double CalcXFromY(double Y, out AnalysisStatus State)
        {
            
            State = AnalysisStatus.OK;
            
            // With XMin 0 and XMax 10, the half-span is 5.05 and the search starts at 5.05; the
            // search works on original x values.
            double R2SmPart1 = (ExtrapolationXMax * 1.01 - ExtrapolationXMin * 0.99) / 2.0;
            double R2SmValue1 = ExtrapolationXMin + R2SmPart1;
            double checkdist = Y - 0.00001;
            double checkdist2 = Y + 0.00001;
            double R2SmValue2 = 0.0;
            
            for (int i = 0; i < 200; i++)
            {
                R2SmValue2 = CalcYFromX(R2SmValue1, out State);
                if (checkdist < R2SmValue2 && R2SmValue2 < checkdist2)
                    return R2SmValue1;

                // The step halves before each move, so the first move above is 2.525, in a
                // direction set by whether y rises across the first two points.
                R2SmPart1 /= 2;
                if (Y > R2SmValue2)
                {
                    if (YValueOriginal(0) < YValueOriginal(1))
                        R2SmValue1 += R2SmPart1;
                    else
                        R2SmValue1 -= R2SmPart1;
                }
                else
                {
                    if (YValueOriginal(0) < YValueOriginal(1))
                        R2SmValue1 -= R2SmPart1;
                    else
                        R2SmValue1 += R2SmPart1;
                
                }
            }

            // After 200 misses, a Y outside the calibration y range returns an x just past the
            // limit, which GetXFromY clamps back to it; any other miss throws.
            if (YValueOriginal(0) < YValueOriginal(1))
            {
                if (Y < YValueOriginal(0))
                {
                    State = AnalysisStatus.Underflow;
                    return ExtrapolationXMin - 0.001;
                }
                else if (Y > YValueOriginal(Count - 1))
                {
                    State = AnalysisStatus.Overflow;
                    return ExtrapolationXMax + 0.001;
                }
            }
            else if (Y > YValueOriginal(0))
            {
                State = AnalysisStatus.Underflow;
                return ExtrapolationXMin - 0.001;
            }
            else if (Y < YValueOriginal(Count - 1))
            {
                State = AnalysisStatus.Overflow;
                return ExtrapolationXMax + 0.001;
            }
            throw new Exception("StandardCurveCannotCalculateConcentration");
        }
        /// <summary>
        /// initialization of spline components
        /// </summary>
        private void SplineInit()
        {
            b = new double[Count + 2];
            d = new double[Count + 2];
            Q = new double[Count + 2];
            v = new double[Count + 2];
            AM = new double[Count + 2];
            AH = new double[Count + 2];

            AM[0] = 0.0;
            AM[Count - 1] = 0.0;
            AH[1] = XValue(1) - XValue(0);
            for (int i = 1; i < Count - 1; i++)
            {
                AH[i + 1] = XValue(i + 1) - XValue(i);

                b[i] = AH[i + 1] / (AH[i + 1] + AH[i]);
                v[i] = 1.0 - b[i];
                d[i] = 6.0 * ((YValue(i + 1) - YValue(i)) / AH[i + 1] - (YValue(i) - YValue(i - 1)) / AH[i]) / (AH[i + 1] + AH[i]);
            }

            // Forward elimination of the Thomas algorithm; back substitution below fills AM from
            // Count-2 down to 1.
            Q[1] = 2.0;
            for (int i = 1; i < Count - 2; i++)
            {
                Q[i + 1] = 2.0 - b[i] * v[i + 1] / Q[i];
                d[i + 1] = d[i + 1] - d[i] * v[i + 1] / Q[i];
            }

            AM[Count - 2] = d[Count - 2] / Q[Count - 2];
            for (int i = Count - 3; i > 0; i--)
            {
                AM[i] = (d[i] - b[i] * AM[i + 1]) / Q[i];
            }
        }
        /// <summary>
        /// splines a given x-value
        /// </summary>
        /// <param name="X">value to intersect</param>
        /// <returns>dnY intersected value</returns>
        protected double Spline(double X)
        {
            double c;
            double SplM;
            double diff;
            double sqrdiff;
            double cubediff;
            int j = 0;
                        
            int i = 1;
            int k = Count;
            // Narrows to XValue(i-1) <= X < XValue(i); for x 0,1,2,3 and X 1.5 it ends with i 2. X
            // below the data keeps i at 1, and X at or above the last point gives Count-1, so the
            // end pieces extend outward.
            while (k - i > 1)
            {
                j = (k + i) / 2;

                if (XValue(j - 1) > X)
                    k = j;
                else
                    i = j;
            }
            SplM = AH[i];
            // a is the slope at the interval's left point and c the cubic coefficient, giving the
            // cubic expanded around XValue(i-1).
            double a = (YValue(i) - YValue(i - 1)) / SplM - (2.0 * AM[i - 1] + AM[i]) * SplM / 6.0;
            c = (AM[i] - AM[i - 1]) / (6.0 * SplM);
            diff = X - XValue(i - 1);
            sqrdiff = AM[i - 1] * diff * diff / 2.0;
            cubediff = c * diff * diff * diff;
            double y = YValue(i - 1) + a * diff + sqrdiff + cubediff;
            return y;
        }
        /// <summary>
        /// virtual curve function for y = f(x)
        /// </summary>
        /// <param name="X">x-value</param>
        /// <param name="State">state if operation succeeded</param>
        /// <returns>y-value</returns>
        protected override double CalcYFromX(double X, out AnalysisStatus State)
        {
            State = AnalysisStatus.OK;
            return ConvertPow_Y(Spline(ConvertLog_X(X)));
        }    
    }
}
