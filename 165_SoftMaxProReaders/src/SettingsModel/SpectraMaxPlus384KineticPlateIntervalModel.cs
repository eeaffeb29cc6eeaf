/*
 * Estimates kinetic plate-read timing for this reader by adding a monochromator move time to a
 * per-column acquisition time, with a separate calibration time, and dividing each total by 1000.
 * The minimum-interval overrides round the base class result up to a whole number. The helpers
 * read well range, read order, speed read and calibrate flags from CurrentReaderSettings, and use
 * the inherited StripTime, ColTime, DarkTime and wavelength lists. The move time must be computed
 * before the acquisition time, because only the move and calibration paths fill
 * CurrentReaderSettings from the passed settings when it is null.
 */
using System;
using System.Linq;
using GALRARIX.CommonComponents.PlateUtility;
using GALRARIX.CommonComponents.ReaderWriter;
using SoftMaxPro.ReaderInterface;

namespace SoftMaxPro.Readers.SettingsModel
{
    public class SpectraMaxPlus384KineticPlateIntervalModel : KineticPlateIntervalModel
    {
        //This is "the slowest case" (for Versamax and possibly Plus384).  
        //This is used in the Min Time calculations to try and roughly compensate for 
        //   software latency
        const double cMonochromatorMoveConstant = 3.5;

        /// <summary>
        /// Replaces the base grating, minimum grating and filter move timings, which are later
        /// passed on to KineticMeasurements.CalculateMonochromatorMoveTime, and sets the normal
        /// flash count.
        /// </summary>
        public SpectraMaxPlus384KineticPlateIntervalModel()
            : base()
        {
            TimeToMoveMonochromatorGrating = 5;
            MinimumTimeToMoveMonochromatorGrating = 400;
            TimeToMoveFilter = 1000;
            NumberOfFlashesNormal = 10;
        }

        #region Update MinimumPlateInterval Calls
        /// <summary>
        /// Passes true where GetMinimumPlateInterval passes false, and rounds the result up, so
        /// 12.3 becomes 13 and 12.0 stays 12.
        /// </summary>
        public override double GetMinimumPlateIntervalCalibrateBeginning(ISMPReaderSettings readerSettings)
        {
            return Math.Ceiling(base.GetMinimumPlateInterval(readerSettings, true));
        }

        public override double GetMinimumPlateInterval(ISMPReaderSettings readerSettings)
        {
            return Math.Ceiling(base.GetMinimumPlateInterval(readerSettings, false));
        }
        #endregion Update MinimumPlateInterval Calls

        /// <summary>
        /// Calculate the PlateMinimumInterval, as well as the TimePoint0Cal1Time and TimePoint0AcqTime,
        ///   using the SpectraMax Plus 384 and SpectraMax 190 Plate Kinetic model.
        ///
        /// </summary>
        /// <param name="readerSettings"></param>
        public override double CalculatePlateAcquisitionTime(ISMPReaderSettings readerSettings)
        {
            return CalculatePlateMonochromatorMoveAndAcquisitionTime(readerSettings);
        }
        public override double CalculatePlateCalibrationTime(ISMPReaderSettings readerSettings)
        {
            return CalculatePlateCalibration(readerSettings);
        }
        
        #region Plate Utility Calls
        private double CalculatePlateMonochromatorMoveAndAcquisitionTime(ISMPReaderSettings readerSettings)
        {
            double acquisitionTime = 0;

            //Always consider the monochromator move time for Plate since we do not know
            //on the fly mode until the time we do a read and the value of this time is considered 
            //to be non-zero (excluding manual filters alone)
            double monochromatorMoveTime = CalculateMonochromatorMoveTime(readerSettings);
            // This step must come after the move time: CalculateAcquisitionTime reads
            // CurrentReaderSettings without a null check, and CalculateMonochromatorMoveTime is
            // what fills it.
            acquisitionTime = CalculateAcquisitionTime();
            
            // Both parts are in the same unit and are divided by 1000. The calibration path scales
            // its own result the same way.
            return (monochromatorMoveTime + acquisitionTime) / 1000;
        }


