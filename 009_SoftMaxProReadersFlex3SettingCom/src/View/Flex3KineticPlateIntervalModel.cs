using System;
using System.Collections.ObjectModel;
using System.Linq;
using GALRARIX.CommonComponents.PlateUtility;
using SoftMaxPro.Readers.SettingsModel;
using SoftMaxPro.ReadersFlex3SettingComponents.SettingsModel;
using ReadMode = SoftMaxPro.ReaderInterface.ReadMode;

namespace SoftMaxPro.ReadersFlex3SettingComponents.View
{
    /// <summary>
    /// A Flex kinetics plate interval model.
    /// </summary>
    public class Flex3KineticPlateIntervalModel : SpectraMaxM5KineticPlateIntervalModel
    {
        #region Static Fields

        /// <summary>
        /// This is the fallback interval, in seconds, returned when the kinetic settings check
        /// fails.
        /// </summary>
        private const double cMinimumPlateIntervalDefault = 0.5;

        #endregion

        #region Fields

        private readonly Collection<double> mCutoffFilterWavelengths = new Collection<double>();

        #endregion
        /// <summary>
        /// Constructor.
        /// </summary>
		public Flex3KineticPlateIntervalModel()
		{
		}

        #region Properties

        /// <summary>
        /// Returns a collection of cutoff filter wavelengths.
        /// </summary>
        public Collection<double> CutoffFilterWavelengths
        {
            get { return mCutoffFilterWavelengths; }
        }

        /// <summary>
        /// Express the minimum plate intervals achievable for the given set of settings during the calibrate reads portion of the kinetic reads.
        /// </summary>
        /// <param name="readerSettings">The basic settings from which to compute minimum plate intervals.</param>
        /// <returns></returns>
        public override double GetMinimumPlateIntervalCalibrateBeginning(ISMPReaderSettings readerSettings)
        {
            var flexSettings = readerSettings as IFlex3MaxlineSettings;
            // Anything that is not a flex read uses the base model's calculation.
            if (flexSettings == null || !flexSettings.IsForFlexRead)
            {
                return base.GetMinimumPlateIntervalCalibrateBeginning(readerSettings);
            }
            // Fluorescence uses the older formula, and every other mode uses the newer one.
            return flexSettings.ReadMode == ReadMode.Fluorescence
                ? GetFlexMinimumPlateInterval(flexSettings, true)
                : NewGetFlexMinimumPlateInterval(flexSettings, true);
        }

        /// <summary>
        /// Express the minimum plate intervals achievable for the given set of settings during the body of the kinetic reads.
        /// </summary>
        /// <param name="readerSettings">The basic settings from which to compute minimum plate intervals.</param>
        /// <returns></returns>
        public override double GetMinimumPlateInterval(ISMPReaderSettings readerSettings)
        {
            var flexSettings = readerSettings as IFlex3MaxlineSettings;
            if (flexSettings == null || !flexSettings.IsForFlexRead)
            {
                return base.GetMinimumPlateInterval(readerSettings);
            }

            return flexSettings.ReadMode == ReadMode.Fluorescence
                ? GetFlexMinimumPlateInterval(flexSettings, false)
                : NewGetFlexMinimumPlateInterval(flexSettings, false);
        }

