/*
 * Holds the sensitivity settings for this plug-in's reader on top of MaxlineSensitivitySettings.
 * It adds integration, excitation, pulse-count and measurement-delay values, most with their own
 * bounds and hidden flags, plus attenuation and polarization options. Serialize writes the base
 * data first and then this class's items by name. Deserialize reads the base, takes the next two
 * items by position, looks up the rest by name, and then corrects the PMT gain setting.
 * ParameterSummary starts from the base class's summary and adds, replaces or removes rows
 * according to these values.
 */
using System;
using GALRARIX.CommonComponents.ReaderWriter;
using GALRARIX.Utilities;
using SoftMaxPro.LMBPlugIn.SettingsUI;
using SoftMaxPro.Readers.SettingsModel;
using SoftMaxPro.ReadersCommon.Properties;
using System.Globalization;
using SoftMaxPro.ReaderInterface;
using Resources_PlugIn = SoftMaxPro.ParadigmPlugIn.Properties.Resources;

namespace SoftMaxPro.LMBPlugIn.Settings
{
    /// <summary>
    /// Extends the base sensitivity settings. The copy constructor, Serialize, Deserialize, Equals
    /// and GetHashCode each list the fields they handle one by one, so a new field has to be added
    /// to each of them by hand.
    /// </summary>
    public class LmbSensitivitySettings : MaxlineSensitivitySettings
    {
        /// <summary>
        /// Starts at 60000. SwitchToNewVersion replaces it with base.Version, and the copy
        /// constructor carries it over. Serialize does not write it, so a deserialized object keeps
        /// whatever value it was constructed with.
        /// </summary>
        private int mLoadedVersion = 60000;
        private bool mIntegrationTimeIsHidden = false;
        /// <summary>
        /// Backs this class's IntegrationTime, which is separate from base.IntegrationTime.
        /// Deserialize uses the base value only as a fallback when loading.
        /// </summary>
        private double mIntegrationTime = 0.0;
        private double mIntegrationTimeSecond = 0.0;
        /// <summary>
        /// The Min/Max fields are stored, copied and serialized. No setter in this class clamps the
        /// matching value into its range.
        /// </summary>
        private double mIntegrationTimeSecondMax = 0.0;
        private double mIntegrationTimeSecondMin = 0.0;
        private bool mIntegrationTimeSecondIsHidden = false;
        private double mExcitationTime = 0.0;
        private double mExcitationTimeMax = 0.0;
        private double mExcitationTimeMin = 0.0;
        private bool mExcitationTimeIsHidden = false;
        private int mNrOfPulses = 0;
        private int mNrOfPulsesMax = 0;
        private int mNrOfPulsesMin = 0;
        private bool mNrOfPulsesIsHidden = false;
        private double mMeasurementDelay = 0.0;
        private double mMeasurementDelayMax = 0.0;
        private double mMeasurementDelayMin = 0.0;
        private bool mMeasurementDelayIsHidden = false;
        private double mMeasurementDelaySecond = 0.0;
        private double mMeasurementDelaySecondMax = 0.0;
        private double mMeasurementDelaySecondMin = 0.0;
        private bool mMeasurementDelaySecondIsHidden = false;
        /// <summary>
        /// When true, ParameterSummary adds an attenuation row built from mAttenuationFilter.
        /// </summary>
        private bool mIsAttenuationSelected = false;      
        private int mAttenuationFilter = 0;
        private double mIntegrationTimeMax = 0.0;
        private double mIntegrationTimeMin = 0.0;
        /// <summary>
        /// Controls two things: whether CheckPmtSettings may leave the gain at None, and whether
        /// ParameterSummary keeps the "PMTGain" row.
        /// </summary>
        private bool mIsPmtGainSelectable = false;
        private bool mIsPolarizationHorizontalFix = false;
        private bool mSupportsPolarizationSelection = false;

        public const int PmtVoltageMedium = 500;


        #region Constructors

