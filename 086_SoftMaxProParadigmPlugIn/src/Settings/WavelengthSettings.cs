using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Xml.Linq;
using GALRARIX.CommonComponents.ReaderWriter;
using GALRARIX.SoftMaxPro.CommonWpfLibrary;
using GALRARIX.Utilities;
using SoftMaxPro.ParadigmPlugIn.Utilities;
using SoftMaxPro.Readers;
using SoftMaxPro.Readers.SettingsModel;

namespace SoftMaxPro.ParadigmPlugIn.Settings
{
    /// <summary>
    /// This class represents a wavelength settings for a luminescence tune read mode
    /// </summary>
    public class ParadigmTuneLumiWavelengthSettings : WavelengthSettings, ITuneWavelengthSettings, ISettingsReadModeTitle
    {
        #region Private Data
        private const int constDefaultWavelength = 578;
        private readonly Collection<LuminescenceWavelength> mLuminescenceWavelengths = new Collection<LuminescenceWavelength>();
        private ParadigmBandwidthSettings mBandwidthSettings;
        #endregion Private Data

        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        public ParadigmTuneLumiWavelengthSettings() : this(0)
        {
            IsAllWavelengths = true;
        }

        /// <summary>
        /// Copy constructor
        /// </summary>
        /// <param name="originalObject"></param>
        public ParadigmTuneLumiWavelengthSettings(ParadigmTuneLumiWavelengthSettings originalObject) : base(originalObject)
        {
            // SupportedWavelengthRanges is assigned by reference, so the copy and the original
            // share the same object.
            SupportedWavelengthRanges = originalObject.SupportedWavelengthRanges;
            ReadModeTitle = originalObject.ReadModeTitle;
            IsAllWavelengths = originalObject.IsAllWavelengths;
            UseEmissionFilter = originalObject.UseEmissionFilter;
            foreach (LuminescenceWavelength w in originalObject.mLuminescenceWavelengths)
            {
                // Each wavelength is cloned so that later edits to the copy do not change the
                // original's list.
                mLuminescenceWavelengths.Add(w.Clone() as LuminescenceWavelength);
            }
            // The bandwidth settings are built anew from the original's, so the copy gets its own
            // instance. This throws if the original holds null.
            mBandwidthSettings = new ParadigmBandwidthSettings(originalObject.mBandwidthSettings);
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="numberOfWavelengths"></param>
        public ParadigmTuneLumiWavelengthSettings(int numberOfWavelengths)
        {
            for (int i = 0; i < numberOfWavelengths; ++i)
            {
                // Each new wavelength starts at constDefaultWavelength with IsAll off.
                mLuminescenceWavelengths.Add(new LuminescenceWavelength {IsAll = false, Wavelength = constDefaultWavelength});
            }
            mBandwidthSettings = new ParadigmBandwidthSettings();
        }
        #endregion Constructors
        
        /// <summary>
        ///     Get or set emission filter wavelength source
        /// </summary>
        public Apex.Device.Methods.WavelengthSource UseEmissionFilter { get; set; }

        /// <summary>
        /// Get a list of wavelengths
        /// </summary>
        public Collection<LuminescenceWavelength> LuminescenceWavelengths
        {
            get { return mLuminescenceWavelengths; }
        }

        /// <summary>
        /// Create wavelengths list based on the passed list of wavelengthValues objects
        /// This method will NOT update the number of wavelengths.
        /// </summary>
        /// <param name="wavelengthValues"></param>
        public override void CreateWavelengths(Collection<WavelengthValues> wavelengthValues)
        {
            // do nothing for all wavelengths
        }

        /// <summary>
        /// Sets the number of wavelengths in this object. This method needs to exist given an interface exists, 
        /// however luminescence only supports a single wavelength.
        /// </summary>
        /// <param name="numberOfWavelengths"></param>
        public virtual void SetNumberOfWavelengths(int numberOfWavelengths)
        {
            // A positive difference appends default wavelengths to the end. A negative difference
            // removes entries from the tail. Zero leaves the list unchanged. For example, going
            // from a count of 3 to 1 removes indexes 2 and then 1.
            int changeAmount = numberOfWavelengths - LuminescenceWavelengths.Count;
            if (changeAmount > 0)
            {
                for (int i = LuminescenceWavelengths.Count; i < numberOfWavelengths; ++i)
                {
                    LuminescenceWavelengths.Add(new LuminescenceWavelength { IsAll = false, Wavelength = constDefaultWavelength });
                }
            }
            else if (changeAmount < 0)
            {
                // Entries are removed from the last index downward so that removals never shift
                // the positions still to be visited.
                for (int i = LuminescenceWavelengths.Count - 1; i >= numberOfWavelengths; --i)
                {
                    LuminescenceWavelengths.RemoveAt(i);
                }
            }
        }

        #region Overrides
        /// <summary>
        /// Get the number of wavelengths in the object
        /// </summary>
        public override int NumberOfSpectralSamples
        {
            get { return mLuminescenceWavelengths.Count; }
        }

        /// <summary>
        /// Get or set the instance of the bandwidth settings class associated with this read mode
        /// </summary>
        public ParadigmBandwidthSettings BandwidthSettings
        {
            get { return mBandwidthSettings; }
            set { mBandwidthSettings = value; }
        }

        /// <summary>
        /// Determines whether the specified settings object is compatible with the this object.  The data the settings
        /// represent may not be the same, but they are of the same type and the internal structure will support it.
        /// </summary>
        /// <param name="inSettings">Settings object to compare</param>
        /// <returns>True if compatible, false if not</returns>
        public override bool IsCompatibleWith(object inSettings)
        {
            // Tune luminescence settings never report compatibility with anything, so generic copy
            // paths are not used for them.
            return false;
        }

        /// <summary>
        /// Does nothing for tune read modes
        /// </summary>
        /// <param name="inSettings"></param>
        public override void CopyFrom(object inSettings)
        {
        }

        /// <summary>
        /// This method is not supported for tune read modes as they have a non-spectral wavelength setting.
        /// </summary>
        /// <param name="startWavelength"></param>
        /// <param name="spectralStep"></param>
        /// <param name="spectralSteps"></param>
        /// <exception cref="System.NotSupportedException"></exception>
        public override void GetSpectralWavelengthRange(out double startWavelength, out double spectralStep, out int spectralSteps)
        {
            // Tune wavelengths are discrete values, not a start/step range, so callers must not
            // ask for one.
            throw new System.NotSupportedException();
        }
        /// <summary>
        /// Make an integer hash code of the state of the class
        /// </summary>
        /// <returns>THe integer hash code of the class</returns>
        public override int GetHashCode()
        {
            int hashcode = 1;

            // Do not define an equals operator but have the valid portions define equals, here include other properties
            hashcode ^= NumberOfSpectralSamples.GetHashCode();
            // The External emission filter adds 11 and any other source adds 1, so the filter
            // choice changes the hash.
            hashcode += UseEmissionFilter == Apex.Device.Methods.WavelengthSource.External ? 11 : 1;

            foreach (LuminescenceWavelength lf in mLuminescenceWavelengths)
            {
                hashcode ^= lf.GetHashCode();
            }

            // A null ReadModeTitle contributes zero. BandwidthSettings must not be null.
            hashcode ^= (ReadModeTitle == null ? 0 : ReadModeTitle.GetHashCode()) ^ IsAllWavelengths.GetHashCode() ^ BandwidthSettings.GetHashCode();
            return hashcode;
        }

        /// <summary>
        /// Determine whether the state of this instance and the specified object are equal.
        /// </summary>
        /// <param name="obj">Other object to compare with</param>
        /// <returns>False if the state are not equal</returns>
        public override bool Equals(object obj)
        {
            // The base comparison runs first. This method then adds the title, the all flag, the
            // filter source, each wavelength in order, and the bandwidth settings.
            if (!base.Equals(obj))
            {
                return false;
            }

            ParadigmTuneLumiWavelengthSettings otherOne = obj as ParadigmTuneLumiWavelengthSettings;
            if (otherOne == null) return false;

            if (ReadModeTitle != otherOne.ReadModeTitle || IsAllWavelengths != otherOne.IsAllWavelengths)
                return false;

            if (UseEmissionFilter != otherOne.UseEmissionFilter)
                return false;

            // The count must be the same
            if (mLuminescenceWavelengths.Count != otherOne.mLuminescenceWavelengths.Count)
            {
                return false;
            }

            // The elements must be the same
            for (int elementCount = 0; elementCount < mLuminescenceWavelengths.Count; ++elementCount)
            {
                if (!mLuminescenceWavelengths[elementCount].Equals(otherOne.LuminescenceWavelengths[elementCount]))
                {
                    return false;
                }
            }

            // mBandwidthSettings must be non-null on this instance. The other instance's value is
            // passed to Equals as it is.
            if (!mBandwidthSettings.Equals(otherOne.mBandwidthSettings)) return false;

            return true;
        }

        /// <summary>
        ///     Return a ParameterSuite containing the summary of all read settings.
        /// </summary>
        public override IParameterBase ParameterSummary
        {
            get
            {
                var retVal = new ParameterSuite(ReadersCommonResourceHelper.GetString("ReadModeTitle"))
                {
                    DisplayName = ReadModeTitle
                };

                string wn1 = ReadersCommonResourceHelper.GetString("WavelengthDisplayTitle");
                string wd1 = ReadersCommonResourceHelper.GetString("WavelengthDisplayDescription");

                // In all-wavelengths mode one row labelled 1 with the value "All" is shown,
                // however many entries the list holds. The emission filter row and the bandwidth
                // summary are also left out.
                if (IsAllWavelengths)
                {
                    string wn = wn1 + 1.ToString(CultureInfo.CurrentCulture);
                    string wd = wd1 + 1.ToString(CultureInfo.CurrentCulture);
                    retVal.AddParameter(new ValueParameter(null, wn, wn, "All", wd));
                }
                else
                {
                    for (int count = 0; count < LuminescenceWavelengths.Count; ++count)
                    {
                        string wn = wn1 + (count + 1).ToString(CultureInfo.CurrentCulture);
                        string wv = LuminescenceWavelengths[count].Wavelength.ToString(CultureInfo.CurrentCulture);
                        string wd = wd1 + (count + 1).ToString(CultureInfo.CurrentCulture);
                        retVal.AddParameter(new ValueParameter(null, wn, wn, wv, wd));
                    }

                    if(UseEmissionFilter == Apex.Device.Methods.WavelengthSource.External)
                        retVal.AddParameter(new ValueParameter(null, "FilterMonoID", "Type", Properties.Resources.Filter, ""));
                }

                // The bandwidth summary is added only when specific wavelengths are chosen and at
                // least one emission bandwidth is supported.
                if (BandwidthSettings != null && !IsAllWavelengths)
                    if (BandwidthSettings.AllSupportedEmBandwidths.Count > 0)
                        retVal.AddParameter(BandwidthSettings.ParameterSummary);

                return retVal;
            }
        }       
        protected static string mComma = ", ";
        #endregion Overrides

        #region SerializationSupport
        /// <summary>
        /// Get and set the ReadModeTitle
        /// </summary>
        public string ReadModeTitle { get; set; }

        // To support backwards compatibility, we need to keep this data member unused.
        // So if old file specifies bSupportPrimerEmissionFilter, it can be read out and kept unused.
        // For new data file, we will not write it out. This keeps us backwards compatible for the data file.
        // Removal of the SPECTRAL OPTIMIZER feature, reference Mantis 349110
        /// <summary>
        /// Obsolete data member is not to be used and kept for backwards compatibility
        /// </summary>
        #pragma warning disable 0169
        [Obsolete("Do not use this property in SMP 6.3 or higher. Spectral Optimizer has been removed for LUM read mode.")]
        public bool UseSpectralOptimizer { get; set; }
        #pragma warning restore 0169

        /// <summary>
        /// Get and set is AllWavelengths
        /// </summary>
        public bool IsAllWavelengths { get; set; }
        
        /// <summary>
        /// Serialize the entire class and down to the lowest of its constituents into the passed section writer.
        /// </summary>
        /// <param name="sectionWriter"></param>
        public override void Serialize(ISectionWriter sectionWriter)
        {
            base.Serialize(sectionWriter);
            SerializableObjectUtilities.WriteItem(sectionWriter, CartridgeNameAndSerialFromatter.GetCartridgeName(ReadModeTitle,sectionWriter.RemoveRuntimeInfo), "ReadModeTitle");
            SerializableObjectUtilities.WriteItem(sectionWriter, IsAllWavelengths, "IsAllWavelengths");
            SerializableObjectUtilities.WriteList(sectionWriter, LuminescenceWavelengths, "LuminescenceWavelengths");
            SerializableObjectUtilities.WriteItem(sectionWriter, BandwidthSettings, "BandwidthSettings");
            SerializableObjectUtilities.WriteItem(sectionWriter, UseEmissionFilter, "UseEmissionFilter");
        }

        /// <summary>
        /// Deserialize the entire class and down to the lowest of its constituents from the passed section reader.
        /// </summary>
        /// <param name="sectionReader"></param>
        public override bool Deserialize(ISectionReader sectionReader)
        {
            // Get the file version per GALRARIX standards
            IElement element = base.Deserialize(sectionReader) ? sectionReader.GetNext() : sectionReader.GetFirst();

            ReadModeTitle = SerializableObjectUtilities.ReadItem<string>(element);
            // Fields are read positionally in the order Serialize writes them: title,
            // IsAllWavelengths, wavelength list, bandwidth settings, then emission filter.
            // Reordering either method breaks loading of saved files.
            IsAllWavelengths = SerializableObjectUtilities.ReadItem<bool>(sectionReader.GetNext());
            // The list is cleared before reading so loaded entries replace the existing ones
            // rather than being appended to them.
            LuminescenceWavelengths.Clear();
            SerializableObjectUtilities.ReadList(sectionReader.GetNext(), LuminescenceWavelengths);
            // BandwidthSettings must be non-null here because its runtime type selects what is
            // read. Every constructor sets it, but the public setter can replace it with null.
            BandwidthSettings = SerializableObjectUtilities.ReadItemOfParticularType<ParadigmBandwidthSettings>(sectionReader.GetNext(), BandwidthSettings.GetType());
            long size;
            // UseEmissionFilter is looked up by name first so files written without it still load;
            // when it is absent the property keeps its current value.
            IElement element1 = sectionReader.GetElement("UseEmissionFilter", 0, out size);
            if (element1 != null)
                UseEmissionFilter = SerializableObjectUtilities.ReadItem<Apex.Device.Methods.WavelengthSource>(sectionReader.GetNext());
            // Reconcile the two all wavelength flags
            foreach (LuminescenceWavelength wavelength in LuminescenceWavelengths)
            {
                if (wavelength.IsAll) IsAllWavelengths = true;
            }
            return true;
        }
        #endregion SerializationSupport

        #region Implementation of ITuneWavelengthSettings
        /// <summary>
        /// Return the type of the UI class that should be instantiated to take input from
        /// the user about parameters in this kind of settings object.
        /// </summary>
        /// <returns>Type of the UI class, but must derive from IParameters.</returns>
        public override Type GetUIClassType()
        {
            return GetType();
        }

        /// <summary>
        /// Returns a list a list of wavelengths. Usually used for paradigm wrapper
        /// </summary>
        /// <returns></returns>
        public override Collection<double> GetWavelengthValuesList()
        {
            var ret = new Collection<double>();
            
            if (IsAllWavelengths)
            {
                // A single 0 stands for "all wavelengths" in the returned list. Callers must treat
                // 0 as that marker, not as a real wavelength.
                ret.Add(0);
            }
            else
            {
                foreach (LuminescenceWavelength val in LuminescenceWavelengths)
                {
                    ret.Add(val.Wavelength);
                }
            }
            return ret;
        }

        /// <summary>
        /// Return the a collection of XML Elements where each element is named
        /// WavelengthSettings.

        /// For this read mode, the non-spectral read mode can have upto two sets of wavelengths
        /// Emission is the defacto storage area.  If dual emission is not used i.e. [Fitc | Off] 
        /// then it is saved into the Emission tag, otherwise save it into the FirstEmission
        /// and SecondEmission tags into [Fitc | Tamra]
        ///     /// Paradigm XML Flavor:
        ///        <WavelengthSettings NumberOfWavelengths=”1”> 
        ///          <Wavelength Index="1">
        ///            <Emission>450</Emission>
        ///            <EmissionCutoff>None</EmissionCutoff>
        ///          </Wavelength>
        ///        </WavelengthSettings>     
        /// </summary>
        public override Collection<XElement> XElements
        {
            get
            {
                var wsElem = new XElement("WavelengthSettings");  // root
                wsElem.Add(new XAttribute("NumberOfWavelengths", LuminescenceWavelengths.Count));
                for (int count = 0; count < LuminescenceWavelengths.Count; ++count)
                {
                    var wnElem = new XElement("Wavelength");
                    wnElem.Add(new XAttribute("Index", count + 1));
                    // "All" is written in place of a number for entries flagged IsAll. Numbers use
                    // the invariant culture so the XML does not depend on the user's locale.
                    wnElem.Add(new XElement("Emission", LuminescenceWavelengths[count].IsAll ? "All" : LuminescenceWavelengths[count].Wavelength.ToString(CultureInfo.InvariantCulture)));
                    wnElem.Add(new XElement("EmissionCutoff", "None"));
                    wsElem.Add(wnElem);
                }
                // This second Index attribute on the root holds Count + 1. With two wavelengths
                // the children carry Index 1 and 2 and the root carries Index 3.
                wsElem.Add(new XAttribute("Index", LuminescenceWavelengths.Count+1));

                if(BandwidthSettings != null)
                    wsElem.Add(BandwidthSettings.XElement);

                var xel = new Collection<XElement> {wsElem};
                return xel;
            }
        }

        #endregion Implementation of ITuneWavelengthSettings 
    }

