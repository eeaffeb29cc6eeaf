using GALRARIX.CommonComponents.PlateUtility;
using GALRARIX.CommonComponents.ReaderWriter;
using GALRARIX.Utilities;
using SoftMaxPro.ReaderInterface;
using System;
using System.Collections.ObjectModel;
namespace SoftMaxPro.Readers.SettingsModel
{
    /// <summary>
    /// Estimates the minimum time between kinetic plate reads from the current reader settings. The
    /// wavelength collections are filled as a side effect of an estimate and cleared again at its
    /// end, so this instance is not meant to be shared between concurrent estimates.
    /// </summary>
    public class KineticPlateIntervalModel : ISerializableObject
    {
        #region Constructors

        public KineticPlateIntervalModel()
        {
            SetBaseConstants();
        }

        #endregion

        #region Member Fields

        /// <summary>
        /// Returned whenever the settings are missing or fail the kinetic check, so callers always
        /// get a usable interval.
        /// </summary>
        private const double cMinimumPlateIntervalDefault = 26;
        /// <summary>
        /// Stage and carriage rates divide plate well spacing to give travel seconds. A zero rate
        /// would give infinite time, which is why the rate fields are refreshed before use.
        /// </summary>
        private const double cStageRateTop = 587;
        private const double cStageRateBottom = 403;
        private const double cStageSSTimeTop = .067;
        private const double cStageSSTimeBottom = .081;
        private const double cCarrStartStopTime = .34;
        private const double cPMTRangingTime = 2;
        private const double cPMTMeasureTime = 1;
        private const double cFlashRate = 100;
        private const double cTRCSwitchTime = .2;
        private const double cCalExWave = 423;
        private const double cCalEmWave = 525;
        private const double cColZeroXOffset = 14;
        private const double cColZeroYOffset = 9;
        private const double cCarrRateSlow = 24;
        private const double cCarrRateNormal = 190;
        
        /// <summary>
        /// These stay 0 until SetStageAndCarriageRateData runs. CalculatePlateReadTime treats a
        /// zero stage rate as "not yet set".
        /// </summary>
        private double mCarriageRate = 0;
        private double mStageRate = 0;
        private double mStageStartStopTime = 0;
        private MaxlineSettings mCurrentReaderSettings;
        private Collection<double> mEmissionWavelengths = new Collection<double>();
        private Collection<double> mExcitationWavelengths = new Collection<double>();
        private const double cDarkTime = 375;
        private const double cMaxKnownWells = 384;
        
        #endregion

        #region Properties

        /// <summary>
        /// Time before monochromator can move to desired grating while in scanning mode
        /// </summary>
        public long TimeToMoveMonochromatorGrating { get; set; }

        /// <summary>
        /// Minimum (short) time reqiured to move between any (but points) 2 wavelengths in scanning mode
        /// </summary>
        public long MinimumTimeToMoveMonochromatorGrating { get; set; }

        /// <summary>
        /// Time to switch from 1 filter to another in filter mode
        /// </summary>
        public long TimeToMoveFilter { get; set; }

        /// <summary>
        /// Number of flashes on normal measurement
        /// </summary>
        public long NumberOfFlashesNormal { get; set; }


        #region Data Points

        /// <summary>
        /// Switch (cross over) wavelength Point1 to Point2
        /// </summary>
        public long SwitchPoint0 { get; set; }
        /// <summary>
        /// Switch (cross over) wavelength Point2 to Point3
        /// </summary>
        public long SwitchPoint1 { get; set; }
        /// <summary>
        /// Switch (cross over) wavelength Point3 to Point4
        /// </summary>
        public long SwitchPoint2 { get; set; }
        /// <summary>
        /// Switch (cross over) wavelength Point4 to Point5
        /// </summary>
        public long SwitchPoint3 { get; set; }
        /// <summary>
        /// Switch (cross over) wavelength after Point5
        /// </summary>
        public long SwitchPoint4 { get; set; }

