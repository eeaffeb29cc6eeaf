using System;
using System.Collections.ObjectModel;
using System.Xml.Linq;
using GALRARIX.CommonComponents.ReaderWriter;
using GALRARIX.Utilities;
using SoftMaxPro.ReaderInterface;

namespace SoftMaxPro.Readers.SettingsModel
{
    /// <summary>
    /// Combines ReadMode and ReadType. Used for partial or full device actions for some readers
    /// </summary>
    public class ReadModeAndType
    {
        /// <summary>
        /// ReadMode: Fluorescence, Absorbance or Luminescence
        /// </summary>
        public ReadMode ReadMode { get; set; }

        /// <summary>
        /// Read Type: Endpoint, Kinetics or Spectra
        /// </summary>
        public ReadType ReadType { get; set; }

        public ReadModeAndType(ReadMode mode, ReadType type)
        {
            ReadMode = mode;
            ReadType = type;
        }

        public override int GetHashCode()
        {
            int prime = 5;
            // The cast enum values are weighted by 5, so for example mode 1 and type 2 give a hash
            // of 1 + 5 * 2 = 11.
            return (int)ReadMode + prime * (int)ReadType;
        }

        public override bool Equals(object obj)
        {
            var other = obj as ReadModeAndType;
            if (other == null)
                return false;

            if (other.ReadMode != ReadMode)
                return false;

            if (other.ReadType != ReadType)
                return false;
            return true;
        }

    }

    /// <summary>
    /// Defines the type of wavelengths for different readers
    /// </summary>
    public class WavelengthValues
    {
        public WavelengthValues()
        {

        }

        public WavelengthValues(double emWavelength)
            : this()
        {
            EmWavelength = emWavelength;
        }

        /// <summary>
        /// Unlike the other constructors this one does not chain to the default constructor, so
        /// Step, Stop, RefWavelength and IsFilter keep their default values.
        /// </summary>
        public WavelengthValues(double emWavelength, double exWavelength, double filterWavelength)
        {
            EmWavelength = emWavelength;
            ExWavelength = exWavelength;
            FilterWavelength = filterWavelength;
        }

        public double ExWavelength { get; set; }

        public double FilterWavelength { get; set; }

        public double EmWavelength { get; set; }

        public double Step { get; set; }

        public double Stop { get; set; }
        
        /// <summary>
        /// For falcon reader to store the path lengths to be read, in case of spectra readings
        /// </summary>
        public double RefWavelength { get; set; }

        /// <summary>
        /// To store whether it is a filter or wavelength (For falcon)
        /// </summary>
        public bool IsFilter { get; set; }
    }

    /// <summary>
    /// Combination of excitation and emission wavelengths and cutoff filter for fluorescence reads
    /// </summary>
    public class FluorescenceWavelength
    {
        private double mExcitationWavelength;
        private double mEmissionWavelength;
        private double mCutoffFilter;

        /// <summary>
        /// the excitation wavelength for this combination
        /// </summary>
        public double ExcitationWavelength
        {
            get
            {
                return mExcitationWavelength;
            }
            set
            {
                mExcitationWavelength = value;
            }
        }

        /// <summary>
        /// the emission wavelength for this combination
        /// </summary>
        public double EmissionWavelength
        {
            get
            {
                return mEmissionWavelength;
            }
            set
            {
                mEmissionWavelength = value;
            }
        }

        /// <summary>
        /// the cutoff filter for this combination
        /// </summary>
        public double CutoffFilter
        {
            get
            {
                return mCutoffFilter;
            }
            set
            {
                mCutoffFilter = value;
            }
        }

        public FluorescenceWavelength()
        {
        }

        public FluorescenceWavelength(double excitationWavelength, double emissionWavelength, double cutoffFilter)
        {
            mExcitationWavelength = excitationWavelength;
            mEmissionWavelength = emissionWavelength;
            mCutoffFilter = cutoffFilter;
        }

    }

    /// <summary>
    /// Defines the data collected during well scanning.
    /// </summary>
    public class WellScanPoint
    {
        /// <summary>
        /// x index loaction of the scan point in well scanning
        /// </summary>
        public int XIndex { get; private set; }

        /// <summary>
        /// Y index location of the scan point in well scanning
        /// </summary>
        public int YIndex { get; private set; }

