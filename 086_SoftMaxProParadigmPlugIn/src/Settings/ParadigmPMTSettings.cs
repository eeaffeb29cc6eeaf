using System;
using Apex;
using Nordanix.ResourceReader;
using Apex.Device;
using GALRARIX.Utilities;
using GALRARIX.CommonComponents.ReaderWriter;
using SoftMaxPro.ParadigmPlugIn.Properties;
using SoftMaxPro.Readers.SettingsModel;
using Apex.Device.Cartridges;

namespace SoftMaxPro.ParadigmPlugIn.Settings
{
    /// <summary>
    /// Holds properties and methods used by the end user to set up a test making use of the PMT
    /// </summary>
    public class ParadigmPMTSettings : MaxlineSensitivitySettings
    {
        /// <summary>
        /// Values up to 60200 select the old summary layout; an instance built with the default
        /// constructor starts at 60000 and so shows the old style until SwitchToNewVersion or
        /// Deserialize changes it.
        /// </summary>
        int mLoadedVersion = 60000;

        /// <summary>
        /// Constructor
        /// </summary>
        public ParadigmPMTSettings()
        {
            // FlashesPerRead is held at 0 for this reader, both here and in the copy constructor.
            FlashesPerRead = 0;
        }

        /// <summary>
        /// Copy CTOR
        /// </summary>
        /// <param name="originalObject">object to duplicate</param>
        public ParadigmPMTSettings(ParadigmPMTSettings originalObject)
            : base(originalObject)
        {
            IntegrationTime = originalObject.IntegrationTime;
            IntegrationTimeMax = originalObject.IntegrationTimeMax;
            IntegrationTimeMin = originalObject.IntegrationTimeMin;
            IntegrationTimeIsHidden = originalObject.IntegrationTimeIsHidden;

            IntegrationTimeSecond = originalObject.IntegrationTimeSecond;
            IntegrationTimeSecondMax = originalObject.IntegrationTimeSecondMax;
            IntegrationTimeSecondMin = originalObject.IntegrationTimeSecondMin;
            IntegrationTimeSecondIsHidden = originalObject.IntegrationTimeSecondIsHidden;

            ExcitationTime = originalObject.ExcitationTime;
            ExcitationTimeMax = originalObject.ExcitationTimeMax;
            ExcitationTimeMin = originalObject.ExcitationTimeMin;
            ExcitationTimeIsHidden = originalObject.ExcitationTimeIsHidden;

            OnTheFlyDetection = originalObject.OnTheFlyDetection;
            OnTheFlyDetectionMode = originalObject.OnTheFlyDetectionMode;
            SupportsFlyMode = originalObject.SupportsFlyMode;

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

            // FlashesPerRead is reset rather than copied, so a copy always has 0 whatever the
            // source held.
            FlashesPerRead = 0;

            // The loaded version is copied so that a copy picks the same summary layout as its
            // source.
            mLoadedVersion = originalObject.mLoadedVersion;
        }

        /// <summary>
        /// A measure of how long the Reader will integrate the amount of light that strikes the light collector for each point read.
        /// The Integration Time is a Double value for Paradigm as it is fractional and can be measured in times in usecs (i.e. 1/1000 mS)
        /// </summary>
        public double IntegrationTime { get; set; }

        /// <summary>
        /// Highest value this property can have
        /// </summary>
        public double IntegrationTimeMax { get; set; }

        /// <summary>
        /// Lowest value this property can have
        /// </summary>
        public double IntegrationTimeMin { get; set; }

        /// <summary>
        /// Specifies that the Integration Time is Hidden and therefore Disabled in the firmware
        /// </summary>
        public bool IntegrationTimeIsHidden  { get; set; }

		/// <summary>
        /// A measure of how long the Reader will integrate the amount of light that strikes the light collector for each point read.
        /// The Integration Time is a Double value for Paradigm as it is fractional and can be measured in times in usecs (i.e. 1/1000 mS)
        /// </summary>
        public double IntegrationTimeSecond { get; set; }

        /// <summary>
        /// Highest value this property can have
        /// </summary>
        public double IntegrationTimeSecondMax { get; set; }