        #endregion
        /// <summary>
        /// Computes the minimum plate interval for a flex kinetic read.
        /// </summary>
        /// <param name="settings">The Flex3 settings</param>
        /// <param name="calibrateInBeginning">True if this is during the calibration portion of the kinetic read.</param>
        /// <returns></returns>
        private double GetFlexMinimumPlateInterval(IFlex3MaxlineSettings settings, bool calibrateInBeginning)
        {
            // The shared wavelength collections are cleared first because each call refills them
            // from the current settings.
            ExcitationWavelengths.Clear();
            EmissionWavelengths.Clear();
            CutoffFilterWavelengths.Clear();

            bool hasFilter = false;
            if (!KineticMeasurements.CheckForKineticSettingsAndGetReaderDataIfOk(settings, ExcitationWavelengths, EmissionWavelengths, out hasFilter))
            {
                return cMinimumPlateIntervalDefault;
            }

            if (hasFilter)
            {
                // Cutoff values are collected only when a filter is reported, so the cutoff list
                // lines up with the wavelength lists.
                CheckForKineticSettingsAndGetCutoffFiltersIfOk(settings, mCutoffFilterWavelengths);
            }

            RowColumnBase topLeftWell = settings.ReadAreaSettings.StartingWell;
            RowColumnBase bottomRightWell = settings.ReadAreaSettings.EndingWell;

            int plateNumberOfRows = settings.PlateNumberOfRows;
            // The row span is inclusive. For example, rows 0 to 7 give 8.
            double readRowRange = Math.Abs(topLeftWell.RowIndex - bottomRightWell.RowIndex) + 1;

            double numberSamples = settings.NumberOfSpectralSamples;
            double plateWellReadTimeForFlex = readRowRange * CalculatePlateWellReadTimeForFlex(settings);
            // Moving between rows costs 0.1 s per step on 12-column plates and 0.08 s otherwise.
            // For example, 8 rows on a 12-column plate give 0.7.
            double moveAndScanTime = (settings.Plate.NumberOfCols == 12 ? .1 : .08) * (readRowRange - 1);
            // This spreads 0.3 s across the share of the plate crossed. A single-row plate would
            // divide by zero here.
            double extraTimeOverMiddle = .3 * ((readRowRange - 1)/(plateNumberOfRows - 1));
            double wavelengthsMoveTime = CalculateWavelengthMoveTimeForFlex(settings,
                hasFilter,
                ExcitationWavelengths,
                EmissionWavelengths,
                mCutoffFilterWavelengths);

            // The formula is samples × (read + move + middle + filter moves) + 0.035, rounded to
            // two decimals. For example, 2 × (1 + 0.7 + 0.3 + 0.28) + 0.035 rounds to 4.6.
            return Math.Round(numberSamples
                              *
                              (plateWellReadTimeForFlex + moveAndScanTime + extraTimeOverMiddle + wavelengthsMoveTime)
                              + 0.035,
                2);
        }

        /// <summary>
        /// Calculates the time to run through each line (or sample on the assay plate).
        /// </summary>
        /// <param name="flexSettings">The flex3 settings object.</param>
        /// <returns></returns>
        private double CalculatePlateWellReadTimeForFlex(IFlex3MaxlineSettings flexSettings)
        {
            // For luminescence, the integration time in milliseconds is scaled by 0.96 and
            // converted to seconds. For example, 1000 gives 0.96.
            if (flexSettings.ReadMode == ReadMode.Luminescence)
                return (flexSettings.SensitivitySettings.IntegrationTime*.96)/1000;
            // This changes the inherited WavelengthReadOrderAdjustment as a side effect of a time
            // calculation.
            if (flexSettings.ReadMode == ReadMode.Absorbance || flexSettings.ReadMode == ReadMode.Fluorescence)
                WavelengthReadOrderAdjustment = 0.2;
            // Otherwise the time is the number of flashes divided by the flash rate.
            return KineticMeasurements.ComputeNumberOfFlashes(flexSettings, ExcitationWavelengths)/FlashRate;
        }

        /// <summary>
        /// Computes the time to move the reads wavelength filters according to the requested set of wavelengths. 
        /// Assumes best-fit sorting.
        /// </summary>
        /// <param name="settings"></param>
        /// <param name="hasFilter"></param>
        /// <param name="excitationWavelengths"></param>
        /// <param name="emissionWavelengths"></param>
        /// <param name="cutoffFilterWavelengths"></param>
        /// <returns>A value in seconds.</returns>
        private double CalculateWavelengthMoveTimeForFlex(IFlex3MaxlineSettings settings,
            bool hasFilter,
            Collection<double> excitationWavelengths,
            Collection<double> emissionWavelengths,
            Collection<double> cutoffFilterWavelengths)
        {
            double totalWavelengthMoveTime = 0;

            double lastEmissionWavelength = 0;
            double lastExcitationWavelength = 0;
            double lastCutoffWavelength = 0;

            // The first wavelength costs nothing, and each later one adds the move time from the
            // one before it.
            for (int wavelengthIndex = 0; wavelengthIndex < emissionWavelengths.Count; wavelengthIndex++)
            {
                double emissionWavelength = emissionWavelengths[wavelengthIndex];
                double excitationWavelength = excitationWavelengths[wavelengthIndex];
                // Without a filter, cutoff values are 0, so they never count as a change.
                double cutoffFilterWavelength = hasFilter ? cutoffFilterWavelengths[wavelengthIndex] : 0;

                if (wavelengthIndex != 0)
                {
                    totalWavelengthMoveTime += GetWaveFilterMoveTimeForFlex(settings.ReadMode,
                        excitationWavelength,
                        lastExcitationWavelength,
                        emissionWavelength,
                        lastEmissionWavelength,
                        cutoffFilterWavelength,
                        lastCutoffWavelength);
                }

                lastEmissionWavelength = emissionWavelength;
                lastExcitationWavelength = excitationWavelength;
                lastCutoffWavelength = cutoffFilterWavelength;
            }
            
            return totalWavelengthMoveTime;
        }