        /// <summary>
        /// Value of the data at the point
        /// </summary>
        public double Value { get; set; }

        public WellScanPoint(int xIndex, int yIndex)
        {
            XIndex = xIndex;
            YIndex = yIndex;
        }
    }

    public class Series1WavelengthSettings : WavelengthSettings
    {
        #region Properties
        public double Wavelength { get; set; }

        public double RefWavelength { get; set; }

        public bool IsWavelengthMinusRef { get; set; }

        /// <summary>
        /// By default wavelengths are accepted only between 400 and 750; the filter list then
        /// decides which values in that range are valid.
        /// </summary>
        private FilterConfiguration mCurrentFilterConfiguration = new FilterConfiguration {MinimumFilterWavelength = 400, MaximumFilterWavelength=750};
        #endregion

        #region ImplementingIDisplayableSetting
        /// <summary>
        /// Gets list of parameters to be displayed on Preview Run screen
        /// </summary>
        public override IParameterBase ParameterSummary
        {
            get
            {
                var summary = new ParameterSuite(ReadersCommon.Properties.Resources.ReadModeTitle) {DisplayName = ReadMode.Absorbance.ToString()};

                string parameterName = ReadersCommon.Properties.Resources.WavelengthDisplayTitle + "1";
                string parameterDescription = ReadersCommon.Properties.Resources.WavelengthDisplayDescription;
                
                // A NaN wavelength is shown as an empty value rather than as "NaN".
                string parameterValue = double.IsNaN(Wavelength) ? "" : Wavelength.ToString();
                if (IsWavelengthMinusRef)
                {
                    parameterName += ReadersCommon.Properties.Resources.RefWavelength; 
                    // For example a wavelength of 450 with reference 620 is shown as "450 - 620".
                    parameterValue += double.IsNaN(RefWavelength) ? "" : " - " + RefWavelength.ToString();
                }

                string key = parameterName;
                summary.AddParameter(new ValueParameter(null, key, key, parameterValue, parameterDescription));
                return summary;
            }
        }
        #endregion

        #region Overriden Members
        /// <summary>
        /// gets the type of UI Class associated with the instance
        /// </summary>
        public override Type GetUIClassType()
        {
            return typeof(Readers.SettingsUI.Series1WavelengthSettingsUI);
        }

        public override Collection<double> GetWavelengthValuesList()
        {
            // The reference wavelength is added as a second entry only when the reference is
            // subtracted.
            var collection = new Collection<double>{ Wavelength };
            if (IsWavelengthMinusRef)
            {
                collection.Add(RefWavelength);
            }
            return collection;
        }

        public override int NumberOfSpectralSamples
        {
            get
            {
                return 1;
            }
        }

        public override bool Equals(object obj)
        {
            if (!base.Equals(obj))
            {
                return false;
            }

            var otherWavelengthSettings = obj as Series1WavelengthSettings;
            // Because base.Equals returned true, obj is taken to be a Series1WavelengthSettings
            // here, so the cast is not checked for null.
            if (Wavelength != otherWavelengthSettings.Wavelength
                || RefWavelength != otherWavelengthSettings.RefWavelength
                || IsWavelengthMinusRef != otherWavelengthSettings.IsWavelengthMinusRef)
            {
                return false;
            }

            return true;
        }

        public override int GetHashCode()
        {
            // The wavelengths are cut to whole numbers before the XOR, so 450.2 and 450.7 give the
            // same hash; equal objects still always get equal hashes.
            return 1 ^ (int)Wavelength ^ (int)RefWavelength ^ (IsWavelengthMinusRef ? 1 : 0);
        }
        #endregion

        #region This Contains derived things from this class
        /// <summary>
        /// Gets XElements containing setting values to be displayed in user interface.
        /// </summary>
        public override Collection<XElement> XElements
        {
            get
            {
                var wavelengthElement = new XElement("WavelengthSettings");
                // The element always lists one wavelength; the reference wavelength is never
                // written here.
                wavelengthElement.Add(new XAttribute("NumberOfWavelengths", 1));

                var element = new XElement("Wavelength", Wavelength);
                element.Add(new XAttribute("Index", 1));
                wavelengthElement.Add(element);

                return new Collection<XElement> { wavelengthElement };
            }
        }

