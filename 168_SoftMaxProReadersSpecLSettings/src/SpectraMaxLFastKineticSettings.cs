using GALRARIX.CommonComponents.ReaderWriter;
using GALRARIX.Utilities;
using SoftMaxPro.Readers.CommonSettingsComponents.SettingsViewController;

using Properties = SoftMaxPro.ReadersSpecLSettings.Properties;

namespace SoftMaxPro.ReadersSpecLSettings
{
    /// <summary>
    /// FastKinetic settings
    /// </summary>
    public class SpectraMaxLFastKineticSettings : SpectraMaxLTimeBasedSettings, IFastKineticSettings
    {
        #region Constructor

        /// <summary>
        /// Default constructor.
        /// </summary>
        public SpectraMaxLFastKineticSettings()
        {
            // Sets 0.5 s integration and 20 reads per well, which lies within the 1 to 200 bounds
            // this class reports.
            InitializeDefaultValues();
        }

        /// <summary>
        /// Copy constructor
        /// </summary>
        /// <param name="originalObject"></param>
        public SpectraMaxLFastKineticSettings(Readers.SettingsModel.TimeBasedSettings originalObject) :
            base(originalObject)
        {
            // Runs after the base copy constructor; the defaults are set first, then a fast
            // kinetic original passes on its own values.
            InitializeDefaultValues();
            var fastKineticOriginal = originalObject as SpectraMaxLFastKineticSettings;
            if (fastKineticOriginal != null)
                CopyFrom(fastKineticOriginal);
        }

        #endregion

        #region Public Members

        /// <summary>
        /// Minimum number of reads per well.
        /// </summary>
        public int MinimumNumberOfReadsPerWell { get { return 1; } }

        /// <summary>
        /// Maximum number of reads per well.
        /// </summary>
        public int MaximumNumberOfReadsPerWell { get { return 200; } }

        public override double MainMeasurementTimeInSeconds
        {
            get { return IntegrateTimeInSeconds; }
        }

        public override double PreMeasurementTimeInSeconds => MainMeasurementTimeInSeconds;

        /// <summary>
        /// The number of reads per well in a Fast-Kinetic reading.
        /// </summary>
        public int NumberOfReadsPerWell { get; set; }

        private double _integrateTimeInSeconds;
        public double IntegrateTimeInSeconds
        {
            get
            {
                return _integrateTimeInSeconds;
            }
            set
            {
                _integrateTimeInSeconds = value;
                // The interval between time samples is kept equal to the integrate time. For
                // example, setting 0.5 also makes TimeIntervalInSeconds 0.5.
                TimeIntervalInSeconds = value;
            }
        }

        /// <summary>
        /// The total number of time-samples to be taken,
        /// </summary>
        public override int NumberOfTimeSamples { get { return NumberOfReadsPerWell; } }

        /// <summary>
        /// The millisecond part of the time interval
        /// </summary>
        public override int MillisecondPartOfTimeInterval { get { return 0; } }

        /// <summary>
        /// The interval between time samples in seconds.
        /// </summary>
        public override double TimeIntervalInSeconds { get; set; }

        #endregion

        #region Private members

        private void InitializeDefaultValues()
        {
            IntegrateTimeInSeconds = 0.5;
            NumberOfReadsPerWell = 20;
        }
        #endregion

        #region  Overridden object methods

        /// <summary>
        /// Compares only the reads per well and the integrate time. The interval follows the
        /// integrate time through its setter, but it can drift after a direct assignment or after
        /// Deserialize.
        /// </summary>
        public override bool Equals(object obj)
        {
            var spec = obj as SpectraMaxLFastKineticSettings;
            if (spec == null)
                return false;
            return (NumberOfReadsPerWell == spec.NumberOfReadsPerWell) &&
                (IntegrateTimeInSeconds.Equals(spec.IntegrateTimeInSeconds));
        }

        public override int GetHashCode()
        {
            // Multiplying by 397 before the XOR keeps a reads count of 20 from cancelling against
            // the bits of the integrate time's hash.
            int hashCode = (NumberOfReadsPerWell * 397) ^ (IntegrateTimeInSeconds.GetHashCode());
            return hashCode;
        }