        public LmbSensitivitySettings() 
            : base()
        {
            IsPmtGainSelectable = false; //In LMB Pmt Gain is disabled by default
        }

        //overload constructor for copy purpose
        public LmbSensitivitySettings(LmbSensitivitySettings originalObject) 
            : base(originalObject)
        {
            // The base constructor has already copied the inherited state. These lines copy this
            // class's values through their properties. mLoadedVersion has no property, so the last
            // line reads the original's private field directly.
            IntegrationTime = originalObject.IntegrationTime;
            IntegrationTimeMin = originalObject.IntegrationTimeMin;
            IntegrationTimeMax = originalObject.IntegrationTimeMax;
            IsPmtGainSelectable = originalObject.IsPmtGainSelectable;
            AttenuationFilter = originalObject.AttenuationFilter;
            IsAttenuationSelected = originalObject.IsAttenuationSelected;
            IntegrationTimeSecond = originalObject.IntegrationTimeSecond;
            IntegrationTimeSecondMax = originalObject.IntegrationTimeSecondMax;
            IntegrationTimeSecondMin = originalObject.IntegrationTimeSecondMin;
            IntegrationTimeSecondIsHidden = originalObject.IntegrationTimeSecondIsHidden;
            ExcitationTime = originalObject.ExcitationTime;
            ExcitationTimeMax = originalObject.ExcitationTimeMax;
            ExcitationTimeMin = originalObject.ExcitationTimeMin;
            ExcitationTimeIsHidden = originalObject.ExcitationTimeIsHidden;
            NrOfPulses = originalObject.NrOfPulses;
            NrOfPulsesMin = originalObject.NrOfPulsesMin;
            NrOfPulsesMax = originalObject.NrOfPulsesMax;
            NrOfPulsesIsHidden = originalObject.NrOfPulsesIsHidden;
            MeasurementDelay = originalObject.MeasurementDelay;
            MeasurementDelayMin = originalObject.MeasurementDelayMin;
            MeasurementDelayMax = originalObject.MeasurementDelayMax;
            MeasurementDelayIsHidden = originalObject.MeasurementDelayIsHidden;
            MeasurementDelaySecond = originalObject.MeasurementDelaySecond;
            MeasurementDelaySecondMin = originalObject.MeasurementDelaySecondMin;
            MeasurementDelaySecondMax = originalObject.MeasurementDelaySecondMax;
            MeasurementDelaySecondIsHidden = originalObject.MeasurementDelaySecondIsHidden;
            IsPolarizationHorizontalFix = originalObject.IsPolarizationHorizontalFix;
            SupportsPolarizationSelection = originalObject.SupportsPolarizationSelection;
            this.mLoadedVersion = originalObject.mLoadedVersion;
        }
    
        #endregion Constructors
        #region Properties
        /// <summary>
        /// Serialized and read back by name. ParameterSummary decides whether to show the
        /// integration time row from IsIntegrationTimeEnabled, not from this flag.
        /// </summary>
        public bool IntegrationTimeIsHidden
        {
            get { return mIntegrationTimeIsHidden; }
            set { mIntegrationTimeIsHidden = value; }
        }

        /// <summary>
        /// Shown in the summary using the current culture, while the other times here use the
        /// invariant culture.
        /// </summary>
        public double IntegrationTime
        {
            get { return mIntegrationTime; }
            set { mIntegrationTime = value; }
        }

        /// <summary>
        /// Appears in the summary only when it is greater than zero and not hidden.
        /// </summary>
        public double IntegrationTimeSecond
        {
            get { return mIntegrationTimeSecond; }
            set { mIntegrationTimeSecond = value; }
        }

        public double IntegrationTimeSecondMax
        {
            get { return mIntegrationTimeSecondMax; }
            set { mIntegrationTimeSecondMax = value; }
        }

        public double IntegrationTimeSecondMin
        {
            get { return mIntegrationTimeSecondMin; }
            set { mIntegrationTimeSecondMin = value; }
        }