        /// Returns whether inSettings are equal in values to this instance.
        public override bool IsCompatibleWith(object inSettings)
        {
            var otherWavelengthSettings = inSettings as Series1WavelengthSettings;
            return otherWavelengthSettings != null 
                && ValidateWavelengthValue(otherWavelengthSettings.Wavelength) 
                && (!otherWavelengthSettings.IsWavelengthMinusRef || ValidateWavelengthValue(otherWavelengthSettings.RefWavelength)) ;
        }

        /// <summary>
        /// Copies the current instance's values to inSettings
        /// </summary>
        public override void CopyFrom(object inSettings)
        {
            //Ignoring the properties because must be pertaining to single instance of the reader only
            var sourceWavelengthOptions = inSettings as Series1WavelengthSettings;
            if (sourceWavelengthOptions == null)
            {
                return;
            }

            Wavelength = sourceWavelengthOptions.Wavelength;
            RefWavelength = sourceWavelengthOptions.RefWavelength;
            IsWavelengthMinusRef = sourceWavelengthOptions.IsWavelengthMinusRef;
        }

        /// <summary>
        /// Series 1 does not support spectra.
        /// </summary>
        public override void GetSpectralWavelengthRange(out double startWavelength, out double spectralStep, out int spectralSteps)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Series 1 does not support spectra.
        /// </summary>
        public override void CreateWavelengths(Collection<WavelengthValues> wavelengthValues)
        {
            throw new NotSupportedException();
        }
        #endregion

        public Series1WavelengthSettings()
        {
            // Both wavelengths default to 450 nm, and reference subtraction starts turned off.
            Wavelength = 450.0;
            RefWavelength = 450.0;
        }

        /// <summary>
        /// Copy constructor
        /// </summary>
        public Series1WavelengthSettings(Series1WavelengthSettings originalObject)
        {
            // A null original is ignored by CopyFrom, which leaves the default zero values rather
            // than the 450 nm defaults.
            CopyFrom(originalObject);
        }
        #region Serialization

        public override void Serialize(ISectionWriter sectionWriter)
        {
            base.Serialize(sectionWriter);
            sectionWriter.WriteItem(Wavelength, "Wavelength");
            sectionWriter.WriteItem(RefWavelength, "RefWavelength");
            sectionWriter.WriteItem(IsWavelengthMinusRef, "IsWavelengthMinusRef");
        }

        public override bool Deserialize(ISectionReader sectionReader)
        {
            // When the base section reads nothing, this class's first value is taken with GetFirst
            // instead of GetNext.
            var element = base.Deserialize(sectionReader) ? sectionReader.GetNext() : sectionReader.GetFirst();
            Wavelength = element.ReadItem<double>();
            RefWavelength = sectionReader.GetNext().ReadItem<double>();
            IsWavelengthMinusRef = sectionReader.GetNext().ReadItem<bool>();

            return true;
        }
        #endregion

        #region Specific for this Class

        /// <summary>
        /// Populates current instance from SMP3.1 reader settings for migration
        /// </summary>
        public void Convert5XWavelengthSettings(Readers.ReaderSettings5XConverter.Legacy5XReaderSettings settings5X)
        {
            // The legacy settings must hold at least one wavelength, or two when the reference is
            // subtracted; otherwise this throws.
            Wavelength = settings5X.WavesRead[0].wavelength;
            if (settings5X.IsWavelengthMinusRef)
            {
                // When the legacy settings do not use a reference, the current RefWavelength is
                // left as it is.
                RefWavelength = settings5X.WavesRead[1].wavelength;
            }

            IsWavelengthMinusRef = settings5X.IsWavelengthMinusRef;
        }

        private bool ValidateWavelengthValue(double value)
        {
            // The range check runs first, so values outside the limits are rejected without
            // searching the filter list.
            if (value < CurrentFilterConfiguration.MinimumFilterWavelength || value > CurrentFilterConfiguration.MaximumFilterWavelength)
            {
                return false;
            }

            // This is an exact double match, so a value such as 450.0000001 does not match a
            // filter of 450.
            return CurrentFilterConfiguration.FilterList.Contains(value);
        }

