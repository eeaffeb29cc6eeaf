using System;
using System.Diagnostics;

namespace Nordanix.Analysis
{
    /// <summary>
    /// linear regression analysis
    /// </summary>
    public class LinearRegression : CurveBase
    {
        #region members
        /// <summary>
        /// Y-offset
        /// </summary>
        private double _yoffset;
        /// <summary>
        /// slope
        /// </summary>
        private double _slope;
        /// <summary>
        /// correlation coefficient
        /// </summary>
        private double _correlation;
        /// <summary>
        /// determination coefficient
        /// </summary>
        private double _determination;
        /// <summary>
        /// minimum correlation to check
        /// </summary>
        private double _minCorrel;
        /// <summary>
        /// flag to check correlation
        /// </summary>
        private bool _checkCorrel;
        #endregion
        /// <summary>
        /// constructor
        /// </summary>
        public LinearRegression()
        {
        }
        /// <summary>
        /// y-offset
        /// </summary>
        public double YOffset
        {
            // Reads return values rounded to six decimals, while the curve functions mix the
            // rounded YOffset with the unrounded _slope.
            get { return Math.Round(this._yoffset, 6); }
            set { this._yoffset = value; }
        }
        /// <summary>
        /// slope
        /// </summary>
        public double Slope
        {
            get { return Math.Round(this._slope, 6); }
            set { this._slope = value; }
        }
        /// <summary>
        /// correlation coefficient
        /// </summary>
        public double Correlation
        {
            get { return Math.Round(this._correlation, 6); }
            set { this._correlation = value; }
        }
        /// <summary>
        /// determination coefficient
        /// </summary>
        public double Determination
        {
            get { return Math.Round(this._determination, 6); }
            set { this._determination = value; }
        }
        /// <summary>
        /// minimum correlation to check
        /// </summary>
        public double MinimumCorrelation
        {
            get { return this._minCorrel; }
            set { this._minCorrel = SetValue(value); }
        }
        /// <summary>
        /// linear regression curve fit is valid (with correlation or not checked)
        /// </summary>
        public bool CurveValid
        {
            get
            {
                if (!this._checkCorrel)
                    return true;
                // Correlation is stored as a percentage (0..100), so MinimumCorrelation must be on
                // the same scale, e.g. 99.5.
                if (this.Correlation >= this.MinimumCorrelation)
                    return true;
                return false;
            }
        }
        /// <summary>
        /// check correlation of curve fit
        /// </summary>
        public bool CheckCorrelation
        {
            get { return this._checkCorrel; }
            set { this._checkCorrel = value; }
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
            // The points are sorted by x before the arrays are stored and rounded, so the caller's
            // arrays are reordered.
            this.SortData(ref Y, ref X);
            this.SetParameters(Y, X, count, yAxis, xAxis, extrapolation);
            this.CalcCurve();
        }
        /// <summary>
        /// virtual curve function for x = f(y)
        /// </summary>
        /// <param name="Y">y-value</param>
        /// <param name="State">state if operation succeeded</param>
        /// <returns>x-value</returns>
        protected override double CalcXFromY(double Y, out AnalysisStatus State)
        {
            State = AnalysisStatus.OK;
            // Inverts y = slope * x + offset on the calculation axes; a zero slope gives infinity
            // or NaN, which GetXFromY reports as Error.
            return ConvertPow_X((ConvertLog_Y(Y) - this.YOffset) / this._slope);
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
            return ConvertPow_Y((ConvertLog_X(X) * this._slope + this.YOffset));
        }
        /// <summary>
        /// calculates the linear regression calibration curve
        /// </summary>
        private void CalcCurve()
        {
            double sum1 = 0.0;
            double sum2 = 0.0;
            double sum3 = 0.0;
            double sum4 = 0.0;
            double sum5 = 0.0;

            try
            {
                for (int i = 0; i < this.Count; i++)
                {
                    sum1 += this.XValue(i);
                    sum2 += this.XValue(i) * this.XValue(i);
                    sum3 += this.YValue(i);
                    sum4 += this.YValue(i) * this.YValue(i);
                    sum5 += this.YValue(i) * this.XValue(i);
                }
                // Sxx = sum of x squared minus n times the mean squared; zero when all x values
                // are equal, which makes the slope infinite or NaN rather than throwing.
                double data = sum2 - (sum1 * sum1) / this.Count;
                double zu3 = sum5 - (sum1 * sum3) / this.Count;
                double zwei3 = sum4 - (sum3 * sum3) / this.Count;
                double det = zu3 * zu3 / data;
                double xe = sum1 / this.Count;
                double ye = sum3 / this.Count;
                // Least-squares slope Sxy / Sxx; e.g. points (0,1), (1,3), (2,5) give Sxy 4 and
                // Sxx 2, so the slope is 2 and the offset is 1.
                this.Slope = zu3 / data;
                this.YOffset = ye - xe * this._slope;
                this.Determination = det / zwei3;
                // r squared, taken as its square root and expressed as a percentage; e.g. a
                // determination of 0.9801 gives 99.0.
                this.Correlation = Math.Sqrt(Math.Abs(this.Determination)) * 100.0;

                Trace.WriteLine("LinReg Correlation: " + this.Correlation.ToString("0.000"));
            }
            catch (Exception e)
            {
                Trace.WriteLine("LinearRegression: CalcCurve: " + e.Message);
                throw new Exception("StandardCurveLinearRegressionCalcError");
            }
        }
    }

}