        /// <summary>
        /// Returns the time needed to move the filter wheel for the reads for a FLEX read.
        /// </summary>
        /// <param name="readMode"></param>
        /// <param name="dNewExWave"></param>
        /// <param name="dOldExWave"></param>
        /// <param name="dNewEmWave"></param>
        /// <param name="dOldEmWave"></param>
        /// <param name="dNewCutoffPos"></param>
        /// <param name="dOldCutoffPos"></param>
        /// <returns></returns>
        private static double GetWaveFilterMoveTimeForFlex(ReadMode readMode,
            double dNewExWave,
            double dOldExWave,
            double dNewEmWave,
            double dOldEmWave,
            double dNewCutoffPos,
            double dOldCutoffPos)
        {
            double dResultTime = 0;

            if (readMode == ReadMode.Fluorescence)
            {
                // In fluorescence only the emission move counts. For example, 485 to 535 gives
                // 0.28 + 0.0017 × 50 = 0.365.
                double dEmDistance = Math.Abs(dNewEmWave - dOldEmWave),
                    dEmTime = (dNewEmWave == dOldEmWave) ? 0.0 : 0.28 + 0.0017*dEmDistance;

                dResultTime = dEmTime;
            }
            else
            {
                double dExDistance = Math.Abs(dNewExWave - dOldExWave),
                    dEmDistance = Math.Abs(dNewEmWave - dOldEmWave),
                    dCutoffBase = (dNewCutoffPos == dOldCutoffPos) ? 0.28 : 0.28,
                    dCutoffRate = (dNewCutoffPos == dOldCutoffPos) ? 0.0017 : 0.0033,
                    dEmTime = (dNewEmWave == dOldEmWave) ? 0.0 : (dCutoffBase + dCutoffRate*dEmDistance),
                    dExTime = (dNewExWave == dOldExWave) ? 0.0 : (0.32 + 0.0033*dExDistance);

                // Excitation and emission move together, so the slower of the two is used.
                dResultTime = (dEmTime > dExTime) ? dEmTime : dExTime;
            }
            return dResultTime;
        }

        /// <summary>
        /// Check for kinetic settings.
        /// </summary>
        /// <param name="settings"></param>
        /// <param name="cutoffFilters"></param>
        private static void CheckForKineticSettingsAndGetCutoffFiltersIfOk(IFlex3MaxlineSettings settings, 
            Collection<double> cutoffFilters)
        {
            // Non-kinetic reads leave the list empty, which the callers' index access by
            // wavelength count would not tolerate when a filter is reported.
            if (settings.ReadType != ReaderInterface.ReadType.Kinetic) return;

            if (settings.WavelengthSettings.GetType() == typeof (MaxlineFluorescenceWavelengthSettings))
            {
                // Entries with any NaN field are skipped, so the list can be shorter than the
                // emission list.
                foreach (FluorescenceWavelength wavelength in ((MaxlineFluorescenceWavelengthSettings) settings.WavelengthSettings).WavelengthList)
                {
                    if (double.IsNaN(wavelength.ExcitationWavelength)) continue;
                    if (double.IsNaN(wavelength.EmissionWavelength)) continue;
                    if (double.IsNaN(wavelength.CutoffFilter)) continue;
                    
                    // The cutoff filter is stored as the cutoff value, and only equality
                    // between entries affects the move time.
                    cutoffFilters.Add(wavelength.CutoffFilter);
                }
            }
        }