        public bool IntegrationTimeSecondIsHidden
        {
            get { return mIntegrationTimeSecondIsHidden; }
            set { mIntegrationTimeSecondIsHidden = value; }
        }

        /// <summary>
        /// Appears in the summary as "&lt;value&gt; ms" only when it is greater than zero and not
        /// hidden.
        /// </summary>
        public double ExcitationTime
        {
            get { return mExcitationTime; }
            set { mExcitationTime = value; }
        }

        public double ExcitationTimeMax
        {
            get { return mExcitationTimeMax; }
            set { mExcitationTimeMax = value; }
        }

        public double ExcitationTimeMin
        {
            get { return mExcitationTimeMin; }
            set { mExcitationTimeMin = value; }
        }

        public bool ExcitationTimeIsHidden
        {
            get { return mExcitationTimeIsHidden; }
            set { mExcitationTimeIsHidden = value; }
        }

        /// <summary>
        /// The summary shows it whenever it is nonzero and not hidden, so a negative count would
        /// also be shown. The double-valued times need to be greater than zero.
        /// </summary>
        public int NrOfPulses
        {
            get { return mNrOfPulses; }
            set { mNrOfPulses = value; }
        }

        public int NrOfPulsesMax
        {
            get { return mNrOfPulsesMax; }
            set { mNrOfPulsesMax = value; }
        }

        public int NrOfPulsesMin
        {
            get { return mNrOfPulsesMin; }
            set { mNrOfPulsesMin = value; }
        }

        public bool NrOfPulsesIsHidden
        {
            get { return mNrOfPulsesIsHidden; }
            set { mNrOfPulsesIsHidden = value; }
        }

        /// <summary>
        /// Appears in the summary when it is greater than zero and not hidden, formatted like the
        /// other millisecond values.
        /// </summary>
        public double MeasurementDelay
        {
            get { return mMeasurementDelay; }
            set { mMeasurementDelay = value; }
        }

        public double MeasurementDelayMax
        {
            get { return mMeasurementDelayMax; }
            set { mMeasurementDelayMax = value; }
        }

        public double MeasurementDelayMin
        {
            get { return mMeasurementDelayMin; }
            set { mMeasurementDelayMin = value; }
        }
     
        public bool MeasurementDelayIsHidden
        {
            get { return mMeasurementDelayIsHidden; }
            set { mMeasurementDelayIsHidden = value; }
        }

        public double MeasurementDelaySecond
        {
            get { return mMeasurementDelaySecond; }
            set { mMeasurementDelaySecond = value; }
        }

        public double MeasurementDelaySecondMax
        {
            get { return mMeasurementDelaySecondMax; }
            set { mMeasurementDelaySecondMax = value; }
        }

        public double MeasurementDelaySecondMin
        {
            get { return mMeasurementDelaySecondMin; }
            set { mMeasurementDelaySecondMin = value; }
        }

        public bool MeasurementDelaySecondIsHidden
        {
            get { return mMeasurementDelaySecondIsHidden; }
            set { mMeasurementDelaySecondIsHidden = value; }
        }

        #endregion
        // This method should be called only after the object has been created
        // from the parameterless constructor and only if we are loading a pre-v5.5.0
        // filter for us.
        public void SwitchToNewVersion()
        {
            // Overwrites the 60000 default with the version the base class reports.
            mLoadedVersion = base.Version;
        }

        //This PlugIn have got its own version of UI to display.
        public override Type GetUIClassType()
        {
            // Overrides the base class to report LmbPMTSettingsUI as the UI type for these
            // settings.
            return typeof(LmbPMTSettingsUI);
        }

        public bool IsAttenuationSelected
        {
            get { return mIsAttenuationSelected; }
            set { mIsAttenuationSelected = value; }
        }
      
        /// <summary>
        /// Shown in the summary as "&lt;n&gt; OD" and added directly into GetHashCode.
        /// </summary>
        public int AttenuationFilter
        {
            get { return mAttenuationFilter; }
            set { mAttenuationFilter = value; }
        }

