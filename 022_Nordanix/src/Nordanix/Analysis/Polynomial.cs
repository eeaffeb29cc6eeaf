/*
 * Fits a polynomial standard curve by linear least squares and converts values between its two
 * axes. CalculateCurve has the base class sort and store the points, optionally checks monotony,
 * then CalcCurve solves the normal equations built in LLSqFit, with basis values from GetLVals,
 * through GaussJordan into _Params. CalcYFromX evaluates the polynomial, on log10 of X for a
 * logarithmic X axis, and CalcXFromY inverts it by a halving search. Order must be set before
 * fitting, because _order sizes every array used by the fit.
 */
using System;
using System.Diagnostics;

namespace Nordanix.Analysis
{
    public class Polynomial : CurveBase
    {
        /// <summary>
        /// _Params[k] multiplies x to the power k-1, so index 1 holds the constant term; after a
        /// fit, slot 0 holds a copy of the highest coefficient.
        /// </summary>
        private double[] _Params = null;
        private int _order = 3;

        public Polynomial()
            : base()
        {
            // 28 slots cover the largest _order (27 coefficients) addressed from index 1 without
            // index 0 being used for a coefficient.
            _Params = new double[28];
        }

        public override bool CheckMonotony
        {
            get { return base.CheckMonotony; }
            set { base.CheckMonotony = value; }
        }

        public double Parameter(int index)
        {
            return _Params[index];
        }

        /// <summary>
        /// Rounds to six decimals; the next fit replaces the whole array, so values set here are
        /// discarded then.
        /// </summary>
        public void ParameterSet(double Value, int index)
        {
            _Params[index] = Math.Round(Value, 6);
        }

        /// <summary>
        /// Exposes the degree while _order holds the coefficient count. Example: setting 2 gives
        /// _order 3; setting 30 gives 31, clamped to 27 and read back as 26; setting 0 gives 1,
        /// raised to 3 and read back as 2.
        /// </summary>
        public int Order
        {
            get { return (_order - 1); }
            set
            {
                _order = value + 1;
                if (_order > 26)
                {
                    _order = 27;
                }
                if (_order < 3)
                {
                    _order = 3;
                }
                Trace.WriteLine("Setting Polynomial Order to " + _order.ToString());
            }
        }

        /// <summary>
        /// The steps run in a fixed order: _sortY is cleared before SortData, the sorted arrays go
        /// to SetParameters, the optional check runs on the stored data, and only then is the fit
        /// made on _cy against X. Fit failures are traced, not thrown.
        /// </summary>
        public override void CalculateCurve(double[] Y, double[] X, int count, AxisType yAxis, AxisType xAxis, double extrapolation)
        {
            _sortY = false; 
            SortData(ref Y, ref X);
            SetParameters(Y, X, count, yAxis, xAxis, extrapolation);

            if (CheckMonotony)
            {
                MonotonyCheck(); 
            }

            CalcCurve(_cy, X);
        }

        protected override double CalcXFromY(double Y, out AnalysisStatus State)
        {
            // The search window runs from 0.99 × ExtrapolationXMin to 1.01 × ExtrapolationXMax,
            // and Acc is half its width. Example: limits 0 and 100 give Acc 50.5, a first X of
            // 50.5 and a next step of 25.25.
            double Acc = (ExtrapolationXMax * 1.01 - ExtrapolationXMin * 0.99) / 2;
            double X = ExtrapolationXMin + Acc;
            // A match needs the computed Y strictly inside Y ± 0.00001; UpLim holds the lower
            // bound and LowLim the upper one.
            double UpLim = Y - 0.00001;
            double LowLim = Y + 0.00001;

            State = AnalysisStatus.OK;

            double yTest = 0;
            // At most 200 halvings; each step moves X up or down depending on whether Y lies above
            // the computed value and on whether the first standard's Y is below the second's,
            // which sets the direction for the whole curve.
            for (int s = 0; s < 200; s++)
            {
                yTest = CalcYFromX(X, out State);

                if ((UpLim < yTest) && (yTest < LowLim))
                {
                    return X;
                }
                Acc /= 2;

                if (Y > yTest)
                {
                    if (YValueOriginal(0) < YValueOriginal(1))  //the slope of the curve is increasing
                    {
                        X += Acc;
                    }
                    else
                    {
                        X -= Acc;
                    }
                }
                else
                {
                    if (YValueOriginal(0) < YValueOriginal(1))  //the slope of the curve is increasing
                    {
                        X -= Acc;
                    }
                    else
                    {
                        X += Acc;
                    }
                }
            }

            //If it gets here that means no X value has been found that gives a Y value close to this Y, let's find out why:
            if (YValueOriginal(0) < YValueOriginal(1))  //the slope of the curve is increasing        
            {
                // Once no match was found, a Y beyond the first or last standard yields an under-
                // or overflow status and an X 0.001 past the matching extrapolation limit.
                if (Y < YValueOriginal(0))
                {
                    State = AnalysisStatus.Underflow;
                    return ExtrapolationXMin  - 0.001;
                }
                else if (Y > YValueOriginal(Count - 1))
                {
                    State = AnalysisStatus.Overflow;
                    return  ExtrapolationXMax + 0.001;
                }
            }
            // Reached for falling curves only; a rising curve whose Y lies within the standards
            // but was never matched goes on to the exception below.
            else if (Y > YValueOriginal(0))
            {
                State = AnalysisStatus.Underflow;
                return ExtrapolationXMin  - 0.001;
            }
            else if (Y < YValueOriginal(Count - 1))
            {
                State = AnalysisStatus.Overflow;
                return ExtrapolationXMax +0.001;
            }
            // Thrown for a Y inside the standards' range that 200 steps could not match.
            throw new Exception("StandardCurveCannotCalculateConcentration");
        }

