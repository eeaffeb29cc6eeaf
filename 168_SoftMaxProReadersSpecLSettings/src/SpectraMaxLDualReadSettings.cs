using GALRARIX.CommonComponents.ReaderWriter;
using GALRARIX.Utilities;
using Properties = SoftMaxPro.ReadersSpecLSettings.Properties;
using SoftMaxPro.Readers.CommonSettingsComponents.SettingsViewController;

namespace SoftMaxPro.ReadersSpecLSettings
{
    /// <summary>
    /// Dual read settings.
    /// </summary>
    public class SpectraMaxLDualReadSettings : SpectraMaxLTimeBasedSettings, IDualReadSettings
    {
        #region Constructor

        /// <summary>
        /// Default constructor.
        /// </summary>
        public SpectraMaxLDualReadSettings()
        {
            InitializeDefaultValues();
        }

        /// <summary>
        /// Copy constructor
        /// </summary>
        /// <param name="originalObject"></param>
        public SpectraMaxLDualReadSettings(Readers.SettingsModel.TimeBasedSettings originalObject) :
            base(originalObject)
        {
            // Runs after the base copy constructor: the integrate time and pre-integration settings
            // are reset to defaults, then taken from the source when it is a dual read settings object.
            InitializeDefaultValues();
            var dualOriginal = originalObject as SpectraMaxLDualReadSettings;
            if (dualOriginal != null)
                CopyFrom(dualOriginal);
        }

        #endregion

        #region Public Members

        private bool _mUseDifferentPreIntegrationTime;
        public bool UseDifferentPreIntegrationTime 
        {
            get { return _mUseDifferentPreIntegrationTime; }
            set
            {
                _mUseDifferentPreIntegrationTime = value;
                // Turning the option off resyncs the pre-integration time to the main measurement
                // time, which is IntegrateTimeInSeconds. Turning it on keeps whatever value was
                // last stored.
                if(value == false)
                    PreIntegrateTimeInSeconds = MainMeasurementTimeInSeconds;
            }
        }

        /// <summary>
        /// Pre Integrate Time.
        /// </summary>
        public double PreIntegrateTimeInSeconds { get; set; }

        /// <summary>
        /// Integrate time.
        /// </summary>
        public double IntegrateTimeInSeconds { get; set; }

        /// <summary>
        /// The interval between time samples in seconds.
        /// </summary>
        public override double TimeIntervalInSeconds { get; set; }

        /// <summary>
        /// The total number of time-samples to be taken,
        /// </summary>
        public override int NumberOfTimeSamples { get { return 1; } }

        /// <summary>
        /// The millisecond part of the time interval
        /// </summary>
        public override int MillisecondPartOfTimeInterval { get { return 0; } }

        /// <summary>
        /// For a dual read the main measurement time is the integrate time.
        /// </summary>
        public override double MainMeasurementTimeInSeconds
        {
            get { return IntegrateTimeInSeconds; }
        }


        /// <summary>
        /// Falls back to the integrate time whenever a separate pre-integration time is not in use.
        /// The stored PreIntegrateTimeInSeconds is then ignored.
        /// </summary>
        public override double PreMeasurementTimeInSeconds
        {
            get
            {
                if (UseDifferentPreIntegrationTime)
                    return PreIntegrateTimeInSeconds;
                else
                    return IntegrateTimeInSeconds;
            }
        }

        #endregion

        #region  Overridden TimeBased Settings methods

        /// <summary>
        /// Returns the device minimum supported interval.
        /// </summary>
        /// <returns>0.0</returns>
        public override double GetMinimumInterval()
        {
            return 0;
        }

        #endregion

        #region Private members

        private void InitializeDefaultValues()
        {
            IntegrateTimeInSeconds = 1;
            // Must follow the integrate time assignment, because setting the flag to false copies
            // MainMeasurementTimeInSeconds (1 second here) into PreIntegrateTimeInSeconds.
            UseDifferentPreIntegrationTime = false; 
        }

        #endregion

        #region  Overridden object methods

        /// <summary>
        /// Compares if two objecst of type <see cref="SpectraMaxLDualReadSettings"/> are equal.
        /// </summary>
        /// <param name="obj">Object to compare with.</param>
        /// <returns>True if equal; otherwise, false.</returns>
        public override bool Equals(object obj)
        {
            var spec = obj as SpectraMaxLDualReadSettings;
            if (spec == null)
                return false;
            // The pre-integration time only counts when this instance uses it, so two settings
            // that differ only in a pre-integration time that is not in use compare equal.
            if (UseDifferentPreIntegrationTime && !PreIntegrateTimeInSeconds.Equals(spec.PreIntegrateTimeInSeconds))
                return false;

            return (UseDifferentPreIntegrationTime == spec.UseDifferentPreIntegrationTime) && (IntegrateTimeInSeconds.Equals(spec.IntegrateTimeInSeconds));
        }

