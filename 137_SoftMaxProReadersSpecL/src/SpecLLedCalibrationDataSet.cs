using System;
using System.Collections.ObjectModel;

namespace SoftMaxPro.ReadersSpecL
{/// <summary>
    /// This class stores spectraMaxL led Calibration data collected in a single run.
    /// The class returns the digital (pmt) reading closest to a specified value, and the corresponding led intensity.
    /// Note that the optimum count is arbitrary and chosen as 1.5e+7.
    /// To use this class:
    /// Add a dataSet after each reading.
    /// Call ProcessValidAnalogDeadtimeCorrected passing two collections which are the ones used as the trainer.
    /// These two collections would likely be passed to the class to perform the calculation of slope.
    /// </summary>
    public class SpecLLedCalibrationDataSet
    {
        #region Fields

        private Collection<double> _mRawAnalogSignal;
        private Collection<double> _mCpsDigitalSignal;
        private Collection<double> _mRefSignal;
        private Collection<double> _mDeadTimeCorrectedValues;
        private Collection<int> _mLedIntensity;

        // This is a work variable. The index is initialized during Ratio Calibration of D.R. when the signal getting closest to a
        // particular value is determined.
        private int _mClosestIntensLedIndex = -1;
        private readonly double _mOptimalCorrectedDigital = 1.5e7;
        #endregion Fields

        public SpecLLedCalibrationDataSet()
        {
            Initialize();
        }

        public void Initialize()
        {
            _mRawAnalogSignal = new Collection<double>();
            _mCpsDigitalSignal = new Collection<double>();
            _mRefSignal = new Collection<double>();
            _mDeadTimeCorrectedValues = new Collection<double>();
            _mLedIntensity = new Collection<int>();
        }

        /// <summary>
        /// Add a new data set to the internal collections.
        /// </summary>
        /// <param name="analogSignal"></param>
        /// <param name="cpsDigital"></param>
        /// <param name="refSignal"></param>
        /// <param name="ledIntensity"></param>
        /// <param name="deadTime"></param>
        /// <returns> The index of the last data added to the internal arrays.</returns>
        public int AddDataSet(double analogSignal, double cpsDigital, double refSignal, int ledIntensity, double deadTime)
        {
            _mRawAnalogSignal.Add(analogSignal);
            _mCpsDigitalSignal.Add(cpsDigital);
            _mRefSignal.Add(refSignal);
            _mLedIntensity.Add(ledIntensity);
            // Dead-time correction n/(1 - n*t): for 1e7 cps and a 20 ns dead time this gives
            // 1e7/(1 - 0.2) = 1.25e7. When cpsDigital*deadTime reaches 1 the result is infinite or
            // negative.
            double corrVal = cpsDigital/(1 - cpsDigital*deadTime);
            _mDeadTimeCorrectedValues.Add(corrVal);
            // The five collections grow in step, so this index addresses the same reading in each
            // of them.
            return _mCpsDigitalSignal.Count - 1;
        }

        /// <summary>
        /// Appends to the caller's collections rather than replacing them, so the same arrays can
        /// gather several runs. Only readings strictly between loLimit and hiLimit are added. The
        /// closest-index search below ignores those limits.
        /// </summary>
        public void ProcessValidAnalogDeadtimeCorrected(Collection<double> analogArray,
            Collection<double> deadTimeCorrArray, double loLimit, double hiLimit)
        {
            int len = _mCpsDigitalSignal.Count;
            // Stays -1 when no corrected value is above 0 and below the optimum, so the
            // closest-value getters would index with -1.
            int led = -1;
            double closestValue = 0.0;

            for (int i = 0; i < len; i++)
            {
                double deadTimeCorrectedValue = _mDeadTimeCorrectedValues[i];
                // Process the values that are above the required loLmit for CPS Digital count that is to be used as the trainer value.
                // In this context, slope increases very rapidly towards upper edge and so should be within the range of 7-10 million. Values
                // above 10 million tend to saturate. 9 million seems to give a good balance between variance / low ledIntensity
                if (deadTimeCorrectedValue > loLimit && deadTimeCorrectedValue < hiLimit)
                {
                    deadTimeCorrArray.Add(deadTimeCorrectedValue);
                    analogArray.Add(_mRawAnalogSignal[i]);
                }

                // Note that if the deadTimeCorrectedValue is less than the hiLimit, then following will be true for the 1st datum or
                // in other words we will always be able to get to closest intensity. Robustness Aspect.
                if (CloserToOptimalDigitalThanCurrentClosestValue(deadTimeCorrectedValue, closestValue))
                {
                    closestValue = deadTimeCorrectedValue;
                    led = i;
                }
            }

            // Set the private field that might be requested by the calling instance by calling the Getter method,
            // follow-up it up with Setter if required.
            _mClosestIntensLedIndex = led;
        }

        /// <summary>
        /// Check that the cpsCorrected value is better than the current closestValue in the context,
        /// cps digital closer to optimal digital count better this value.
        /// </summary>
        /// <param name="cpsCorrected"></param>
        /// <param name="closestValue"></param>
        /// <returns></returns>
        private bool CloserToOptimalDigitalThanCurrentClosestValue(double cpsCorrected, double closestValue)
        {
            // Both comparisons are strict, so a reading exactly at 1.5e7 is never chosen, and
            // neither is one at or below zero.
            return  cpsCorrected > closestValue && cpsCorrected < _mOptimalCorrectedDigital;
        }

        public int GetClosestLedIntensityIndex()
        {
            int index = -1;
            if (_mClosestIntensLedIndex != -1)
            {
                index = _mClosestIntensLedIndex;
            }
            return index;
        }