        protected override double CalcYFromX(double X, out AnalysisStatus State)
        {
            State = AnalysisStatus.OK;
            double Sum = 0;
            double temp = 0;

            // Sums _Params[i]·t^(i-1), with t as X or log10 X, then passes the sum through the
            // base ConvertPow_Y. Example: coefficients 1, 2, 3 at X = 2 on a linear axis give 1 +
            // 2·2 + 3·4 = 17 before conversion.
            for (int i = _order; i > 0; --i)
            {
                temp = X;
                if (XAxis == AxisType.logarithmic)
                {
                    temp = Math.Log10(temp);
                }
                Sum += _Params[i] * Math.Pow(temp, i - 1);
            }
            return ConvertPow_Y(Sum);
        }

        private void CalcCurve(double[] Y, double[] X)
        {
            try
            {
                // On a singular system LLSqFit zeroes the coefficients and returns false; the
                // exception this leads to is caught below, so the caller is left with a zero curve
                // and no error.
                bool OK = LLSqFit(Count, X, Y);

                if (!OK)
                {
                    throw new Exception("StandardCurvePolynomialCalcError");
                }
                _Params[0] = _Params[_order];
            }
            catch (Exception ex)
            {
                Trace.WriteLine("Polynomial: CalcCurve: " + ex.Message);
            }
        }

        /// <summary>
        /// Writes each term's basis value at X into PFuncVal[1.._order]: func code 0 gives 1, code
        /// 1 gives X to power[i], and inv takes the reciprocal, keeping 0 as 0. With the settings
        /// from LLSqFit this is X^(i-1), so X = 3 with _order 3 gives 1, 3, 9.
        /// </summary>
        private void GetLVals(double X, double[] PFuncVal, long[] func, bool[] inv, double[] n, double[] power)
        {
            double val = 0;
            for (int i = 1; i <= _order; ++i)
            {
                long func_i = func[i];
                if (func_i == 0)
                    val = 1;
                else if (func_i == 1)
                    val = Math.Pow(X, power[i]);
                if (inv[i])
                {
                    if (val == 0)
                    {
                        PFuncVal[i] = 0;
                    }
                    else
                    {
                        PFuncVal[i] = 1 / val;
                    }
                }
                else
                    PFuncVal[i] = val;
            }
        }

