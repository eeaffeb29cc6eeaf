using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml.Serialization;
using SoftMaxPro.Readers;
using GALRARIX.SoftMaxPro.CommonWpfLibrary;
using SoftMaxPro.ReaderInterface;
using GALRARIX.Utilities;
using System.Xml.Linq;
using GALRARIX.CommonComponents.ReaderWriter;
using System.Globalization;


namespace SoftMaxPro.Readers.SettingsModel
{
    /// <summary>
    /// Settings associated with absorbance read mode.
    /// </summary>
    public abstract class AbsorbanceWavelengthSettings : WavelengthSettings
    {
        /// <summary>
        /// Max number of wavelengths for clarity
        /// </summary>
        private const int constMaxWavelengths = 6;

        /// <summary>
        /// Constant that defines the default wavelength value for an Absorbance reader wavelength.
        /// </summary>
        private const double ConstDefaultWavelengthValue = 426;

        /// <summary>
        /// The default maximum number of wavelengths
        /// </summary>
        private int mMaximumWavelengths = constMaxWavelengths;

        /// <summary>
        /// A list of wavelengths
        /// </summary>
        protected List<WavelengthObject> mWavelengths;

        /// <summary>
        /// Default behavior
        /// </summary>
        protected AbsorbanceWavelengthSettings()
            : this(0)
        {
        }

        /// <summary>
        /// Default settings
        /// </summary>
        /// <param name="numberOfWavelengths">number of wavelength</param>
        protected AbsorbanceWavelengthSettings(int numberOfWavelengths)
        {
            // New wavelength slots start at the default value as monochromator (non-filter)
            // entries.
            mWavelengths = new List<WavelengthObject>(numberOfWavelengths);
            for (int index = 1; index <= numberOfWavelengths; index++)
            {
                mWavelengths.Add(new WavelengthObject() { Wavelength = ConstDefaultWavelengthValue, IsFilter = false });
            }
        }

        /// <summary>
        /// Copy constructor.
        /// </summary>
        /// <param name="originalObject">object to copy construct from.</param>
        protected AbsorbanceWavelengthSettings(AbsorbanceWavelengthSettings originalObject) : 
            base(originalObject)
        {
            // The ranges are cloned so the copy does not share range state with the original
            // object.
            SupportedWavelengthRanges = (WavelengthRanges)originalObject.SupportedWavelengthRanges.Clone();
            CopySettings(originalObject);
        }

        /// <summary>
        /// Gets or sets the maximum number of wavelengths that we can set.
        /// </summary>
        public int MaximumWavelengths
        {
            get
            {
                return mMaximumWavelengths;
            }

            set
            {
                mMaximumWavelengths = value;
            }
        }

        /// <summary>
        /// For kinetic spectrum what is the number of read we will do?
        /// Each wavelength is counted as a read.
        /// </summary>
        public override int NumberOfSpectralSamples
        {
            get
            {
                // Each configured wavelength counts as one sample, so this always equals the
                // length of the list.
                return mWavelengths.Count;
            }
        }

        /// <summary>
        /// Returns this class' settings as an XElement (for the protocol).
        /// </summary>
        public override Collection<XElement> XElements
        {
            get
            {
                XElement wavelengthsElement = new XElement("WavelengthSettings");
                // The Index attribute starts at one, so the first wavelength has Index="1". Filter
                // entries are written with an "F" suffix and no space.
                wavelengthsElement.Add(new XAttribute("NumberOfWavelengths", WavelengthList.Count));

                for (int index = 0; index < WavelengthList.Count; index++)
                {
                    XElement wavelengthElement = new XElement("Wavelength", WavelengthToString(WavelengthList[index], false));
                    wavelengthElement.Add(new XAttribute("Index", index + 1));
                    wavelengthsElement.Add(wavelengthElement);
                }

                return new Collection<XElement>() { wavelengthsElement };
            }
        }

        /// <summary>
        /// List of predefine wavelengths
        /// </summary>
        [XmlElement]
        public virtual List<WavelengthObject> WavelengthList
        {
            get { return mWavelengths; }
        }