        /// <summary>
        /// Read by position during Deserialize, so its write position right after
        /// IntegrationTimeMin in Serialize must not move.
        /// </summary>
        public double IntegrationTimeMax
        {
            get
            {
                return mIntegrationTimeMax;
            }
            set
            {
                mIntegrationTimeMax = value;
            }
        }

        public double IntegrationTimeMin
        {
            get
            {
                return mIntegrationTimeMin;
            }
            set
            {
                mIntegrationTimeMin = value;
            }
        }

        /// <summary>
        /// Determines whether the PMT gain is an editable parameter
        /// </summary>
        public bool IsPmtGainSelectable
        {
            get
            {
                return mIsPmtGainSelectable;
            }
            set
            {
                mIsPmtGainSelectable = value;
            }
        }

        /// <summary> When polarization is not supported this will be set to true. </summary>
        public bool IsPolarizationHorizontalFix
        {
            get
            {
                return mIsPolarizationHorizontalFix;
            }
            set
            {
                mIsPolarizationHorizontalFix = value;
            }
        }

        /// <summary> Determines whether to use serialized data for polarization. </summary>
        public bool SupportsPolarizationSelection
        {
            get
            {
                return mSupportsPolarizationSelection;
            }
            set
            {
                mSupportsPolarizationSelection = value;
            }
        }

        #region serialization

        /// <summary>
        /// The base data goes first. IntegrationTimeMin and IntegrationTimeMax must follow
        /// immediately, because Deserialize reads those two with GetNext instead of by name. Every
        /// later item is looked up by name, so their order does not matter. IntegrationTime is
        /// stored under "IntegrationTimeDouble", the name Deserialize looks for.
        /// </summary>
        public override void Serialize(ISectionWriter sectionWriter)
        {
            base.Serialize(sectionWriter);
            SerializableObjectUtilities.WriteItem(sectionWriter, IntegrationTimeMin, "IntegrationTimeMin");
            SerializableObjectUtilities.WriteItem(sectionWriter, IntegrationTimeMax, "IntegrationTimeMax");
            SerializableObjectUtilities.WriteItem(sectionWriter, IsPmtGainSelectable, "IsPmtGainSelectable");
            SerializableObjectUtilities.WriteItem(sectionWriter, AttenuationFilter, "AttenuationFilter");
            SerializableObjectUtilities.WriteItem(sectionWriter, IsAttenuationSelected, "IsAttenuationSelected");
            SerializableObjectUtilities.WriteItem(sectionWriter, IntegrationTime, "IntegrationTimeDouble");
            SerializableObjectUtilities.WriteItem(sectionWriter, IntegrationTimeSecond, "IntegrationTimeSecond");
            SerializableObjectUtilities.WriteItem(sectionWriter, ExcitationTime, "ExcitationTime");
            SerializableObjectUtilities.WriteItem(sectionWriter, IntegrationTimeSecondMax, "IntegrationTimeSecondMax");
            SerializableObjectUtilities.WriteItem(sectionWriter, IntegrationTimeSecondMin, "IntegrationTimeSecondMin");
            SerializableObjectUtilities.WriteItem(sectionWriter, ExcitationTimeMin, "ExcitationTimeMin");
            SerializableObjectUtilities.WriteItem(sectionWriter, ExcitationTimeMax, "ExcitationTimeMax");
            SerializableObjectUtilities.WriteItem(sectionWriter, NrOfPulses, "NrOfPulses");
            SerializableObjectUtilities.WriteItem(sectionWriter, NrOfPulsesMin, "NrOfPulsesMin");
            SerializableObjectUtilities.WriteItem(sectionWriter, NrOfPulsesMax, "NrOfPulsesMax");
            SerializableObjectUtilities.WriteItem(sectionWriter, MeasurementDelay, "MeasurementDelay");
            SerializableObjectUtilities.WriteItem(sectionWriter, MeasurementDelayMin, "MeasurementDelayMin");
            SerializableObjectUtilities.WriteItem(sectionWriter, MeasurementDelayMax, "MeasurementDelayMax");
            SerializableObjectUtilities.WriteItem(sectionWriter, MeasurementDelaySecond, "MeasurementDelaySecond");
            SerializableObjectUtilities.WriteItem(sectionWriter, MeasurementDelaySecondMin, "MeasurementDelaySecondMin");
            SerializableObjectUtilities.WriteItem(sectionWriter, MeasurementDelaySecondMax, "MeasurementDelaySecondMax");
            SerializableObjectUtilities.WriteItem(sectionWriter, IntegrationTimeIsHidden, "IntegrationTimeIsHidden");
            SerializableObjectUtilities.WriteItem(sectionWriter, IntegrationTimeSecondIsHidden, "IntegrationTimeSecondIsHidden");
            SerializableObjectUtilities.WriteItem(sectionWriter, ExcitationTimeIsHidden, "ExcitationTimeIsHidden");
            SerializableObjectUtilities.WriteItem(sectionWriter, NrOfPulsesIsHidden, "NrOfPulsesIsHidden");
            SerializableObjectUtilities.WriteItem(sectionWriter, MeasurementDelayIsHidden, "MeasurementDelayIsHidden");
            SerializableObjectUtilities.WriteItem(sectionWriter, MeasurementDelaySecondIsHidden, "MeasurementDelaySecondIsHidden");
            SerializableObjectUtilities.WriteItem(sectionWriter, IsPolarizationHorizontalFix, "IsPolarizationHorizontalFix");
            SerializableObjectUtilities.WriteItem(sectionWriter, SupportsPolarizationSelection, "SupportsPolarizationSelection");
        }


