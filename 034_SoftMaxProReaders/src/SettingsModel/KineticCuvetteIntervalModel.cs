/*
 * Estimates a minimum kinetic read interval for a cuvette from monochromator move time plus data
 * acquisition time, both worked out with KineticMeasurements helpers and the timing constants held
 * here. The two wavelength lists and the filter flag are shared state: FetchWavelengths fills them
 * from the reader settings, the Calculate methods read them, and GetCuvetteMinimumInterval
 * fetches, calculates and then clears them. The two public Calculate methods are virtual so a
 * subclass can replace either part of the estimate. Serialize and Deserialize move the constants,
 * switch points, lists and flag in one fixed order.
 */
using System;
using System.Collections.ObjectModel;


using GALRARIX.CommonComponents.ReaderWriter;
using GALRARIX.Utilities;
using SoftMaxPro.ReaderInterface;

namespace SoftMaxPro.Readers.SettingsModel
{
    public class KineticCuvetteIntervalModel : ISerializableObject
    {
        #region Constants

        /// <summary>
        /// Returned unchanged when the settings are null or not kinetic.
        /// </summary>
        const long cMinimumIntervalCuvetteDefault = 2;
		
		/// <summary>
		/// Divides the flash count in the acquisition estimate.
		/// </summary>
		private const double cFlashRate = 100;
		/// <summary>
		/// Multiplies the flash term for every read mode except luminescence.
		/// </summary>
		private const int cNumberOfReadsPerWavelength = 5;

        #endregion

        #region Data

        #region Properties
        public long TimeToMoveMonochromatorGrating { get; set; }
        public long MinimumTimeToMoveMonochromatorGrating { get; set; }
        public long TimeToAcquireCuvetteData { get; set; }
        public long TimeToMoveFilter { get; set; }
        public long NumberOfFlashesNormal { get; set; }

        /// <summary>
        /// These five are serialized separately from SwitchPoints; both start with the same values,
        /// but the move-time calculation reads only the SwitchPoints collection.
        /// </summary>
        public long SwitchPoint0 { get; set; }
        public long SwitchPoint1 { get; set; }
        public long SwitchPoint2 { get; set; }
        public long SwitchPoint3 { get; set; }
        public long SwitchPoint4 { get; set; }

        /// <summary>
        /// Returns the live list, so anything a caller adds changes the next calculation.
        /// </summary>
        public Collection<double> ExcitationWavelengths { get { return mExcitationWavelengths; } }

        public Collection<double> EmissionWavelengths { get { return mEmissionWavelengths; } }

        public Collection<long> SwitchPoints { get { return mSwitchPoints; } }

        public bool ReaderHasAFilter
        {
            get { return mReaderHasAFilter; }
            set { mReaderHasAFilter = value; }
        }

        public int Version { get { return SerializationUtilities.VersionNumber(this.GetType().Assembly); } }
        #endregion

        #region Attributes
        private Collection<Double> mExcitationWavelengths = new Collection<Double>();
        private Collection<Double> mEmissionWavelengths = new Collection<Double>();
        /// <summary>
        /// Created in SetBaseConstants; Deserialize clears it and refills it.
        /// </summary>
        private Collection<Int64> mSwitchPoints;
        private bool mReaderHasAFilter = false;
        #endregion

        #endregion

        public KineticCuvetteIntervalModel()
        {
            this.SetBaseConstants();
        }

        public virtual double CalculateCuvetteMonochromatorMoveTime(ISMPReaderSettings readerSettings)
        {

            return CalculateBaseCuvetteMonochromatorMoveTime(readerSettings);
        }

        public virtual double CalculateCuvetteAcquisitionTime(ISMPReaderSettings readerSettings)
        {
            return CalculateBaseCuvetteAcquisitionTime(readerSettings);
        }