    /// <summary>
    /// Settings for the tune fluorescence spectrum mode. The fixed excitation can come from a list
    /// of excitation filters instead of a continuous value.
    /// </summary>
    public class ParadigmTuneSpectrumWavelengthSettings : MaxlineFluorescenceSpectrumWavelengthSettings, ITuneWavelengthSettings, ISettingsReadModeTitle
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public ParadigmTuneSpectrumWavelengthSettings()
        {
        }

        /// <summary>
        /// Copy constructor
        /// </summary>
        /// <param name="originalObject"></param>
        public ParadigmTuneSpectrumWavelengthSettings(ParadigmTuneSpectrumWavelengthSettings originalObject)
            : base(originalObject)
        {
            ReadModeTitle = originalObject.ReadModeTitle;
            SupportedWavelengthRanges = originalObject.SupportedWavelengthRanges;
            UseExcitationFilter = originalObject.UseExcitationFilter;
            // The filter collection is shared with the original, not copied. Editing one object's
            // dropdown values changes the other's.
            mExFilters = originalObject.mExFilters;
            ExFilterVisibel = originalObject.ExFilterVisibel;
            ExFilterSelectionEnabled = originalObject.ExFilterSelectionEnabled;
            ExcitationSweepEnabled = originalObject.ExcitationSweepEnabled;
            EmissionSweepEnabled = originalObject.EmissionSweepEnabled;
        }