        public FilterConfiguration CurrentFilterConfiguration
        {
            get
            {
                return mCurrentFilterConfiguration;
            }
            set
            {
                mCurrentFilterConfiguration = value;
            }
        }
        #endregion
    }

    public class SpeedReadSettings : IDisplayableSetting, ISettingsCompatibility
    {
        private bool speedReadEnabled;
        #region Properties

        /// <summary>
        /// true if this feature is enabled
        /// <para>false if this feature is disabled</para>
        /// </summary>
        public bool SpeedReadEnabled
        {
            get
            {
                return speedReadEnabled;
            }
            set
            {
                speedReadEnabled = value;
            }
        }

        #endregion

        #region Constructors
        /// <summary>
        /// Constructor with default initialization
        /// </summary>
        public SpeedReadSettings()
        {
            SpeedReadEnabled = false;
        }

        /// <summary>
        /// Copy constructor
        /// </summary>
        public SpeedReadSettings(SpeedReadSettings originalObject)
        {
            // A null original leaves SpeedReadEnabled false.
            CopySettings(originalObject);
        }
        #endregion

        #region ImplementingISettingsCompatibility
        /// Returns whether inSettings are equal in values to this instance.
        public bool IsCompatibleWith(object inSettings)
        {
            // Any SpeedReadSettings counts as compatible, whatever its enabled state.
            return inSettings is SpeedReadSettings;
        }

        /// <summary>
        /// Copies the current instance's values to inSettings
        /// </summary>
        public void CopyFrom(object inSettings)
        {
            //Ignoring the properties because must be pertaining to single instance of the reader only
            var settings = inSettings as SpeedReadSettings;
            if (settings == null)
            {
                return;
            }

            CopySettings(settings);
        }
        #endregion

        #region ImplementingDisplayableSetting
        public override string DisplayName { get { return ReadersCommon.Properties.Resources.SpeedReadSettings; } }
        /// <summary>
        /// Gets list of parameters to be displayed on Preview Run screen
        /// </summary>
        public override IParameterBase ParameterSummary
        {
            get
            {
                // When disabled, an empty suite is returned so that no value is listed.
                if (!(SpeedReadEnabled))
                {
                    return new ParameterSuite(ReadersCommon.Properties.Resources.SpeedReadSettings);
                }

                string key = ReadersCommon.Properties.Resources.SpeedReadSettings;
                return new ValueParameter(null, key, key, "On", "");
            }
        }

        /// <summary>
        /// gets the type of UI Class associated with the instance
        /// </summary>
        public override Type GetUIClassType()
        {
            return typeof(Readers.SettingsUI.SpeedReadSettingUI);
        }
        #endregion

        /// <summary>
        /// Returns a clone of the current instance.
        /// </summary>
        public object Clone()
        {
            return Activator.CreateInstance(GetType(), this);
        }

        public override bool Equals(object obj)
        {
            var other = obj as SpeedReadSettings;
            if (other == null)
            {
                return false;
            }

            if (SpeedReadEnabled != other.SpeedReadEnabled)
            {
                return false;
            }

            return true;
        }

        public override int GetHashCode()
        {
            // The hash is 1000 when enabled and 1 when disabled.
            return 1 * (SpeedReadEnabled ? 1000 : 1);
        }

        /// <summary>
        /// Copies the settings from another instance.
        /// </summary>
        private void CopySettings(SpeedReadSettings originalObject)
        {
            if (originalObject != null)
            {
                SpeedReadEnabled = originalObject.SpeedReadEnabled;
            }
        }

        public override void Serialize(ISectionWriter sectionWriter)
        {
            base.Serialize(sectionWriter);

            sectionWriter.WriteItem(SpeedReadEnabled, "SpeedReadEnabled");
        }

        public override bool Deserialize(ISectionReader sectionReader)
        {
            var element = base.Deserialize(sectionReader) ? sectionReader.GetNext() : sectionReader.GetFirst();
            SpeedReadEnabled = element.ReadItem<bool>();
            return true;
        }
    }

    public abstract class TimeBasedSettings : IDisplayableSetting, ISettingsCompatibility, ICloneable
    {
        #region Properties

        /// <summary>
        /// Total number of time based samples
        /// </summary>
        public abstract int NumberOfTimeSamples { get; }