        /// <summary>
        /// Computes the minimum plate interval for a flex kinetic read.
        /// </summary>
        /// <param name="settings">The Flex3 settings</param>
        /// <param name="calibrateInBeginning">True if this is during the calibration portion of the kinetic read.</param>
        /// <returns></returns>
        private double NewGetFlexMinimumPlateInterval(IFlex3MaxlineSettings settings, bool calibrateInBeginning)
        {
            ExcitationWavelengths.Clear();
            EmissionWavelengths.Clear();
            CutoffFilterWavelengths.Clear();

            bool hasFilter = false;
            if (!KineticMeasurements.CheckForKineticSettingsAndGetReaderDataIfOk(settings, ExcitationWavelengths, EmissionWavelengths, out hasFilter))
            {
                return cMinimumPlateIntervalDefault;
            }

            if (hasFilter)
            {
                CheckForKineticSettingsAndGetCutoffFiltersIfOk(settings, mCutoffFilterWavelengths);
            }

            int topLeftWellRowIndex = settings.ReadAreaSettings.StartingWell.RowIndex;
            int bottomRightWellRowIndex = settings.ReadAreaSettings.EndingWell.RowIndex;

            int plateNumberOfRows = settings.PlateNumberOfRows;
            // The row span is inclusive, as in the older formula.
            double readRowRange = Math.Abs(topLeftWellRowIndex - bottomRightWellRowIndex) + 1;

            double numberSamples = settings.NumberOfSpectralSamples;
            double plateWellReadTimeForFlex = readRowRange * CalculatePlateWellReadTimeForFlex(settings);
            // The per-step move times are 0.095 and 0.075 here, slightly lower than in the older
            // formula.
            double moveTimeBetweenWells = (settings.Plate.NumberOfCols == 12 ? 0.095 : 0.075)* (readRowRange - 1); //numRows
            // The sample count is passed as the wavelength count.
            double extraTimeOverCertainRows = CalcExtraTimeOverCertainRows(
                settings.ReadMode, topLeftWellRowIndex, bottomRightWellRowIndex, (int)numberSamples, plateNumberOfRows);
            double upScanTimeForAllScansWithoutWavelengthMoves = numberSamples * (plateWellReadTimeForFlex + moveTimeBetweenWells) + extraTimeOverCertainRows;

            double wavelengthsMoveTimeDividedBy2 = 
                CalculateTimeForAllWavelengthMoves(
                                  settings,
                                  hasFilter,
                                  ExcitationWavelengths,
                                  EmissionWavelengths,
                                  mCutoffFilterWavelengths);

            // The per-wavelength move total is doubled as a whole.
            double wavelengthsMoveTime = wavelengthsMoveTimeDividedBy2 * 2;

            double computedPlateMinimumInterval = upScanTimeForAllScansWithoutWavelengthMoves + wavelengthsMoveTime;

            double returnToFirstRowTime = CalcTimeToReturnToFirstRow(topLeftWellRowIndex, bottomRightWellRowIndex,
                                                                     (int) numberSamples, plateNumberOfRows);
            //if read is slow we increase the time to return to first row
            if (computedPlateMinimumInterval > 2)
                returnToFirstRowTime += 0.55;
            // The result is rounded to two decimals. For example, 3.1 plus a return of 0.05 gives
            // 3.15.
            return Math.Round(computedPlateMinimumInterval + returnToFirstRowTime, 2);
        }

