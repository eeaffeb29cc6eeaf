using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace Nordanix.Analysis
{
    /// <summary>
    /// base class for analyzing calibration curves
    /// </summary>
    public abstract class CurveBase
    {
        #region members

        /// <summary>
        /// original y values, given by SetParameters
        /// </summary>
        protected double [] _y;
        /// <summary>
        /// original x values, given by SetParameters
        /// </summary>
        protected double[] _x;
        /// <summary>
        /// calculation y values using linear/log axis
        /// </summary>
        protected double[] _cy;
        /// <summary>
        /// calculation x values using linear/log axis
        /// </summary>
        protected double[] _cx;
        /// <summary>
        /// calculation back fit concentrations (same as XValue(idx) characteristics)
        /// </summary>
        private double[] _bx;
        /// <summary>
        /// analysis status
        /// </summary>
        private AnalysisStatus[] _bs;
        /// <summary>
        /// extrapolated lower y-limit
        /// </summary>
        private double _extraYMin;
        /// <summary>
        /// extrapolated upper y-limit
        /// </summary>
        private double _extraYMax;
        /// <summary>
        /// extrapolated lower x-limit
        /// </summary>
        private double _extraXMin;
        /// <summary>
        /// extrapolated upper x-limit
        /// </summary>
        private double _extraXMax;
        /// <summary>
        /// saves the chosen x-axis (linear / log)
        /// </summary>
        private AxisType _xAxis;
        /// <summary>
        /// saves the chosen y-axis (linear / log)
        /// </summary>
        private AxisType _yAxis;
        /// <summary>
        /// extrapolation chosen on [0..50%]
        /// </summary>
        private double _extra;
        /// <summary>
        /// count of calibration points (updated while calculating)
        /// </summary>
        private int _count;
        /// <summary>
        /// sorting index y-values first
        /// </summary>
        protected bool _sortY;
        /// <summary>
        /// default count of decimal places for rounding
        /// </summary>
        private int _decPlaces = 3;
        #endregion
        #region constructor
        /// <summary>
        /// constructor
        /// </summary>
        public CurveBase()
        {
        }
        #endregion
        /// <summary>
        /// virtual curve calculation routine (according to chosen sorting index x || y)
        /// </summary>
        /// <param name="Y">y-array of concentration values</param>
        /// <param name="X">x-array of calibration values</param>
        /// <param name="count">count of calibration values</param>
        /// <param name="yAxis">linear / log axis for y</param>
        /// <param name="xAxis">linear / log axis for x</param>
        /// <param name="extrapolation">extrapolation in percent</param>
        public abstract void CalculateCurve(double[] Y, double[] X, int count, AxisType yAxis, AxisType xAxis, double extrapolation);
        
        /// <summary>
        /// method to set parameters
        /// </summary>
        /// <param name="Y">y-array of concentration values</param>
        /// <param name="X">x-array of calibration values</param>
        /// <param name="count">count of calibration values</param>
        /// <param name="yAxis">linear / log axis for y</param>
        /// <param name="xAxis">linear / log axis for x</param>
        /// <param name="extrapolation">extrapolation in percent</param>
        public void SetCurveParameters(double[] Y, double[] X, int count, AxisType yAxis, AxisType xAxis, double extrapolation)
        {
            // Forwards to SetParameters only: no sorting, monotony check or fitting is done, so
            // the arrays must already be in the order the derived curve expects.
            this.SetParameters(Y, X, count, yAxis, xAxis, extrapolation);
        }
        /// <summary>
        /// virtual method for calculating x given y
        /// </summary>
        /// <param name="Y">y-axis value</param>
        /// <param name="State">state in calculation</param>
        /// <returns>x-value</returns>
        protected abstract double CalcXFromY(double Y, out AnalysisStatus State);
        /// <summary>
        /// virtual method for calculating y given x
        /// </summary>
        /// <param name="X">x-axis value</param>
        /// <param name="State">state in calculation</param>
        /// <returns>y-value</returns>
        protected abstract double CalcYFromX(double X, out AnalysisStatus State);
        /// <summary>
        /// wrapper to virtual method for converting given Y- into X-value
        /// </summary>
        /// <param name="Y">y value to insert</param>
        /// <param name="State">analysis status in calculation</param>
        /// <returns>x-value</returns>
        public double GetXFromY(double Y, out AnalysisStatus State)
        {
            double ret;

            try
            {
                // A NaN result is routed through the catch so it reports Error and returns NaN,
                // the same as an exception thrown by the curve function.
                ret = CalcXFromY(Y, out State);
                if (Double.IsNaN(ret))
                    throw new Exception();
            }
            catch
            {
                State = AnalysisStatus.Error;
                return Double.NaN;
            }

            // Results outside the extrapolated range are clamped to the nearest limit and flagged;
            // e.g. with limits 0.5..10.5, a result of 12 returns 10.5 with Overflow.
            if (ret < this.ExtrapolationXMin)
            {
                State = AnalysisStatus.Underflow;
                return this.ExtrapolationXMin;
            }
            else if (ret > this.ExtrapolationXMax)
            {
                State = AnalysisStatus.Overflow;
                return this.ExtrapolationXMax;
            }
            else if (ret >= this.ExtrapolationXMin && ret < this.GetMinX)
                State = AnalysisStatus.Extrapolated;
            else if (ret <= this.ExtrapolationXMax && ret > this.GetMaxX)
                State = AnalysisStatus.Extrapolated;
            // In-range results are rounded to the default three decimal places; a State set by the
            // curve function is kept unless a range rule overrides it.
            return this.SetValue(ret);
        }
        /// <summary>
        /// wrapper to virtual method for converting given X- into Y-value
        /// </summary>
        /// <param name="X">x value to insert</param>
        /// <param name="State">analysis status in calculation</param>
        /// <returns>y-value</returns>
        public double GetYFromX(double X, out AnalysisStatus State)
        {
            double ret;
            
            try
            {
                // Unlike GetXFromY, a NaN result is not turned into Error here; it passes on to
                // the range checks and SetValue, which maps NaN to 0.
                ret = CalcYFromX(X, out State);
            }
            catch
            {
                State = AnalysisStatus.Error;
                return Double.NaN;
            }

            // The range test uses the input X, not the result, and out-of-range results are
            // returned unclamped and unrounded.
            if (X < this.ExtrapolationXMin)
            {
                State = AnalysisStatus.Underflow;
                return ret;
            }
            else if (X > this.ExtrapolationXMax)
            {
                State = AnalysisStatus.Overflow;
                return ret;
            }
            else if (X > this.ExtrapolationXMin && X < this.GetMinX)
                State = AnalysisStatus.Extrapolated;
            else if (X < this.ExtrapolationXMax && X > this.GetMaxX)
                State = AnalysisStatus.Extrapolated;
            return this.SetValue(ret);
        }
        /// <summary>
        /// Extrapolation in percent (0 - 50% both sides)
        /// </summary>
        public double Extrapolation
        {
            get { return _extra; }
            // Rounded to three decimals; the value is not restricted to 0..50 here, and NaN
            // becomes 0.
            set { _extra = SetValue(value); }
        }
        /// <summary>
        /// get lower x-value of extrapolated ranges (same as ExtrapolationXMin)
        /// </summary>
        public double GetExtrapolationXMin
        {
            get { return this.ExtrapolationXMin; }
        }
        #region extrapolation max/min
        /// <summary>
        /// lower x-value of extrapolated range (same as GetExtrapolationXMin)
        /// </summary>
        protected double ExtrapolationXMin
        {
            get { return _extraXMin; }
            // All four extrapolation limits are stored rounded to four decimals, so range
            // comparisons use the rounded limits.
            set { _extraXMin = Math.Round(value, 4); }
        }
        /// <summary>
        /// get lower y-value of extrapolated ranges (same as ExtrapolationYMin)
        /// </summary>
        public double GetExtrapolationYMin
        {
            get { return this.ExtrapolationYMin; }
        }
        /// <summary>
        /// lower y-value of extrapolated range (same as GetExtrapolationYMin)
        /// </summary>
        protected double ExtrapolationYMin
        {
            get { return _extraYMin; }
            set { _extraYMin = Math.Round(value, 4); }
        }
        /// <summary>
        /// get upper x-value of extrapolated ranges (same as ExtrapolationXMax)
        /// </summary>
        public double GetExtrapolationXMax
        {
            get { return this.ExtrapolationXMax; }
        }
        /// <summary>
        /// upper x-value of extrapolated range (same as GetExtrapolationXMax)
        /// </summary>
        protected double ExtrapolationXMax
        {
            get { return _extraXMax; }
            set { _extraXMax = Math.Round(value, 4); }
        }
        /// <summary>
        /// get upper y-value of extrapolated ranges (same as ExtrapolationYMax)
        /// </summary>
        public double GetExtrapolationYMax
        {
            get { return this.ExtrapolationYMax; }
        }
        /// <summary>
        /// upper y-value of extrapolated range (same as GetExtrapolationYMax)
        /// </summary>
        protected double ExtrapolationYMax
        {
            get { return _extraYMax; }
            set { _extraYMax = Math.Round(value, 4); }
        }
        #endregion
        /// <summary>
        /// calculates rsquare
        /// </summary>
        /// <returns>rsquare</returns>
        public virtual double RSquare()
        {
            double SumDiffSqrd = 0.0;
            double Sum1 = 0.0;
            double SumData = 0.0;
            double R2 = 0.0;
            double Data = 0.0;
            double Calc = 0.0;

            try
            {
                for (int i = 0; i < this.Count; i++)
                {
                    AnalysisStatus State;
                    // Compares the fitted value with the calibration y on the calculation (log or
                    // linear) axis; XValue is already on the log axis, so it is converted back
                    // before calling GetYFromX.
                    Calc = ConvertLog_Y(GetYFromX(ConvertPow_X(XValue(i)), out State));
                    SumData += this.YValue(i);
                    SumDiffSqrd += (this.YValue(i) - Calc) * (this.YValue(i) - Calc);
                    Sum1 += this.YValue(i) * this.YValue(i);
                }
                // Sum of squared Y minus n times the squared mean, used as the
                // denominator; if it is zero, the result is infinity or NaN rather than an
                // exception.
                Data = Sum1 - (SumData * SumData) / this.Count;
                // Example: residual sum 0.02 with denominator 2.0 gives 1 - 0.02 / 2.0 = 0.99.
                R2 = 1.0 - SumDiffSqrd / Data;
                Trace.WriteLine("RSquared: " + R2.ToString("0.0000"));
                return R2;
            }
            catch (Exception e)
            {
                Trace.WriteLine("RSquare: Error : " + e.Message);
            }
            return Double.NaN;
        }
        /// <summary>
        /// set calibration parameters
        /// </summary>
        /// <param name="Y">y-values array</param>
        /// <param name="X">x-values array</param>
        /// <param name="count">count of calibration points</param>
        /// <param name="yAxis">y-axis (linear / log)</param>
        /// <param name="xAxis">x-axis (linear / log)</param>
        /// <param name="extrapolation">extrapolation in percent</param>
        protected void SetParameters(double[] Y, double[] X, int count, AxisType yAxis, AxisType xAxis, 
                                     double extrapolation)
        {
            // Stores references, not copies: the rounding below changes the caller's arrays in
            // place.
            this._y = Y;
            this._x = X;

            // Iterates Y.Length, not count, so X must be at least as long as Y; all of Y and X is
            // rounded to five decimals, even entries beyond count.
            for (int i = 0; i < Y.Length; ++i)
            {
                this._y[i] = SetValue(this._y[i], 5);
                this._x[i] = SetValue(this._x[i], 5);
            }

            this._xAxis = xAxis;
            this._yAxis = yAxis;
            this._count = count;
            // Must be set before SetExtrapolation, which reads _extra; the array allocations must
            // come before SetCalcValues, which fills them.
            this.Extrapolation = extrapolation;
            this._cx = new double[_count];
            this._cy = new double[_count];
            this._bx = new double[_count];
            this._bs = new AnalysisStatus[_count];
            this.SetCalcValues();
            this.SetExtrapolation();            
        }
        #region max/min values
        /// <summary>
        /// maximum y-value
        /// </summary>
        private double GetMaxY
        {
            get
            {
                // Uses only the first and last points, so the result is the true extreme only for
                // monotonic data; requires Count >= 1.
                if (this._y[0] > this._y[Count - 1])
                    return this._y[0];
                return this._y[Count - 1];
            }
        }
        /// <summary>
        /// minimum y-value
        /// </summary>
        private double GetMinY
        {
            get
            {
                if (this._y[0] < this._y[Count - 1])
                    return this._y[0];
                return this._y[Count - 1];
            }
        }
        /// <summary>
        /// maximum x-value
        /// </summary>
        private double GetMaxX
        {
            get
            {
                if (this._x[0] > this._x[Count - 1])
                    return this._x[0];
                return this._x[Count - 1];
            }
        }
        /// <summary>
        /// minimum x-value
        /// </summary>
        private double GetMinX
        {
            get
            {
                if (this._x[0] < this._x[Count - 1])
                    return this._x[0];
                return this._x[Count - 1];
            }
        }
        #endregion
        /// <summary>
        /// applies extrapolation for all limits
        /// </summary>
        protected void SetExtrapolation()
        {
            // On a log x-axis this is the span of the log values; e.g.
            // linear x 1..11 at 10% gives diff = 10 * 0.1 = 1, so the limits are 0 and 12.
            double diff = Math.Abs(ConvertLog_X(this._x[0]) - ConvertLog_X(this._x[this.Count - 1])) * this._extra / 100.0;

            if (this._x[0] < this._x[this.Count - 1])
            {
                ExtrapolationXMin = ConvertPow_X(ConvertLog_X(this._x[0]) - diff);
                ExtrapolationXMax = ConvertPow_X(ConvertLog_X(this._x[this.Count - 1]) + diff);
            }
            else
            {
                ExtrapolationXMin = ConvertPow_X(ConvertLog_X(this._x[this.Count - 1]) - diff);
                ExtrapolationXMax = ConvertPow_X(ConvertLog_X(this._x[0]) + diff);
            }

            // The y margin is a fraction of the y span on the calculation axis, applied to the
            // y limits on that axis and converted back with ConvertPow_Y.
            diff = (ConvertLog_Y(this.GetMaxY) - ConvertLog_Y(this.GetMinY)) * this._extra / 100.0;
            // Both branches assign the same limits.
            if (this._y[0] < this._y[this.Count - 1])
            {
                ExtrapolationYMin = ConvertPow_Y(ConvertLog_Y(GetMinY) - diff);
                ExtrapolationYMax = ConvertPow_Y(ConvertLog_Y(GetMaxY) + diff);
                return;
            }
            ExtrapolationYMin = ConvertPow_Y(ConvertLog_Y(GetMinY) - diff);
            ExtrapolationYMax = ConvertPow_Y(ConvertLog_Y(GetMaxY) + diff);
        }

        /// <summary>
        /// rounds a value to the default count of decimal places (NaN gives 0)
        /// </summary>
        /// <param name="d">value to round</param>
        /// <returns>rounded value</returns>
        protected double SetValue(double d)
        {
            return SetValue(d, _decPlaces);
        }
        /// <summary>
        /// rounds a value to the given count of decimal places (NaN gives 0)
        /// </summary>
        /// <param name="d">value to round</param>
        /// <param name="decplaces">count of decimal places</param>
        /// <returns>rounded value</returns>
        protected double SetValue(double d, int decplaces)
        {
            // NaN becomes 0 rather than propagating, so a failed calculation can look like a valid
            // zero.
            if (Double.IsNaN(d)) return 0;
            return Math.Round(d, decplaces);
        }
        /// <summary>
        /// count of calibration values (updated while SetParameters called)
        /// </summary>
        protected int Count
        {
            get { return this._count; }
            set { this._count = value; }
        }
        /// <summary>
        /// flag monotony check (if true)
        /// </summary>
        private bool _chkmonotony = true;
        /// <summary>
        /// flag monotony check (if true)
        /// </summary>
        public virtual bool CheckMonotony
        {
            get { return this._chkmonotony; }
            set { this._chkmonotony = value; }
        }
        #region axis functions        
        /// <summary>
        /// x-axis curve characteristics (linear or log10)
        /// </summary>
        public AxisType XAxis
        {
            get { return this._xAxis; }
            set { this._xAxis = value; }
        }
        /// <summary>
        /// y-axis curve characteristics (linear or log10)
        /// </summary>
        public AxisType YAxis
        {
            get { return this._yAxis; }
            set { this._yAxis = value; }
        }
        /// <summary>
        /// set calculation values for x/y -array(linear / log10 axis)
        /// </summary>
        protected void SetCalcValues()
        {
            for (int i = 0; i < this._count; i++)
            {
                this._cx[i] = this._x[i];
                this._cy[i] = this._y[i];
                this._bx[i] = 0.0;
                this._bs[i] = AnalysisStatus.OK;

                // Overwrites the plain copies made above; on a log axis a non-positive value gives
                // NaN or negative infinity from Math.Log10.
                this._cx[i] = ConvertLog_X(this._x[i]);
                this._cy[i] = ConvertLog_Y(this._y[i]);
            }
        }
        /// <summary>
        /// flag if y-values are increasing
        /// </summary>
        private bool _increasing = true;
        /// <summary>
        /// flag if array is increasing
        /// </summary>
        public bool IsIncreasing
        {
            get { return this._increasing; }
            set { this._increasing = value; }
        }
        /// <summary>
        /// checks monotony of a double [] array in decreasing or increasing order
        /// </summary>
        /// <param name="valueType">for error report X or Y</param>
        /// <param name="v">values to check</param>
        /// <returns>true/false</returns>
        private bool CheckInDecreasing(string valueType, double [] v)
        {
            bool bInc = true;
            double lastValue;

            // Direction is taken from the first and last points; any equal neighbours or a
            // reversal then throw, so data must be strictly monotonic over the first _count
            // entries.
            if (v[0] > v[_count - 1]) // decreased?
                bInc = false;
            lastValue = v[0];
            for (int i = 1; i < _count; i++)
            {
                if (bInc)
                {
                    if (lastValue >= v[i]) // after decreased?
                        throw new Exception("StandardCurve" + valueType + "ValueNotMonotonIncreasing");
                }
                else
                {
                    if (lastValue <= v[i]) // after increased?
                        throw new Exception("StandardCurve" + valueType + "ValueNotMonotonDecreasing");
                }
                lastValue = v[i];
            }
            return bInc;
        }
        /// <summary>
        /// checks if x and y-values strictly monoton
        /// </summary>
        protected void MonotonyCheck()
        {
            // IsIncreasing reflects y only; x is checked for strict monotony, but its direction is
            // ignored.
            this.IsIncreasing = CheckInDecreasing("Y", this._y);
            CheckInDecreasing("X", this._x);
     
        }
        #endregion
        /// <summary>
        /// sorts x/y-values considering _sortY (virtual for overriding)
        /// </summary>
        /// <param name="yy">y-values</param>
        /// <param name="xx">x-values</param>
        protected virtual void SortData(ref double[] yy, ref double[] xx)
        {
            double oldX = 0.0;
            double oldY = 0.0;

            // Bubble sort keeping each x with its y; the key is y when _sortY is set, otherwise x.
            // Equal keys keep their order, and the arrays are sorted in place, so the caller's
            // arrays change.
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
        #region retrieving values
        /// <summary>
        /// x-value at calibration position index
        /// </summary>
        /// <param name="index">0 <= index < count</param>
        /// <returns>x-value</returns>
        protected double XValue(int index)
        {
            // Out-of-range indices return 0 instead of throwing; the other index accessors do the
            // same.
            if (index < 0 || index >= this._count)
                return 0.0;
            return this._cx[index];
        }
        /// <summary>
        /// y-value at calibration position index
        /// </summary>
        /// <param name="index">0 <= index < count</param>
        /// <returns>y-value</returns>
        protected double YValue(int index)
        {
            if (index < 0 || index >= this._count)
                return 0.0;
            return this._cy[index];
        }
        /// <summary>
        /// original not converted x-value at calibration position index
        /// </summary>
        /// <param name="index">0 <= index < count</param>
        /// <returns>x-value</returns>
        protected double XValueOriginal(int index)
        {
            if (index < 0 || index >= this._count)
                return 0.0;
            return this._x[index];
        }
        /// <summary>
        /// original not converted y-value at calibration position index
        /// </summary>
        /// <param name="index">0 <= index < count</param>
        /// <returns>y-value</returns>
        protected double YValueOriginal(int index)
        {
            if (index < 0 || index >= this._count)
                return 0.0;
            return this._y[index];
        }
        #endregion
        #region back fit
        /// <summary>
        /// get x-value at backfit index
        /// </summary>
        /// <param name="index">backfit index</param>
        /// <returns>backfit x-value</returns>
        public double GetBackFit_X(int index)
        {
            if (index < 0 || index >= this._count)
                return 0.0;
            return this._bx[index];
        }
        /// <summary>
        /// get backfit state at index
        /// </summary>
        /// <param name="index">backfit index</param>
        /// <returns>backfit state</returns>
        public AnalysisStatus GetBackFit_State(int index)
        {
            if (index < 0 || index >= this._count)
                return AnalysisStatus.OK;
            return this._bs[index];
        }
        /// <summary>
        /// set calculated x value at backfit index
        /// </summary>
        /// <param name="index">backfit index</param>
        /// <param name="backfit">calculated x-value</param>
        /// <param name="state">analysis state</param>
        public void SetBackFit_X(int index, double backfit, AnalysisStatus state)
        {
            if (index < 0 || index >= this._count)
                return;
            // Backfit values are stored rounded to three decimals, regardless of the rounding used
            // for the calibration points.
            this._bx[index] = Math.Round(backfit, 3);
            this._bs[index] = state;
        }
        #endregion
        #region conversion functions (multi properties)
        /// <summary>
        /// converts a given value back from log10
        /// </summary>
        /// <param name="Y">applies to pow10(log10(Y)) -> resp. linear if no log10 selected</param>
        /// <returns>conversion result</returns>
        public double ConvertPow_Y(double Y)
        {
            if (YAxis == AxisType.linear)
                return Y;
            // Inverse of ConvertLog_Y on a log axis; e.g. 2 becomes 100.
            return Math.Pow(10.0, Y);
        }
        /// <summary>
        /// converts a given value back from log10
        /// </summary>
        /// <param name="X">applies to pow10(log10(X)) -> resp. linear if no log10 selected</param>
        /// <returns>conversion result</returns>
        public double ConvertPow_X(double X)
        {
            if (XAxis == AxisType.linear)
                return X;
            return Math.Pow(10.0, X);
        }
        /// <summary>
        /// converts a given y with log10 if not linear axis otherwise same value
        /// </summary>
        /// <param name="Y">value to convert</param>
        /// <returns>converted value</returns>
        public double ConvertLog_Y(double Y)
        {
            if (YAxis == AxisType.linear)
                return Y;
            return Math.Log10(Y);
        }
        /// <summary>
        /// converts a given x with log10 if not linear axis otherwise same value
        /// </summary>
        /// <param name="X">value to convert</param>
        /// <returns>converted value</returns>
        public double ConvertLog_X(double X)
        {
            if (XAxis == AxisType.linear)
                return X;
            return Math.Log10(X);
        }
        #endregion
        #region spline native imports
        /// <summary>
        /// MathAnal.dll CubicSpline
        /// </summary>
        /// <param name="count">count of values</param>
        /// <param name="xValues">x-values</param>
        /// <param name="yValues">y-values</param>
        /// <param name="yValue">y-value to intersect</param>
        /// <param name="res">result</param>
        /// <returns>return code</returns>
        [DllImport("mathanal.Dll")]
        public static extern Int16 CubicSpline(Int32 count, double [] xValues, double [] yValues, double yValue, out double res);
        /// <summary>
        /// MathAnal.dll FourParFitPar
        /// </summary>
        /// <param name="count">count of values</param>
        /// <param name="xValues">x-values</param>
        /// <param name="yValues">y-values</param>
        /// <param name="dA">parameter A</param>
        /// <param name="dB">parameter B</param>
        /// <param name="dC">parameter C</param>
        /// <param name="dD">parameter D</param>
        /// <returns>return code</returns>
        [DllImport("mathanal.Dll")]
        public static extern Int16 FourParFitPar(Int32 count, double[] xValues, double[] yValues, out double dA, out double dB, out double dC, out double dD);
        /// <summary>
        /// stellt klassenexterne Kurven-Funktion "Vierparameteranpassung" zur Verfügung
        /// </summary>
        /// <param name="A">parameter A</param>
        /// <param name="B">parameter B</param>
        /// <param name="C">parameter C</param>
        /// <param name="D">parameter D</param>
        /// <param name="Y">y-value</param>
        /// <param name="X">calculated x-value</param>
        /// <returns>return code</returns>
        [DllImport("mathanal.Dll", EntryPoint = "FourParFitCalcX", CharSet = CharSet.Auto)]
        public static extern Int16 FourParFitCalcX(double A, double B, double C, double D, double Y, out double X);
        #endregion
    }
}