        /// <summary>
        /// Interval in time between to kinetic reads
        /// </summary>
        public virtual double TimeIntervalInSeconds
        {
            // A read at a single time point has no interval.
            get { return 0; }
            set { }
        }

        /// <summary>
        /// TimeIntervalInSeconds only gives a int value when converted. So to avoid taking the value as 3 for 3.5 seconds. This propert gives .5 secs
        /// </summary>
        public virtual int MillisecondPartOfTimeInterval { get { return 0; } }

        #endregion

        #region Constructors
        /// <summary>
        /// Constructor with default initialization
        /// </summary>
        protected TimeBasedSettings()
        {
        }

        /// <summary>
        /// Copy constructor
        /// </summary>
        protected TimeBasedSettings(TimeBasedSettings originalObject)
        {
        }
        #endregion

        #region ImplementingISettingsCompatibility
        /// Returns whether inSettings are equal in values to this instance.
        public virtual bool IsCompatibleWith(object inSettings)
        {
            var otherReaderSettings = inSettings as ISMPReaderSettings;
            if (otherReaderSettings == null)
            {
                return false;
            }

            // Only the presence of the other settings' time based settings is checked; derived
            // types may add value checks.
            if (otherReaderSettings.TimeBasedSettings == null)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Copies the current instance's values to inSettings
        /// </summary>
        public virtual void CopyFrom(object inSettings)
        {
        }
        #endregion

        #region ImplementingDisplayableSetting
        public override string DisplayName { get { return ReadersCommon.Properties.Resources.KineticSettings; } }
        #endregion

        public override bool Equals(object obj)
        {
            // In the base class any two instances of the same concrete type are equal, so
            // subclasses must override this to compare their values.
            return BasicEquality.AreSameTypeCompare(this, obj);
        }

        public override int GetHashCode()
        {
            // Consistent with Equals in the base class because equal objects are of the same type;
            // subclasses that change Equals should keep the two in step.
            return NumberOfTimeSamples;
        }

        #region Implementing IDeepClone
        /// <summary>
        /// Returns a clone of the current instance.
        /// </summary>
        public object Clone()
        {
            // Needs a public constructor on the concrete type that takes the instance being
            // copied.
            return Activator.CreateInstance(GetType(), this);
        }
        #endregion


        public virtual XElement XElement
        {
            get
            {
                return null;
            }
        }

        #region Serialization

        public override void Serialize(ISectionWriter sectionWriter)
        {
            base.Serialize(sectionWriter);
        }

        public override bool Deserialize(ISectionReader sectionReader)
        {
           return base.Deserialize(sectionReader);
        }
        #endregion

        /// <summary>
        /// returns the number of reads for the combination of runtime and interval.
        /// </summary>
        public static int CalculateNumberOfReads(double runtimeInSeconds, double timeIntervalInSeconds)
        {
            // Zero or negative inputs, or a run time equal to the interval, give a single read.
            if (timeIntervalInSeconds <= 0 /*Dealing with floating point imprecision */|| runtimeInSeconds <= 0 || (Math.Abs(timeIntervalInSeconds - runtimeInSeconds) < Double.Epsilon))
            {
                return 1;
            }

            // Fractions are cut off, then the read at time zero is added: 60 s at a 7 s interval
            // gives 8 + 1 = 9 reads, and 60 s at 10 s gives 7.
            return (int)(runtimeInSeconds / timeIntervalInSeconds) + 1;
        }
    }

    /// <summary>
    /// Stores min and max wavelength ranges of a reader model
    /// </summary>
    public class WavelengthRanges : ICloneable
    {


        #region ConstructorsForWavelengthDefinition

        /// <summary>
        /// Default empty constructor.
        /// </summary>
        public WavelengthRanges()
        {
            // Each instance starts from the default limits in the fields below; setting a property
            // later does not change those defaults.
            AbsorbanceMinimum = mAbsorbanceMin;
            AbsorbanceMaximum = mAbsorbanceMax;
            InstalledFilterWavelengths = new Collection<double>();

            ExcitationMinimum = mExcitationMin;
            ExcitationMaximum = mExcitationMax;

            EmissionMinimum = mEmissionMin;
            EmissionMaximum = mEmissionMax;

            FpExcitationMinimum = mFpExcitationMin;
            FpExcitationMaximum = mFpExcitationMax;

            FpEmissionMinimum = mFpEmissionMin;
            FpEmissionMaximum = mFpEmissionMax;

            LuminescenceMinimum = mLuminescenceWavelengthMin;
            LuminescenceMaximum = mLuminescenceWavelengthMax;
        }
        #endregion