        /// <summary>
        /// Calculates the time to move the reads wavelength filters according to the requested set of wavelengths. 
        /// Assumes best-fit sorting.
        /// </summary>
        /// <param name="settings"></param>
        /// <param name="hasFilter"></param>
        /// <param name="excitationWavelengths"></param>
        /// <param name="emissionWavelengths"></param>
        /// <param name="cutoffFilterWavelengths"></param>
        /// <returns>A value in seconds.</returns>
        private double CalculateTimeForAllWavelengthMoves(IFlex3MaxlineSettings settings,
            bool hasFilter,
            Collection<double> excitationWavelengths,
            Collection<double> emissionWavelengths,
            Collection<double> cutoffFilterWavelengths)
        {
            double totalWavelengthMoveTime = 0;
            // A move that takes no time still costs half of 0.035 when there is more than one
            // wavelength.
            double minTime = 0.035/2;

            // The loop treats the wavelengths as a cycle and starts from the last one. An empty
            // list throws here.
            var lastIndex = emissionWavelengths.Count-1;
            double lastEmissionWavelength = emissionWavelengths[lastIndex];
            double lastExcitationWavelength = excitationWavelengths[lastIndex];
            double lastCutoffWavelength = hasFilter ? cutoffFilterWavelengths[lastIndex] : 0;

            for (int wavelengthIndex = 0; wavelengthIndex < emissionWavelengths.Count; wavelengthIndex++)
            {
                double emissionWavelength = emissionWavelengths[wavelengthIndex];
                double excitationWavelength = excitationWavelengths[wavelengthIndex];
                double cutoffFilterWavelength = hasFilter ? cutoffFilterWavelengths[wavelengthIndex] : 0;

                double wait = GetWaveFilterMoveTimeForFlex(settings.ReadMode,
                        excitationWavelength,
                        lastExcitationWavelength,
                        emissionWavelength,
                        lastEmissionWavelength,
                        cutoffFilterWavelength,
                        lastCutoffWavelength);

                // With a single wavelength, every move is 0, so no minimum time is added.
                if (wait == 0 && emissionWavelengths.Count > 1)
                    totalWavelengthMoveTime += minTime;
                else
                    totalWavelengthMoveTime += wait;

                lastEmissionWavelength = emissionWavelength;
                lastExcitationWavelength = excitationWavelength;
                lastCutoffWavelength = cutoffFilterWavelength;
            }

            return  totalWavelengthMoveTime;
        }

        /// <summary>
        /// Calculates the time to return to the first row based on the number of rows traveled, with a maximum of 0.27 s.
        /// </summary>
        /// <param name="rowFrom"></param>
        /// <param name="rowTo"></param>
        /// <param name="numberOfWavelengths"></param>
        /// <param name="plateNumberOfRows"></param>
        /// <returns></returns>
        private static double CalcTimeToReturnToFirstRow(int rowFrom, int rowTo, int numberOfWavelengths, int plateNumberOfRows)
        {
            // if even
            if (numberOfWavelengths%2 == 0) return 0.05;
            // Odd sample counts must travel back, and the time grows with the rows crossed. For
            // example, an 8-row plate with rows 0 to 7 gives 0.12 + 0.175 = 0.295, which is capped
            // at 0.27.
            int totalRows = Math.Abs(rowTo - rowFrom);
            const double maxTimeTo = .27;
            double returnTime;
            if (plateNumberOfRows == 8)
                returnTime = 0.12 + totalRows*0.025;
            else
                returnTime = 0.09 + totalRows*0.025;
            returnTime = returnTime > maxTimeTo ? maxTimeTo : returnTime;
            return returnTime;
        }

        /// <summary>
        /// This is here to deal with delays that appear based on the number of rows the instrument has to move through, as well as the wavelengts
        /// </summary>
        /// <param name="readMode"></param>
        /// <param name="rowFrom"></param>
        /// <param name="rowTo"></param>
        /// <param name="numberOfWavelengths"></param>
        /// <param name="plateNumberOfRows"></param>
        /// <returns></returns>
        private double CalcExtraTimeOverCertainRows(ReadMode readMode, int rowFrom, int rowTo, int numberOfWavelengths, int plateNumberOfRows)
        {
            // A single-row read never crosses the middle of the plate.
            if (rowFrom == rowTo) return 0;

            /* Fluorescence does not use this internal time and does all reads in parallel so we are not increasing
             the plate interval based on this case. */
            if (readMode == ReadMode.Fluorescence ) return 0;

            double extraTimeOverMiddle = 0;
            if (plateNumberOfRows == 8)
            {
                // An 8-row plate adds 0.12 s per sample when the read crosses from rows 0–3 into 4
                // or more. This assumes rowFrom is the lower row.
                if (rowFrom < 4 && rowTo > 3)
                    extraTimeOverMiddle = 0.120*numberOfWavelengths;
            }
            else
            {
                // Other plates add 0.14 s per sample when the read crosses between row 6 and row
                // 7.
                if (rowFrom < 7 && rowTo > 6)
                    extraTimeOverMiddle = 0.140*numberOfWavelengths;
            }
            return extraTimeOverMiddle;
        }

    }
}