        private int GetNumberOfColumnsToReadFromCurrentReaderSettings()
        {
            RowColumnBase startingWell = CurrentReaderSettings.ReadAreaSettings.StartingWell;
            RowColumnBase endingWell = CurrentReaderSettings.ReadAreaSettings.EndingWell;

            // The absolute difference makes the count independent of which corner comes first.
            // Columns 0 to 11 give 12, and a single column gives 1, never 0.
            return Math.Abs(startingWell.ColumnIndex - endingWell.ColumnIndex) + 1;
        }
        
        private double CalculatePlateCalibration(ISMPReaderSettings readerSettings)
        {
            double plateCalibrationTime = 0;
            if (CurrentReaderSettings == null)
            {
                CurrentReaderSettings = readerSettings as MaxlineSettings;
            }
            // With calibration off, this path contributes zero. The acquisition path then adds its
            // own start-column offset instead.
            if (CurrentReaderSettings.MoreSettings.Calibrate == false)
            {
                return plateCalibrationTime;
            }
            RowColumnBase startingWell = CurrentReaderSettings.ReadAreaSettings.StartingWell;
            int columnCount = GetNumberOfColumnsToReadFromCurrentReaderSettings();
            
            // This is a quarter of ColTime per column; with the ColTime of 125 that the Plus 384
            // settings assign, it is 31.25.
            double lightOnTimePerColumn = ColTime / 4;
            double lightOnTimePerRow = lightOnTimePerColumn;

            // Sums a column read time (StripTime per column when the area matches MaxKnownWells,
            // 0.75×StripTime otherwise), the move time spread across the columns, one step per
            // extra column and an offset for the start column. With StripTime 250, 12 columns on a
            // partial plate, no speed read and start column 0, this is 187.5×12 = 2250 plus
            // move/12 plus 11×31.25 = 343.75.
            plateCalibrationTime = ComputeTotalColumnReadTime(StripTime, StripTime * 0.75) +
                                   (CalculateMonochromatorMoveTime(readerSettings) / columnCount)
                                 + ((columnCount - 1) * lightOnTimePerRow)
                                 + (startingWell.ColumnIndex * lightOnTimePerColumn);
            return plateCalibrationTime / 1000;
        }


        private double CalculateMonochromatorMoveTime(ISMPReaderSettings readerSettings)
        {
            double monochromatorMoveTime = 0;

             
            //Find out if there is any manual filter usage
            bool manualFilterIncluded = false;
            // This is an exact type comparison, so a subclass of the fluorescence wavelength
            // settings does not enter this branch.
            if (readerSettings.WavelengthSettings.GetType() == typeof(MaxlineFluorescenceWavelengthSettings))//only for SpectraMax Plus 384 & Plus 190
            {
                // if fluorescence and if there is manual filter usage, set manualFilterIncluded to true
                if ((((MaxlineFluorescenceWavelengthSettings)readerSettings.WavelengthSettings).EmissionFilter ==
                     EmissionFilter.AutoFilter))
                {
                    manualFilterIncluded = true;
                }
            }
            // When the excitation list is empty, both lists are filled from the settings here. The
            // out argument then replaces the manual-filter flag set above.
            if (ExcitationWavelengths.Count == 0)
            {
                // the data for this part may not have initialized yet if we are calculating things before the actual run.
                KineticMeasurements.CheckForKineticSettingsAndGetReaderDataIfOk(readerSettings, ExcitationWavelengths,
                                                                                EmissionWavelengths,
                                                                                out manualFilterIncluded);
            }

            monochromatorMoveTime = KineticMeasurements.CalculateMonochromatorMoveTime(ExcitationWavelengths,
                                                                                       EmissionWavelengths,
                                                                                       SwitchPoints,
                                                                                       readerSettings.ReadMode,
                                                                                       manualFilterIncluded,
                                                                                       false, // This is the 'first' move for absorbance multiples
                                                                                       MinimumTimeToMoveMonochromatorGrating,
                                                                                       TimeToMoveMonochromatorGrating,
                                                                                       TimeToMoveFilter);

            if (CurrentReaderSettings == null)
            {
                CurrentReaderSettings = readerSettings as MaxlineSettings;
            }
            int columnCount = GetNumberOfColumnsToReadFromCurrentReaderSettings();

            // Column read order scales the move time by 0.2 per column: 12 columns multiply it by
            // 2.4, while 1 column cuts it to 0.2 of itself. Row order leaves it unchanged.
            if ((CurrentReaderSettings.MoreSettings != null) && 
                     (CurrentReaderSettings.MoreSettings.ReadOrder == ReadOrder.Column))
            {
                monochromatorMoveTime *= columnCount * 0.2;
            }

            // Every result is then multiplied by 3.5, so a move time of 100 becomes 350, or 840
            // after the 12-column factor.
            monochromatorMoveTime *= cMonochromatorMoveConstant;

            return monochromatorMoveTime;
        }
        