        #region ReaderWavelengthRanges

        /// <summary>
        /// Defines the minimum value of Absorbance wavelength on the reader
        /// </summary>
        public int AbsorbanceMinimum { get; set; }

        /// <summary>
        /// Defines the maximum value of Absorbance wavelength on the reader
        /// </summary>
        public int AbsorbanceMaximum { get; set; }

        /// <summary>
        /// Defines the wavelengths of the filters installed on the reader
        /// </summary>
        public Collection<double> InstalledFilterWavelengths { get; set; }

        /// <summary>
        /// Defines the minimum value of Excitation wavelength on the reader
        /// </summary>
        public int ExcitationMinimum { get; set; }

        /// <summary>
        /// Defines the maximum value of Excitation wavelength on the reader
        /// </summary>
        public int ExcitationMaximum { get; set; }

        /// <summary>
        /// Defines the minimum value of Emission wavelength on the reader
        /// </summary>
        public int EmissionMinimum { get; set; }

        /// <summary>
        /// Defines the maximum value of Emission wavelength on the reader
        /// </summary>
        public int EmissionMaximum { get; set; }

        /// <summary>
        /// Defines the minimum value of Fluorescence Polarization Excitation wavelength on the reader (Mirror mode only)
        /// </summary>
        public int FpExcitationMinimum { get; set; }

        /// <summary>
        /// Defines the maximum value of Fluorescence Polarization Excitation wavelength on the reader (Mirror mode only)
        /// </summary>
        public int FpExcitationMaximum { get; set; }

        /// <summary>
        /// Defines the minimum value of Fluorescence Polarization Emission wavelength on the reader (Mirror mode only)
        /// </summary>
        public int FpEmissionMinimum { get; set; }

        /// <summary>
        /// Defines the maximum value of Fluorescence Polarization Emission wavelength on the reader (Mirror mode only)
        /// </summary>
        public int FpEmissionMaximum { get; set; }

        /// <summary>
        /// Defines the minimum value of Luminescence Wavelength on the reader
        /// </summary>
        public int LuminescenceMinimum { get; set; }

        /// <summary>
        /// Defines the maximum value of Luminescence wavelength on the reader
        /// </summary>
        public int LuminescenceMaximum { get; set; }

        #endregion
        #region Implementing ICloneable
        /// <summary>
        /// Gets a clone of the current instance
        /// </summary>
        /// <returns>Clone of this instance</returns>
        public object Clone()
        {
            return new WavelengthRanges
            {
                AbsorbanceMinimum = AbsorbanceMinimum,
                AbsorbanceMaximum = AbsorbanceMaximum,
                InstalledFilterWavelengths = InstalledFilterWavelengths,

                ExcitationMinimum = ExcitationMinimum,
                ExcitationMaximum = ExcitationMaximum,

                EmissionMinimum = EmissionMinimum,
                EmissionMaximum = EmissionMaximum,

                FpExcitationMinimum = FpExcitationMinimum,
                FpExcitationMaximum = FpExcitationMaximum,

                FpEmissionMinimum = FpEmissionMinimum,
                FpEmissionMaximum = FpEmissionMaximum,

                LuminescenceMinimum = LuminescenceMinimum,

                LuminescenceMaximum = LuminescenceMaximum
            };
        }
        #endregion

        #region Members

        private const int mFpExcitationMin = 300;
        private const int mFpExcitationMax = 750;

        private const int mFpEmissionMin = 300;
        private const int mFpEmissionMax = 750;

        private int mExcitationMin = 250;

        private int mExcitationMax = 850;

        private int mEmissionMin = 360;
        private int mEmissionMax = 850;

        private int mLuminescenceWavelengthMin = 360;
        private int mLuminescenceWavelengthMax = 850;


        private int mAbsorbanceMin = 200;
        private int mAbsorbanceMax = 1000;

        #endregion

    }
}