        /// <summary>
        /// Lowest value this property can have
        /// </summary>
        public double IntegrationTimeSecondMin { get; set; }

        /// <summary>
        /// Specifies that the Integration Time is Hidden and therefore Disabled in the firmware
        /// </summary>
        public bool IntegrationTimeSecondIsHidden { get; set; }

        /// <summary>
        /// Excitattion time
        /// </summary>
        public double ExcitationTime { get; set; }

        /// <summary>
        /// Highest value this property can have
        /// </summary>
        public double ExcitationTimeMax { get; set; }

        /// <summary>
        /// Lowest value this property can have
        /// </summary>
        public double ExcitationTimeMin { get; set; }

        /// <summary>
        /// Specifies that the Excitation Time is Hidden and therefore Disabled in the firmware
        /// </summary>
        public bool ExcitationTimeIsHidden { get; set; }

        /// <summary>
        /// Number of pulses
        /// </summary>
        public int NrOfPulses { get; set; }
        
        /// <summary>
        /// Highest value this property can have
        /// </summary>        
        public int NrOfPulsesMax { get; set; }

        /// <summary>
        /// Lowest value this property can have
        /// </summary>        
        public int NrOfPulsesMin { get; set; }

        /// <summary>
        /// Specifies that the Number of Pulses is Hidden and therefore Disabled in the firmware
        /// </summary>
        public bool NrOfPulsesIsHidden { get; set; }

        /// <summary>
        /// Measurement delay
        /// </summary>
        public double MeasurementDelay { get; set; }

        /// <summary>
        /// Highest value this property can have
        /// </summary>        
        public double MeasurementDelayMax { get; set; }

        /// <summary>
        /// Lowest value this property can have
        /// </summary>        
        public double MeasurementDelayMin { get; set; }

        /// <summary>
        /// Specifies that the MeasurementDelay Time is Hidden and therefore Disabled in the firmware
        /// </summary>
        public bool MeasurementDelayIsHidden { get; set; }

        /// <summary>
        /// Measurement delay
        /// </summary>
        public double MeasurementDelaySecond { get; set; }

        /// <summary>
        /// Highest value this property can have
        /// </summary>        
        public double MeasurementDelaySecondMax { get; set; }

        /// <summary>
        /// Lowest value this property can have
        /// </summary>        
        public double MeasurementDelaySecondMin { get; set; }

        /// <summary>
        /// Specifies that the MeasurementDelay Time is Hidden and therefore Disabled in the firmware
        /// </summary>
        public bool MeasurementDelaySecondIsHidden { get; set; }

        /// <summary>
        /// On-The-Fly detection settings
        /// </summary>
        public bool OnTheFlyDetection { get; set; }

        /// <summary>
        /// On-The-Fly detection mode
        /// </summary>
        public string OnTheFlyDetectionMode { get; set; }

        /// <summary>
        /// Determines inf the currently selected reader supports Fly Mode.
        /// If not, performing any action will have the reader automatically put into standard mode.
        /// </summary>
        public bool SupportsFlyMode { get; set; }

        /// <summary>
        /// Sets the loaded version to the current version so that the settings are displayed in the new style.
        /// </summary>
        public void SwitchToNewVersion()
        {
            // Only the summary layout changes here; stored values and hidden flags stay as they
            // are.
            mLoadedVersion = Version;
        }