        #region overrides

        /// <summary>
        /// Get and set ReadModeTitle
        /// </summary>
        public String ReadModeTitle { get; set; }

        /// <summary>
        /// No spectral optimizer for tune reads
        /// </summary>
        public bool UseSpectralOptimizer
        {
            get { return false; }
            // Setting this always throws, because tune spectrum reads have no spectral optimizer.
            set { throw new InvalidOperationException(); }
        }

        /// <summary>
        /// No bandwidth settings for spectrum settings
        /// </summary>
        public ParadigmBandwidthSettings BandwidthSettings
        {
            get { return null; }
        }

        /// <summary>
        /// This is for fluorescence. Exc Filter instead of continous Excitation wavelength
        /// </summary>
        public bool UseExcitationFilter { get; set; }

        /// <summary>
        /// This is Exitation dropdown values for Exc Filter based on the configuration from the cartridge xml
        /// </summary>
        private ObservableCollection<string> mExFilters = new ObservableCollection<string>();
        
        /// <summary>
        /// This is Exitation dropdown values for Exc Filter based on the configuration from the cartridge xml
        /// </summary>
        public ObservableCollection<string> ExFilters
        {
            get
            {
                return mExFilters;
            }
            set
            {
                mExFilters = value;
                OnPropertyChanged("ExFilters");
            }
        }

