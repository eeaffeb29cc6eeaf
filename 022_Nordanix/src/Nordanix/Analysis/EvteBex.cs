/*
 * Static numeric helpers for analysis. They cover means with CV and SD, the median, and min, max
 * and sum that skip NaN. They also find percent crossing points by linear interpolation, fit
 * least-squares lines, average slopes over a moving window, and compute polarization values and
 * ratios. Two more check formula text for operators. Several methods report trouble through an
 * AnalysisStatus out value and NaN rather than throwing. Many results pass through Round, which
 * keeps NaN and otherwise rounds, and the mean, spread and regression methods share the private
 * CalcMean.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Nordanix.Controls;
using Nordanix.Utilities;

namespace Nordanix.Analysis
{
/// <summary> Miscellaneous basic math functions. </summary>
	public class EvteBex {
		/// <summary>
		/// Decimal places used by the one-argument Round, and so by every public Mean.
		/// </summary>
		static int _decPlaces = 3;
		static string _plateName = Nordanix.Controls.Properties.Resources.Plate;
		/// <summary>
		/// Returns NaN if the list arValues is null
		/// </summary>
		public static double Mean(double[] arValues)
		{
			AnalysisStatus state;
			return Round(CalcMean(arValues, true, out state));
		}

		/// <summary>
		/// Calculates the concentration in which the population in the well have decreased
		/// with a certain percentage.
		/// The purpose of this method is to call it from outside Nordanix.
		/// </summary>
		public static double Decrease(List<double> yValues, List<double> xValues, double percent, out AnalysisStatus state)
		{
			// Null or empty lists return 0 and leave the state NotEvaluated.
			state = AnalysisStatus.NotEvaluated;
			if (yValues == null || xValues == null)
			{
				return 0.0d;
			}
			double returnValue = 0.0d;
			try
			{
				if (yValues.Count == 0 || xValues.Count == 0)
				{
					return 0.0d;
				}

				// Treats the curve as falling: the first y is taken as the maximum and the last as
				// the minimum. The target lies percent of the way up from the last; y = {100, 80,
				// 40, 20} and percent 50 give 20 + 80 * 0.5 = 60.
				double min = yValues[yValues.Count - 1];
				double max = yValues[0];
				double dif = max - min;
				double absY = (dif * percent) / 100.0d + min;
				// Each state is set before its range test, so an early return carries it: above
				// the first y gives Overflow and the first x, below the last y gives Underflow and
				// the last x.
				state = AnalysisStatus.Overflow;
				if (absY > yValues[0])
				{
					return xValues[0];
				}
				state = AnalysisStatus.Underflow;
				if (absY < yValues[yValues.Count - 1])
				{
					return xValues[xValues.Count - 1];
				}
				state = AnalysisStatus.OK;
				// Interpolates on the first segment that brackets the target; with x = {1, 2, 3,
				// 4} the example hits 80..40 and gives 2 + (1 / -40) * (60 - 80) = 2.5.
				for (int i = 0; i < yValues.Count - 1; i++)
				{
					if (yValues[i] >= absY && absY >= yValues[i + 1])
					{
						//Linjär interpolation. Y = k*(x-x0)+y0 => x = (y-y0)/k+x0
						return xValues[i] + (xValues[i + 1] - xValues[i]) / (yValues[i + 1] - yValues[i]) * (absY - yValues[i]);
					}
				}				
			}
			catch
			{
				// Reached when an index runs past a list, for example when xValues is shorter than
				// yValues.
				state = AnalysisStatus.Error;
				returnValue = 0.0d;
			}
			return returnValue;
		}
		/// <summary>
		/// The purpose of this method is to call it from outside Nordanix.
		/// </summary>
		public static double Increase(List<double> yValues, List<double> xValues, double percent, out AnalysisStatus state)
		{
			state = AnalysisStatus.NotEvaluated;
			if (yValues == null || xValues == null)
			{
				return 0.0d;
			}
			double returnValue = 0.0d;
			try
			{
				if (yValues.Count == 0 || xValues.Count == 0)
				{
					return 0.0d;
				}
				// Rising version of Decrease: the target is percent of the way from the first y to
				// the last, and the Underflow and Overflow labels are swapped. y = {10, 30, 50}, x
				// = {0, 1, 2} and 25 percent give target 20, found on segment 10..30 at x = 0.5.
				double start = yValues[0];
				double end = yValues[yValues.Count - 1];
				double dif = end - start;
				double absY = (dif * percent) / 100.0d + start;
				state = AnalysisStatus.Underflow;
				if (absY < yValues[0])
				{
					return xValues[0];
				}
				state = AnalysisStatus.Overflow;
				if (absY > yValues[yValues.Count - 1])
				{
					return xValues[xValues.Count - 1];
				}
				state = AnalysisStatus.OK;
				for (int i = 0; i < yValues.Count - 1; i++)
				{
					if (yValues[i] <= absY && absY <= yValues[i + 1])
					{//Linjär interpolation. Y = k*(x-x0)+y0 => x = (y-y0)/k+x0
						return xValues[i] + (xValues[i + 1] - xValues[i]) / (yValues[i + 1] - yValues[i]) * (absY - yValues[i]);
					}
				}
			}
			catch
			{
				state = AnalysisStatus.Error;
				returnValue = 0.0d;
			}
			return returnValue;
		}
		/// <summary>
		/// Returns NaN for empty list, arValues[0] for only 1 value element.
		/// </summary>
		public static double Median(double[] arValues)
		{
			// Copies into a new list so the sort in the list overload leaves the caller's array in
			// its original order.
			List<double> data = new List<double>(arValues);
			return Median(data);
		}

		/// <summary>
		/// Returns NaN for empty list, arValues[0] for only 1 value element.
		/// </summary>
		public static double Median(List<double> arValues)
		{
			if (arValues.Count == 0)
			{
				return double.NaN;
			}
			if (arValues.Count == 1)
			{
				return arValues[0];
			}
			// Sorts the caller's list in place.
			arValues.Sort();
			double returnValue = 0;
			float index = ((float)(arValues.Count - 1)) / 2f;
			// A nonzero remainder means an even count: 4 values give index 1.5, so items 1 and 2
			// are averaged; 5 values give index 2, returned unrounded.
			if (Math.IEEERemainder((double)arValues.Count - 1, 2) != 0)
			{
				returnValue = (((double)arValues[(int)Math.Floor(index)] + (double)arValues[(int)Math.Floor(index) + 1]) / 2.0d);
			}
			else
			{
				returnValue = (double)arValues[(int)index];
			}
			return returnValue;
		}

		/// <summary>
		/// Returns NaN if the list arValues is null
		/// </summary>
		public static double Mean(double[] arValues, out AnalysisStatus status)
		{
			return Round(CalcMean(arValues, true, out status));
		}
		public static double Mean(double[] arValues, out AnalysisStatus status, out double cv)
		{
			double sd;
			return Mean(arValues, out status, out cv, out sd, true);
		}
		public static double Mean(double[] arValues, out AnalysisStatus status, out double cv, out double sd)
		{
			return Mean(arValues, out status, out cv, out sd, true);
		}
		public static double Mean(double[] arValues,
			out AnalysisStatus status,
			out double cv,
			out double sd,
			bool arithMean)
		{
			double mean = 0;
			cv = double.NaN;
			sd = double.NaN;
			status = AnalysisStatus.Error;
			// arithMean picks only the mean; CV and SD always measure spread about the arithmetic
			// mean, and stay NaN unless CalcMean reported OK.
			mean = CalcMean(arValues, arithMean, out status);
			cv = double.NaN;
			sd = double.NaN;
			if (status == AnalysisStatus.OK)
			{
				cv = CV(arValues);
				sd = SD(arValues);
			}
			return Round(mean);
		}

		private static double CalcMean(double[] arValues, bool arithMean, out AnalysisStatus status)
		{
			double mean = 0;
			status = AnalysisStatus.Error;
			if (arValues == null || arValues.Length < 1)
			{
				return double.NaN;
			}
			try
			{
				if (arithMean)
				{
					for (int i = 0; i < arValues.Length; i++)
					{
						mean += arValues[i];
					}
					mean /= (double)(arValues.Length);
				}
				else
				{
					// The geometric mean sums the logarithms of the magnitudes, so a negative
					// product gives NaN.
					mean = 0;
					int negatives = 0;
					for (int i = 0; i < arValues.Length; i++)
					{
						// A zero value adds negative infinity, so the geometric mean comes out 0
						// rather than raising an error.
						mean += Math.Log(Math.Abs(arValues[i]));
						if (arValues[i] < 0) negatives++;
					}
					// An even count of negatives keeps the positive root: {-2, -8} gives Exp((ln 2
					// + ln 8) / 2) = 4.
					mean = (negatives % 2 == 0) ? Math.Exp(mean / arValues.Length) : double.NaN;

				}
			}
			catch (Exception e)
			{
				Trace.WriteLine("EvteBex: Mean: " + e.Message);
				status = AnalysisStatus.Error;
				return double.NaN;
			}
			status = AnalysisStatus.OK;
			return mean;
		}

		/// <summary>
		/// Percent coefficient of variation: sample SD with an n - 1 divisor over the arithmetic
		/// mean, rounded to three places and made positive; {2, 4} gives 100 * 1.414 / 3 = 47.14.
		/// NaN for null or empty input, one value, or a zero mean.
		/// </summary>
		public static double CV(double[] d)
		{
			double ftmp;
			double ttmp = 0;
			AnalysisStatus status;
			double mean = CalcMean(d, true, out status);
			if (status == AnalysisStatus.OK)
			{
				for (int i = 0; i < d.Length; i++)
				{
					ftmp = (d[i] - mean);
					ftmp = ftmp * ftmp;
					ttmp += ftmp;
				}
				if (d.Length > 1)
				{
					ttmp /= (double)(d.Length - 1);
					ttmp = Math.Sqrt(ttmp);
					if (mean != 0)
					{
						return Math.Abs(Round(100.0 * ttmp / mean, 3));
					}
				}
			}
			return double.NaN;
		}
		/// <summary>
		/// Sample SD with an n - 1 divisor, rounded to three places; {2, 4} gives 1.414, and fewer
		/// than two values give NaN.
		/// </summary>
		public static double SD(double[] d)
		{
			double ftmp;
			double ttmp = 0;
			AnalysisStatus status;
			double mean = CalcMean(d, true, out status);
			if (status == AnalysisStatus.OK)
			{
				for (int i = 0; i < d.Length; i++)
				{
					ftmp = (d[i] - mean);
					ftmp = ftmp * ftmp;
					ttmp += ftmp;
				}
				if (d.Length > 1)
				{
					ttmp /= (double)(d.Length - 1);
					return Round(Math.Sqrt(ttmp), 3);
				}
			}
			return double.NaN;
		}
		public static double Round(double d)
		{
			return Round(d, _decPlaces);
		}
		/// <summary>
		/// Math.Round's default rule sends midpoints to the even digit.
		/// </summary>
		public static double Round(double d, int decplaces)
		{
			if (double.IsNaN(d))
				return double.NaN;
			else
				return Math.Round(d, decplaces);
		}
		public static double mP(double dPara, double dPerp, double G, out AnalysisStatus status)
		{
			return mP(dPara, dPerp, G, 0, out status); 
		}

		public static double mP(double dPara, double dPerp, double G, int decplaces, out AnalysisStatus status)
		{
			double mp;
			try
			{
				// (1 - G * perp/para) / (1 + G * perp/para) * 1000; para 300, perp 100 and G 1
				// give (2/3) / (4/3) * 1000 = 500. The overload without decplaces rounds this to a
				// whole number.
				mp = (1.0 - (G * (dPerp / dPara))) / (1.0 + (G * (dPerp / dPara))) * 1000.0;
			}
			catch (Exception e)
			{
				Trace.WriteLine("EvteBex: mP: " + e.Message);
				status = AnalysisStatus.Error;
				return double.NaN;
			}
			status = AnalysisStatus.OK;
			return Round(mp, decplaces);
		}
		public static double PolrizationAnisotropy(double dPara, double dPerp, double G, out AnalysisStatus status)
		{
			double pa, mp;
			AnalysisStatus stat;
			mp = mP(dPara, dPerp, G, out stat);
			if (stat == AnalysisStatus.OK)
			{
				try
				{
					// With p = mp / 1000 taken from the whole-number mP, r = 2p / (3 - p); mp 500
					// gives 1 / 2.5 = 0.4.
					pa = 2.0 * mp / 1000.0 / (3.0 - mp / 1000.0);
				}
				catch (Exception e)
				{
					Trace.WriteLine("EvteBex: PolarizationAnisotropy: " + e.Message);
					status = AnalysisStatus.Error;
					return double.NaN;
				}
				status = AnalysisStatus.OK;
				return Round(pa, 3);
			}
			else
			{
				status = stat;
				return double.NaN;
			}
		}
		public static double PolrizationTotalIntensity(double dPara, double dPerp, double G)
		{
			return Round(dPara + 2.0 * G * dPerp, 0);
		}
		/// <summary>
		/// Empty arrays throw. Later NaN entries are skipped, but d[0] seeds the result, and since
		/// comparisons with NaN are false a NaN there is returned; Max works the same way.
		/// </summary>
		public static double Min(double[] d)
		{
			if (d.Length < 1)
				throw new ArgumentException();
			double m = d[0];
			for (int i = 1; i < d.Length; i++)
			{
				if (d[i] < m && !double.IsNaN(d[i]))
					m = d[i];
			}
			return m;
		}

		public static double Delta(double[] d)
		{
			if (d.Length < 1)
				throw new ArgumentException();
			else
				return Max(d) - Min(d);
		}

		public static double Max(double[] d)
		{
			if (d.Length < 1)
				throw new ArgumentException();
			double m = d[0];

			for (int i = 1; i < d.Length; i++)
			{
				if (d[i] > m && !double.IsNaN(d[i]))
					m = d[i];
			}
			return m;
		}

		public static double Sum(double[] d)
		{
			double sum = 0;
			for (int i = 0; i < d.Length; i++)
				if (!double.IsNaN(d[i]))
					sum += d[i];
			return sum;
		}

		/// <summary> Determines if this formula has any logical operators. </summary>
		public static bool HasLogicalOperators(string f)
		{
			if (f == null || f == String.Empty) return false;
			if (StringFormatter.HasWord(f, "OR")) return true;
			if (StringFormatter.HasWord(f, "XOR")) return true;
			if (StringFormatter.HasWord(f, "AND")) return true;
			if (StringFormatter.HasWord(f, "NOT")) return true;
			if (f.ToUpper().IndexOf("&") > -1) return true;
			if (f.ToUpper().IndexOf("|") > -1) return true;
			if (f.ToUpper().IndexOf("!") > -1) return true;
			if (f.ToUpper().IndexOf(@"~") > -1) return true;
			if (StringFormatter.HasWord(f, "TRUE~")) return true;
			if (StringFormatter.HasWord(f, "FALSE")) return true;

			return false;
		}

		/// <summary> Determines if this formula has any relational operators. </summary>
		public static bool HasRelationalOperators(string f)
		{
			if (f == null || f == String.Empty) return false;
			if (f.IndexOfAny(new char[] { '<', '>', '=', '!' }) > -1) return true;
			if (StringFormatter.HasWord(f, "EQUAL")) return true;

			return false;
		}

		/// <summary>
		/// Performs the regression Y=a*X+b and returns a (the slope), b (the intercept) and
		/// the correlation coefficient cc (cc=1 indicates a perfect fit). 
		/// </summary>
		public static double LinearYRegression(double[] arXValues, double[] arYValues, out double dIntercept, out double dCC)
		{
			int i, ix;
			double xMean, yMean, m;
			double a = 0.0, b = 0.0;
			double s1 = 0.0, s2 = 0.0, s3 = 0.0, s4 = 0.0, s5 = 0.0, s6 = 0.0, s7 = 0.0;

			AnalysisStatus meanState;
			// The loop count comes from the x array; a shorter y array throws an index exception.
			xMean = CalcMean(arXValues, true, out meanState);
			yMean = CalcMean(arYValues, true, out meanState);

			ix = arXValues.Length;
			for (i = 0; i < ix; i++)
			{
				s1 += (arXValues[i] - xMean) * (arYValues[i] - yMean);
				s2 += (arXValues[i] - xMean) * (arXValues[i] - xMean);

				s3 += arXValues[i] * arYValues[i];
				s4 += arXValues[i];
				s5 += arYValues[i];
				s6 += arXValues[i] * arXValues[i];
				s7 += arYValues[i] * arYValues[i];

			}

			// For x = {1, 2, 3} and y = {2, 4, 6}, centered sums s1 = 4 and s2 = 2 give slope 2
			// and intercept 4 - 2 * 2 = 0.
			a = s1 / s2;
			b = yMean - a * xMean;
			dIntercept = b;

			// Pearson correlation from raw sums; the same data give m = sqrt((3 * 14 - 36) * (3 *
			// 56 - 144)) = 12 and cc = (3 * 28 - 72) / 12 = 1.
			m = Math.Sqrt((ix * s6 - s4 * s4) * (ix * s7 - s5 * s5));

			dCC = (ix * s3 - s4 * s5) / m;

			// For formulas using Y=aX+b see http://mathworld.wolfram.com/LeastSquaresFitting.html
			//Return the slope (a).
			return a;
		}

		public static double AverageSlope(double[] arXValues, double[] arYValues, int smthPts, out AnalysisStatus state)
		{
			int i, k, j;
			double avgSlope, slope, dIntercept, dCC;
			double avgY = 0.0d;

			// Window width is smthPts capped at the length, and k counts start positions: 5 points
			// with smthPts 3 fit windows at 0, 1 and 2 and average their slopes.
			i = Math.Min(arXValues.Length, smthPts); k = arXValues.Length - i + 1;

			for (j = 0; j < k; j++)
			{
				double[] x1 = ExtractFromArray(arXValues, j, i);
				double[] y1 = ExtractFromArray(arYValues, j, i);

				slope = LinearYRegression(x1, y1, out dIntercept, out dCC);
				avgY += slope;
			}
			avgY = avgY / k;
			// Only NaN counts as Error, as when a window's x values are all equal and the slope
			// becomes 0 / 0.
			if (double.IsNaN(avgY))
			{
				state = AnalysisStatus.Error;
			}
			else
			{
				state = AnalysisStatus.OK;
			}
			return avgY;
		}
		private static double[] ExtractFromArray(double[] arr, int startPos, int length)
		{
			double[] newArr = new double[length];
			int i = 0;
			while (i < length)
			{
				newArr[i++] = arr[startPos++];
			}
			return newArr;
		}

		/// <summary>
		/// A zero divisor gives NaN with Error; otherwise the quotient is rounded to three places.
		/// </summary>
		public static double Ratio(double dX1, double dX2, out AnalysisStatus status)
		{
			if (dX2 == 0)
			{
				status = AnalysisStatus.Error;
				return double.NaN;
			}
			else
			{
				status = AnalysisStatus.OK;
				return EvteBex.Round(dX1 / dX2, 3);
			}
		}
		// Returns the name used by uplevel QE for an empty plate barcode
		public static string PlateName
		{
			get { return _plateName; }
		}
		// Returns the name used by a RDC measurement type
		public static string RDCName {
			get { return "RDC"; }
		}
		// Returns the name used by reductions
		public static string ResName {
			get { return "REDUCTION"; }
		}
	}
}