        /// <summary>
        /// Gets this instance's parameter summary
        /// </summary>
        public override IParameterBase ParameterSummary
        {
            get
            {
                // Settings saved at 60200 or below have no hidden flags stored, so the old layout,
                // which ignores those flags, is used.
                if (mLoadedVersion <= 60200)
                {
                    return ShowOldStyle();
                }
                else
                {
                    ParameterSuite paramSummary;
                    paramSummary = new ParameterSuite("PMTAndOpticsID");
                    paramSummary.DisplayName = Nordanix.ResourceReader.Resources.Text.GetText("PMTAndOptics");

                    // In the new layout, fly mode and integration time can appear together; the
                    // old layout shows one or the other.
                    if (OnTheFlyDetection)
                        paramSummary.AddParameter(new ValueParameter(null, "OnTheFlyMode", SoftMaxPro.ParadigmPlugIn.Properties.Resources.ParadigmPMTSettings_FlyMode, this.OnTheFlyDetectionMode));
                    
                    // An entry is shown only when it is not hidden and is positive, so a zero or
                    // negative time leaves no row.
                    if (!IntegrationTimeIsHidden && IntegrationTime > 0)
                        paramSummary.AddParameter(new ValueParameter(null, "IntegrationTimeID", SoftMaxPro.ParadigmPlugIn.Properties.Resources.Integration_Time, string.Format("{0:0.########} ms", IntegrationTime)));
                    
                    if (!IntegrationTimeSecondIsHidden && IntegrationTimeSecond > 0)
                        paramSummary.AddParameter(new ValueParameter(null, "IntegrationTimeSecondID", SoftMaxPro.ParadigmPlugIn.Properties.Resources.Integration_Time_two, string.Format("{0:0.########} ms", IntegrationTimeSecond)));

                    if (!ExcitationTimeIsHidden && ExcitationTime > 0)
                        paramSummary.AddParameter(new ValueParameter(null, "ExcitationTimeID", SoftMaxPro.ParadigmPlugIn.Properties.Resources.Excitation_Time, string.Format("{0:0.########} ms", ExcitationTime)));

                    // The pulse count is shown when nonzero, so unlike the timing entries a
                    // negative count still appears.
                    if (NrOfPulses != 0 && !NrOfPulsesIsHidden)
                        paramSummary.AddParameter(new ValueParameter(null, "NrOfPulsesID", SoftMaxPro.ParadigmPlugIn.Properties.Resources.Number_of_Pulses, string.Format("{0:0.########}", NrOfPulses)));

                    if (!MeasurementDelayIsHidden && MeasurementDelay > 0)
                        paramSummary.AddParameter(new ValueParameter(null, "MeasurementDelayID", SoftMaxPro.ParadigmPlugIn.Properties.Resources.Meas_Delay, string.Format("{0:0.########} ms", MeasurementDelay)));

                    if (!MeasurementDelaySecondIsHidden && MeasurementDelaySecond > 0)
                        paramSummary.AddParameter(new ValueParameter(null, "MeasurementDelaySecondID", SoftMaxPro.ParadigmPlugIn.Properties.Resources.Meas_Delay_two, string.Format("{0:0.########} ms", MeasurementDelaySecond)));

                    // The read direction is always the last entry, whatever else is shown.
                    paramSummary.AddParameter(new ValueParameter(null, "ReadFromID", SoftMaxPro.ParadigmPlugIn.Properties.Resources.Read_from,
                        IsReadFromBottom ?
                            SoftMaxPro.ParadigmPlugIn.Properties.Resources.Bottom : SoftMaxPro.ParadigmPlugIn.Properties.Resources.Top));

                    return paramSummary;
                }
            }
        }

        /// <summary>
        /// This is the display used for older versions WITHOUT the
        /// HideFromUI values implemented
        /// </summary>
        /// <returns></returns>
        IParameterBase ShowOldStyle()
        {
            ParameterSuite paramSummary;
            paramSummary = new ParameterSuite("PMTAndOpticsID");
            paramSummary.DisplayName = Nordanix.ResourceReader.Resources.Text.GetText("PMTAndOptics");

            // With fly mode on, the first integration time is never shown in the old layout,
            // whatever its value.
            if (OnTheFlyDetection)
                paramSummary.AddParameter(new ValueParameter(null, "OnTheFlyMode", "Fly Mode", this.OnTheFlyDetectionMode));
            else
                paramSummary.AddParameter(new ValueParameter(null, "IntegrationTimeID", "Integration Time", string.Format("{0} ms", IntegrationTime)));

            // The old layout skips a value only when it is exactly zero, so negative values are
            // still shown, and the text is not localised.
            if (IntegrationTimeSecond != 0)
                paramSummary.AddParameter(new ValueParameter(null, "IntegrationTimeSecondID", "Integration Time 2", string.Format("{0} ms", IntegrationTimeSecond)));

            if (ExcitationTime != 0)
                paramSummary.AddParameter(new ValueParameter(null, "ExcitationTimeID", "Excitation Time", string.Format("{0} ms", ExcitationTime)));

            if (NrOfPulses != 0)
                paramSummary.AddParameter(new ValueParameter(null, "NrOfPulsesID", "Number of Pulses", string.Format("{0}", NrOfPulses)));

            if (MeasurementDelay != 0)
                paramSummary.AddParameter(new ValueParameter(null, "MeasurementDelayID", "Meas. Delay", string.Format("{0} ms", MeasurementDelay)));

            if (MeasurementDelaySecond != 0)
                paramSummary.AddParameter(new ValueParameter(null, "MeasurementDelaySecondID", "Meas. Delay 2", string.Format("{0} ms", MeasurementDelaySecond)));

            paramSummary.AddParameter(new ValueParameter(null, "ReadFromID", "Read from",
                IsReadFromBottom ?
                    "Bottom" : "Top"));

            return paramSummary;
        }

