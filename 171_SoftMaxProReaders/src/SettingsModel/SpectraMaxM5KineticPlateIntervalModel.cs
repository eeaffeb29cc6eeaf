using System;
using GALRARIX.CommonComponents.PlateUtility;
using GALRARIX.CommonComponents.ReaderWriter;
using SoftMaxPro.ReaderInterface;

namespace SoftMaxPro.Readers.SettingsModel
{
    /// <summary>
    /// SpectraMax M5 kinetic plate interval measurement model
    /// </summary>
    public class SpectraMaxM5KineticPlateIntervalModel: 
        KineticPlateIntervalModel
    {
        /// <summary>
        /// This constant is not used by the methods shown here.
        /// </summary>
        private const double cPMTRangingTime = 2.0D;
        
        public SpectraMaxM5KineticPlateIntervalModel():
            base()
        {
            TimeToMoveMonochromatorGrating = 5L;
            MinimumTimeToMoveMonochromatorGrating = 400L;
            TimeToMoveFilter = 1000L;
            NumberOfFlashesNormal = 10L;
            CalibrationWaveFilterMoveConstant = 2.0D;
            // Starts at 0; CalculateM5PlateWellReadTime overwrites it for absorbance, fluorescence
            // and polarization.
            WavelengthReadOrderAdjustment = 0;
        }

        /// <summary>
        /// SpectraMaxM5 implementation of a CuvettePlate estimator function
        /// </summary>
        /// <param name="readerSettings">A settings object.</param>
        /// <returns> Amount of time to read a single plate well</returns>
        public override double CalculatePlateWellReadTime(ISMPReaderSettings readerSettings)
        {
            return CalculateM5PlateWellReadTime(readerSettings);
        }

        /// <summary>
        /// SpectraMaxM5 implementation of a CuvettePlate estimator function
        /// </summary>
        /// <param name="readerSettings">A settings object.</param>
        /// <returns> Acquisition time in milliseconds</returns>
        public override double CalculatePlateReadTimePlusDelay(
            ISMPReaderSettings readerSettings,
            double plateReadTime)
        {
            return CalculateM5PlateReadTimePlusDelay(readerSettings, plateReadTime);
        }

        /// <summary>
        /// Side effect: sets WavelengthReadOrderAdjustment for the read mode before returning the
        /// per-well time.
        /// </summary>
        private double CalculateM5PlateWellReadTime(ISMPReaderSettings readerSettings)
        {
            if (readerSettings.ReadMode == ReadMode.Absorbance || readerSettings.ReadMode == ReadMode.Fluorescence)
            { 
                WavelengthReadOrderAdjustment = 0.2D; // umpirical value
            }
            if (readerSettings.ReadMode == ReadMode.FluorescencePolarization)
                WavelengthReadOrderAdjustment = 0.1D; // umpirical value
        
            // Luminescence time is the integration time scaled by 0.96 and divided by 1000. For
            // example, 1000 gives 0.96.
            if (readerSettings.ReadMode == ReadMode.Luminescence)
                return ((readerSettings as IMaxlineSettings).SensitivitySettings.IntegrationTime * 0.96D / 1000.0D);
            // Time-resolved time is the flash count scaled by 0.96, divided by the flash rate.
            if (readerSettings.ReadMode == ReadMode.TimeResolved)
                return ((KineticMeasurements.ComputeNumberOfFlashes(readerSettings, ExcitationWavelengths) * 0.96D) / FlashRate);

            // Other modes divide the flash count by the flash rate; multiplying by 1.0 forces
            // floating-point division.
            return KineticMeasurements.ComputeNumberOfFlashes(readerSettings, ExcitationWavelengths)
                 / (FlashRate* 1.0D);
        }

        private double CalculateM5PlateReadTimePlusDelay(
            ISMPReaderSettings readerSettings,
            double plateReadTime)
        {
            double plateReadTimePlusDelay = 0.0;
            double plateReadTimeString = plateReadTime;
    
            // Calculate row and column read times
            RowColumnBase startingWell = CurrentReaderSettings.ReadAreaSettings.StartingWell;
            RowColumnBase endingWell = CurrentReaderSettings.ReadAreaSettings.EndingWell;
            // The counts are inclusive, and the order of the wells does not matter. For example,
            // rows 0 to 7 give 8.
            var rowCount = Math.Abs(startingWell.RowIndex - endingWell.RowIndex) + 1;
            var columnCount = Math.Abs(startingWell.ColumnIndex - endingWell.ColumnIndex) + 1;
            // A single column that covers all plate rows with one emission wavelength in
            // fluorescence or polarization counts as two columns.
            if ((1 == columnCount) &&
                (CurrentReaderSettings.ReadAreaSettings.SelectedRowColumns.Count >= CurrentReaderSettings.PlateNumberOfRows) &&
                (1 == EmissionWavelengths.Count))
             {
                 if ((ReadMode.Fluorescence == CurrentReaderSettings.ReadMode) ||
                     (ReadMode.FluorescencePolarization == CurrentReaderSettings.ReadMode))
                 {
                     columnCount += 1;
                 }
             }
            bool isSettleTimeOn = ((CurrentReaderSettings.MoreSettings != null) && CurrentReaderSettings.MoreSettings.IsSettlingTimeOn);

            // Only polarization, or settling time, adds to the base read time; otherwise it is
            // returned unchanged.
            if ((readerSettings.ReadMode != ReadMode.FluorescencePolarization) && !isSettleTimeOn)
                return plateReadTime;

            // Add time to reset the PMTs between every well
            int PMTRangingCount = (ReadMode.FluorescencePolarization == readerSettings.ReadMode) ? 2 : 1;

            // For polarization, the row count is used as the multiplier in the settling term.
            int wavelengthCount = (ReadMode.FluorescencePolarization == readerSettings.ReadMode) ? rowCount : 1;
            // Allows 0.1 per column for each PMT ranging. For example, 12 columns in polarization
            // give 12 * 0.1 * 2 = 2.4.
            plateReadTimePlusDelay = columnCount * 0.1D * PMTRangingCount;
            if (isSettleTimeOn) 
            {
                // Only settling time above 100 adds time, converted by dividing by 1000. For
                // example, 300 with 12 columns and one ranging gives 12 * 0.2 = 2.4; settling time
                // below 100 subtracts time.
                var settlingTime = columnCount * wavelengthCount * PMTRangingCount * ((CurrentReaderSettings.MoreSettings.SettlingTime - 100) / 1000.0D);
                plateReadTimePlusDelay += settlingTime;
            }

            if (ReadMode.FluorescencePolarization == readerSettings.ReadMode)
            {// assume read best in row-wise mode for now.
                // Polarization doubles the read time and adds 0.9 per column. For example, 10 with
                // 12 columns gives 20 + 10.8 = 30.8.
                plateReadTime = ((plateReadTime * 2.0D)
                                + (columnCount * (0.9D/*umprical pmt breathing time*/)));

            }

            return plateReadTimePlusDelay + plateReadTime;
        }

        #region ISerializable Members

        /// <summary>
        /// Serialize the current object to the given writer
        /// </summary>
        /// <param name="sectionWriter">The writer to use for serialization</param>
        public override void Serialize(ISectionWriter sectionWriter)
        {
            // Call the base class Serialize()
            base.Serialize(sectionWriter);
        }


        /// <summary>
        /// Deserialize from the given reader and update the current object
        /// </summary>
        /// <param name="sectionReader">The reader to use for deserialization</param>
        /// <returns>True if deserialization is successful.</returns>
        /// <remarks>The derived class can also customize deserialization version. For example, the older version may not be able to 
        /// recognize new items in it. As a result, the derived class can employ a different algorithm for deserializing the older version
        /// or skip those newly added items (i.e. do not DE-serialize these items to the current object).</remarks>
        public override bool Deserialize(ISectionReader sectionReader)
        {
            return base.Deserialize(sectionReader);
        }
        #endregion
    }
}