        #endregion


        /// <summary>
        /// Determins whether a passed in object is compatible with SpectraMaxLFastKineticSettings.
        /// </summary>
        /// <param name="inSettings">Object whose compatibility is to be checked.</param>
        /// <returns>True if passed object have compatible time settings; otherwise, false.</returns>
        public override bool IsCompatibleWith(object inSettings)
        {
            return (inSettings is SpectraMaxLFastKineticSettings);
        }

        /// <summary>
        /// This method copies all the values from the sent Settings into the instance
        /// object, if the object is compatible with it.
        /// </summary>
        /// <param name="inSettings">Object from which to copy values</param>
        public override void CopyFrom(object inSettings)
        {
            var inSettingsObject = inSettings as SpectraMaxLFastKineticSettings;
            if (inSettingsObject == null)
            {
                // Any other time-based settings object passes on only its main measurement time.
                // That also resets the interval through the IntegrateTimeInSeconds setter.
                var inTimeSettings = inSettings as SpectraMaxLTimeBasedSettings;
                if (inTimeSettings != null)
                    IntegrateTimeInSeconds = inTimeSettings.MainMeasurementTimeInSeconds;
                return;
            }

            // Keep this order: reads per well, then the integrate time. Setting the integrate time
            // also sets the interval.
            NumberOfReadsPerWell = inSettingsObject.NumberOfReadsPerWell;
            IntegrateTimeInSeconds = inSettingsObject.IntegrateTimeInSeconds;
        }


        public override IParameterBase ParameterSummary
        {
            get
            {
                // Parameter for the suite
                var suite = new ParameterSuite("ReadTypeID") { DisplayName = Properties.Resources.FastKinetic };
                // Parameters inside the suite.
                string valueString = string.Format("{0} ", IntegrateTimeInSeconds) + Properties.Resources.Sec;
                suite.AddParameter(new ValueParameter(null, "IntegrateID", Properties.Resources.LabelIntegrate, valueString));
                valueString = string.Format("{0}", NumberOfReadsPerWell);
                suite.AddParameter(new ValueParameter(null, "ReadsID", Properties.Resources.LabelReads, valueString));
                
                return suite;
            }
        }

        /// <summary>
        /// Clone Settings
        /// </summary>
        /// <returns>An SpectraMaxLFastKineticSettings with the same property values as that of the original object.</returns>
        public object Clone()
        {
            return (System.Activator.CreateInstance(GetType(), this));
        }

        #region ISerializableObject implementation

        /// <summary>
        /// Write out the current Fast Kinetic Settings object to data storage.
        /// </summary>
        /// <param name="sectionWriter">The writer object where the serialized information for this object will be stored.</param>
        public override void Serialize(ISectionWriter sectionWriter)
        {
            base.Serialize(sectionWriter);
            // The order must match Deserialize, which reads these values by position.
            SerializableObjectUtilities.WriteItem(sectionWriter, NumberOfReadsPerWell, "NumberOfReadsPerWell");
            SerializableObjectUtilities.WriteItem(sectionWriter, IntegrateTimeInSeconds, "IntegrateTimeInSeconds");
            SerializableObjectUtilities.WriteItem(sectionWriter, TimeIntervalInSeconds, "TimeIntervalInSeconds");
        }

        /// <summary>
        /// Restore the class from the ser.  
        /// </summary>
        /// <param name="sectionReader">The incoming data.</param>
        /// <returns>returns if this read of the data was successful</returns>
        public override bool Deserialize(ISectionReader sectionReader)
        {
            // Reading the integrate time sets the interval, but the stored interval read next
            // overrides it. The two values may therefore differ after loading.
            var element = base.Deserialize(sectionReader) ? sectionReader.GetNext() : sectionReader.GetFirst();
            NumberOfReadsPerWell = SerializableObjectUtilities.ReadItem<int>(element);
            IntegrateTimeInSeconds = SerializableObjectUtilities.ReadItem<double>(sectionReader.GetNext());
            TimeIntervalInSeconds = SerializableObjectUtilities.ReadItem<double>(sectionReader.GetNext());
            return true;
        }

        #endregion ISerializableObject implementation
    }
}