        /// <summary>
        /// Result is the rounded sum of move and acquisition time divided by 1000.0;
        /// Convert.ToInt64 rounds halves to even, so 2.5 becomes 2 and 3.5 becomes 4.
        /// </summary>
        public long GetCuvetteMinimumInterval(ISMPReaderSettings readerSettings)
        {
            long lMinimumInterval = cMinimumIntervalCuvetteDefault;

            double dMoveTime = 0;
            double dAcquireTime = 0;

            if (readerSettings == null)
                return lMinimumInterval;

            if (!FetchWavelengths(readerSettings))
            {
                return lMinimumInterval;
            }

            // Fetch must run first so both calculations see filled lists and the current filter
            // flag.
            dMoveTime = CalculateCuvetteMonochromatorMoveTime(readerSettings);
            dAcquireTime = CalculateCuvetteAcquisitionTime(readerSettings);

            // Example: move 2405 and acquire 2401 give 4806 / 1000.0 = 4.806, rounded to 4.81,
            // converted to 5.
            lMinimumInterval = Convert.ToInt64(Math.Round(((dMoveTime + dAcquireTime) / 1000.0), 2));

            // Clearing here makes a later Calculate* call on its own refetch the lists through its
            // Count == 0 check instead of using these. The early returns above skip this clear.
            mExcitationWavelengths.Clear();
            mEmissionWavelengths.Clear();

            return lMinimumInterval;

        }

        /// <summary>
        /// Refills the shared wavelength lists from the reader settings and overwrites
        /// mReaderHasAFilter; false when the settings are not kinetic.
        /// </summary>
        private bool FetchWavelengths(ISMPReaderSettings readerSettings)
        {
            mExcitationWavelengths.Clear();
            mEmissionWavelengths.Clear();
            // The out argument writes mReaderHasAFilter directly, so each fetch overwrites it.
            return KineticMeasurements.CheckForKineticSettingsAndGetReaderDataIfOk(readerSettings, mExcitationWavelengths, mEmissionWavelengths, out mReaderHasAFilter);
        }

        /// <summary>
        /// Defaults used until Deserialize replaces them; the five switch points go into both the
        /// collection and the individual properties.
        /// </summary>
        private void SetBaseConstants()
        {
            this.TimeToMoveMonochromatorGrating = 5;
            this.MinimumTimeToMoveMonochromatorGrating = 400;
            this.TimeToAcquireCuvetteData = 1200;
            this.TimeToMoveFilter = 1000;
            this.NumberOfFlashesNormal = 10;

            this.mSwitchPoints = new Collection<long>();
            this.mSwitchPoints.Add(265);
            this.mSwitchPoints.Add(380);
            this.mSwitchPoints.Add(470);
            this.mSwitchPoints.Add(555);
            this.mSwitchPoints.Add(715);

            this.SwitchPoint0 = 265;
            this.SwitchPoint1 = 380;
            this.SwitchPoint2 = 470;
            this.SwitchPoint3 = 555;
            this.SwitchPoint4 = 715;
        }

        private double CalculateBaseCuvetteMonochromatorMoveTime(ISMPReaderSettings readerSettings)
        {
            // The lists are fetched again only when they are empty, for example when this is
            // called outside GetCuvetteMinimumInterval.
            if( mEmissionWavelengths.Count == 0 )
            {
                FetchWavelengths(readerSettings);
            }
            // Passing false for the wheel choice makes the step time come from
            // GetWaveFilterMoveTime rather than EstimateWheelTime.
            return KineticMeasurements.CalculateMonochromatorMoveTime(mExcitationWavelengths, mEmissionWavelengths, this.SwitchPoints, readerSettings.ReadMode, this.ReaderHasAFilter,
                        false, this.MinimumTimeToMoveMonochromatorGrating, this.TimeToMoveMonochromatorGrating, this.TimeToMoveFilter);
        }

        private double CalculateBaseCuvetteAcquisitionTime(ISMPReaderSettings readerSettings)
        {
            if( mExcitationWavelengths.Count == 0 )
            {
                FetchWavelengths(readerSettings);
            }
            // Example for two wavelengths, not luminescence, 10 flashes: 1200*2 = 2400, flash term
            // 10/100 = 0.1, corrected 0.1*5*2 = 1.0, total 2401; in luminescence the flash term
            // stays 0.1, total 2400.1.
            double dAcquireTime = TimeToAcquireCuvetteData * mExcitationWavelengths.Count;
            double dFlashTime = KineticMeasurements.ComputeNumberOfFlashes(readerSettings, mExcitationWavelengths) / cFlashRate;
            double dAcquireTimeCorrected = dFlashTime;

            if (readerSettings.ReadMode != ReadMode.Luminescence)
            {
                dAcquireTimeCorrected = dFlashTime * cNumberOfReadsPerWavelength * mExcitationWavelengths.Count;
            }

            return dAcquireTime + dAcquireTimeCorrected;
        }