        /// <summary>
        /// Returns if this class' settings are compatible with another object.
        /// </summary>
        /// <param name="inSettings">otherobject to test compatibility with.</param>
        /// <returns>if it is compatible</returns>
        /// <remarks>
        /// This will evaluate to true if all values are within their respective common range. 
        /// </remarks>
        public override bool IsCompatibleWith(object inSettings)
        {
            AbsorbanceWavelengthSettings testSettings = inSettings as AbsorbanceWavelengthSettings;

            if (testSettings == null)
            {
                return false;
            }

            // If there are more wavelengths we can read in the other settings, return false.
            if (testSettings.WavelengthList.Count > mMaximumWavelengths)
            {
                // The other object's wavelength count is compared with this instance's limit, not
                // its own.
                return false;
            }

            // Make sure all the wavelengths are in range.
            foreach (WavelengthObject wavelength in testSettings.WavelengthList)
            {
                if (wavelength.IsFilter)
                {
                    // If this is a filter wavelength, make sure the filter is installed.
                    if (!SupportedWavelengthRanges.InstalledFilterWavelengths.Contains(wavelength.Wavelength))
                    {
                        return false;
                    }
                }
                else
                {
                    // Otherwise, it's a normal monochromator wavelength, and it just needs to be within the range of the filter.
                    if (wavelength.Wavelength < SupportedWavelengthRanges.AbsorbanceMinimum ||
                        wavelength.Wavelength > SupportedWavelengthRanges.AbsorbanceMaximum)
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Copies the settings from another one.
        /// </summary>
        /// <param name="inSettings">object to copy setttings from.</param>
        public override void CopyFrom(object inSettings)
        {
            AbsorbanceWavelengthSettings testSettings = inSettings as AbsorbanceWavelengthSettings;

            if (testSettings == null)
            {
                return;
            }

            CopySettings(testSettings);
        }

        /// <summary>
        /// Returns the max number of wavelengths.
        /// </summary>
        /// <returns>maximum number of wavelengths</returns>
        public static int GetMaxWavelengths()
        {
            return constMaxWavelengths;
        }

        /// <summary>
        /// Sets the wavelength count
        /// </summary>
        /// <param name="numberOfWavelengths">number of wavelengths to set it to.</param>
        public virtual void SetNumberOfWavelengths(int numberOfWavelengths)
        {
            // Growing the list adds default entries at the end; shrinking it removes from the end,
            // so earlier entries are kept. A negative count throws from RemoveRange.
            int wavelengthDifference = numberOfWavelengths - mWavelengths.Count;

            if (wavelengthDifference > 0)
            {
                for (int index = 1; index <= wavelengthDifference; index++)
                {
                    mWavelengths.Add(new WavelengthObject() { Wavelength = ConstDefaultWavelengthValue, IsFilter = false });
                }
            }
            else if (wavelengthDifference < 0)
            {
                mWavelengths.RemoveRange(numberOfWavelengths, -wavelengthDifference);
            }
        }

        /// <summary>
        /// Determines equality between two Objects.
        /// </summary>
        /// <param name="obj">obj to test against.</param>
        /// <returns>if true if they are equal.</returns>
        public override bool Equals(object obj)
        {
            if (!base.Equals(obj))
            {
                return false;
            }

            AbsorbanceWavelengthSettings testObject = obj as AbsorbanceWavelengthSettings;
            if (testObject == null)
            {
                return false;
            }

            if (mWavelengths.Count != testObject.mWavelengths.Count)
            {
                return false;
            }

            for (int wavelengthIndex = 0; wavelengthIndex < mWavelengths.Count; wavelengthIndex++)
            {
                // When both sides are NaN at the same index, that slot counts as equal, and its
                // IsFilter flags are not compared.
                if (!(double.IsNaN(mWavelengths[wavelengthIndex].Wavelength) && double.IsNaN(testObject.mWavelengths[wavelengthIndex].Wavelength)))
                {
                    if (mWavelengths[wavelengthIndex].Wavelength != testObject.mWavelengths[wavelengthIndex].Wavelength)
                    {
                        return false;
                    }

                    if (mWavelengths[wavelengthIndex].IsFilter != testObject.mWavelengths[wavelengthIndex].IsFilter)
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Generates an integer that represents an hash code.
        /// </summary>
        /// <returns>hashcode</returns>
        public override int GetHashCode()
        {
            // The wavelength is cut to an int before XOR; for example, 405 as a filter gives 406.
            // This matches Equals, since equal lists give equal hashes.
            return mWavelengths.Aggregate(1, (current, wavelengthRec) => current ^ (int)(wavelengthRec.Wavelength + (wavelengthRec.IsFilter ? 1 : 0)));
        }

        /// <summary>
        /// Create wavelengths based on the collection of wavelength values.
        /// </summary>
        /// <param name="wavelengthValues">Wavelength values.</param>
        public override void CreateWavelengths(Collection<WavelengthValues> wavelengthValues)
        {
            // This builds a new list instead of changing the old one, so any list reference
            // already handed out by WavelengthList no longer reflects this object.
            mWavelengths = new List<WavelengthObject>();

            foreach (var item in wavelengthValues)
            {
                // The emission wavelength of each value becomes the absorbance wavelength.
                mWavelengths.Add(new WavelengthObject() { Wavelength = item.EmWavelength, IsFilter = item.IsFilter });
            }
        }

        /// <summary>
        /// Copies the settings of a wavelengths settings.
        /// </summary>
        /// <param name="originalObject">object to copy from.</param>
        private void CopySettings(AbsorbanceWavelengthSettings originalObject)
        {
            // Each entry is copied as a new WavelengthObject, so the two objects never share
            // mutable entries.
            mWavelengths = new List<WavelengthObject>();

            foreach (WavelengthObject wavelength in originalObject.WavelengthList)
            {
                mWavelengths.Add(new WavelengthObject() { Wavelength = wavelength.Wavelength, IsFilter = wavelength.IsFilter });
            }
        }

        /// <summary>
        /// Gets the parameter summary, represents the entity in a standard way.
        /// </summary>
        public override IParameterBase ParameterSummary
        {
            // * WARNING: This is a public interface to the settings. The Names and Description should not be changed without discussing with the software team. *
            get
            {
                /////////////////////////////////////////////////////////////////////////////////////////////////////////////
                // Create Summary
                ParameterSuite parameterSuite = new ParameterSuite(ReadersCommon.Properties.Resources.ReadModeTitle)
                { DisplayName = ReadMode.Absorbance.ToString() };

                // Wavelength
                string wavelengthValueName = ReadersCommon.Properties.Resources.WavelengthDisplayTitle;
                string wavelengthValueDescription = ReadersCommon.Properties.Resources.WavelengthDisplayDescription;
                for (int index = 0; index < WavelengthList.Count; index++)
                {
                    string name = wavelengthValueName + (index + 1).ToString(CultureInfo.CurrentCulture);
                    string value = WavelengthToString(WavelengthList[index], true);
                    string description = wavelengthValueDescription + (index + 1).ToString(CultureInfo.CurrentCulture);

                    parameterSuite.AddParameter(new ValueParameter(null, name, name, value, description));
                }

                return parameterSuite;
            }
        }

        /// <summary>
        /// Serialize the Absorbance wavelength settings.
        /// </summary>
        /// <param name="sectionWriter">SectionWriter to use for serialization.</param>
        public override void Serialize(ISectionWriter sectionWriter)
        {
            base.Serialize(sectionWriter);

            SerializableObjectUtilities.WriteList(sectionWriter, WavelengthList, "WavelengthList");
        }

        /// <summary>
        /// Deserialize the Absorbance wavelength settings.
        /// </summary>
        /// <param name="sectionReader">sectionReader to use for deserialization.</param>
        /// <returns>true/false indicating success.</returns>
        public override bool Deserialize(ISectionReader sectionReader)
        {
            // If the base class read its own elements, reading continues from the next element;
            // otherwise it starts from the first.
            IElement element = base.Deserialize(sectionReader) ? sectionReader.GetNext() : sectionReader.GetFirst();

            WavelengthList.Clear();

            // Streams with version 60201 or lower stored plain doubles; they are loaded as
            // non-filter wavelengths.
            if (sectionReader.GetSectionObject().Version > 60201)
            {
                SerializableObjectUtilities.ReadList(element, WavelengthList);
            }
            else
            {
                // this path handles the case when we are reading from a version prior to
                // 6.2.1.  In this case we stored the wavelengths as a list of doubles.
                List<double> wavelengthList = new List<double>();
                SerializableObjectUtilities.ReadList(element, wavelengthList);
                foreach (var item in wavelengthList)
                {
                    WavelengthList.Add(new WavelengthObject() { Wavelength = item, IsFilter = false });
                }
            }

            return true;
        }

        /// <summary>
        /// Determines if the given wavelength is one of the installed filter wavelengths.
        /// </summary>
        private bool IsInputWavelengthOneOfTheFilterWavelengths(string inputWavelength)
        {
            // A filter matches only if the user's text is exactly equal to the formatted filter
            // value.
            return this.SupportedWavelengthRanges.InstalledFilterWavelengths.Any(dVal => dVal.ToString("0F", CultureInfo.CurrentCulture) == inputWavelength);
        }

        /// <summary>
        /// Checks to make sure the input wavelength is within supported wavelength range and makes sure it is an integer.
        /// </summary>
        /// <param name="inputWavelength">string representation of wavelength to test</param>
        private bool IsInputWavelengthWithinRange(string inputWavelength)
        {
            int min = this.SupportedWavelengthRanges.AbsorbanceMinimum;
            int max = this.SupportedWavelengthRanges.AbsorbanceMaximum;

            if (this.IsInputWavelengthOneOfTheFilterWavelengths(inputWavelength))
            {
                return true;
            }

            // Not a filter wavelength.  If it has an "F" in it it is invalid.  If not make sure it is in the supported range.
            if (inputWavelength.ToUpper(CultureInfo.CurrentCulture).Contains("F"))
            {
                return false;
            }
            else
            {
                // int.Parse throws on text it cannot parse; the numeric-character check in
                // IsWavelengthInputValid runs first to screen the input.
                int userWavelengthNum = int.Parse(inputWavelength, CultureInfo.CurrentCulture);
                return ((userWavelengthNum >= min) && (userWavelengthNum <= max));
            }
        }

        /// <summary>
        /// Takes user input and tests to see if it is a valid wavelength string.
        /// </summary>
        /// <param name="inputWavelength">string entered by user</param>
        public bool IsWavelengthInputValid(string inputWavelength)
        {
            // Cannot be 0 length
            // Can only be numeric characters or "F"
            // Make sure it is within supported wavelength range
            return (inputWavelength.Length > 0) &&
                NumericValidator.AreAllValidNumericChars(inputWavelength, true, false, false, (SupportedWavelengthRanges.InstalledFilterWavelengths.Count > 0)) &&
                IsInputWavelengthWithinRange(inputWavelength);
        }

        /// <summary>
        /// Sets the wavelength (from a string entered by the user)
        /// </summary>
        /// <param name="inputWavelength">wavelength to set for read.</param>
        public bool SetInputWavelength(string inputWavelength, int wavelengthIndex)
        {
            bool bSuccess = false;

            if (IsWavelengthInputValid(inputWavelength))
            {
                // The filter flag is read from the original text, because the parsed text has the
                // F removed.
                string inputWithoutF = RemoveEndingF(inputWavelength);
                // An index outside the list throws; the caller must keep it below
                // WavelengthList.Count.
                WavelengthList[wavelengthIndex].Wavelength = double.Parse(inputWithoutF, CultureInfo.CurrentCulture);
                WavelengthList[wavelengthIndex].IsFilter = inputWavelength.ToUpper(CultureInfo.CurrentCulture).EndsWith("F", System.StringComparison.CurrentCulture);
                bSuccess = true;
            }

            return bSuccess;
        }

        public static string RemoveEndingF(string text)
        {
            if (text == null)
            {
                return string.Empty;
            }

            // This removes every "F" anywhere in the text, not only a trailing one, and returns
            // the text in upper case.
            return text.ToUpper(CultureInfo.CurrentCulture).Replace("F", "");
        }

        public static string WavelengthToString(WavelengthObject wavelengthItem, bool spaceBetweenValueAndF)
        {
            if (double.IsNaN(wavelengthItem.Wavelength))
            {
                return string.Empty;
            }

            // A filter wavelength is written as "405F", or "405 F" when a space is requested. The
            // value is rounded to a whole number by the "0" format.
            return string.Format(CultureInfo.CurrentCulture, "{0}{1}{2}", wavelengthItem.Wavelength.ToString("0", CultureInfo.CurrentCulture), spaceBetweenValueAndF && wavelengthItem.IsFilter ? " " : "", wavelengthItem.IsFilter ? "F" : "");
        }
    }
}