        #endregion


        #region Reader Settings

        /// <summary>
        /// cache
        /// </summary>
        public MaxlineSettings CurrentReaderSettings
        {
            get { return mCurrentReaderSettings; }
            set { mCurrentReaderSettings = value; }
        }

        /// <summary>
        /// Time delay after every dark measurement in Plate read
        /// </summary>
        public double StripTime { get; set; }

        /// <summary>
        /// Time delay after every col change in Plate read
        /// </summary>
        public double ColTime { get; set; }

        /// <summary>
        /// Dark time at the end of PMT stripe
        /// </summary>
        public static double DarkTime { get { return cDarkTime; } }

        public static double MaxKnownWells { get { return cMaxKnownWells; } }

        #endregion

        #region Wavelengths

        /// <summary>
        /// Excitation Wavelenght list
        /// </summary>
        public Collection<double> ExcitationWavelengths
        {
            get { return mExcitationWavelengths; }
        }

        /// <summary>
        /// Emission Wavelenght list
        /// </summary>
        public Collection<double> EmissionWavelengths
        {
            get { return mEmissionWavelengths; }
        }

        /// <summary>
        /// Switch (cross over) wavelengths
        /// </summary>
        public Collection<long> SwitchPoints { get { return mSwitchPoints; } }
        private Collection<long> mSwitchPoints;

        #endregion


        /// <summary>
        /// Flashes rate
        /// </summary>
        public static double FlashRate { get { return cFlashRate; } }

        #region Constants

        /// <summary>
        /// Cal Filter move contant in case of calibrte in beginning scanning
        /// </summary>
        public double CalibrationWaveFilterMoveConstant { get; set; }

        /// <summary>
        /// Additional delay of plate read caused by wavelength read order of selected feature
        /// </summary>
        /// <remarks>
        /// Needed since we need to move the wave filter twice as many
        /// times, if we select wavelength read order
        /// </remarks>
        public double WavelengthReadOrderAdjustment { get; set; }

        #endregion

        public int Version
        {
            get { return SerializationUtilities.VersionNumber(GetType().Assembly); }
        }


        #endregion

        #region Public Methods

        /// <summary>
        /// Gets Minimum plate interval with plate calibration in the beginning of scanning
        /// </summary>
        public virtual double GetMinimumPlateIntervalCalibrateBeginning(ISMPReaderSettings readerSettings)
        {
            return GetMinimumPlateInterval(readerSettings, true);
        }

        /// <summary>
        /// Gets Minimum plate interval without plate calibration in the beginning of scanning
        /// </summary>
        public virtual double GetMinimumPlateInterval(ISMPReaderSettings readerSettings)
        {
            return GetMinimumPlateInterval(readerSettings, false);
        }
        
