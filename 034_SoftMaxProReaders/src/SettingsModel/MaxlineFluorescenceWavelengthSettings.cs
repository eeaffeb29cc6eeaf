namespace SoftMaxPro.Readers.SettingsModel
{
    using System;
    using System.Collections.ObjectModel;
    using System.Globalization;
    using System.Xml.Linq;
    using System.Xml.Serialization;
    using GALRARIX.CommonComponents.ReaderWriter;
    using GALRARIX.Utilities;
    using SoftMaxPro.ReaderInterface;
    using SoftMaxPro.Readers.SettingsViewController;
    using Properties = SoftMaxPro.ReadersCommon.Properties;

    /// <summary>
    /// Details for a fluorescent reader's wavelength settings, which is designed to support Maxline readers
    /// </summary>
    public class MaxlineFluorescenceWavelengthSettings : WavelengthSettings
    {
        /// <summary> Constant default values for Excitation </summary>
        private const int defaultExcitation = 485;

        /// <summary> Constant default values for Emission </summary>
        private const int defaultEmission = 525;

        /// <summary> Constant default values for Cutoff </summary>
        private const int defaultCutoff = 515;

        /// <summary> Constant default for Max Wavelengths </summary>
        private const int constMaxWavelengths = 4;

        /// <summary>
        /// Gets or sets a value indicating whether Auto cutoff
        /// </summary>
        public bool AutoCutoff { get; set; }

        /// <summary>
        /// Gets or sets the emission filter.
        /// </summary>
        /// <value>The emission filter.</value>
        public EmissionFilter EmissionFilter { get; set; }

        /// <summary>
        /// Initializes a new instance of the MaxlineFluorescenceWavelengthSettings class
        /// </summary>
        public MaxlineFluorescenceWavelengthSettings()
            : this(0)
        {
        }

        /// <summary>
        /// Collection of FluorescenceWavelength
        /// </summary>
        private Collection<FluorescenceWavelength> mWavelengthSettings = new Collection<FluorescenceWavelength>();

        /// <summary>
        /// Initializes a new instance of the MaxlineFluorescenceWavelengthSettings class
        /// </summary>
        /// <param name="numberOfWavelengths">Number of wavelengths</param>
        public MaxlineFluorescenceWavelengthSettings(int numberOfWavelengths)
        {
            // Each new slot gets the defaults 485 excitation, 515 cutoff and 525 emission; a count
            // of zero or less leaves the list empty.
            for (int i = 0; i < numberOfWavelengths; i++)
            {
                this.mWavelengthSettings.Add(new FluorescenceWavelength(defaultExcitation, defaultEmission, defaultCutoff));
            }

            // Both the parameterless and the counted constructor start with automatic cutoff on
            // and no emission filter.
            this.AutoCutoff = true;
            this.EmissionFilter = EmissionFilter.NoFilter;
        }

        /// <summary>
        /// Initializes a new instance of the MaxlineFluorescenceWavelengthSettings class 
        /// </summary>
        /// <param name="originalObject">Original object</param>
        public MaxlineFluorescenceWavelengthSettings(MaxlineFluorescenceWavelengthSettings originalObject)
            : base(originalObject)
        {
            // The ranges are cloned before copying so that the range setters below act on this
            // instance's own object and not the source's.
            this.SupportedWavelengthRanges = (WavelengthRanges)originalObject.SupportedWavelengthRanges.Clone();
            this.CopySettings(originalObject);
        }

        /// <summary>
        /// Gets or sets the Excitation min range 
        /// </summary>
        public virtual int ExcitationMinRange
        {
            get
            {
                return this.SupportedWavelengthRanges.ExcitationMinimum;
            }

            set
            {
                this.SupportedWavelengthRanges.ExcitationMinimum = value;
            }
        }

        /// <summary>
        /// Gets or sets the Excitation max range
        /// </summary>
        public virtual int ExcitationMaxRange
        {
            get
            {
                return this.SupportedWavelengthRanges.ExcitationMaximum;
            }

            set
            {
                this.SupportedWavelengthRanges.ExcitationMaximum = value;
            }
        }

        /// <summary>
        /// Gets or sets the Emission min range
        /// </summary>
        public virtual int EmissionMinRange
        {
            get
            {
                return this.SupportedWavelengthRanges.EmissionMinimum;
            }

            set
            {
                this.SupportedWavelengthRanges.EmissionMinimum = value;
            }
        }

        /// <summary>
        /// Gets or sets the Emission max range
        /// </summary>
        public virtual int EmissionMaxRange
        {
            get
            {
                return this.SupportedWavelengthRanges.EmissionMaximum;
            }

            set
            {
                this.SupportedWavelengthRanges.EmissionMaximum = value;
            }
        }

        /// <summary>
        /// Gets the number of spectral samples for analysis
        /// </summary>
        public override int NumberOfSpectralSamples
        {
            get
            {
                return this.mWavelengthSettings.Count;
            }
        }

        /// <summary>
        /// Gets the collection of Wavelength values consisting of Excitation, Emission and Cutoff
        /// </summary>
        [XmlElement]
        public Collection<FluorescenceWavelength> WavelengthList
        {
            get
            {
                return this.mWavelengthSettings;
            }
        }

        /// <summary>
        /// Determines whether this wavelength settings is compatible with the source "inSettings" wavelength settings
        /// </summary>
        /// <param name="inSettings">The settings to check for compatibility</param>
        /// <returns>True if compatible with inSettings, false otherwise</returns>
        public override bool IsCompatibleWith(object inSettings)
        {
            MaxlineFluorescenceWavelengthSettings compareWavelengthSettings = inSettings as MaxlineFluorescenceWavelengthSettings;

            if (compareWavelengthSettings == null)
            {
                return false;
            }

            // The cutoff map is built from this instance's filter type, so a source cutoff value
            // is checked against this reader's filter wheel.
            EmissionCutoff cutoff = new EmissionCutoff(this.CutoffFilterType);

            foreach (FluorescenceWavelength waveLengths in compareWavelengthSettings.mWavelengthSettings)
            {
                // A filter wheel position of zero means the cutoff value has no place on this
                // reader, and the whole set is rejected.
                if (cutoff.MapCutoffFilterValueToFilterWheelPosition(waveLengths.CutoffFilter) == 0)
                {
                    return false;
                }

                // An emission or excitation of zero is not range checked, so a zero value always
                // passes.
                if (waveLengths.EmissionWavelength != 0)
                {
                    if (waveLengths.EmissionWavelength < this.EmissionMinRange || waveLengths.EmissionWavelength > this.EmissionMaxRange)
                    {
                        return false;
                    }
                }

                if (waveLengths.ExcitationWavelength != 0)
                {
                    if (waveLengths.ExcitationWavelength < this.ExcitationMinRange || waveLengths.ExcitationWavelength > this.ExcitationMaxRange)
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Copies the setting from original object
        /// </summary>
        /// <param name="inSettings">Original object</param>
        public override void CopyFrom(object inSettings)
        {
            MaxlineFluorescenceWavelengthSettings fluorescenceWavelengthSettings = inSettings as MaxlineFluorescenceWavelengthSettings;

            if (fluorescenceWavelengthSettings == null)
            {
                return;
            }

            this.CopySettings(fluorescenceWavelengthSettings);
        }

        /// <summary>
        /// Copies the setting from original object
        /// </summary>
        /// <param name="originalObject">Original object</param>
        public virtual void CopyMaxlineFluorescenceWavelengthSettings(MaxlineFluorescenceWavelengthSettings originalObject)
        {
            if (originalObject == null)
            {
                return;
            }

            // A new collection is built, so later edits to either object do not touch the other's
            // wavelength list.
            this.mWavelengthSettings = new Collection<FluorescenceWavelength>();
            foreach (FluorescenceWavelength wavelength in originalObject.mWavelengthSettings)
            {
                this.mWavelengthSettings.Add(new FluorescenceWavelength(wavelength.ExcitationWavelength, wavelength.EmissionWavelength, wavelength.CutoffFilter));
            }
        }

        /// <summary>
        /// Gets the maximum number of wavelengths
        /// </summary>
        /// <returns>Maximum number of wavelengths</returns>
        public static int GetMaxWavelengths()
        {
            return constMaxWavelengths;
        }

        /// <summary>
        /// Determines whether the specified object is equal to the current object.
        /// </summary>
        /// <param name="obj">The object to compare with the current object</param>
        /// <returns>True if the specified object is equal to the current object otherwise, false</returns>
        public override bool Equals(object obj)
        {
            // The base check is relied on to reject other types and null; compareObj is used below
            // without its own null check.
            if (!base.Equals(obj))
            {
                return false;
            }

            MaxlineFluorescenceWavelengthSettings compareObj = obj as MaxlineFluorescenceWavelengthSettings;
            if (this.mWavelengthSettings.Count != compareObj.mWavelengthSettings.Count)
            {
                return false;
            }

            // EmissionFilter is not compared, so two settings that differ only in their filter are
            // equal.
            if (this.AutoCutoff != compareObj.AutoCutoff)
            {
                return false;
            }

            for (int i = 0; i < this.mWavelengthSettings.Count; i++)
            {
                if (this.mWavelengthSettings[i].ExcitationWavelength != compareObj.mWavelengthSettings[i].ExcitationWavelength
                    || this.mWavelengthSettings[i].EmissionWavelength != compareObj.mWavelengthSettings[i].EmissionWavelength
                    || this.mWavelengthSettings[i].CutoffFilter != compareObj.mWavelengthSettings[i].CutoffFilter)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Generates a hashcode for the structure by xor-ing all the members hascodes together
        /// </summary>
        /// <returns> an int
        /// </returns>
        public override int GetHashCode()
        {
            // XOR cancels out a value that appears twice. For example, excitation 485 and emission
            // 485 in one entry add nothing, and two identical entries cancel each other.
            // AutoCutoff is left out, which still agrees with Equals.
            int hashCode = 1;

            foreach (FluorescenceWavelength wavelengthVal in this.mWavelengthSettings)
            {
                hashCode = hashCode ^ (int)wavelengthVal.ExcitationWavelength ^ (int)wavelengthVal.EmissionWavelength ^ (int)wavelengthVal.CutoffFilter;
            }

            return hashCode;
        }

        /// <summary>
        /// Sets the number of wavelength values
        /// </summary>
        /// <param name="numberOfWavelengths">Number of wavelengths</param>
        public virtual void SetNumberOfWavelengths(int numberOfWavelengths)
        {
            // A positive diff appends default entries at the end, and a negative diff trims from
            // the end; existing entries keep their values either way.
            int diff = numberOfWavelengths - this.mWavelengthSettings.Count;

            if (diff > 0)
            {
                for (int iter = 1; iter <= diff; iter++)
                {
                    this.mWavelengthSettings.Add(new FluorescenceWavelength(defaultExcitation, defaultEmission, defaultCutoff));
                }

                return;
            }

            // Only diff == 0 reaches this point and returns; the loop below runs only when
            // shrinking.
            if (diff >= 0)
            {
                return;
            }

            // Entries are removed from the highest index down, so RemoveAt never shifts an entry
            // that is still to be removed.
            for (int iter = this.mWavelengthSettings.Count - 1; iter >= numberOfWavelengths; iter--)
            {
                this.mWavelengthSettings.RemoveAt(iter);
            }
        }

        /// <summary>
        /// Copies the setting from original object
        /// </summary>
        /// <param name="originalObject">Original object</param>
        private void CopySettings(MaxlineFluorescenceWavelengthSettings originalObject)
        {
            // The supported ranges are not copied here; the copy constructor clones them
            // separately, and CopyFrom keeps this instance's own ranges.
            this.EmissionFilter = originalObject.EmissionFilter;
            this.AutoCutoff = originalObject.AutoCutoff;
            this.mWavelengthSettings = new Collection<FluorescenceWavelength>();

            foreach (FluorescenceWavelength waveLenght in originalObject.mWavelengthSettings)
            {
                FluorescenceWavelength fluorescenceWavelength = new FluorescenceWavelength(waveLenght.ExcitationWavelength, waveLenght.EmissionWavelength, waveLenght.CutoffFilter);
                this.mWavelengthSettings.Add(fluorescenceWavelength);
            }
        }

        /// <summary>
        /// Gets the parameter summary
        /// </summary>
        public override IParameterBase ParameterSummary
        {
            get
            {
                ParameterSuite measurementSettingsSuite = new ParameterSuite(Properties.Resources.ReadModeTitle);
                measurementSettingsSuite.DisplayName = ReadMode.Fluorescence.ToString();

                // The header line has three parts, for example "Excitation, Auto Cutoff,
                // Emission", matching the order of each row below.
                string exCutEmwavelength = Properties.Resources.ExcitationDisplayTitle + ", " + (this.AutoCutoff ? Properties.Resources.AutoCutoff : Properties.Resources.CutoffDisplayTitle) + ", ";
                exCutEmwavelength += Properties.Resources.EmissionDisplaytitle;

                measurementSettingsSuite.AddParameter(new ValueParameter(null, "Title", string.Empty, exCutEmwavelength, string.Empty));

                int wavelengthCount = 1;
                string wavelengthTitle = Properties.Resources.WavelengthDisplayTitle;
                string wavelengthDescription = Properties.Resources.WavelengthDisplayDescription;

                foreach (FluorescenceWavelength wavelength in this.WavelengthList)
                {
                    string valueStr = wavelengthTitle + wavelengthCount.ToString(CultureInfo.CurrentCulture);
                    // A cutoff of -1 is shown as the localized "None" text; any other value is
                    // printed as its number.
                    exCutEmwavelength = wavelength.ExcitationWavelength.ToString(CultureInfo.CurrentCulture) + ", " + (wavelength.CutoffFilter == -1 ? Properties.Resources.None : wavelength.CutoffFilter.ToString(CultureInfo.CurrentCulture)) + ", " + wavelength.EmissionWavelength.ToString(CultureInfo.CurrentCulture);
                    string description = wavelengthDescription + wavelengthCount.ToString(CultureInfo.CurrentCulture);
                    measurementSettingsSuite.AddParameter(new ValueParameter(null, valueStr, valueStr, exCutEmwavelength, description));
                    wavelengthCount++;
                }

                return measurementSettingsSuite;
            }
        }

        /// <summary>
        /// Gets the XML representation of the wavelengths
        /// </summary>
        public override Collection<XElement> XElements
        {
            get
            {
                XElement wavelengthElements = new XElement("WavelengthSettings");
                wavelengthElements.Add(new XAttribute("NumberOfWavelengths", this.WavelengthList.Count));
                for (int iter = 0; iter < this.WavelengthList.Count; iter++)
                {
                    FluorescenceWavelength wavelength = this.WavelengthList[iter];
                    XElement wavelengthElem = new XElement("Wavelength");
                    // The Index attribute is one-based, so the first wavelength exports as Index
                    // 1.
                    wavelengthElem.Add(new XAttribute("Index", iter + 1));
                    wavelengthElem.Add(new XElement("Excitation", wavelength.ExcitationWavelength));
                    wavelengthElem.Add(new XElement("Emission", wavelength.EmissionWavelength));
                    // Here -1 is written as the fixed text "None", unlike the summary, and other
                    // values are formatted with the current culture.
                    string cutoff = wavelength.CutoffFilter == -1 ? "None" : wavelength.CutoffFilter.ToString(CultureInfo.CurrentCulture);
                    wavelengthElem.Add(new XElement("EmissionCutoff", cutoff));
                    wavelengthElements.Add(wavelengthElem);
                }

                Collection<XElement> elements = new Collection<XElement> { wavelengthElements };
                return elements;
            }
        }

        /// <summary>
        /// Creates the collection of the wave lengths based on the parameter
        /// </summary>
        /// <param name="wavelengthValues">Wavelength values</param>
        public override void CreateWavelengths(Collection<WavelengthValues> wavelengthValues)
        {
            this.mWavelengthSettings = new Collection<FluorescenceWavelength>();
            foreach (WavelengthValues value in wavelengthValues)
            {
                this.mWavelengthSettings.Add(new FluorescenceWavelength(value.ExWavelength, value.EmWavelength, value.FilterWavelength));
            }
        }

        /// <summary>
        /// Determines whether wavelength settingss are compatible
        /// </summary>
        /// <param name="originalObject">Original object</param>
        /// <returns>True is settings in the object are compatible with the instrument capabilities, false otherwise</returns>
        public virtual bool IsCompatibleSettings(MaxlineFluorescenceWavelengthSettings originalObject)
        {
            if (originalObject == null)
            {
                return false;
            }

            bool retVal = true;
            foreach (FluorescenceWavelength wavelength in originalObject.mWavelengthSettings)
            {
                // Unlike IsCompatibleWith, zero is exempt only from the minimum check here; cutoff
                // is not examined, and a null argument returns false.
                if ((wavelength.EmissionWavelength < this.EmissionMinRange && wavelength.EmissionWavelength != 0) || (wavelength.EmissionWavelength > this.EmissionMaxRange)
                    || (wavelength.ExcitationWavelength < this.ExcitationMinRange && wavelength.ExcitationWavelength != 0) || (wavelength.ExcitationWavelength > this.ExcitationMaxRange))
                {
                    retVal = false;
                    break;
                }
            }

            return retVal;
        }

        /// <summary>
        /// Serializes this class' data
        /// </summary>
        /// <param name="sectionWriter"> section writer to which we should serialize</param>
        public override void Serialize(ISectionWriter sectionWriter)
        {
            // The write order fixes the read order in Deserialize; a field added here must be read
            // at the same position there.
            base.Serialize(sectionWriter);
            SerializableObjectUtilities.WriteItem(sectionWriter, this.AutoCutoff, "AutoCutoff");
            SerializableObjectUtilities.WriteItem(sectionWriter, this.EmissionFilter, "EmissionFilter");
            SerializableObjectUtilities.WriteItem(sectionWriter, this.ExcitationMinRange, "ExcitationMinRange");
            SerializableObjectUtilities.WriteItem(sectionWriter, this.ExcitationMaxRange, "ExcitationMaxRange");
            SerializableObjectUtilities.WriteItem(sectionWriter, this.EmissionMinRange, "EmissionMinRange");
            SerializableObjectUtilities.WriteItem(sectionWriter, this.EmissionMaxRange, "EmissionMaxRange");
            SerializableObjectUtilities.WriteList(sectionWriter, this.WavelengthList, "WavelengthList");
        }

        /// <summary>
        /// Deserializes the data for this class
        /// </summary>
        /// <param name="sectionReader">The SectionReader</param>
        /// <returns>True if success, false otherwise</returns>
        public override bool Deserialize(ISectionReader sectionReader)
        {
            // If the base class consumed nothing, this class's first item is the section's first
            // element; otherwise it is the next one.
            IElement element = (base.Deserialize(sectionReader) ? sectionReader.GetNext() : sectionReader.GetFirst());
            this.AutoCutoff = SerializableObjectUtilities.ReadItem<bool>(element);
            this.EmissionFilter = SerializableObjectUtilities.ReadItem<EmissionFilter>(sectionReader.GetNext());
            this.ExcitationMinRange = SerializableObjectUtilities.ReadItem<int>(sectionReader.GetNext());
            this.ExcitationMaxRange = SerializableObjectUtilities.ReadItem<int>(sectionReader.GetNext());
            this.EmissionMinRange = SerializableObjectUtilities.ReadItem<int>(sectionReader.GetNext());
            this.EmissionMaxRange = SerializableObjectUtilities.ReadItem<int>(sectionReader.GetNext());
            // The list is cleared first so that loaded entries replace the current ones instead of
            // being added to them.
            this.WavelengthList.Clear();
            SerializableObjectUtilities.ReadList(sectionReader.GetNext(), this.WavelengthList);
            return true;
        }
    }
}