        #region Serializing and Deserializing

		public virtual void Serialize(ISectionWriter sectionWriter)
		{
			SerializableObjectUtilities.WriteItem(sectionWriter, this.TimeToMoveMonochromatorGrating, "TimeToMoveMonochromatorGrating");
            SerializableObjectUtilities.WriteItem(sectionWriter, this.MinimumTimeToMoveMonochromatorGrating, "MinimumTimeToMoveMonochromatorGrating");
            SerializableObjectUtilities.WriteItem(sectionWriter, this.TimeToAcquireCuvetteData, "TimeToAcquireCuvetteData");
			SerializableObjectUtilities.WriteItem(sectionWriter, this.TimeToMoveFilter, "TimeToMoveFilter");
			SerializableObjectUtilities.WriteItem(sectionWriter, this.NumberOfFlashesNormal, "NumberOfFlashesNormal");
            
            SerializableObjectUtilities.WriteItem(sectionWriter, this.SwitchPoint0, "SwitchPoint0");
            SerializableObjectUtilities.WriteItem(sectionWriter, this.SwitchPoint1, "SwitchPoint1");
            SerializableObjectUtilities.WriteItem(sectionWriter, this.SwitchPoint2, "SwitchPoint2");
            SerializableObjectUtilities.WriteItem(sectionWriter, this.SwitchPoint3, "SwitchPoint3");
            SerializableObjectUtilities.WriteItem(sectionWriter, this.SwitchPoint4, "SwitchPoint4");

            SerializableObjectUtilities.WriteList(sectionWriter, this.ExcitationWavelengths, "ExcitationWavelengths");
			SerializableObjectUtilities.WriteList(sectionWriter, this.EmissionWavelengths, "EmissionWavelengths");
			SerializableObjectUtilities.WriteList(sectionWriter, this.SwitchPoints, "SwitchPoints");
			SerializableObjectUtilities.WriteItem(sectionWriter, this.ReaderHasAFilter, "ReaderHasAFilter");
			
		}


		/// <summary>
		/// Reads must follow the exact order of Serialize; adding or moving an item in one requires
		/// the same change in the other.
		/// </summary>
		public virtual bool Deserialize(ISectionReader sectionReader)
		{
			// Deserialize this serializable object
			this.TimeToMoveMonochromatorGrating = SerializableObjectUtilities.ReadItem<long>(sectionReader.GetFirst());
            this.MinimumTimeToMoveMonochromatorGrating = SerializableObjectUtilities.ReadItem<long>(sectionReader.GetNext());
            this.TimeToAcquireCuvetteData = SerializableObjectUtilities.ReadItem<long>(sectionReader.GetNext());
			this.TimeToMoveFilter = SerializableObjectUtilities.ReadItem<long>(sectionReader.GetNext());
			this.NumberOfFlashesNormal = SerializableObjectUtilities.ReadItem<long>(sectionReader.GetNext());
            
            this.SwitchPoint0 = SerializableObjectUtilities.ReadItem<long>(sectionReader.GetNext());
			this.SwitchPoint1 = SerializableObjectUtilities.ReadItem<long>(sectionReader.GetNext());
			this.SwitchPoint2 = SerializableObjectUtilities.ReadItem<long>(sectionReader.GetNext());
			this.SwitchPoint3 = SerializableObjectUtilities.ReadItem<long>(sectionReader.GetNext());
			this.SwitchPoint4 = SerializableObjectUtilities.ReadItem<long>(sectionReader.GetNext());

            // Clears the defaults placed by the constructor before the stored switch points are
            // read into the collection.
            this.SwitchPoints.Clear();
            SerializableObjectUtilities.ReadList(sectionReader.GetNext(), this.ExcitationWavelengths);
			SerializableObjectUtilities.ReadList(sectionReader.GetNext(), this.EmissionWavelengths);
			SerializableObjectUtilities.ReadList(sectionReader.GetNext(), this.SwitchPoints);
			this.ReaderHasAFilter = SerializableObjectUtilities.ReadItem<bool>(sectionReader.GetNext());
            
            return true;
		}
		#endregion

    }
}
