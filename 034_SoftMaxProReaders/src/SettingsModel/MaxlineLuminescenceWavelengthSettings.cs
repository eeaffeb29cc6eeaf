using System.Collections.ObjectModel;
using System.Globalization;
using System.Xml.Linq;
using GALRARIX.CommonComponents.ErrorHandling;
using GALRARIX.CommonComponents.ReaderWriter;
// using GALRARIX.CommonComponents.Utilities; (nothing of it is used, and no part holds such a namespace)
// using GALRARIX.SoftMaxPro.CommonComponents.Utilities; (nothing of it is used, and no part holds such a namespace)
using SoftMaxPro.ReaderInterface;
using SoftMaxPro.ReadersCommon.Properties;

namespace SoftMaxPro.Readers.SettingsModel
{
    /// <summary>
    /// Wavelength settings for MaxLine luminescence only instruments
    /// </summary>
    public class MaxlineLuminescenceWavelengthSettings : WavelengthSettings
    {
        /// <summary>
        /// Constant default wavelength
        /// </summary>
        private const int constDefaultWavelength = 578;

        /// <summary>
        /// Luminescence Wavelength Collection
        /// </summary>
        private Collection<LuminescenceWavelength> mLuminescenceWavelengths = new Collection<LuminescenceWavelength>();

        /// <summary>
        /// The main constructor
        /// </summary>
        /// <param name="originalObject">Instance of MaxlineLuminescenceWavelengthSettings</param>
        public MaxlineLuminescenceWavelengthSettings(MaxlineLuminescenceWavelengthSettings originalObject)
            : base(originalObject)
        {
            // copy range values
            SupportedWavelengthRanges = (WavelengthRanges)originalObject.SupportedWavelengthRanges.Clone();

            // Each wavelength entry is cloned, so the copy never shares entries with the source;
            // the supported ranges are cloned separately above.
            CopySettings(originalObject);
        }

        /// <summary>
        /// Constructor with no values
        /// </summary>
        public MaxlineLuminescenceWavelengthSettings()
            : this(0)
        {
        }

        /// <summary>
        /// Constructor with number of wavelengths
        /// </summary>
        /// <param name="numberOfWavelengths">Number of Wavelengths</param>
        public MaxlineLuminescenceWavelengthSettings(int numberOfWavelengths)
        {
            // A count of zero or less leaves the collection empty, because the loop body never
            // runs.
            CreateInitialWavelengths(numberOfWavelengths);
        }

        #region Properties

        /// <summary>
        /// MaxLine Luminescence Maximum wavelength
        /// </summary>
        internal int MaximumWavelength
        {
            // This reads and writes the shared SupportedWavelengthRanges object, so setting it
            // here also changes the luminescence limit that IsCompatibleWith checks.
            get { return SupportedWavelengthRanges.LuminescenceMaximum; }
            set { SupportedWavelengthRanges.LuminescenceMaximum = value; }
        }

        /// <summary>
        /// MaxLine Luminescence Minimum Wavelength
        /// </summary>
        internal int MinimumWavelength
        {
            get { return SupportedWavelengthRanges.LuminescenceMinimum; }
            set { SupportedWavelengthRanges.LuminescenceMinimum = value; }
        }
        /// <summary>
        /// Collection of Luminescence Wavelengths
        /// </summary>
        public Collection<LuminescenceWavelength> LuminescenceWavelengths
        {
            get
            {
                return mLuminescenceWavelengths;
            }
        }

        /// <summary>
        /// Luminescence Default Wavelength
        /// </summary>
        public static int LuminescenceDefaultWavelength
        {
            get { return constDefaultWavelength; }
        }

        /// <summary>
        /// Number of spectral samples in a spectrum
        /// </summary>
        public override int NumberOfSpectralSamples
        {
            get
            {
                // One spectral sample per wavelength entry, so this equals the length of the
                // wavelength list.
                return mLuminescenceWavelengths.Count;
            }
        }
        #endregion Properties