        /// <summary>
        /// Looks up an item by name at index 0 and discards the reported length. Callers treat a
        /// null result as a missing item.
        /// </summary>
        private static IElement ReadSerializedElement(ISectionReader reader, string name)
        {
            long length;
            IElement foundElement = reader.GetElement(name, 0, out length);
            return foundElement;
        }

        /// <summary>
        /// When the item is missing, the field is set to defaultValue (0.0 unless given). A missing
        /// double is therefore reset rather than kept. For example, data without "ExcitationTime"
        /// sets mExcitationTime to 0.0.
        /// </summary>
        private static void ReadDoubleFromSerialized(ISectionReader reader, string name, ref double getter, double defaultValue = 0.0)
        {
            IElement foundElement = ReadSerializedElement(reader, name);
            if (foundElement != null)
            {
                getter = foundElement.ReadDouble();
            }
            else
            {
                getter = defaultValue;
            }
        }

        /// <summary>
        /// A missing item leaves the field unchanged, unlike the double reader, which falls back to
        /// a default.
        /// </summary>
        private static void ReadIntFromSerialized(ISectionReader reader, string name, ref int getter)
        {
            IElement foundElement = ReadSerializedElement(reader, name);
            if (foundElement != null)
            {
                getter = foundElement.ReadInt();
            }
        }

        /// <summary>
        /// The item is read as an int, and only the value 1 becomes true, so 0 or 2 both give
        /// false. A missing item leaves the field as it was.
        /// </summary>
        private static void ReadBoolFromSerialized(ISectionReader reader, string name, ref bool getter)
        {
            IElement foundElement = ReadSerializedElement(reader, name);
            if (foundElement != null)
            {
                getter = foundElement.ReadInt() == 1;
            }
        }