        /// <summary>
        /// Generates and returns a unique hash code
        /// </summary>
        /// <returns>Unique Hash code</returns>
        public override int GetHashCode()
        {
            // The sum is cast to int before multiplying, so fractions are dropped; for example 1.5
            // + 0.25 gives 1 and then 100000. A large sum overflows without error in the default
            // unchecked context. Equal objects still hash alike because Equals compares the same
            // fields.
            return (int)(IntegrationTime
                + IntegrationTimeSecond
                + ExcitationTime
                + NrOfPulses
                + MeasurementDelay
                + MeasurementDelaySecond
                + (OnTheFlyDetection ? 1000 : 0)) * 100000;
        }

        /// <summary>
        /// Determines of two options are equal
        /// </summary>
        /// <param name="obj">to compare</param>
        /// <returns>True or False</returns>
        public override bool Equals(object obj)
        {
            // The base comparison has to reject a null or differently typed object, because ppmts
            // is used below without a null check.
            if (!base.Equals(obj))
                return false;

            var ppmts = obj as ParadigmPMTSettings;

            if (IntegrationTime != ppmts.IntegrationTime) return false;
            if (IntegrationTimeSecond != ppmts.IntegrationTimeSecond) return false;
            if (ExcitationTime != ppmts.ExcitationTime) return false;

            if (OnTheFlyDetection != ppmts.OnTheFlyDetection) return false;
            // The mode string counts only when fly mode is on; two objects with fly mode off are
            // equal even if their stored modes differ.
            if (OnTheFlyDetection && OnTheFlyDetectionMode != ppmts.OnTheFlyDetectionMode) return false;
            if (NrOfPulses != ppmts.NrOfPulses) return false;
            // Limits, hidden flags and SupportsFlyMode do not take part in equality.
            if (MeasurementDelay != ppmts.MeasurementDelay) return false;
            if (MeasurementDelaySecond != ppmts.MeasurementDelaySecond) return false;

            return true;
        }

        /// <summary>
        /// Serializes this instance to the supplied section writer
        /// </summary>
        /// <param name="sectionWriter">Section where the values will be saved</param>
        public override void Serialize(ISectionWriter sectionWriter)
        {
            base.Serialize(sectionWriter);

            // Don't rename these strings
            SerializableObjectUtilities.WriteItem(sectionWriter, IntegrationTime, "IntegrationTimeDouble");
            // Deserialize reads these items by position, not by name, so the order here must match
            // it exactly. Note that the second integration time writes Max before Min.
            SerializableObjectUtilities.WriteItem(sectionWriter, IntegrationTimeSecond, "IntegrationTimeSecond");
            SerializableObjectUtilities.WriteItem(sectionWriter, ExcitationTime, "ExcitationTime");
            SerializableObjectUtilities.WriteItem(sectionWriter, OnTheFlyDetection, "OnTheFlyDetection");
            SerializableObjectUtilities.WriteItem(sectionWriter, OnTheFlyDetectionMode, "OnTheFlyDetectionMode");
            SerializableObjectUtilities.WriteItem(sectionWriter, SupportsFlyMode, "SupportsFlyMode");
            SerializableObjectUtilities.WriteItem(sectionWriter, IntegrationTimeMin, "IntegrationTimeMin");
            SerializableObjectUtilities.WriteItem(sectionWriter, IntegrationTimeMax, "IntegrationTimeMax");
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
            // Hidden flags go last so that older files, which end before them, can still be read;
            // Deserialize reads them only for versions above 60200.
            SerializableObjectUtilities.WriteItem(sectionWriter, IntegrationTimeIsHidden, "IntegrationTimeIsHidden");
            SerializableObjectUtilities.WriteItem(sectionWriter, IntegrationTimeSecondIsHidden, "IntegrationTimeSecondIsHidden");
            SerializableObjectUtilities.WriteItem(sectionWriter, ExcitationTimeIsHidden, "ExcitationTimeIsHidden");
            SerializableObjectUtilities.WriteItem(sectionWriter, NrOfPulsesIsHidden, "NrOfPulsesIsHidden");
            SerializableObjectUtilities.WriteItem(sectionWriter, MeasurementDelayIsHidden, "MeasurementDelayIsHidden");
            SerializableObjectUtilities.WriteItem(sectionWriter, MeasurementDelaySecondIsHidden, "MeasurementDelaySecondIsHidden");
        }