        /// <summary>
        /// When filters are in use and the rounded value is not one of them, the first filter is
        /// returned instead, or "" when the list is empty. For example, 485.4 becomes "485". If
        /// that string is missing from the list, the first filter is used.
        /// </summary>
        private string GetString(double value)
        {
            string tempStr = value.ToString("0");
            if (!mExFilters.Contains(tempStr) && UseExcitationFilter)
                return mExFilters.Count > 0 ? (mExFilters[0]) : "";
            else
                return tempStr;

        }

        /// <summary>
        /// An empty input falls back to the first filter, or to "0". Text that does not parse as an
        /// integer gives 0.
        /// </summary>
        private int GetDouble(string value)
        {
            if (string.IsNullOrEmpty(value))
                value = mExFilters.Count > 0 ? (mExFilters[0]) : "0";
            int tempDouble;
            return int.TryParse(value, out tempDouble) ? tempDouble : 0;
        }

        /// <summary>
        /// Getter and setter for the excitation filter drop down
        /// </summary>

        public string SelectedExFilter1
        {
            // Reading this property can change ExcitationValue. When the stored value is not an
            // available filter, it is moved to the first filter, so even a plain get has a side
            // effect.
            get { string str = GetString(ExcitationValue);
                //Set the Slectedfilter to first one if its default
                if (str != ExcitationValue.ToString("0") && !string.IsNullOrEmpty(str))
                    ExcitationValue = GetDouble(str);
                return str;
            }
            set
            {
                double tempVal;
                // Text that does not parse is ignored and ExcitationValue keeps its old value.
                if (double.TryParse(value, out tempVal))
                    ExcitationValue = tempVal;
            }
        }