        /// <summary>
        /// Check if the input settings are compatible with this object
        /// </summary>
        /// <param name="inSettings">Object to check</param>
        /// <returns>True if compatible</returns>
        public override bool IsCompatibleWith(object inSettings)
        {
            MaxlineLuminescenceWavelengthSettings settings = inSettings as MaxlineLuminescenceWavelengthSettings;

            if (settings == null)
            {
                return false;
            }

            // Only the candidate's own wavelengths are range-checked; an empty list counts as
            // compatible.
            foreach (LuminescenceWavelength wavelength in settings.mLuminescenceWavelengths)
            {
                // Then check each wavelength
                if (!wavelength.IsAll)
                {
                    // Both limits are inclusive. For example, with limits 300 to 700, both 300 and
                    // 700 pass and 299 fails.
                    if ((wavelength.Wavelength < SupportedWavelengthRanges.LuminescenceMinimum) ||
                        (wavelength.Wavelength > SupportedWavelengthRanges.LuminescenceMaximum))
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Copy from the input settings
        /// </summary>
        /// <param name="inSettings">The source settings</param>
        public override void CopyFrom(object inSettings)
        {
            MaxlineLuminescenceWavelengthSettings settings = inSettings as MaxlineLuminescenceWavelengthSettings;

            if (settings == null)
            {
                return;
            }

            CopySettings(settings);
        }

        /// <summary>
        /// Set the number of wavelengths to measure
        /// </summary>
        /// <param name="numberOfWavelengths">Number of wavelengths</param>
        public void SetNumberOfWavelengths(int numberOfWavelengths)
        {
            // A positive diff adds "All" entries at the end and a negative diff removes entries
            // from the end, so existing entries keep their position. For example, going from 3
            // entries to 1 removes the entries at indexes 2 and 1.
            int diff = numberOfWavelengths - LuminescenceWavelengths.Count;

            if (diff > 0)
            {
                for (int i = LuminescenceWavelengths.Count; i < numberOfWavelengths; i++)
                {
                    LuminescenceWavelengths.Add(new LuminescenceWavelength { IsAll = true, Wavelength = 0 });
                }
            }
            else if (diff < 0)
            {
                // Removing from the highest index downward keeps each remaining index valid while
                // the list shrinks.
                for (int i = (LuminescenceWavelengths.Count - 1); i >= numberOfWavelengths; i--)
                {
                    LuminescenceWavelengths.RemoveAt(i);
                }
            }
        }

        /// <summary>
        /// Checks if two instances are equal
        /// </summary>
        /// <param name="obj">The instance to compare against</param>
        /// <returns>True is the instances are equal</returns>
        public override bool Equals(object obj)
        {
            if (!(base.Equals(obj)))
            {
                return false;
            }

            // This cast relies on base.Equals having already rejected objects of another type; if
            // it did not, wavelengthObj would be null here.
            var wavelengthObj = obj as MaxlineLuminescenceWavelengthSettings;
            if (mLuminescenceWavelengths.Count != wavelengthObj.mLuminescenceWavelengths.Count)
            {
                return false;
            }

            // The comparison depends on order: the same wavelengths in a different order are not
            // equal.
            for (int i = 0; i < mLuminescenceWavelengths.Count; i++)
            {
                if (!mLuminescenceWavelengths[i].Equals(wavelengthObj.LuminescenceWavelengths[i]))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Gets hash code of an object
        /// </summary>
        /// <returns>Hash code of an object</returns>
        public override int GetHashCode()
        {
            int hash = 1;

            // XOR is order-independent, so reordered lists give the same hash. This is allowed,
            // since equal objects still hash alike.
            hash ^= this.NumberOfSpectralSamples.GetHashCode();
            foreach (LuminescenceWavelength lum in mLuminescenceWavelengths)
            {
                hash ^= lum.GetHashCode();
            }  

            return hash;
        }

        /// <summary>
        /// Gets the parameter summary for the Wavelength settings
        /// </summary>
        public override GALRARIX.Utilities.IParameterBase ParameterSummary
        {
            get
            {
                GALRARIX.Utilities.ParameterSuite parameters = new GALRARIX.Utilities.ParameterSuite(Resources.ReadModeTitle);
                parameters.DisplayName = ReadMode.Luminescence.ToString();

                string wavelengthTitlePrefix = Resources.WavelengthDisplayTitle;
                string descriptionPrefix = Resources.WavelengthDisplayDescription;
                for (int i = 0; i < LuminescenceWavelengths.Count; i++)
                {
                    string wavelengthTitle = wavelengthTitlePrefix + (i + 1).ToString(CultureInfo.CurrentCulture);
                    // Display numbering starts at 1, and an "All" entry shows the localized "All"
                    // text instead of its placeholder 0.
                    string value = LuminescenceWavelengths[i].IsAll ? Resources.All : LuminescenceWavelengths[i].Wavelength.ToString(CultureInfo.CurrentCulture);
                    string units = descriptionPrefix + (i + 1).ToString(CultureInfo.CurrentCulture);
                    parameters.AddParameter(new GALRARIX.Utilities.ValueParameter(null, wavelengthTitle, wavelengthTitle, value, units));
                }
                return parameters;
            }
        }

        /// <summary>
        /// Overridden XElement property for creating XML from the Settings object
        /// </summary>
        public override Collection<XElement> XElements
        {
            get
            {

                XElement elem1 = new XElement("WavelengthSettings");
                elem1.Add(new XAttribute("NumberOfWavelengths", this.LuminescenceWavelengths.Count));

                for (int i = 0; i < LuminescenceWavelengths.Count; i++)
                {
                    // The XML holds the literal token "All" rather than the localized text, and
                    // the Index attribute starts at 1 to match the display numbering.
                    string value = LuminescenceWavelengths[i].IsAll ? "All" : this.LuminescenceWavelengths[i].Wavelength.ToString(CultureInfo.CurrentCulture);
                    XElement wavelengthElem = new XElement("Wavelength", value);
                    wavelengthElem.Add(new XAttribute("Index", i + 1));
                    elem1.Add(wavelengthElem);
                }

                Collection<XElement> collectionXElements = new Collection<XElement>();
                collectionXElements.Add(elem1);
                return collectionXElements;
            }
        }

        /// <summary>
        /// Create wavelengths based on the input collection
        /// </summary>
        /// <param name="wavelengthValues">Collection of wavelength values</param>
        public override void CreateWavelengths(Collection<WavelengthValues> wavelengthValues)
        {
            // The list is rebuilt from scratch, so any entries already held are dropped rather
            // than merged. An emission wavelength of 0 becomes an "All" entry.
            mLuminescenceWavelengths = new Collection<LuminescenceWavelength>();
            foreach(WavelengthValues underlyingWavelength in wavelengthValues)
            {
                var wavelength = new LuminescenceWavelength();
                wavelength.Wavelength = underlyingWavelength.EmWavelength;
                wavelength.IsAll = underlyingWavelength.EmWavelength == 0;
                mLuminescenceWavelengths.Add(wavelength);
            }
        }

        #region Private Functions

        /// <summary>
        /// Common copy operations in the constructor and CopyFrom methods
        /// </summary>
        /// <param name="originalObject">The instance to copy</param>
        private void CopySettings(MaxlineLuminescenceWavelengthSettings originalObject)
        {
            // A new list replaces the old one rather than clearing it, so any caller still holding
            // the old LuminescenceWavelengths collection keeps the previous entries.
            mLuminescenceWavelengths = new Collection<LuminescenceWavelength>();
            foreach (LuminescenceWavelength wavelength in originalObject.mLuminescenceWavelengths)
            {
                mLuminescenceWavelengths.Add(wavelength.Clone() as LuminescenceWavelength);
            }
        }

        /// <summary>
        /// Create initial wavelengths based on input
        /// </summary>
        /// <param name="numberOfWavelengths">Number of wavelengths to create</param>
        private void CreateInitialWavelengths(int numberOfWavelengths)
        {
            for (int i = 0; i < numberOfWavelengths; i++)
            {
                mLuminescenceWavelengths.Add(new LuminescenceWavelength { IsAll = true, Wavelength = 0 });
            }
        }
        #endregion Private Functions

        #region ISerializable implementation
        /// <summary>
        /// Writes the properties of the instance to an ISectionWriter object.
        /// </summary>
        /// <param name="sectionWriter">An ISectionWriter object that should be added to.</param>
        public override void Serialize(ISectionWriter sectionWriter)
        {
            base.Serialize(sectionWriter);

            // Deserialize reads this list right after the base fields, so the write order here
            // must match it.
            sectionWriter.WriteList<LuminescenceWavelength>(LuminescenceWavelengths, "LuminescenceWavelengths");
        }

        /// <summary>
        /// Reads the properties from a ISectionReader
        /// </summary>
        /// <param name="sectionReader">The ISectionReader object to read the properties from.</param>
        /// <returns>Whether the instance was successfully deserialized.</returns>
        public override bool Deserialize(ISectionReader sectionReader)
        {
            // When the base class consumed elements, this reads the next one; otherwise it starts
            // from the first element.
            IElement elementToDeserialize = (base.Deserialize(sectionReader)) ? sectionReader.GetNext() : sectionReader.GetFirst();

            // The list is cleared first so that loading never appends to the default or previous
            // entries.
            LuminescenceWavelengths.Clear();
            elementToDeserialize.ReadList<LuminescenceWavelength>(LuminescenceWavelengths);
            return true;
        }
        #endregion
    }
}