        /// <summary>
        /// Des erializes an object from the specified section.
        /// </summary>
        /// <param name="sectionReader">Section where the data will be loaded from.</param>
        public override bool Deserialize(ISectionReader sectionReader)
        {
            // The same continue-or-restart rule applies as in the plate descriptor: when the base
            // reader has consumed elements, reading continues with the next one.
            IElement elem = base.Deserialize(sectionReader) ? sectionReader.GetNext() : sectionReader.GetFirst();

            IntegrationTime = elem.ReadItem<double>();
            IntegrationTimeSecond = sectionReader.GetNext().ReadItem<double>();
            ExcitationTime = sectionReader.GetNext().ReadItem<double>();
            OnTheFlyDetection = sectionReader.GetNext().ReadItem<bool>();
            OnTheFlyDetectionMode = sectionReader.GetNext().ReadItem<string>();
            SupportsFlyMode = sectionReader.GetNext().ReadItem<bool>();
            IntegrationTimeMin = sectionReader.GetNext().ReadItem<double>();
            IntegrationTimeMax = sectionReader.GetNext().ReadItem<double>();
            // Max is read before Min here, mirroring the write order.
            IntegrationTimeSecondMax = sectionReader.GetNext().ReadItem<double>();
            IntegrationTimeSecondMin = sectionReader.GetNext().ReadItem<double>();
            ExcitationTimeMin = sectionReader.GetNext().ReadItem<double>();
            ExcitationTimeMax = sectionReader.GetNext().ReadItem<double>();
            NrOfPulses = sectionReader.GetNext().ReadItem<int>();
            NrOfPulsesMin = sectionReader.GetNext().ReadItem<int>();
            NrOfPulsesMax = sectionReader.GetNext().ReadItem<int>();
            MeasurementDelay = sectionReader.GetNext().ReadItem<double>();
            MeasurementDelayMin = sectionReader.GetNext().ReadItem<double>();
            MeasurementDelayMax = sectionReader.GetNext().ReadItem<double>();
            MeasurementDelaySecond = sectionReader.GetNext().ReadItem<double>();
            MeasurementDelaySecondMin = sectionReader.GetNext().ReadItem<double>();
            MeasurementDelaySecondMax = sectionReader.GetNext().ReadItem<double>();

            // The version comes from the section being read, not from this build, so it decides
            // both how many items remain and which summary layout is shown.
            mLoadedVersion = sectionReader.GetSectionObject().Version;

            if (mLoadedVersion > 60200)
            {
                IntegrationTimeIsHidden = sectionReader.GetNext().ReadItem<bool>();
                IntegrationTimeSecondIsHidden = sectionReader.GetNext().ReadItem<bool>();
                ExcitationTimeIsHidden = sectionReader.GetNext().ReadItem<bool>();
                NrOfPulsesIsHidden = sectionReader.GetNext().ReadItem<bool>();
                MeasurementDelayIsHidden = sectionReader.GetNext().ReadItem<bool>();
                MeasurementDelaySecondIsHidden = sectionReader.GetNext().ReadItem<bool>();
            }
                        
            return true;
        }

