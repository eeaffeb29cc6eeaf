using GALRARIX.CommonComponents.ReaderWriter;
using GALRARIX.Utilities;
using SoftMaxPro.Logger;
using System;
using System.Linq;
using System.Xml.Linq;

namespace SoftMaxPro.Readers.SettingsModel
{
    /// <summary>
    /// Class to encapsulate settings related to Automix.
    /// </summary>
    public class AutomixSettings : IDisplayableSetting, ISettingsCompatibility
    {
        /// <summary>
        /// The default value for BeforeFirstReadDuration
        /// </summary>
        public const int DefaultBeforeFirstReadDuration = 5;

        /// <summary>
        /// The default value for Before First Read Minimum setting
        /// </summary>
        public const int DefaultBeforeFirstReadMinimum = 1;

        /// <summary>
        /// The default value for before first read maximum setting
        /// </summary>
        public const int DefaultBeforeFirstReadMaximum = 999;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <remarks>
        /// Initializes the read setting state
        /// </remarks>
        public AutomixSettings()
        {
            BeforeFirstReadSelected = false;
            BeforeFirstReadDuration = DefaultBeforeFirstReadDuration;
        }

        /// <summary>
        /// Copy constructor.
        /// </summary>
        /// <param name="originalObject">object to copy construct from.</param>
        public AutomixSettings(AutomixSettings originalObject)
        {
            // A null original is ignored, which leaves both properties at their type defaults
            // rather than the class defaults.
            CopySettings(originalObject);
        }

        /// <summary>
        /// Gets or sets a value indicating whether automix before first read is selected
        /// </summary>
        public bool BeforeFirstReadSelected
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the value of the automix before first read duration
        /// </summary>
        public int BeforeFirstReadDuration
        {
            get;
            set;
        }

        /// <summary>
        /// Returns the minimum before first duration time setting
        /// </summary>
        public static int BeforeFirstReadMinimum
        {
            get
            {
                return DefaultBeforeFirstReadMinimum;
            }
        }

        /// <summary>
        /// Returns the maximum before first duration time setting.
        /// </summary>
        public static int BeforeFirstReadMaximum
        {
            get
            {
                return DefaultBeforeFirstReadMaximum;
            }
        }

        /// <summary>
        /// Returns this class' settings as an XElement (for the protocol).
        /// </summary>
        public virtual XElement XElement
        {
            get
            {
                XElement returnElement = new XElement("Automix");

                // Shake
                returnElement.Add(new XElement("Shake", BeforeFirstReadSelected == true ? "Once" : "Off"));

                // Before Read
                if (BeforeFirstReadSelected)
                {
                    // The duration is written only when mixing is selected, so a stored duration
                    // is dropped from the XML while mixing is off.
                    returnElement.Add(new XElement("BeforeRead", BeforeFirstReadDuration));
                }

                return returnElement;
            }
        }

