using System;
using System.Diagnostics;

namespace Nordanix.Analysis
{
    /// <summary>
    /// analyzer for four parameter fit
    /// </summary>
    public class FourParameterFit : CurveBase
    {
        /// <summary>
        /// fit parameter A
        /// </summary>
        private double _dA;
        /// <summary>
        /// fit parameter B
        /// </summary>
        private double _dB;
        /// <summary>
        /// fit parameter C
        /// </summary>
        private double _dC;
        /// <summary>
        /// fit parameter D
        /// </summary>
        private double _dD;
        
        /// <summary>
        /// constructor
        /// </summary>
        public FourParameterFit()
        {
        }
        /// <summary>
        /// parameter dA
        /// </summary>
        public double Parameter_A
        {
            get { return this._dA; }
            set { this._dA = Math.Round(value, 6); }
        }
        /// <summary>
        /// parameter dB
        /// </summary>
        public double Parameter_B
        {
            get { return this._dB; }
            set { this._dB = Math.Round(value, 6); }
        }
        /// <summary>
        /// parameter dC
        /// </summary>
        public double Parameter_C
        {
            get { return this._dC; }
            set { this._dC = Math.Round(value, 6); }
        }
        /// <summary>
        /// parameter dD
        /// </summary>
        public double Parameter_D
        {
            get { return this._dD; }
            set { this._dD = Math.Round(value, 6); }
        }
        /// <summary>
        /// interface function for curve calculation
        /// </summary>
        /// <param name="Y">y-array</param>
        /// <param name="X">x-array</param>
        /// <param name="count">count of y- and x-values</param>
        /// <param name="yAxis">linear/log10 axis for y</param>
        /// <param name="xAxis">linear/log10 axis for x</param>
        /// <param name="extrapolation">extrapolation in percent [0..50%]</param>
        public override void CalculateCurve(double[] Y, double[] X, int count, AxisType yAxis, AxisType xAxis, 
            double extrapolation)
        {
            this._sortY = false;
            this.SortData(ref Y, ref X);
            this.SetParameters(Y, X, count, yAxis, xAxis, extrapolation);
            // Passes the sorted, rounded arrays, which are the same arrays as _x and _y, on their
            // original (non-log) values; the axis settings are not applied to the fit.
            this.CalcCurve(Y, X);
        }
        /// <summary>
        /// interface function sorting x and y values
        /// </summary>
        /// <param name="yy">y-values</param>
        /// <param name="xx">x-values</param>
        protected override void SortData(ref double[] yy, ref double[] xx)
        {
            double oldX = 0.0;
            double oldY = 0.0;

            for (int i = 0; i < xx.Length; i++)
            {
                for (int j = 0; j < xx.Length - 1; j++)
                {
                    if ((this._sortY && yy[j] > yy[j + 1]) || // check both, sorting depends on _sortY
                        (!this._sortY && xx[j] > xx[j + 1]))  // sorting index is different for each measurement
                    {
                        oldX = xx[j];
                        oldY = yy[j];
                        xx[j] = xx[j + 1];
                        yy[j] = yy[j + 1];
                        xx[j + 1] = oldX;
                        yy[j + 1] = oldY;
                    }
                }
            }
        }
        /// <summary>
        /// calculating concentration from measured absorbtion
        /// </summary>
        /// <param name="Y">measured absorbtion</param>
        /// <param name="State">state of operation</param>
        /// <returns>calculated concentration</returns>
        protected override double CalcXFromY(double Y, out AnalysisStatus State)
        {
            State = AnalysisStatus.OK;
            double X = 0.0;
            short rc = FourParFitCalcX(this.Parameter_A, this.Parameter_B, this.Parameter_C, this.Parameter_D,
                Y, out X);

            // The native return codes 1000 and 1001 are mapped to Overflow or Underflow depending
            // on whether y rises; any other nonzero code throws.
            if (rc == 1000)
            {
                if (YValueOriginal(0) < YValueOriginal(1))
                {
                    State = AnalysisStatus.Overflow;
                    return ExtrapolationXMax + 0.001;
                }
                else
                {
                    State = AnalysisStatus.Underflow;
                    return ExtrapolationXMin - 0.001;
                }
            }
            else if (rc == 1001)
            {
                if (YValueOriginal(0) < YValueOriginal(1))
                {
                    State = AnalysisStatus.Underflow;
                    return ExtrapolationXMin - 0.001;
                }
                else
                {
                    State = AnalysisStatus.Overflow;
                    return ExtrapolationXMax + 0.001;
                }

            }
            else if (rc != 0)
                throw new Exception("StandardCurveCannotCalculateConcentration");
            // This result is not rounded here; GetXFromY rounds it and applies the range rules.
            return X;
        }
        /// <summary>
        /// interface function for calculation of absorbtion from concentration
        /// </summary>
        /// <param name="X">concentration</param>
        /// <param name="State">state of operation</param>
        /// <returns>calculated absorbtion</returns>
        protected override double CalcYFromX(double X, out AnalysisStatus State)
        {
            State = AnalysisStatus.OK;
            // Four-parameter logistic: y = (A - D) / ((x/C)^B + 1) + D. It gives A at x = 0 and
            // approaches D for large x when B > 0; a C of 0 divides by zero.
            return (Parameter_A - Parameter_D) / 
                (Math.Pow(X / Parameter_C, Parameter_B) + 1.0) + Parameter_D;
        }
        /// <summary>
        /// calculates the 4-Parameter-Fit parameters with native dll
        /// </summary>
        /// <param name="Y">y-array</param>
        /// <param name="X">x-array</param>
        private void CalcCurve(double[] Y, double[] X)
        {
            try
            {
                // Fills the fields directly, so the six-decimal rounding in the property setters
                // is bypassed.
                Int16 rc = CurveBase.FourParFitPar(this.Count, X, Y, out this._dA, out this._dB, out this._dC, out this._dD);
                if (rc != 0)
                    throw new Exception("StandardCurveLinearRegressionCalcError");
            }
            catch (Exception e)
            {
                // Failures are traced and passed on to the caller.
                Trace.WriteLine("FourParameterFit: CalcCurve: " + e.Message);
                throw;
            }
        }
    }
}