        /// <summary>
        /// Deserialize this object reading all fields from the given section reader
        /// </summary>
        /// <param name="sectionReader">Section reader with fields to be deserialized in this object</param>
        /// <returns>True if deserialization ended correctly, false if not</returns>
        public override bool Deserialize(ISectionReader sectionReader)
        {
            // If the base read succeeds, the reader is positioned after the base items, so GetNext
            // yields this class's first item. Otherwise reading restarts at GetFirst. Either way
            // the method carries on and returns true.
            IElement firstElement;
            if (base.Deserialize(sectionReader))
            {
                firstElement = sectionReader.GetNext();
            }
            else
            {
                firstElement = sectionReader.GetFirst();
            }

            // These two are taken by position, matching the order in which Serialize writes them
            // after the base data.
            this.IntegrationTimeMin = SerializableObjectUtilities.ReadItem<double>(firstElement);
            this.IntegrationTimeMax = SerializableObjectUtilities.ReadItem<double>(sectionReader.GetNext());

            // If "IntegrationTimeDouble" is absent, the base class's IntegrationTime, already set
            // by base.Deserialize, becomes this class's value. For example, a base integration
            // time of 2.5 with no "IntegrationTimeDouble" item gives IntegrationTime 2.5.
            ReadDoubleFromSerialized(sectionReader, "IntegrationTimeDouble", ref mIntegrationTime, base.IntegrationTime);
            // Must be loaded before CheckPmtSettings runs below, because that check depends on it.
            ReadBoolFromSerialized(sectionReader, "IsPmtGainSelectable", ref mIsPmtGainSelectable);
            ReadIntFromSerialized(sectionReader, "AttenuationFilter", ref mAttenuationFilter);
            ReadBoolFromSerialized(sectionReader, "IsAttenuationSelected", ref mIsAttenuationSelected);
            ReadDoubleFromSerialized(sectionReader, "IntegrationTimeSecond", ref mIntegrationTimeSecond);
            ReadDoubleFromSerialized(sectionReader, "ExcitationTime", ref mExcitationTime);
            ReadDoubleFromSerialized(sectionReader, "IntegrationTimeSecondMax", ref mIntegrationTimeSecondMax);
            ReadDoubleFromSerialized(sectionReader, "IntegrationTimeSecondMax", ref mIntegrationTimeSecondMax);
            ReadDoubleFromSerialized(sectionReader, "IntegrationTimeSecondMin", ref mIntegrationTimeSecondMin);
            ReadDoubleFromSerialized(sectionReader, "ExcitationTimeMin", ref mExcitationTimeMin);
            ReadDoubleFromSerialized(sectionReader, "ExcitationTimeMax", ref mExcitationTimeMax);
            ReadIntFromSerialized(sectionReader, "NrOfPulses", ref mNrOfPulses);
            ReadIntFromSerialized(sectionReader, "NrOfPulsesMin", ref mNrOfPulsesMin);
            ReadIntFromSerialized(sectionReader, "NrOfPulsesMax", ref mNrOfPulsesMax);
            ReadDoubleFromSerialized(sectionReader, "MeasurementDelay", ref mMeasurementDelay);
            ReadDoubleFromSerialized(sectionReader, "MeasurementDelayMin", ref mMeasurementDelayMin);
            ReadDoubleFromSerialized(sectionReader, "MeasurementDelayMax", ref mMeasurementDelayMax);
            ReadDoubleFromSerialized(sectionReader, "MeasurementDelaySecond", ref mMeasurementDelaySecond);
            ReadDoubleFromSerialized(sectionReader, "MeasurementDelaySecondMin", ref mMeasurementDelaySecondMin);
            ReadDoubleFromSerialized(sectionReader, "MeasurementDelaySecondMax", ref mMeasurementDelaySecondMax);
            ReadBoolFromSerialized(sectionReader, "IntegrationTimeIsHidden", ref mIntegrationTimeIsHidden);
            ReadBoolFromSerialized(sectionReader, "IntegrationTimeSecondIsHidden", ref mIntegrationTimeSecondIsHidden);
            ReadBoolFromSerialized(sectionReader, "ExcitationTimeIsHidden", ref mExcitationTimeIsHidden);
            ReadBoolFromSerialized(sectionReader, "NrOfPulsesIsHidden", ref mNrOfPulsesIsHidden);
            ReadBoolFromSerialized(sectionReader, "MeasurementDelayIsHidden", ref mMeasurementDelayIsHidden);
            ReadBoolFromSerialized(sectionReader, "MeasurementDelaySecondIsHidden", ref mMeasurementDelaySecondIsHidden);
            ReadBoolFromSerialized(sectionReader, "IsPolarizationHorizontalFix", ref this.mIsPolarizationHorizontalFix);
            ReadBoolFromSerialized(sectionReader, "SupportsPolarizationSelection", ref this.mSupportsPolarizationSelection);

            // Runs after every field is loaded, so it sees the deserialized gain setting and
            // selectability together.
            CheckPmtSettings();

            return true;
        }
        #endregion serialization