        /// <summary>
        /// Gets the visibility state of the ExcFilter
        /// </summary>
        public System.Windows.Visibility VisibilityExFilter
        {
            get
            {
                return (ExFilterVisibel) == true ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
            }
        }

        /// <summary>
        /// This is for visiblity of the Filter combobox
        /// </summary>
        public bool ExFilterVisibel { get; set; }

        /// <summary>
        /// Decides editable or not.
        /// </summary>

        public bool ExFilterSelectionEnabled { get; set; }

        /// <summary>
        /// True if Excitation Sweep is enabled, false otherwise
        /// </summary>
        public bool ExcitationSweepEnabled { get; set; }

        /// <summary>
        /// True if Emission Sweep is enabled, false otherwise
        /// </summary>
        public bool EmissionSweepEnabled { get; set; }

        /// <summary>
        /// Determine whether the state of this instance and the specified object are
        /// equal.
        /// </summary>
        /// <param name="obj">Other object to compare with</param>
        /// <returns>False if the state are not equal</returns>
        public override bool Equals(object obj)
        {
            if (!base.Equals(obj))
                return false;

            var otherOne = obj as ParadigmTuneSpectrumWavelengthSettings;
            if (otherOne == null) return false;

            // No need to check ReadmodeTitle as only 1 copy of this instance exists

            if (UseExcitationFilter != otherOne.UseExcitationFilter)
                return false;

            // Comparing SelectedExFilter1 calls its getter on both objects, and that getter may
            // change each one's ExcitationValue.
            if (SelectedExFilter1 != otherOne.SelectedExFilter1) return false;

            return true;
        }

