/*
 * Adds a time-resolved integration window to the fluorescence wavelength settings by keeping a
 * MaxlineTimeResolvedSettings object alongside the inherited wavelengths. Compatibility, copying,
 * equality, hashing, the parameter summary, the XML elements and serialization each do the base
 * wavelength work first and then the matching step on the time object. IsCompatibleSettings adds a
 * looser test that compares only the runtime types of the two time objects.
 */
using System;
using System.Collections.ObjectModel;
using GALRARIX.CommonComponents.ReaderWriter;
using GALRARIX.Utilities;
// using ReaderWriter; (nothing of it is used, and no part holds such a namespace)
using SoftMaxPro.ReaderInterface;
using System.Xml.Linq;

namespace SoftMaxPro.Readers.SettingsModel
{
    /// <summary>
    /// Represents the wavelength and time settings addressed by Maxline Instrument.
    /// </summary>
    public class MaxlineTimeResolvedWavelengthSettings : MaxlineFluorescenceWavelengthSettings
    {
        private MaxlineTimeResolvedSettings mTimeResolvedSettings;

        /// <summary>
        /// Chains to the counted constructor with zero wavelengths.
        /// </summary>
        public MaxlineTimeResolvedWavelengthSettings()
            : this(0)
        {
        }

        public MaxlineTimeResolvedWavelengthSettings(int numberOfWavelengths)
            : base(numberOfWavelengths)
        {
            mTimeResolvedSettings = new MaxlineTimeResolvedSettings();
            // New settings start with AutoCutoff on and a time window of 50 to 850 microseconds.
            AutoCutoff = true;
        }

        public MaxlineTimeResolvedWavelengthSettings(MaxlineTimeResolvedWavelengthSettings originalObject)
            : base(originalObject)
        {
            if (originalObject != null)
            {
                // Clone runs the time object's copy constructor. This gives separate start and end
                // values, but the same lists of offered times as the original.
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

        /// <summary>
        /// Each range property reads and writes SupportedWavelengthRanges, so setting one changes
        /// the limits held by this instance.
        /// </summary>
        public override int ExcitationMinRange
        {
            get { return SupportedWavelengthRanges.ExcitationMinimum; }
            set { SupportedWavelengthRanges.ExcitationMinimum = value; }
        }

        public override int ExcitationMaxRange
        {
            get { return SupportedWavelengthRanges.ExcitationMaximum; }
            set { SupportedWavelengthRanges.ExcitationMaximum = value; }
        }

        public override int EmissionMinRange
        {
            get { return SupportedWavelengthRanges.EmissionMinimum; }
            set { SupportedWavelengthRanges.EmissionMinimum = value; }
        }

        public override int EmissionMaxRange
        {
            get { return SupportedWavelengthRanges.EmissionMaximum; }
            set { SupportedWavelengthRanges.EmissionMaximum = value; }
        }

        public override bool IsCompatibleWith(object inSettings)
        {
            MaxlineTimeResolvedWavelengthSettings newSettings = inSettings as MaxlineTimeResolvedWavelengthSettings;
            if (newSettings == null) return false;

            // Both parts must pass. The time test needs the same exact runtime type, a start from
            // 0 to 1250 and an end from 250 to 1450, so start 50 with end 1500 fails.
            return (base.IsCompatibleWith(inSettings) && mTimeResolvedSettings.IsCompatibleWith(newSettings.TimeResolvedSettings));
        }

        public override void CopyFrom(object inSettings)
        {
            MaxlineTimeResolvedWavelengthSettings newSettings = inSettings as MaxlineTimeResolvedWavelengthSettings;
            if (newSettings == null) return;

            base.CopyFrom(inSettings);
            // Copies only start and end into this object's existing time settings, leaving their
            // lists and the reference unchanged.
            mTimeResolvedSettings.CopyFrom(newSettings.mTimeResolvedSettings);
        }

        public override bool Equals(object obj)
        {
            MaxlineTimeResolvedWavelengthSettings instance = obj as MaxlineTimeResolvedWavelengthSettings;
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
            // Base hash XOR the time hash, where the time hash is start XOR end; the defaults give
            // 50 ^ 850 = 864 for that part.
            return (base.GetHashCode() ^ mTimeResolvedSettings.GetHashCode());
        }

        public override Type GetUIClassType()
        {
            // Resolves to the UI type named after the fluorescence wavelength settings base class;
            // Type.GetType returns null if none is found.
            return Type.GetType("SoftMaxPro.Readers.SettingsUI." + GetType().BaseType.Name + "UI");
        }

        public override IParameterBase ParameterSummary
        {
            get
            {
                // Combine the wavelength and time resolved parameters.
                ParameterSuite wavelengthParameters = base.ParameterSummary as ParameterSuite;
                ParameterSuite trfParameters = TimeResolvedSettings.ParameterSummary as ParameterSuite;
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


        public override Collection<XElement> XElements
        {
            get
            {
                // Keeps only the first base element and appends the TRF element holding
                // IntegrationStart and IntegrationEnd, so the base must return at least one
                // element.
                return new Collection<XElement>() { base.XElements[0], this.TimeResolvedSettings.XElement };
            }
        }

        public override bool IsCompatibleSettings(MaxlineFluorescenceWavelengthSettings originalObject)
        {
            bool isCompatible = true;

            if (!base.IsCompatibleSettings(originalObject))
            {
                return false;
            }

            // Only the runtime types of the two time objects are compared, not their start and end
            // values.
            Type i = (originalObject as MaxlineTimeResolvedWavelengthSettings).TimeResolvedSettings.GetType();
            if (TimeResolvedSettings.GetType() != i)
            {
                isCompatible = false;
            }

            return isCompatible;
        }

        /// <summary>
        /// Serialize to XML.  Overridden from base class.
        /// </summary>
        /// <param name="sectionWriter">Storage to serialize into</param>
        public override void Serialize(ISectionWriter sectionWriter)
        {
            base.Serialize(sectionWriter);
            // Written as one item after all base items, which is where Deserialize expects it.
            SerializableObjectUtilities.WriteItem(sectionWriter, TimeResolvedSettings, "TimeResolvedSettings");
        }

        /// <summary>
        /// Deserialize from XML as given by instance serialize method.  Overridden from base class.
        /// </summary>
        /// <param name="sectionReader">Storage to read from</param>
        public override bool Deserialize(ISectionReader sectionReader)
        {
            IElement element = base.Deserialize(sectionReader) ? sectionReader.GetNext() : sectionReader.GetFirst();
            // TimeResolvedSettings must already be non-null, since its runtime type selects what
            // is read; the result replaces that object.
            TimeResolvedSettings = SerializableObjectUtilities.ReadItemOfParticularType<MaxlineTimeResolvedSettings>(element, TimeResolvedSettings.GetType());
            return true;
        }
        #endregion
    }
}