        private double CalculateAcquisitionTime()
        {
            RowColumnBase startingWell = CurrentReaderSettings.ReadAreaSettings.StartingWell;
            int columnCount = GetNumberOfColumnsToReadFromCurrentReaderSettings();

            double calibrationTime = 0;
            if (CurrentReaderSettings.MoreSettings.Calibrate == false)
            {
                // Without calibration, each column before the start column adds ColTime/4.
                // Starting at column index 2 with ColTime 125 adds 62.5.
                calibrationTime = startingWell.ColumnIndex * (ColTime / 4);
            }

            // For each excitation wavelength, adds a dark time plus a column read time, using
            // 3.25×StripTime on full plates and 1.5×StripTime otherwise; it then adds 1.25×ColTime
            // per extra column. With StripTime 250, ColTime 125, 12 columns, a partial plate, no
            // speed read and one wavelength, this gives DarkTime + 4500 + 1718.75. With no
            // wavelengths, the first term is zero.
            double acquisitionTime = ((DarkTime + ComputeTotalColumnReadTime(3.25 * StripTime, 1.5 * StripTime)) * ExcitationWavelengths.Count) 
                                      + ((columnCount - 1) * ColTime * (5.0 / 4.0))
                                      + calibrationTime;
            
            return acquisitionTime;
        }

        /// <summary>
        /// Chooses a factor by whether rows×columns equals MaxKnownWells, multiplies it by the
        /// column count, and shortens it with speed read on (×0.35 for the full-plate factor, ×0.25
        /// otherwise). For example, a factor of 812.5 over 24 columns on the full-plate branch with
        /// speed read gives 6825.
        /// </summary>
        private double ComputeTotalColumnReadTime(double plate384ColumnTimeFactor, double plate96ColumnTimeFactor)
        {
            double columnReadTime = 0;

            RowColumnBase startingWell = CurrentReaderSettings.ReadAreaSettings.StartingWell;
            RowColumnBase endingWell = CurrentReaderSettings.ReadAreaSettings.EndingWell;

            int rowCount = Math.Abs(startingWell.RowIndex - endingWell.RowIndex) + 1;
            int columnCount = GetNumberOfColumnsToReadFromCurrentReaderSettings();

            if ((columnCount * rowCount) == MaxKnownWells)
            {
                if (CurrentReaderSettings.SpeedReadSettings.SpeedReadEnabled)
                {
                    columnReadTime += plate384ColumnTimeFactor * columnCount * 0.35;
                }
                else
                {
                    columnReadTime += plate384ColumnTimeFactor * columnCount;
                }
            }
            else
            {
                if (CurrentReaderSettings.SpeedReadSettings.SpeedReadEnabled)
                {
                    columnReadTime += plate96ColumnTimeFactor * columnCount * 0.25;
                }
                else
                {
                    columnReadTime += plate96ColumnTimeFactor * columnCount;
                }
            }

            return columnReadTime;
        }

        #endregion Plate Utility Calls
        
        /// <summary>
        /// Adds nothing to the base format; both serialization overrides forward directly.
        /// </summary>
        public override void Serialize(ISectionWriter sectionWriter)
        {
            base.Serialize(sectionWriter);
        }

        public override bool Deserialize(ISectionReader sectionReader)
        {
            return base.Deserialize(sectionReader);
        }
    }
}