        /// <summary> Check and adjust PMT Gain settings: Cannot have 'None' settings 
        ///     while isPmtGain selectable is false. </summary>
        public void CheckPmtSettings()
        {
            // Example: with IsPmtGainSelectable false and PmtGainSetting None, the setting becomes
            // Medium. With IsPmtGainSelectable true, None is left as it is. Any other setting is
            // never changed.
            if (!this.IsPmtGainSelectable && base.PmtGainSetting == PmtSettingType.None)
                { base.PmtGainSetting = PmtSettingType.Medium; }
        }

        /// <summary>
        /// The base comparison runs first, so the as-cast below only happens for objects the base
        /// already considers equal. Only the listed values are compared, so settings that differ
        /// only in Min/Max bounds, hidden flags or SupportsPolarizationSelection compare equal.
        /// </summary>
        public override bool Equals(Object obj)
        {
            if (!base.Equals(obj))
                return false;

            // switch to LmbSensitivitySettings and compare all values
            LmbSensitivitySettings lmbObj = obj as LmbSensitivitySettings;
            if (lmbObj == null )
                return false;

            if (this.AttenuationFilter != lmbObj.AttenuationFilter)
                return false;
            if (this.IsAttenuationSelected != lmbObj.IsAttenuationSelected)
                return false;
            // Doubles are compared exactly, so 0.1 and a computed 0.10000000000000001 count as
            // different.
            if (this.IntegrationTime != lmbObj.IntegrationTime)
                return false;
            if (this.IntegrationTimeSecond != lmbObj.IntegrationTimeSecond)
                return false;
            if (this.ExcitationTime != lmbObj.ExcitationTime)
                return false;
            if (this.NrOfPulses != lmbObj.NrOfPulses)
                return false;
            if (this.MeasurementDelay != lmbObj.MeasurementDelay)
                return false;
            if (this.MeasurementDelaySecond != lmbObj.MeasurementDelaySecond)
                return false;
            if (this.IsPolarizationHorizontalFix != lmbObj.IsPolarizationHorizontalFix)
                return false;
                       
            return true;
        }

        /// <summary>
        /// The cast binds before the multiplication, so the sum is truncated first and then scaled.
        /// Example: base hash H, AttenuationFilter 2, attenuation selected, IntegrationTimeSecond
        /// 1.5, ExcitationTime 0.7, NrOfPulses 3, both delays 0. The sum 5.2 truncates to 5, giving
        /// H + 2 + 100 + 500000.
        /// </summary>
        public override int GetHashCode()
        {
            return base.GetHashCode()
                + this.AttenuationFilter
                + (this.IsAttenuationSelected ? 100 : 0)
                + (int)(this.IntegrationTimeSecond + this.ExcitationTime + this.NrOfPulses + this.MeasurementDelay + this.MeasurementDelaySecond) * 100000;
        }