        /// <summary>
        /// Make an integer hash code of the state of the class
        /// </summary>
        /// <returns>THe integer hash code of the class</returns>
        public override int GetHashCode()
        {
            // Only UseExcitationFilter is added on top of the base hash; the selected filter is
            // not. Objects that compare equal still hash alike whenever the base hash agrees.
            int hashcode = base.GetHashCode();

            hashcode += UseExcitationFilter ? 11 : 22;

            return hashcode;
        }

        /// <summary>
        /// Return the type of the UI class that should be instantiated to take input from
        /// the user about parameters in this kind of settings object.
        /// </summary>
        /// <returns>Type of the UI class, but must derive from IParameters.</returns>
        public override Type GetUIClassType()
        {
            return GetType();
        }

        /// <summary>
        /// Return a ParameterSuite containing the summary of all read settings.
        /// </summary>
        public override IParameterBase ParameterSummary
        {
            get
            {
                var summary = new ParameterSuite(ReadersCommonResourceHelper.GetString("ReadModeTitle"))
                {
                    DisplayName = ReadModeTitle
                };

                // For an excitation sweep with fixed emission, the rows show the excitation start,
                // stop and step with a fixed emission value. Otherwise they show the general start,
                // stop and step with a fixed excitation value.
                if (mExcitationEmissionType == ExcitationEmission.ExcitationSweep || mExcitationEmissionType == ExcitationEmission.EmExFixedEx)
                {
                    summary.AddParameter(new ValueParameter(null, ReadersCommonResourceHelper.GetString("SweepTypeID"), ReadersCommonResourceHelper.GetString("Excite"), "", ""));
                    summary.AddParameter(new ValueParameter(null, ReadersCommonResourceHelper.GetString("SweepStartID"), ReadersCommonResourceHelper.GetString("Start"), ExcitationStart.ToString(CultureInfo.CurrentCulture), ""));
                    summary.AddParameter(new ValueParameter(null, ReadersCommonResourceHelper.GetString("SweepStopID"), ReadersCommonResourceHelper.GetString("Stop"), ExcitationStop.ToString(CultureInfo.CurrentCulture), ""));
                    summary.AddParameter(new ValueParameter(null, ReadersCommonResourceHelper.GetString("SweepStepID"), ReadersCommonResourceHelper.GetString("Step"), ExcitationStep.ToString(CultureInfo.CurrentCulture), ""));
                    summary.AddParameter(new ValueParameter(null, ReadersCommonResourceHelper.GetString("SweepFixedID"), ReadersCommonResourceHelper.GetString("Emission"), EmissionValue.ToString(CultureInfo.CurrentCulture), ""));
                }
                else
                {
                    summary.AddParameter(new ValueParameter(null, ReadersCommonResourceHelper.GetString("SweepTypeID"), ReadersCommonResourceHelper.GetString("Emiss"), "", ""));
                    summary.AddParameter(new ValueParameter(null, ReadersCommonResourceHelper.GetString("SweepStartID"), ReadersCommonResourceHelper.GetString("Start"), StartWavelength.ToString(CultureInfo.CurrentCulture), ""));
                    summary.AddParameter(new ValueParameter(null, ReadersCommonResourceHelper.GetString("SweepStopID"), ReadersCommonResourceHelper.GetString("Stop"), StopWavelength.ToString(CultureInfo.CurrentCulture), ""));
                    summary.AddParameter(new ValueParameter(null, ReadersCommonResourceHelper.GetString("SweepStepID"), ReadersCommonResourceHelper.GetString("Step"), Step.ToString(CultureInfo.CurrentCulture), ""));
                    summary.AddParameter(new ValueParameter(null, ReadersCommonResourceHelper.GetString("SweepFixedID"), ReadersCommonResourceHelper.GetString("Excitation"), ExcitationValue.ToString(CultureInfo.CurrentCulture), ""));
                }

                return summary;
            }
        }

