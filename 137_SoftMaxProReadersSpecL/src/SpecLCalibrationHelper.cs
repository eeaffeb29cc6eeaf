/*
 * Turns text lines read back from a luminescence reader into calibration values. Custom
 * calibration parses each "lumi" line, sums rates per PMT and plate position, corrects them for
 * dead time and dark counts, and derives one coefficient per PMT relative to a reference PMT. The
 * factory routines share ProcessCalibrationReadData, which resets and fills running digital,
 * analog and reference totals that each caller then averages by numberOfReads. Because those
 * totals are shared fields, each Process call must finish its averaging before the next one
 * starts. Dark-current plate reads also feed four per-LED data sets that later answer intercept
 * and closest-intensity queries, and two static helpers convert between DateTime and seconds
 * counted from 1 January 1904, shifted by TimeSubtraction.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using SoftMaxPro.ReadersSpecL.Parsers;
using SoftMaxPro.ReadersSpecL.Properties;

namespace SoftMaxPro.ReadersSpecL
{
    /// <summary>
    /// Helper containing SpecL Calibration methods
    /// </summary>
    public class SpecLCalibrationHelper
    {
        public SpecLHardwareInfo HardwareInfo { get; set; }
        public SpecLHardwareProperties HardwareProperties { get; set; }

        /// <summary>
        /// Six coefficients, one per PMT position; null until ProcessCustomCalibrationData runs.
        /// </summary>
        private double[] _mLumiCoeff;
        /// <summary>
        /// Summed rates indexed by PMT position (0 to 5) and plate read position (0 to 3).
        /// </summary>
        private double[,] _mLumiReadValues;
        /// <summary>
        /// One data set per LED index 0 to 3, created by the constructor and filled by
        /// ProcessDarkCurrentPlateCalibrationData.
        /// </summary>
        private SpecLLedCalibrationDataSet[] LedCalibrationDataSets;

        /// <summary>
        /// Digital rates from dark reads only, used for the standard deviation behind
        /// CalDarkCountOffset; recreated by InitializeReadData.
        /// </summary>
        private Collection<double> _mCpsDarkCountArray;

        /// <summary>
        /// Running sums that InitializeReadData resets before each factory parse.
        /// </summary>
        private double _calDigitalTotal;
        private double _calAnalogTotal;
        private double _calRefTotal;

        private SpecLTransferParser _specLTransferParser = new SpecLTransferParser(null, DrawerOrientation.Landscape);
        /// <summary>
        /// Seconds added to or removed from the 1904-based count by the date helpers.
        /// </summary>
        private const double TimeSubtraction = 3.2e9;

        public SpecLCalibrationHelper(SpecLHardwareInfo hardwareInfo, SpecLHardwareProperties hardwareProperties)
        {
            HardwareProperties = hardwareProperties;
            HardwareInfo = hardwareInfo;

            // The LED data sets must exist before any dark-current plate data or LED getter is
            // used.
            InitializeLedCalibrationDataSets();
        }

        /// <summary>
        /// Return active PMTs coefficients, used during custom calibration following receiving 
        /// the read data
        /// </summary>
        /// <param name="pmtIndex"></param>
        /// <returns></returns>
        public double GetCustomPmtCoefficient(int pmtIndex)
        {
            // Throws if called before ProcessCustomCalibrationData has created the array, or if
            // pmtIndex is outside 0 to 5.
            return _mLumiCoeff[pmtIndex];
        }

        /// <summary>
        /// Process Custom Calibration Data
        /// </summary>
        /// <returns> true if successfully processed the
        /// custom calibraiton data</returns>
        public bool ProcessCustomCalibrationData(string  accReceivedStrings, int numberOfPmts, int numberOfReads, out string errMessage)
        {
            int maxReads = numberOfReads;

            //split  up the received Strings,
            //  while removing any empty array elements
            string[] tokens = accReceivedStrings.Split(new[] {'\r', '\n'}, StringSplitOptions.RemoveEmptyEntries);

            // tokens counts every non-empty line, including non-lumi lines, so this is only a
            // first check; the count of parsed lumi lines is checked again after the loop.
            if (tokens.Length < maxReads)
            {
                errMessage = string.Format(Resources.CustomCalibrationExpectedAndReceivedDatasets, maxReads, tokens.Length);
                if (!DisplayWarningTooFewDataSets(errMessage, tokens.Length))
                {
                    return false;
                }
            }

            // Recreated on each call, so earlier coefficients are lost even if this run fails.
            _mLumiReadValues = new double[6, 4];
            _mLumiCoeff = new double[6];
            int parsedReads = 0;

            double xTime = HardwareProperties.GetPropertyValue(SpecLNvramEnum.calledinttime);


            foreach (string inputString in tokens)
            {
                if (inputString.IndexOf("lumi", StringComparison.OrdinalIgnoreCase) != -1)
                {
                    SpecLTransferDataset dataSet;
                    // Any unparsable lumi line aborts the whole calibration, with a separate
                    // message for a saturated reading.
                    if (!_specLTransferParser.ParseTransferDataset(inputString, out dataSet, true))
                    {
                        if (dataSet != null && dataSet.IsSaturated)
                        {
                            errMessage = Resources.CalibrationErrorSaturatedPlate;
                        }
                        else
                        {
                            errMessage = Resources.CalibrationErrorParsingData;
                        }
                        return false;
                    }

                    // Digital counts are scaled by xTime/1000; for example 50,000 counts with
                    // xTime 100 gives 500,000, which passes the 100,000 threshold below.
                    double luminescence = dataSet.DigitalSig/(xTime/1000);
                    if (luminescence < 100000) //100KHz
                    {
                        errMessage = Resources.CustomCalibrationLumiLessThan100K;
                        return false;
                    }

                    //access by channel/pmt specific index
                    int detPos = HardwareInfo.GetPmtPosition(dataSet.Detector);
                    //the acc read index
                    int tmpRead = ((dataSet.Row == 2) ? 0 : 1) + ((dataSet.Column == 2) ? 0 : 2);
                    //accumulate the readings
                    _mLumiReadValues[detPos, tmpRead] += luminescence;
                    // Counts lumi lines across all PMTs and positions; this total is the divisor
                    // used below.
                    parsedReads++;
                }
            }

            // The message reports parsedReads. Accepting the warning continues averaging by the
            // number of readings actually summed.
            if (parsedReads != numberOfReads)
            {
                errMessage = string.Format(Resources.CustomCalibrationExpectedAndReceivedDatasets, maxReads, parsedReads);
                if (!DisplayWarningTooFewDataSets(errMessage, parsedReads))
                {
                    return false;
                }
            }

            //save down the luminescence accumulations
            for (int index = 0; index < 6; index++)
            {
                if (HardwareInfo.HasPmt(index))
                {
                    // Dead time is stored in nanoseconds and converted to seconds here.
                    double dt = HardwareProperties.GetPmtPropertyValue(SpecLNvramEnum.DetDeadTime, index)/1e9;
                    double dc = HardwareProperties.GetPmtPropertyValue(SpecLNvramEnum.DetDarkCounts, index);

                    for (int j = 0; j < 4; j++)
                    {
                        double tmp = _mLumiReadValues[index, j]/parsedReads;
                        // Dead-time correction r/(1 - r*dt); for r = 1,000,000 and dt = 2e-8, r*dt
                        // is 0.02 and the result is about 1,020,408, from which the PMT's dark
                        // counts are then subtracted.
                        tmp = tmp/(1.0 - tmp*dt);
                        _mLumiReadValues[index, j] = tmp - dc;
                    }
                }
            }

            // The reference PMT's readings are the numerators, so its own coefficient comes out as
            // 1 when all four readings are nonzero.
            int idet = HardwareInfo.GetCalBasedPmtIndex();
            for (int i = 0; i < 6; i++)
            {
                if (!HardwareInfo.HasPmt(i))
                {
                    // Absent PMTs get a neutral coefficient.
                    _mLumiCoeff[i] = 1.0;
                }
                else
                {
                    double tmp = 0.0;
                    int j = 0;
                    while (j < 4)
                    {
                        if (_mLumiReadValues[i, j] != 0)
                        {
                            // Averages reference/this ratios over four positions; a reference of
                            // 2,000 against 1,000 at every position gives 8/4 = 2.
                            tmp += _mLumiReadValues[idet, j]/_mLumiReadValues[i, j];
                        }
                        else
                        {
                            // A zero reading discards the earlier ratios, and 4.0/4.0 makes the
                            // coefficient 1.0.
                            tmp = 4.0; //reject data
                            break;
                        }
                        j++;
                    }
                    _mLumiCoeff[i] = tmp/4.0;
                }
            }

            errMessage = "";
            return true;
        }

        private static bool DisplayWarningTooFewDataSets(string errMessage, int datasetsLength)
        {
            string title = Resources.CustomCalibrationInsufficientDataPackets;
            // With no datasets the method returns false without showing a dialog; otherwise only
            // OK lets processing continue.
            if ((datasetsLength == 0) ||
                (MessageBox.Show(errMessage, title, MessageBoxButton.OKCancel, MessageBoxImage.Question) !=
                 MessageBoxResult.OK))
            {
                return false;
            }
            return true;
        }

        #region Calibration

        #region Factory Calibration

        /// <summary>
        /// Set by the dark read and low-PMT routines from averaged totals.
        /// </summary>
        public double CalDarkCountOffset { get; private set; }
        public double CalDigital { get; private set; }
        public double CalAnalog { get; private set; }
        public double CalReference { get; private set; }

        private void InitializeLedCalibrationDataSets()
        {
            // Four LEDs, matching the loop count in GetDarkCurrentPlat.
            int numberOfLeds = 4;

            LedCalibrationDataSets = new SpecLLedCalibrationDataSet[numberOfLeds];

            for (int i = 0; i < numberOfLeds; i++)
            {
                LedCalibrationDataSets[i] = new SpecLLedCalibrationDataSet();
            }
        }

        public bool ProcessDarkReadCalibrationData(string accReceivedStrings, int numberOfReads,
            out string errMessage)
        {
            double calIntTime = HardwareProperties.GetPropertyValue(SpecLNvramEnum.caldarkinttime);
            // Passing true makes the parse also collect each digital rate for the dark-count
            // spread.
            if (!ProcessCalibrationReadData(accReceivedStrings, numberOfReads, out errMessage, calIntTime, true))
            {
                return false;
            }

            // On success parsedReads equals numberOfReads, so these are true averages.
            CalAnalog = _calAnalogTotal / numberOfReads;
            CalDigital = _calDigitalTotal / numberOfReads;
            CalReference = _calRefTotal / numberOfReads;

            // The offset is five standard deviations of the dark rates and keeps its previous
            // value when no rates were collected.
            if (_mCpsDarkCountArray?.Count > 0)
                CalDarkCountOffset = SpecLLedCalibrationDataSet.StdDev(_mCpsDarkCountArray)*5.0;

            return true;
        }

        public bool ProcessDarkCurrentPlateCalibrationData(string accReceivedStrings, int numberOfReads, 
            int pmtIndex, int ledIndex, int ledIntensity, out string errMessage)
        {
            double calIntTime = HardwareProperties.GetPropertyValue(SpecLNvramEnum.calledinttime);

            // status is returned only at the end, after the LED data set has been updated and the
            // digital average checked.
            bool status = ProcessCalibrationReadData(accReceivedStrings, numberOfReads, out errMessage,
                calIntTime);

            double darkCurrent = HardwareProperties.GetPmtPropertyValue(SpecLNvramEnum.DetDarkCounts, pmtIndex);

            double analogAvg = _calAnalogTotal / numberOfReads;
            double digitalAvg = _calDigitalTotal / numberOfReads;
            double referenceAvg = _calRefTotal / numberOfReads;
            double deadTime = HardwareProperties.GetPmtPropertyValue(SpecLNvramEnum.DetDeadTime, pmtIndex) / 1e9;

            // Each call adds one intensity point to the chosen LED's data set, later read by
            // GetDarkCurrentPlat and the closest-value getters.
            LedCalibrationDataSets[ledIndex].AddDataSet(analogAvg, digitalAvg, referenceAvg, ledIntensity, deadTime);

            // A digital average below the PMT's stored dark counts reports an error, although the
            // point was already added above.
            if (digitalAvg < darkCurrent)
            {
                errMessage = Resources.InvalidDigitalCountErrorMessage;
                return false;
            }
            return status;
        }

        public bool ProcessLowPmtCalibrationData(string accReceivedStrings, int numberOfReads,
            out string errMessage)
        {
            // A fixed 1000 makes the scale factor 1, so the digital rate equals the raw
            // DigitalSig.
            double calIntTime = 1000;
            bool status = ProcessCalibrationReadData(accReceivedStrings, numberOfReads, out errMessage,
                calIntTime);

            if (!status)
            {
                return false;
            }

            // Unlike the dark read, this leaves CalDarkCountOffset unchanged.
            CalAnalog = _calAnalogTotal / numberOfReads;
            CalDigital = _calDigitalTotal / numberOfReads;
            CalReference = _calRefTotal / numberOfReads;

            return status;
        }

        /// <summary>
        /// Calculate the dark current plate value using the channel level properties,
        /// used to calculate dark current plate when calculating with the LdLow,LdMed,LdHigh 
        /// </summary>
        /// <param name="pmtIndex"></param>
        public double GetDarkCurrentPlat(int pmtIndex)
        {
            // Both cross values are scaled by 1e6 and used as bounds by each LED set when it adds
            // points to the shared x and y arrays.
            double crossLow = HardwareProperties.GetPmtPropertyValue(SpecLNvramEnum.DetCrossRluLow, pmtIndex) * 1e6;
            double crossHigh = HardwareProperties.GetPmtPropertyValue(SpecLNvramEnum.DetCrossRluHigh, pmtIndex) * 1e6;

            Collection<double> yArray = new Collection<double>();
            Collection<double> xArray = new Collection<double>();

            for (int ledIndex = 0; ledIndex < 4; ledIndex++)
            {
                LedCalibrationDataSets[ledIndex].ProcessValidAnalogDeadtimeCorrected(xArray, yArray, crossLow, crossHigh);
            }

            // Returns the intercept of a fit over the points from all four LEDs; note the y-then-x
            // argument order.
            return SpecLLedCalibrationDataSet.GetIntercept(yArray, xArray);
        }

        /// <summary>
        /// The getters below forward to the LED data set, so ledIndex must be 0 to 3.
        /// </summary>
        public int GetClosestLedIntensityIndex(int ledIndex)
        {
            return LedCalibrationDataSets[ledIndex].GetClosestLedIntensityIndex();
        }

        public int GetClosestLedIntensity(int ledIndex)
        {
            return LedCalibrationDataSets[ledIndex].GetClosestLedIntensity();
        }

        public double GetClosestDeadTimeCorrected(int ledIndex)
        {
            return LedCalibrationDataSets[ledIndex].GetClosestDeadTimeCorrected();
        }

        public double GetClosestRawAnalog(int ledIndex)
        {
            return LedCalibrationDataSets[ledIndex].GetClosestRawAnalog();
        }

        public double GetClosestRawReference(int ledIndex)
        {
            return LedCalibrationDataSets[ledIndex].GetClosestRawReference();
        }

        public double GetSlopeOfRawRefAgainstDigitalCount(int ledIndex, out Collection<double> xArray,
            out Collection<double> yArray)
        {
            return LedCalibrationDataSets[ledIndex].GetSlopeOfRawRefAgainstDigitalCount(out xArray, out yArray);
        }

        #endregion

        private bool ProcessCalibrationReadData(string accReceivedStrings, int numberOfReads, out string errMessage, double calIntTime, bool isDarkReads = false)
        {
            string[] tokens = accReceivedStrings.Split(new[] {'\r', '\n'}, StringSplitOptions.RemoveEmptyEntries);
            // Unlike custom calibration, too few lines fail at once with no dialog.
            if (tokens.Length < numberOfReads)
            {
                errMessage = Resources.CalibrationErrorInsufficientDatasets;
                return false;
            }

            // Totals and the dark list are reset here, so values never carry over from an earlier
            // call.
            InitializeReadData();

            int parsedReads = 0;
            foreach (string inputString in tokens)
            {
                if (inputString.IndexOf("lumi", StringComparison.OrdinalIgnoreCase) != -1)
                {
                    SpecLTransferDataset dataSet;
                    if (!_specLTransferParser.ParseTransferDataset(inputString, out dataSet, true))
                    {
                        if (dataSet != null && dataSet.IsSaturated)
                        {
                            errMessage = Resources.CalibrationErrorSaturatedPlate;
                        }
                        else
                        {
                            errMessage = Resources.CalibrationErrorParsingData;
                        }
                        return false;
                    }

                    // Same scaling by calIntTime/1000 as in custom calibration.
                    double digital = dataSet.DigitalSig/(calIntTime/1000);
                    _calDigitalTotal += digital;
                    _calAnalogTotal += dataSet.AnalogSig;
                    _calRefTotal += dataSet.ReferenceSig;
                    parsedReads++;

                    if (isDarkReads)
                    {
                        _mCpsDarkCountArray.Add(digital);
                    }
                }
            }

            // Extra or missing lumi lines fail the read, and callers then skip averaging.
            if (parsedReads != numberOfReads)
            {
                errMessage = Resources.CalibrationErrorInsufficientDatasets;
                return false;
            }

            errMessage = "";
            return true;
        }
        #endregion

        private void InitializeReadData()
        {
            _mCpsDarkCountArray = new Collection<double>();
            _calDigitalTotal = 0.0;
            _calAnalogTotal = 0.0;
            _calRefTotal = 0.0;
        }

        #region static Date/Time utilities

        /// <summary>
        /// return a string concatenation of just the date and just the time
        /// </summary>
        /// <param name="usernumber"></param>
        /// <param name="addTimeSub"></param>
        /// <returns></returns>
        public static string GetDateTimeStringFromUserNumber(double usernumber, bool addTimeSub = true)
        {
            //return a date-specific string from user number(s)
            DateTime origin = new DateTime(1904, 1, 1);
            // usernumber plus TimeSubtraction seconds from 1 January 1904, formatted as short time
            // then short date in the current culture.
            double numb = usernumber + (addTimeSub ? TimeSubtraction : 0);
            DateTime currentDate = origin.AddSeconds(numb);
            return string.Format("{0} {1}", currentDate.ToString("t"), currentDate.ToString("d"));
        }

        public static double GetUserNumberFromDateTime(DateTime dateTime, bool subTimeSub = true)
        {
            DateTime origin = new DateTime(1904, 1, 1);
            TimeSpan ts = (dateTime - origin);
            // Inverse of GetDateTimeStringFromUserNumber: seconds since 1 January 1904, minus
            // TimeSubtraction when subTimeSub is true.
            double retVal = ts.TotalSeconds - (subTimeSub ? TimeSubtraction : 0);
            return retVal;
        }
        #endregion
    }
}