        public int GetClosestLedIntensity()
        {
            // Requires a successful ProcessValidAnalogDeadtimeCorrected call that found an index.
            // With -1 the collection throws ArgumentOutOfRangeException, and the same applies to
            // the getters below.
            return _mLedIntensity[_mClosestIntensLedIndex];
        }

        public double GetClosestCpsDigital()
        {
            return _mCpsDigitalSignal[_mClosestIntensLedIndex];
        }

        public double GetClosestDeadTimeCorrected()
        {
            return _mDeadTimeCorrectedValues[_mClosestIntensLedIndex];
        }

        public double GetClosestRawAnalog()
        {
            return _mRawAnalogSignal[_mClosestIntensLedIndex];
        }

        public double GetClosestRawReference()
        {
            return _mRefSignal[_mClosestIntensLedIndex];
        }

        /// <summary>
        /// If a particular set of values is less than requried, let us say 5; we would like to tell the user the same.
        /// Just set the HiDigitalLimit to a lower value, say 1e5. This would carry the algorithm towards the low digital region.
        /// Usually you would not have an RefRaw in the range of 1e4.
        /// </summary>
        /// <param name="xArray"></param>
        /// <param name="yArray"></param>
        /// <returns></returns>
        public double GetSlopeOfRawRefAgainstDigitalCount(out Collection<double> xArray, out Collection<double> yArray)
        {
            double slope, intercept;
            GetSlopeAndIntercept(_mDeadTimeCorrectedValues, _mRefSignal, out slope, out intercept);
            // Hands out the internal collections themselves, so a caller that changes xArray or
            // yArray changes this data set.
            xArray = _mDeadTimeCorrectedValues;
            yArray = _mRefSignal;
            return slope;
        }

        public static double GetIntercept(Collection<double> xArray, Collection<double> yArray)
        {
            // Uses only the shorter length, so extra entries in the longer collection are ignored.
            int size = xArray.Count > yArray.Count ? yArray.Count : xArray.Count;

            double x = 0.0, y = 0.0, xx = 0.0, xy = 0.0;
            for (int i = 0; i < size; i++)
            {
                double xVal = xArray[i];
                double yVal = yArray[i];

                x += xVal;
                y += yVal;
                xx += xVal*xVal;
                xy += xVal*yVal;
            }

            // D is size times the variance sum of x. It is zero when all x values are equal or
            // when there are no points, and in that case the intercept is reported as 0.
            double D = xx*size - x*x;
            if (Math.Abs(D) < double.Epsilon)
            {
                return 0.0;
            }

            double Intercept = (y*xx - x*xy)/D;
            return Intercept;
        }

        public static void GetSlopeAndIntercept(Collection<double> xArray, Collection<double> yArray, out double slope, out double intercept)
        {
            int size = xArray.Count > yArray.Count ? yArray.Count : xArray.Count;
            double x = 0.0, y = 0.0, xx = 0.0, xy = 0.0;
            for (int i = 0; i < size; i++)
            {
                double xVal = xArray[i];
                double yVal = yArray[i];

                x += xVal;
                y += yVal;
                xx += xVal * xVal;
                xy += xVal * yVal;
            }

            // Unlike GetIntercept, this does not guard D. With fewer than two distinct x values,
            // slope and intercept come out as NaN or infinity.
            double D = xx * size - x * x;
            slope = (xy * size - x * y) / D;
            intercept = (y * xx - x * xy) / D;
        }

        public static double StdDev(Collection<double> anArray)
        {
            if (anArray == null)
            {
                // NaN stands for "no result"; callers check for it rather than for an exception.
                return double.NaN;
            }

            double total = 0.0;
            double errorVal = double.NaN;
            int size = anArray.Count;
            int sizeIgnoringNan = 0;
            for (int i = 0; i < size; i++)
            {
                double value = anArray[i];
                if (!double.IsNaN(value))
                {
                    total += value;
                    sizeIgnoringNan++;
                }
                else
                {
                    // We return the first double.NaN in the array,
                    //  as NumberConnectionsHelper.GetRatioCalibrationResults()
                    //  Handles Only this Type of Return Value:
                    errorVal = value;
                }
            }

            // Every entry was NaN, or the collection is empty. An empty collection also yields
            // NaN, because errorVal starts as NaN.
            if (sizeIgnoringNan == 0)
            {
                // This Should Be an Error that Pass Back the First NaN in the Array:
                return errorVal;
            }

            double mean = total/sizeIgnoringNan;
            total = 0.0;
            for (int i = 0; i < size; i++)
            {
                double value = anArray[i];
                if (!double.IsNaN(value))
                {
                    total += Math.Pow(mean - value, 2.0);
                }
            }

            double stdDev = double.NaN;
            // A single valid value has no spread. Dividing by n - 1 would divide by zero.
            if (sizeIgnoringNan == 1)
            {
                stdDev = 0.0;
            }
            else
            {
                // Sample standard deviation with n - 1 in the divisor. For 1, 2, 3 it is sqrt(2/2)
                // = 1.
                stdDev = Math.Sqrt(total / (sizeIgnoringNan - 1));
            }

            return stdDev;
        }

        public static double RoundTo(double dblValue, int decimalPlaces)
        {
            // Rounds to the requested places, with midpoints away from zero. For 2 places,
            // 1.234 becomes 1.23. The decimal cast throws OverflowException for values beyond
            // about 7.9e28.
            var inProwess = (double)Decimal.Round((decimal)dblValue, decimalPlaces, MidpointRounding.AwayFromZero);
            return (double)inProwess;
        }
    }
}
