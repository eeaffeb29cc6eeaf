/*
 * Adds a time-resolved integration window to the fluorescence spectrum wavelength settings by
 * holding a MaxlineTimeResolvedSettings object next to the inherited wavelengths. Each operation
 * runs the base wavelength logic first and then the same operation on the held time object.
 * Compatibility and equality need both parts to agree, copying fills both, and the hash XORs both.
 * Serialization writes the time object as one item after the base items.
 */
using System;
using GALRARIX.CommonComponents.ReaderWriter;
using GALRARIX.Utilities;
// using ReaderWriter; (nothing of it is used, and no part holds such a namespace)
using SoftMaxPro.ReaderInterface;
using SoftMaxPro.ReadersCommon.Properties;

namespace SoftMaxPro.Readers.SettingsModel
{
    /// <summary>
    /// Represents the wavelength and time settings addressed by Maxline Instrument.
    /// </summary>
    public class MaxlineTimeResolvedSpectrumWavelengthSettings : MaxlineFluorescenceSpectrumWavelengthSettings
    {
        /// <summary>
        /// CopyFrom copies values into this object without replacing it, but the
        /// TimeResolvedSettings setter and Deserialize do replace it.
        /// </summary>
        private MaxlineTimeResolvedSettings mTimeResolvedSettings;

        public MaxlineTimeResolvedSpectrumWavelengthSettings()
        {
            // A fresh time object starts with an integration start of 50 and an end of 850
            // microseconds.
            mTimeResolvedSettings = new MaxlineTimeResolvedSettings();
        }

        public MaxlineTimeResolvedSpectrumWavelengthSettings(MaxlineTimeResolvedSpectrumWavelengthSettings originalObject)
            : base(originalObject)
        {
            if (originalObject != null)
            {
                // Clone builds a new time object through its copy constructor, so start and end
                // are independent of the original, but the lists of offered times are the same
                // collections.
                mTimeResolvedSettings = (MaxlineTimeResolvedSettings)originalObject.mTimeResolvedSettings.Clone();
            }
        }

        /// <summary>
        /// Gets or Sets the MaxlineTimeResolvedSettings into mTimeResolvedSettings.
        /// </summary>
        public MaxlineTimeResolvedSettings TimeResolvedSettings
        {
            get { return mTimeResolvedSettings; }
            set { mTimeResolvedSettings = value; }
        }

        public override int ExcitationMin
        {
            get { return SupportedWavelengthRanges.ExcitationMinimum; }
            set { SupportedWavelengthRanges.ExcitationMinimum = value; }
        }

        public override int ExcitationMax
        {
            get { return SupportedWavelengthRanges.ExcitationMaximum; }
            set { SupportedWavelengthRanges.ExcitationMaximum = value; }
        }

        public override int EmissionMin
        {
            get { return SupportedWavelengthRanges.EmissionMinimum; }
            set { SupportedWavelengthRanges.EmissionMinimum = value; }
        }

        public override int EmissionMax
        {
            get { return SupportedWavelengthRanges.EmissionMaximum; }
            set { SupportedWavelengthRanges.EmissionMaximum = value; }
        }

        public override bool IsCompatibleWith(object inSettings)
        {
            MaxlineTimeResolvedSpectrumWavelengthSettings newSettings = inSettings as MaxlineTimeResolvedSpectrumWavelengthSettings;
            if (newSettings == null) return false;

            // The time check needs the same exact runtime type, a start from 0 to 1250 and an end
            // from 250 to 1450. The defaults of 50 and 850 pass; an end of 200 fails.
            return (base.IsCompatibleWith(inSettings) && mTimeResolvedSettings.IsCompatibleWith(newSettings.mTimeResolvedSettings));
        }

        public override void CopyFrom(object inSettings)
        {
            MaxlineTimeResolvedSpectrumWavelengthSettings newSettings = inSettings as MaxlineTimeResolvedSpectrumWavelengthSettings;
            if (newSettings == null) return;

            base.CopyFrom(inSettings);
            // Only start and end are copied into the existing time object; its lists of offered
            // times stay as they were.
            mTimeResolvedSettings.CopyFrom(newSettings.mTimeResolvedSettings);
        }

        public override bool Equals(object obj)
        {
            MaxlineTimeResolvedSpectrumWavelengthSettings instance = obj as MaxlineTimeResolvedSpectrumWavelengthSettings;
            if (instance == null)
            {
                return false;
            }

            if (!base.Equals(instance))
            {
                return false;
            }

            if (!mTimeResolvedSettings.Equals(instance.mTimeResolvedSettings))
            {
                return false;
            }

            return true;
        }

        public override int GetHashCode()
        {
            // The time part's hash is start XOR end, so the defaults contribute 50 ^ 850 = 864.
            return (base.GetHashCode() ^ mTimeResolvedSettings.GetHashCode());
        }

        public override Type GetUIClassType()
        {
            // BaseType here is the fluorescence spectrum settings class, so that class's UI type
            // name is looked up. The result is null if no such type exists.
            return Type.GetType("SoftMaxPro.Readers.SettingsUI." + GetType().BaseType.Name + "UI");
        }

        public override IParameterBase ParameterSummary
        {
            get
            {
                // Combine the wavelength and time resolved parameters.
                ParameterSuite wavelengthParameters = base.ParameterSummary as ParameterSuite;
                ParameterSuite trfParameters = TimeResolvedSettings.ParameterSummary as ParameterSuite;
                // The time-resolved mode name replaces the wavelength read mode name.
                wavelengthParameters.DisplayName = trfParameters.DisplayName;

                foreach (var parameter in trfParameters.Parameters)
                {
                    // If AddFirstParameter inserts at the front, the time entries, listed End then
                    // Start, end up as Start then End, ahead of the wavelength entries.
                    wavelengthParameters.AddFirstParameter(parameter);
                }

                return wavelengthParameters;
            }
        }

        #region Implementation of ISerializable

        /// <summary>
        /// Serialize to XML.  Overridden from base class.
        /// </summary>
        /// <param name="sectionWriter">Storage to serialize into</param>
        public override void Serialize(ISectionWriter sectionWriter)
        {
            base.Serialize(sectionWriter);
            SerializableObjectUtilities.WriteItem(sectionWriter, TimeResolvedSettings, "TimeResolvedSettings");
        }

        /// <summary>
        /// Deserialize from XML as given by instance serialize method.  Overridden from base class.
        /// </summary>
        /// <param name="sectionReader">Storage to read from</param>
        public override bool Deserialize(ISectionReader sectionReader)
        {
            IElement element = base.Deserialize(sectionReader) ? sectionReader.GetNext() : sectionReader.GetFirst();
            // The target type comes from the current TimeResolvedSettings, so it must be non-null
            // before Deserialize runs; the read result replaces that object.
            TimeResolvedSettings = SerializableObjectUtilities.ReadItemOfParticularType<MaxlineTimeResolvedSettings>(element, TimeResolvedSettings.GetType());
            return true;
        }
        #endregion
    }
}