        /// <summary>
        /// Makes a copy of this object
        /// </summary>
        /// <returns>New object of the same type</returns>
        public object Clone()
        {
            // The type is created at run time so that a subclass is copied as that subclass; this
            // needs a public constructor that takes this object's type.
            object cloned = Activator.CreateInstance(GetType(), new object[] { this });
            return cloned;
        }

        /// <summary>
        /// Gets the class type for the settings instance
        /// </summary>
        /// <returns>This class type</returns>
        public override Type GetUIClassType()
        {
            return GetType();
        }

        /// <summary>
        /// Returns the levels supported based on the IsReadFromBottomSupported
        /// </summary>
        public CartridgeLevel SupportedLevels
        {
            get { return IsReadFromBottomSupported ? CartridgeLevel.Both : CartridgeLevel.Top; }
        }

        /// <summary>
        /// Extracts all foreign keys from another settings class and puts the value into this class.
        /// </summary>
        /// <param name="settingsToExtract">Settings to get values from.</param>
        public void ExtractFromOtherSettings(ParadigmPMTSettings settingsToExtract)
        {
            // Each value is raised to Min and then capped at Max. For example, 5 with a range of
            // 10 to 20 becomes 10. When Min is greater than Max, the Max value wins.
            ExcitationTime = Math.Min(Math.Max(settingsToExtract.ExcitationTime, ExcitationTimeMin), ExcitationTimeMax);
            IntegrationTime = Math.Min(Math.Max(settingsToExtract.IntegrationTime, IntegrationTimeMin), IntegrationTimeMax);
            IntegrationTimeSecond = Math.Min(Math.Max(settingsToExtract.IntegrationTimeSecond, IntegrationTimeSecondMin), IntegrationTimeSecondMax);
            ExcitationTime = Math.Min(Math.Max(settingsToExtract.ExcitationTime, ExcitationTimeMin), ExcitationTimeMax);
            NrOfPulses = Math.Min(Math.Max(settingsToExtract.NrOfPulses, NrOfPulsesMin), NrOfPulsesMax);
            MeasurementDelay = Math.Min(Math.Max(settingsToExtract.MeasurementDelay, MeasurementDelayMin), MeasurementDelayMax);
            MeasurementDelaySecond = Math.Min(Math.Max(settingsToExtract.MeasurementDelaySecond, MeasurementDelaySecondMin), MeasurementDelaySecondMax);

            // The read direction is taken over only when this reader can read from the bottom;
            // otherwise the current value is kept.
            if (IsReadFromBottomSupported) IsReadFromBottom = settingsToExtract.IsReadFromBottom;
        }

        /// <summary>
        /// Removes the integration time entries from the summary when the fluidics of the connected reader are used.
        /// </summary>
        /// <param name="paramSummary">Is the ParameterSuite of settings for each relevant item in the experiment setup tree.</param>
        /// <param name="fluidicsIsUsed">Specifies whether the fluidics are used</param>
        /// <returns>A parameter that will be used for the value for PMT &amp; Optics in the experiment setup tree.</returns>
        public static IParameterBase RemoveDoubleEntries(ParameterSuite paramSummary, bool fluidicsIsUsed)
        {
            // With fluidics off, the same suite instance is returned unchanged rather than a copy.
            if (!fluidicsIsUsed) return paramSummary;

            ParameterSuite newParamSummary = new ParameterSuite(paramSummary.ID);
            newParamSummary.DisplayName = paramSummary.DisplayName;

            foreach (var param in paramSummary.Parameters)
            {
                var valueParam = param as ValueParameter;
                // Only value parameters are kept; any other parameter kind is dropped from the new
                // suite.
                if (valueParam == null) continue;

                // Matching is by ID text without regard to case, so any ID containing INTEGRATION
                // or FPW is removed. This covers both integration time entries.
                if (valueParam.ID.ToUpperInvariant().Contains("INTEGRATION") ||
                    valueParam.ID.ToUpperInvariant().Contains("FPW"))
                {
                    //Integration times are also FPW for paradigm
                    continue;
                }
                //allow through othre parameters
                newParamSummary.AddParameter(param);
            }

            // Null is returned rather than an empty suite when nothing is left after filtering.
            if (newParamSummary.Parameters.Count > 0) return newParamSummary;
            else return null;
        }
    }
}