        /// <summary>
        /// The order matters. Wavelengths are filled first, then the rates, then calibration, then
        /// acquisition. The collections are cleared at the end so the next call starts empty.
        /// </summary>
        protected internal double GetMinimumPlateInterval(ISMPReaderSettings readerSettings, bool calibrateInBeginning)
        {
            double time = 0;
            // A null settings object yields the default interval, not zero.
            if (readerSettings == null)
            {
                return cMinimumPlateIntervalDefault;
            }

            bool isScanning;
            // since we will fill the MExcWaves and MEmWaves
            if (!KineticMeasurements.CheckForKineticSettingsAndGetReaderDataIfOk(readerSettings, ExcitationWavelengths, EmissionWavelengths, out isScanning))
            {
                return cMinimumPlateIntervalDefault;
            }
            // From here on the settings are assumed to be MaxlineSettings with a
            // KineticAutomixSettings automix. Any other type fails with a null reference.
            mCurrentReaderSettings = readerSettings as MaxlineSettings;
            
            SetStageAndCarriageRateData(mCurrentReaderSettings);

            KineticAutomixSettings automixSettings = mCurrentReaderSettings.AutomixSettings as KineticAutomixSettings;
            if (automixSettings.BetweenReadsSelected)
            {
                time = automixSettings.BetweenReadsDuration;
            }
            // When calibration already runs at the start of the scan, it is not charged again to
            // every interval.
            if (!calibrateInBeginning)
            {
                time += CalculatePlateCalibrationTime(readerSettings);
            }
            if (readerSettings.ReadMode == ReadMode.TimeResolved)
            {
                // Time-resolved fluorescence adds a fixed 6 s when per-interval calibration is on,
                // else 2.5 s.
                bool calb = (!calibrateInBeginning && mCurrentReaderSettings.MoreSettings.Calibrate);
                time += calb ? 6 : 2.5;
            }

            time += this.CalculatePlateAcquisitionTime(readerSettings);
            
            // Clearing here keeps wavelengths from one estimate out of the next.
            // CalculatePlateAcquisitionTime refills them if it is called on its own.
            mExcitationWavelengths.Clear();
            mEmissionWavelengths.Clear();
            
            return time;
        }

        /// <summary>
        /// Calculates the read time for each Kinetic measurement.
        /// </summary>
        /// <param name="readerSettings"></param>
        public virtual double CalculatePlateAcquisitionTime(ISMPReaderSettings readerSettings)
        {
            double acquisitionTime = 0;
            IMaxlineSettings maxSettings = readerSettings as IMaxlineSettings;
            if (maxSettings == null) { return 0; }

            double plateReadTime = CalculatePlateReadTime(readerSettings);

            if (maxSettings.MoreSettings != null)
            {
                if (maxSettings.MoreSettings.ReadOrder == ReadOrder.Wavelength)
                {
                    // An empty emission list means the kinetic check has not run for this call
                    // yet. It is run here so the wavelength move time sees every wavelength.
                    if (this.EmissionWavelengths.Count == 0)
                    {
                        // it means the plate read time was calcualted before all the wavelengths were found.
                        // so, should have been added because of possible wavelength read
                        bool isScanning;
                        KineticMeasurements.CheckForKineticSettingsAndGetReaderDataIfOk(readerSettings, ExcitationWavelengths, EmissionWavelengths, out isScanning);
                    }
                    acquisitionTime += KineticMeasurements.CalculateWavelengthMoveTime(readerSettings, plateReadTime, ExcitationWavelengths, EmissionWavelengths);
                }
                else
                {
                    acquisitionTime += plateReadTime;
                }
            }
            else
            {
                acquisitionTime += plateReadTime;
            }

            return acquisitionTime;
        }
        
        /// <summary>
        /// Calculates the read time for the calibration process. 
        /// Base defines the method to base it off of. Subclasses are to define their versions as well.
        /// </summary>
        /// <param name="readerSettings"></param>
        public virtual double CalculatePlateCalibrationTime(ISMPReaderSettings readerSettings)
        {
            return CalculateBasePlateCalibrationTime(readerSettings);
        }

        public virtual double CalculatePlateReadTimePlusDelay(ISMPReaderSettings readerSettings, double plateReadTime)
        {
            return CalculateBasePlateReadTimePlusDelay(plateReadTime);
        }

        /// <summary>
        /// Calculates the read time for each well in the plate. 
        /// Base defines the method to base it off of. Subclasses are to define their versions as well.
        /// </summary>
        /// <param name="readerSettings"></param>
        public virtual double CalculatePlateWellReadTime(ISMPReaderSettings readerSettings)
        {
            return CalculateBasePlateWellReadTime(readerSettings);
        }

        #endregion

        #region Private Methods

        #region Plate Interval