        /// <summary>
        /// Hash Code
        /// </summary>
        /// <returns>and int representing the hash code value.</returns>
        public override int GetHashCode()
        {
            // Matches Equals: the pre-integration time only enters the hash when it is in use.
            // Equal objects share that flag, so they always produce the same hash.
            int hashCode = UseDifferentPreIntegrationTime.GetHashCode() * 397 ^ IntegrateTimeInSeconds.GetHashCode();
            if (UseDifferentPreIntegrationTime)
                hashCode = hashCode * 397 ^ PreIntegrateTimeInSeconds.GetHashCode();
            return hashCode;
        }


        #endregion

        #region SpectraMaxLDualReadSettings Implementation of IPassElementCompatibility

        /// <summary>
        /// Determins whether a passed in object is compatible with SpectraMaxLDualReadSettings.
        /// </summary>
        /// <param name="inSettings">Object whose compatibility is to be checked.</param>
        /// <returns>True if passed object have compatible time settings; otherwise, false.</returns>
        public override bool IsCompatibleWith(object inSettings)
        {
            return (inSettings is SpectraMaxLDualReadSettings);
        }

        /// <summary>
        /// This method copies all the values from the sent Settings into the instance
        /// object, if the object is compatible with it.
        /// </summary>
        /// <param name="inSettings">Object from which to copy values</param>
        public override void CopyFrom(object inSettings)
        {
            var inSettingsObject = inSettings as SpectraMaxLDualReadSettings;
            if (inSettingsObject == null)
            {
                // A different time-based settings object passes on only its main measurement time,
                // which becomes the integrate time. Nothing else is copied, and any other object
                // is ignored.
                var inTimeSettings = inSettings as SpectraMaxLTimeBasedSettings;
                if (inTimeSettings != null)
                    IntegrateTimeInSeconds = inTimeSettings.MainMeasurementTimeInSeconds;
                return;
            }

            // The flag is copied before the pre-integration time, so the resync done by the flag's
            // setter is overwritten with the source's stored value.
            UseDifferentPreIntegrationTime = inSettingsObject.UseDifferentPreIntegrationTime;
            PreIntegrateTimeInSeconds = inSettingsObject.PreIntegrateTimeInSeconds;
            IntegrateTimeInSeconds = inSettingsObject.IntegrateTimeInSeconds;
        }


        public override IParameterBase ParameterSummary
        {
            get
            {
                // Parameter for the suite
                var suite = new ParameterSuite("ReadTypeID") { DisplayName = Properties.Resources.DualRead };
                // Parameters inside the suite.
                string valueString = string.Format("{0} ", IntegrateTimeInSeconds) + Properties.Resources.Sec;
                suite.AddParameter(new ValueParameter(null, "IntegrateID", Properties.Resources.LabelIntegrate, valueString));
                
                return suite;
            }
        }

        /// <summary>
        /// Clone Settings
        /// </summary>
        /// <returns>An SpectraMaxLDualReadSettings with the same property values as that of the original object.</returns>
        public object Clone()
        {
            // Calls the copy constructor of the runtime type with this instance as the source. Any
            // subclass must therefore offer a constructor taking a TimeBasedSettings.
            return (System.Activator.CreateInstance(GetType(), this));
        }

        #endregion

        #region ISerializableObject implementation

        /// <summary>
        /// Write out the current Dual Read Settings object to data storage.
        /// </summary>
        /// <param name="sectionWriter">The writer object where the serialized information for this object will be stored.</param>
        public override void Serialize(ISectionWriter sectionWriter)
        {
            // Fields are written after the base fields in a fixed order. Deserialize reads them
            // back purely by position, so both methods must keep the same order.
            base.Serialize(sectionWriter);
            SerializableObjectUtilities.WriteItem(sectionWriter, UseDifferentPreIntegrationTime, "UseDifferentPreIntegrationTime");
            SerializableObjectUtilities.WriteItem(sectionWriter, PreIntegrateTimeInSeconds, "PreIntegrateTimeInSeconds");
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
            // If the base consumed elements, this type's fields continue at the next element;
            // otherwise they start at the first element of the section.
            var element = base.Deserialize(sectionReader) ? sectionReader.GetNext() : sectionReader.GetFirst();
            UseDifferentPreIntegrationTime = SerializableObjectUtilities.ReadItem<bool>(element);
            PreIntegrateTimeInSeconds = SerializableObjectUtilities.ReadItem<double>(sectionReader.GetNext());
            IntegrateTimeInSeconds = SerializableObjectUtilities.ReadItem<double>(sectionReader.GetNext());
            TimeIntervalInSeconds = SerializableObjectUtilities.ReadItem<double>(sectionReader.GetNext());
            return true;
        }

        #endregion ISerializableObject implementation
    }
}