        /// <summary>
        /// Serialize the entire class and down to the lowest of its constituents into the passed section writer.
        /// </summary>
        /// <param name="sectionWriter"></param>
        public override void Serialize(ISectionWriter sectionWriter)
        {
            base.Serialize(sectionWriter);
            // Only the title and the flags are written here. The filter list is not saved and has
            // to be supplied again after loading.
            SerializableObjectUtilities.WriteItem(sectionWriter, CartridgeNameAndSerialFromatter.GetCartridgeName(ReadModeTitle, sectionWriter.RemoveRuntimeInfo), "ReadModeTitle");
            SerializableObjectUtilities.WriteItem(sectionWriter, UseExcitationFilter, "UseExcitationFilter");
            SerializableObjectUtilities.WriteItem(sectionWriter, ExcitationSweepEnabled, "ExcitationSweepEnabled");
            SerializableObjectUtilities.WriteItem(sectionWriter, EmissionSweepEnabled, "EmissionSweepEnabled");
            SerializableObjectUtilities.WriteItem(sectionWriter, ExFilterVisibel, "ExFilterVisibel");
            SerializableObjectUtilities.WriteItem(sectionWriter, ExFilterSelectionEnabled, "ExFilterSelectionEnabled");
        }
        #endregion

        /// <summary>
        /// Deserialize the entire class and down to the lowest of its constituents from the passed section reader.
        /// </summary>
        /// <param name="sectionReader"></param>
        public override bool Deserialize(ISectionReader sectionReader)
        {
            // Get the file version per GALRARIX standards
            IElement element = base.Deserialize(sectionReader) ? sectionReader.GetNext() : sectionReader.GetFirst();

            ReadModeTitle = SerializableObjectUtilities.ReadItem<string>(element);
            long size;
            // Each flag is looked up by name and set only if present, so files that lack a field
            // keep the current value. UseExcitationFilter is read as an int equal to 1, while the
            // other flags are read as a byte that is nonzero.
            IElement element1 = sectionReader.GetElement("UseExcitationFilter", 0, out size);
            if (element1 != null)
                UseExcitationFilter = element1.ReadInt() == 1;

            element1 = sectionReader.GetElement("ExcitationSweepEnabled", 0, out size);
            if (element1 != null)
                ExcitationSweepEnabled = element1.ReadByte() != 0;

            element1 = sectionReader.GetElement("EmissionSweepEnabled", 0, out size);
            if (element1 != null)
                EmissionSweepEnabled = element1.ReadByte() != 0;

            element1 = sectionReader.GetElement("ExFilterVisibel", 0, out size);
            if (element1 != null)
                ExFilterVisibel = element1.ReadByte() != 0;

            element1 = sectionReader.GetElement("ExFilterSelectionEnabled", 0, out size);
            if (element1 != null)
                ExFilterSelectionEnabled = element1.ReadByte() != 0;

            return true;
        }
    }

}