        /// <summary>
        /// Models a column-by-column pass. It covers the rows down each column, a column step
        /// between columns, and a return of the stage and carriage at the end. Example with 8 rows,
        /// 0.1 s per well, 9 mm spacing and the top rate of 587: each row step is 9/587 ≈ 0.0153 +
        /// 0.067 s, so one column takes 0.8 + 7 × 0.0823 ≈ 1.38 s.
        /// </summary>
        private double CalculatePlateReadTime(ISMPReaderSettings readerSettings)
        {
            double plateReadTime = 0;

            if (readerSettings is MaxlineSettings || mCurrentReaderSettings == null)
            {
                SetStageAndCarriageRateData(readerSettings);
            }

            RowColumnBase startingwell = mCurrentReaderSettings.ReadAreaSettings.StartingWell;
            RowColumnBase endingwell = mCurrentReaderSettings.ReadAreaSettings.EndingWell;
            // Abs plus one counts the wells inclusively whichever corner comes first. A single
            // well gives 1.
            int numOfRows = Math.Abs(startingwell.RowIndex - endingwell.RowIndex) + 1;
            int numOfColumns = Math.Abs(startingwell.ColumnIndex - endingwell.ColumnIndex) + 1;

            // check for maxline fluorescence intensity .. should take more time than other columns.
            // need to adjust for one more column
            if (numOfColumns == 1
                && mCurrentReaderSettings.ReadAreaSettings.SelectedRowColumns.Count >= mCurrentReaderSettings.PlateNumberOfRows
                && EmissionWavelengths.Count == 1
                && mCurrentReaderSettings.ReadMode == ReadMode.Fluorescence)
            {
                numOfColumns++;
            }

            double wellReadTime = CalculatePlateWellReadTime(readerSettings);
            
            // The rates may still be 0 when this is reached without GetMinimumPlateInterval
            // running first.
            if (mStageRate == 0.0)
            {
                SetStageAndCarriageRateData(readerSettings);
            }

            double wellDistY = (readerSettings.Plate.DistanceBetweenWellsY) / mStageRate;
            double rowTime = wellReadTime * numOfRows + (wellDistY + mStageStartStopTime) * (numOfRows - 1);


            // With wavelength read order the whole column is repeated per wavelength. It is first
            // padded by WavelengthReadOrderAdjustment as a fraction of itself, by default 0.2,
            // which gives 1.2 × rowTime.
            if (mCurrentReaderSettings.MoreSettings != null
                && mCurrentReaderSettings.MoreSettings.ReadOrder == ReadOrder.Wavelength)
            { //Ex/Em/Well/read
                // we are gauranteed at least one wavelength has been selected for read.
                if (EmissionWavelengths.Count == 0)
                {
                    // it means the plate read time was calcualted before all the wavelengths were found.
                    // so, should have been added because of possible wavelength read
                    bool isScanning;
                    KineticMeasurements.CheckForKineticSettingsAndGetReaderDataIfOk(readerSettings, ExcitationWavelengths, EmissionWavelengths, out isScanning);
                }
                rowTime = KineticMeasurements.CalculateWavelengthMoveTime(readerSettings, 
                    rowTime + (WavelengthReadOrderAdjustment * rowTime),
                    ExcitationWavelengths, EmissionWavelengths);

                // Indexing the first and last entries assumes both lists are non-empty and sorted
                // ascending. An empty list throws here.
                double maxEmWave = EmissionWavelengths[EmissionWavelengths.Count-1];
                double minEmWave = EmissionWavelengths[0];
                double minExWave = ExcitationWavelengths[0];
                double maxExWave = ExcitationWavelengths[ExcitationWavelengths.Count-1];
                rowTime += KineticMeasurements.GetWaveFilterMoveTime(readerSettings.ReadMode, minExWave, maxExWave, minEmWave, maxEmWave);
            }

            if (readerSettings.Plate.Microplate.PlateSpecification.IsClearBottom &&
                readerSettings.ReadMode != ReadMode.Luminescence)
            {
                rowTime += cTRCSwitchTime;
            }

            double wellDistX = (readerSettings.Plate.DistanceBetweenWellsX) / mCarriageRate;
            double colRetractTime = wellDistX + cCarrStartStopTime;
            double stageRetractTime = 0.0;
            // The stage return move is only charged for an odd column count, because after an even
            // count the stage has come back up to its first row.
            if (numOfColumns % 2 == 1)
            {
                stageRetractTime = (numOfRows - 1) * (readerSettings.Plate.DistanceBetweenWellsY) / mStageRate + mStageStartStopTime;
            }

            // The carriage return always spans every column and includes one start/stop.
            double carriageRetractTime = (numOfColumns - 1) * (readerSettings.Plate.DistanceBetweenWellsX) / mCarriageRate + cCarrStartStopTime;

            plateReadTime += (rowTime * numOfColumns +
                + colRetractTime * (numOfColumns - 1)
                + stageRetractTime
                + carriageRetractTime);


            plateReadTime = CalculatePlateReadTimePlusDelay(readerSettings, plateReadTime);
            
            return plateReadTime;
        }