        /// <summary>
        /// Removes an unneeded entry from the parameter summary
        /// </summary>
        /// <param name="id">ID of the parameter to remove</param>
        /// <param name="parameters">ParameterSuite object storing the parameters</param>
        private static void RemoveEntryFromSummary(string id, ParameterSuite parameters)
        {
            // Removes only the first parameter whose ID matches and returns at once, so the loop
            // never continues over a collection it has just changed. If nothing matches, the suite
            // is left as it was.
            foreach (IParameterBase param in parameters.Parameters)
            {
                if (param.ID == id)
                {
                    parameters.Parameters.Remove(param);
                    return;
                }
            }
            return;
        }
        /// <summary>
        /// Gets the base summary and works on it as a ParameterSuite. The rows added or removed
        /// below change that same object, which is then returned.
        /// </summary>
        public override IParameterBase ParameterSummary
        {
            get
            {
                IParameterBase baseSummary = base.ParameterSummary;
                ParameterSuite suiteSummary = baseSummary as ParameterSuite;

                // Replaces the base row with this class's IntegrationTime under the same ID. The
                // value uses the current culture and has no unit, so 0.5 shows as "0,5" under a
                // comma-decimal culture.
                if (this.IsIntegrationTimeEnabled)
                {
                    RemoveEntryFromSummary(Resources.IntegrationTimeID, suiteSummary);
                    string strValue = IntegrationTime.ToString(CultureInfo.CurrentCulture);
                    suiteSummary.AddParameter(new ValueParameter(null, Resources.IntegrationTimeID, Resources.IntegrationTime, strValue, String.Empty));
                }

                if (this.IsAttenuationSelected)
                {
                    // Example: AttenuationFilter 2 shows as "2 OD".
                    suiteSummary.AddParameter(new ValueParameter(null, "AttenuationID", "Attenuation",
                        AttenuationFilter + " OD", String.Empty));
                }

                // MAXLINE Valores de tiempo de emision y excitación
                if (!IntegrationTimeSecondIsHidden && IntegrationTimeSecond > 0)
                {
                    // The format gives up to eight decimals and drops trailing zeros, with a dot
                    // in every culture. For example, 1.25 shows as "1.25 ms" and 2.0 as "2 ms".
                    suiteSummary.AddParameter(new ValueParameter(null, "IntegrationTimeSecondID", Resources_PlugIn.Integration_Time_two,
                        string.Format(CultureInfo.InvariantCulture, "{0:0.########} ms", IntegrationTimeSecond), string.Empty));
                }

                // MAXLINE Valores de tiempo de emision y excitación
                if (!ExcitationTimeIsHidden && ExcitationTime > 0)
                {
                    suiteSummary.AddParameter(new ValueParameter(null, "ExcitationTimeID", Resources_PlugIn.Excitation_Time,
                        string.Format(CultureInfo.InvariantCulture, "{0:0.########} ms", ExcitationTime), string.Empty));
                }

                // MAXLINE Number of Pulses
                if (NrOfPulses != 0 && !NrOfPulsesIsHidden)
                {
                    // The decimal format has no effect on an int, so 3 shows as "3", with no unit.
                    suiteSummary.AddParameter(new ValueParameter(null, "NrOfPulsesID", Resources_PlugIn.Number_of_Pulses,
                        string.Format(CultureInfo.InvariantCulture, "{0:0.########}", NrOfPulses), string.Empty));
                }

                // MAXLINE Valores de Delay
                if (!MeasurementDelayIsHidden && MeasurementDelay > 0)
                {
                    // Formatted the same way as the other millisecond rows. For example, 0.125
                    // shows as "0.125 ms".
                    suiteSummary.AddParameter(new ValueParameter(null, "MeasurementDelayID", Resources_PlugIn.Meas_Delay,
                        string.Format(CultureInfo.InvariantCulture, "{0:0.########} ms", this.MeasurementDelay), string.Empty));
                }

                // MAXLINE Valores de Delay
                if (!MeasurementDelaySecondIsHidden && MeasurementDelaySecond > 0)
                {
                    suiteSummary.AddParameter(new ValueParameter(null, "MeasurementDelaySecondID", Resources_PlugIn.Meas_Delay_two,
                        string.Format(CultureInfo.InvariantCulture, "{0:0.########} ms", this.MeasurementDelaySecond), string.Empty));
                }

                // Runs after all the additions and removes the base "PMTGain" row whenever the
                // gain cannot be edited.
                if (this.IsPmtGainSelectable == false)
                    { RemoveEntryFromSummary("PMTGain", suiteSummary); }

                // This is the same object as suiteSummary, so every change made above is included.
                return baseSummary;
            }
        }

    }
}