        /// <summary>
        /// Determines whether current settings compatible with the in settings
        /// </summary>
        /// <param name="inSettings">settings to test against.</param>
        /// <returns>true if compatible, otherwise false.</returns>
        public virtual bool IsCompatibleWith(object inSettings)
        {
            AutomixSettings testSettings = inSettings as AutomixSettings;

            if (testSettings == null)
            {
                return false;
            }

            // Ensure duration before first read is in range.
            if (testSettings.BeforeFirstReadSelected)
            {
                // The duration limits are checked only when mixing is selected, so an out-of-range
                // duration with mixing off is still compatible.
                if (testSettings.BeforeFirstReadDuration < BeforeFirstReadMinimum ||
                    testSettings.BeforeFirstReadDuration > BeforeFirstReadMaximum)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Copies the settings from another one.
        /// </summary>
        /// <param name="inSettings">object to copy setttings from.</param>
        public virtual void CopyFrom(object inSettings)
        {
            AutomixSettings testSettings = inSettings as AutomixSettings;

            if (testSettings == null)
            {
                return;
            }

            CopySettings(testSettings);
        }

        /// <summary>
        /// Determines equality between two Objects.
        /// </summary>
        /// <param name="obj">obj to test against.</param>
        /// <returns>if true if they are equal.</returns>
        public override bool Equals(object obj)
        {
            if (obj == null) return false;

            var testObject = obj as AutomixSettings;
            if (testObject == null) return false;

            if (this.BeforeFirstReadSelected != testObject.BeforeFirstReadSelected ||
                this.BeforeFirstReadDuration != testObject.BeforeFirstReadDuration)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Generates an integer that represents an hash code.
        /// </summary>
        /// <returns>hashcode</returns>
        public override int GetHashCode()
        {
            // For example, selected with a duration of 5 gives 1005, and not selected gives 6.
            // These values are consistent with Equals.
            return this.BeforeFirstReadSelected ? 1000 * 1 + this.BeforeFirstReadDuration : 1 + this.BeforeFirstReadDuration;
        }

        /// <summary>
        /// Copies one object into the current object.
        /// </summary>
        /// <param name="originalObject">object to copy in.</param>
        private void CopySettings(AutomixSettings originalObject)
        {
            if (originalObject != null)
            {
                this.BeforeFirstReadSelected = originalObject.BeforeFirstReadSelected;
                this.BeforeFirstReadDuration = originalObject.BeforeFirstReadDuration;
            }
        }

        /// <summary>
        /// Gets the name that we want to display in the properties tree.
        /// </summary>
        public override string DisplayName
        {
            get
            {
                return ReadersCommon.Properties.Resources.AutomixSettings;
            }
        }

        /// <summary>
        /// Returns the type of the UI associated with automix settings.
        /// </summary>
        /// <returns>return type of user interface</returns>
        public override Type GetUIClassType()
        {
            return typeof(SettingsUI.AutomixSettingsUI);
        }

        /// <summary>
        /// Gets the parameter summary, represents the entity in a standard way.
        /// </summary>
        public override IParameterBase ParameterSummary
        {
            // * WARNING: This is a public interface to the settings. The Names and Description should not be changed without discussing with the software team. *
            get
            {
                // Name and description
                string name = ReadersCommon.Properties.Resources.AutomixSettings;
                string description = "";

                string value = this.BeforeFirstReadSelected ? ReadersCommon.Properties.Resources.Once : ReadersCommon.Properties.Resources.Off;

                ValueParameter automixValueParameter = new ValueParameter(null, name, name, value, description);

                return automixValueParameter;
            }
        }

        public object Clone()
        {
            // This needs a public constructor on the runtime type that takes that type; otherwise
            // Activator throws.
            return Activator.CreateInstance(this.GetType(), this);
        }

        #region ISerializable implementation members

        /// <summary>
        /// Serialize the automix settings.
        /// </summary>
        /// <param name="sectionWriter">SectionWriter to use for serialization.</param>
        public override void Serialize(ISectionWriter sectionWriter)
        {
            base.Serialize(sectionWriter);

            SerializableObjectUtilities.WriteItem(sectionWriter, BeforeFirstReadSelected, "BeforeFirstReadSelected");
            SerializableObjectUtilities.WriteItem(sectionWriter, BeforeFirstReadDuration, "BeforeFirstReadDuration");
        }

        /// <summary>
        /// Deserialize the automix settings.
        /// </summary>
        /// <param name="sectionReader">sectionReader to use for deserialization.</param>
        /// <returns>true/false indicating success.</returns>
        public override bool Deserialize(ISectionReader sectionReader)
        {
            IElement element = base.Deserialize(sectionReader) ? sectionReader.GetNext() : sectionReader.GetFirst();

            // The values are read in the same order they were written: selected flag first, then
            // duration.
            BeforeFirstReadSelected = SerializableObjectUtilities.ReadItem<bool>(element);
            BeforeFirstReadDuration = SerializableObjectUtilities.ReadItem<int>(sectionReader.GetNext());

            return true;
        }

        #endregion
    }
}