        /// <summary>
        /// Builds the normal equations: SumD[i,j] sums φi·φj and Sump[i] sums y·φi over all points,
        /// where φi = x^(i-1) and x is log10 of X on a logarithmic axis. Row and column 0 stay
        /// unused, and GaussJordan leaves the coefficients in Sump.
        /// </summary>
        private bool LLSqFit(int count, double[] X, double[] Y)
        {
            int j;
            double[] Sump = new double[Count + 1];
            double[,] SumD = new double[_order + 1, _order + 1];
            double[] PFuncVal = new double[_order + 1];
            double[] n = new double[_order + 1];
            long[] func = new long[_order + 1];
            bool[] inv = new bool[_order + 1];
            double[] power = new double[_order + 1];
            _Params = new double[28];

            for (int i = 1; i <= _order; ++i)
            {
                func[i] = 1;
                power[i] = i - 1;
            }

            for (int k = 1; k <= count; ++k)
            {
                double ln_conc_val = X[k - 1];
                if (XAxis == AxisType.logarithmic)
                {
                    ln_conc_val = Math.Log10(ln_conc_val);
                }

                GetLVals(ln_conc_val, PFuncVal, func, inv, n, power);

                for (int i = 1; i <= _order; ++i)
                {
                    // Only the lower triangle is summed here; the loop below mirrors it, which
                    // holds because the matrix is symmetric.
                    for (j = 1; j <= i; ++j)
                        SumD[i, j] = SumD[i, j] + PFuncVal[i] * PFuncVal[j];
                    Sump[i] = Sump[i] + Y[k - 1] * PFuncVal[i];
                }
            }
            for (int i = 2; i <= _order; ++i)
            {
                for (j = 1; j < i; ++j)
                    SumD[j, i] = SumD[i, j];
            }
            // True means a zero pivot was met; the coefficients are then zeroed and failure is
            // reported.
            if (GaussJordan(SumD, _order + 1, Sump))
            {
                for (int i = 1; i <= _order; ++i)
                {
                    _Params[i] = 0;
                }
                return false;
            }

            for (int i = 1; i <= _order; ++i)
            {
                _Params[i] = Sump[i];
            }
            return true;
        }

        /// <summary>
        /// Solves A·x = b in place by Gauss-Jordan elimination with full pivoting over indices 1 to
        /// n-1, so n is the system size plus one. The solution is left in b; true is returned on an
        /// exactly zero pivot, false on success.
        /// </summary>
        private bool GaussJordan(double[,] A, int n, double[] b)
        {
            long l;
            long[] indxr = new long[n];
            long[] indxc = new long[n];
            long[] piv = new long[n];
            long icol = 0;
            long irow = 0;
            double pivinv;
            double big;
            double dum;

            // Picks the largest absolute entry among unpivoted rows and columns, with piv marking
            // used columns. Because the test is >= and big starts at 0, an all-zero remainder
            // still selects an entry, which the zero test below then rejects.
            for (int i = 1; i < n; ++i)
            {
                big = 0;
                for (int j = 1; j < n; ++j)
                {
                    if (piv[j] != 1)
                    {
                        for (int k = 1; k < n; ++k)
                        {
                            if (piv[k] == 0)
                            {
                                if (Math.Abs(A[j, k]) >= big)
                                {
                                    big = Math.Abs(A[j, k]);
                                    irow = j;
                                    icol = k;
                                }
                            }
                        }
                    }
                }
                ++(piv[icol]);
                if (irow != icol)
                {
                    for (l = 1; l < n; ++l)
                    {
                        dum = A[irow, l];
                        A[irow, l] = A[icol, l];
                        A[icol, l] = dum;
                    }
                    dum = b[irow];
                    b[irow] = b[icol];
                    b[icol] = dum;
                }
                indxr[i] = irow;
                indxc[i] = icol;
                if (A[icol, icol] == 0.0)
                    return true;
                // Scales the pivot row so the pivot becomes 1, then removes that column from every
                // other row, updating b the same way.
                pivinv = 1.0 / A[icol, icol];
                A[icol, icol] = 1.0;
                for (l = 1; l < n; ++l)
                    A[icol, l] = A[icol, l] * pivinv;
                b[icol] = b[icol] * pivinv;
                for (long ll = 1; ll < n; ++ll)
                {
                    if (ll != icol)
                    {
                        dum = A[ll, icol];
                        A[ll, icol] = 0.0;
                        for (l = 1; l < n; ++l)
                            A[ll, l] = A[ll, l] - A[icol, l] * dum;
                        b[ll] = b[ll] - b[icol] * dum;
                    }
                }
            }
            // Undoes the recorded swaps on the columns of A in reverse order; b is not reordered
            // here.
            for (l = n - 1; l > 0; --l)
            {
                if (indxr[l] != indxc[l])
                {
                    for (long k = 1; k < n; ++k)
                    {
                        dum = A[k, indxr[l]];
                        A[k, indxr[l]] = A[k, indxc[l]];
                        A[k, indxc[l]] = dum;
                    }
                }
            }
            return false;
        }
    }
}