        /// <summary>
        /// Seeds the defaults. The SwitchPoints list and the SwitchPoint0 to SwitchPoint4
        /// properties hold the same values but are separate stores, so changing one does not update
        /// the other.
        /// </summary>
        private void SetBaseConstants()
        {
            TimeToMoveMonochromatorGrating = 5;
            MinimumTimeToMoveMonochromatorGrating = 400;
            TimeToMoveFilter = 1000;

            NumberOfFlashesNormal = 10;

            WavelengthReadOrderAdjustment = cTRCSwitchTime;

            CalibrationWaveFilterMoveConstant = 0;

            StripTime = DarkTime;
            ColTime = 300;

            mSwitchPoints = new Collection<long>();
            mSwitchPoints.Add(265);                     // Points 1 to 2
            mSwitchPoints.Add(380);                     // Points 2 to 3
            mSwitchPoints.Add(470);                     // Points 3 to 4
            mSwitchPoints.Add(555);                     // Points 4 to 5
            mSwitchPoints.Add(715);                     // Points 5 byond

            SwitchPoint0 = 265;
            SwitchPoint1 = 380;
            SwitchPoint2 = 470;
            SwitchPoint3 = 555;
            SwitchPoint4 = 715;
        }

        /// <summary>
        /// Rates chosen: bottom read, or no sensitivity settings, uses the slower bottom stage
        /// rate. A MaxlineSettings argument replaces the cached mCurrentReaderSettings first; the
        /// carriage speed comes from that cache.
        /// </summary>
        private void SetStageAndCarriageRateData(ISMPReaderSettings readerSettingsIn)
        {
            if (readerSettingsIn is MaxlineSettings m) mCurrentReaderSettings = m;
            IMaxlineSettings maxlineSettings = readerSettingsIn as IMaxlineSettings;
            if (maxlineSettings == null) { return; }
    
            MaxlineSensitivitySettings sensitivitySettings = maxlineSettings.SensitivitySettings;
            if (sensitivitySettings == null)
            {
                mStageRate = cStageRateBottom;
                mStageStartStopTime = cStageSSTimeBottom;
            }
            else if (!sensitivitySettings.IsReadFromBottom)
            {
                mStageRate = cStageRateTop;
                mStageStartStopTime = cStageSSTimeTop;
            }
            else
            {
                mStageRate = cStageRateBottom;
                mStageStartStopTime = cStageSSTimeBottom;
            }

            if (mCurrentReaderSettings == null || mCurrentReaderSettings.MoreSettings == null)
            {
                mCarriageRate = cCarrRateNormal;
            }
            else if (mCurrentReaderSettings.MoreSettings.CarriageSpeed == CarriageSpeed.Slow)
            {
                mCarriageRate = cCarrRateSlow;
            }
            else
            {
                mCarriageRate = cCarrRateNormal;
            }
        }

        // So the subclasses can change whats done
        private static double CalculateBasePlateReadTimePlusDelay(double plateReadTime)
        {
            return (plateReadTime);
        }

        // So the subclasses can change whats done
        private double CalculateBasePlateWellReadTime(ISMPReaderSettings readerSettings)
        {
            // Flashes over a rate of 100 per second gives seconds. For example, 10 flashes take
            // 0.1 s. Time-resolved fluorescence multiplies this by 16.7.
            double wellReadTime = KineticMeasurements.ComputeNumberOfFlashes(readerSettings, ExcitationWavelengths) / cFlashRate;
            if (readerSettings.ReadMode == ReadMode.TimeResolved)
            {
                wellReadTime *= 16.7;
            }
            return wellReadTime;
        }
        #endregion

        #region Calibration

        // Calibration would be calculated within the PlateInterval function
        // So the subclasses can change whats done 
        private double CalculateBasePlateCalibrationTime(ISMPReaderSettings readerSettings)
        {
            SetStageAndCarriageRateData(readerSettings);

            // for calibraion time (takes time only in the begining of the run)
            double calibrationTime = 0;

            if (mCurrentReaderSettings.MoreSettings == null)
            {
                return(calibrationTime);
            }

            if (mCurrentReaderSettings.MoreSettings.Calibrate)
            {
                calibrationTime = KineticMeasurements.CalculateWavelengthMoveTime(readerSettings, CalibrationWaveFilterMoveConstant, ExcitationWavelengths, EmissionWavelengths);
                calibrationTime += 1;

                if (mEmissionWavelengths.Count > 0)
                {
                    double maxEmWave = mEmissionWavelengths[mEmissionWavelengths.Count - 1];
                    double minEmWave = mEmissionWavelengths[0];
                    double minExWave = mExcitationWavelengths[0];
                    double maxExWave = mExcitationWavelengths[mExcitationWavelengths.Count - 1];
                    calibrationTime += KineticMeasurements.GetWaveFilterMoveTime(readerSettings.ReadMode, minExWave, maxExWave, minEmWave, maxEmWave);

                }

                RowColumnBase colColIndex = mCurrentReaderSettings.ReadAreaSettings.StartingWell;
                double offsetX = readerSettings.Plate.CenterOfFirstWellX;
                double offsetY = readerSettings.Plate.CenterOfFirstWellY;
                double offsetWellPosXFromColZero = offsetX + (readerSettings.Plate.DistanceBetweenWellsX) * colColIndex.ColumnIndex;
                double offsetWellPosYFromColZero = offsetY + (readerSettings.Plate.DistanceBetweenWellsY) * colColIndex.RowIndex;

                // The travel term is skipped while either rate is still 0, to avoid dividing by
                // zero.
                if (mCarriageRate != 0 && mStageRate != 0)
                {
                    calibrationTime += 2 * (Math.Abs(offsetWellPosXFromColZero - cColZeroXOffset) / mCarriageRate + cCarrStartStopTime
                        + (Math.Abs(offsetWellPosYFromColZero - cColZeroYOffset) / mStageRate + mStageStartStopTime));
                }
            }
            return calibrationTime;
        }
        #endregion

        #endregion

        #region Implementation of ISerializableObject


        // ***********************************************
        // Serialize the non-serializable members of class
        // ***********************************************
        public virtual void Serialize(ISectionWriter sectionWriter)
        {
            SerializableObjectUtilities.WriteItem(sectionWriter, TimeToMoveMonochromatorGrating, "TimeToMoveMonochromatorGrating");
            SerializableObjectUtilities.WriteItem(sectionWriter, MinimumTimeToMoveMonochromatorGrating, "MinimumTimeToMoveMonochromatorGrating");
            SerializableObjectUtilities.WriteItem(sectionWriter, TimeToMoveFilter, "TimeToMoveFilter");
            SerializableObjectUtilities.WriteItem(sectionWriter, NumberOfFlashesNormal, "NumberOfFlashesNormal");
            SerializableObjectUtilities.WriteItem(sectionWriter, SwitchPoint0, "SwitchPoint0");
            SerializableObjectUtilities.WriteItem(sectionWriter, SwitchPoint1, "SwitchPoint1");
            SerializableObjectUtilities.WriteItem(sectionWriter, SwitchPoint2, "SwitchPoint2");
            SerializableObjectUtilities.WriteItem(sectionWriter, SwitchPoint3, "SwitchPoint3");
            SerializableObjectUtilities.WriteItem(sectionWriter, SwitchPoint4, "SwitchPoint4");
            SerializableObjectUtilities.WriteItem(sectionWriter, CurrentReaderSettings, "CurrentReaderSettings");
            SerializableObjectUtilities.WriteItem(sectionWriter, StripTime, "StripTime");
            SerializableObjectUtilities.WriteItem(sectionWriter, ColTime, "ColTime");
            SerializableObjectUtilities.WriteList(sectionWriter, ExcitationWavelengths, "ExcitationWavelengths");
            SerializableObjectUtilities.WriteList(sectionWriter, EmissionWavelengths, "EmissionWavelengths");
            SerializableObjectUtilities.WriteList(sectionWriter, SwitchPoints, "SwitchPoints");
            SerializableObjectUtilities.WriteItem(sectionWriter, CalibrationWaveFilterMoveConstant, "CalibrationWaveFilterMoveConstant");
            SerializableObjectUtilities.WriteItem(sectionWriter, WavelengthReadOrderAdjustment, "WavelengthReadOrderAdjustment");
        }

        // ***************************************************
        // Deserialize the non-serializable members of class
        // ***************************************************
        public virtual bool Deserialize(ISectionReader sectionReader)
        {
            TimeToMoveMonochromatorGrating = SerializableObjectUtilities.ReadItem<long>(sectionReader.GetFirst());
            MinimumTimeToMoveMonochromatorGrating = SerializableObjectUtilities.ReadItem<long>(sectionReader.GetNext());
            TimeToMoveFilter = SerializableObjectUtilities.ReadItem<long>(sectionReader.GetNext());
            NumberOfFlashesNormal = SerializableObjectUtilities.ReadItem<long>(sectionReader.GetNext());
            SwitchPoint0 = SerializableObjectUtilities.ReadItem<long>(sectionReader.GetNext());
            SwitchPoint1 = SerializableObjectUtilities.ReadItem<long>(sectionReader.GetNext());
            SwitchPoint2 = SerializableObjectUtilities.ReadItem<long>(sectionReader.GetNext());
            SwitchPoint3 = SerializableObjectUtilities.ReadItem<long>(sectionReader.GetNext());
            SwitchPoint4 = SerializableObjectUtilities.ReadItem<long>(sectionReader.GetNext());
            CurrentReaderSettings = SerializableObjectUtilities.ReadItem<MaxlineSettings>(sectionReader.GetNext());
            StripTime = SerializableObjectUtilities.ReadItem<double>(sectionReader.GetNext());
            ColTime = SerializableObjectUtilities.ReadItem<double>(sectionReader.GetNext());
            SerializableObjectUtilities.ReadList(sectionReader.GetNext(), ExcitationWavelengths);
            SerializableObjectUtilities.ReadList(sectionReader.GetNext(), EmissionWavelengths);
            SerializableObjectUtilities.ReadList(sectionReader.GetNext(), SwitchPoints);
            CalibrationWaveFilterMoveConstant = SerializableObjectUtilities.ReadItem<double>(sectionReader.GetNext());
            WavelengthReadOrderAdjustment = SerializableObjectUtilities.ReadItem<double>(sectionReader.GetNext());

            return true;
        }

        #endregion

    }
}
