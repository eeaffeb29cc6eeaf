/*
 * A fluorescence polarization variant of the endpoint wavelength settings. It redirects the
 * excitation and emission range limits to the FP entries of SupportedWavelengthRanges, requires
 * this exact type for compatibility, renames the parameter summary, and reuses the ordinary
 * fluorescence UI. Wavelength storage, copying and serialization come unchanged from the base
 * class.
 */
using GALRARIX.CommonComponents.ReaderWriter;
using GALRARIX.Utilities;
using SoftMaxPro.ReaderInterface;
using System;

namespace SoftMaxPro.Readers.SettingsModel
{
    public class MaxlineFluorescencePolarizationWavelengthSettings : MaxlineFluorescenceWavelengthSettings
    {
        public MaxlineFluorescencePolarizationWavelengthSettings() { }

        /// <summary>
        /// The wavelength count goes straight to the base, which decides the initial list.
        /// </summary>
        public MaxlineFluorescencePolarizationWavelengthSettings(int numberOfWavelengths) : base(numberOfWavelengths)
        {
        }

        /// <summary>
        /// Unlike the spectrum FP variant, this copy constructor takes only the FP type.
        /// </summary>
        public MaxlineFluorescencePolarizationWavelengthSettings(MaxlineFluorescencePolarizationWavelengthSettings originalObject)
            : base(originalObject)
        {
        }

        /// <summary>
        /// Base code reading the range through these virtual properties sees the FP limits for this
        /// object.
        /// </summary>
        public override int ExcitationMinRange
        { get { return SupportedWavelengthRanges.FpExcitationMinimum; }
            set { SupportedWavelengthRanges.FpExcitationMinimum = value; }
        }
        public override int ExcitationMaxRange
        { get { return SupportedWavelengthRanges.FpExcitationMaximum; }
            set { SupportedWavelengthRanges.FpExcitationMaximum = value; }
        }
        public override int EmissionMinRange
        { get { return SupportedWavelengthRanges.FpEmissionMinimum; }
            set { SupportedWavelengthRanges.FpEmissionMinimum = value; }
        }
        public override int EmissionMaxRange
        { get { return SupportedWavelengthRanges.FpEmissionMaximum; }
            set { SupportedWavelengthRanges.FpEmissionMaximum = value; }
        }

        #region Clone/Copy/Modify

        public override bool IsCompatibleWith(object inSettings)
        {
            // A non-FP fluorescence settings object fails here before the base checks run.
            if (!(inSettings is MaxlineFluorescencePolarizationWavelengthSettings))
            {
                return false;
            }
            if (!base.IsCompatibleWith(inSettings))
            {
                return false;
            }

            return true;
        }

        #endregion

        #region Get UI Class
        public override Type GetUIClassType()
        {
            // Returns the same UI class as the non-FP fluorescence settings.
            return typeof(Readers.SettingsUI.MaxlineFluorescenceWavelengthSettingsUI);
        }
        #endregion

        public override IParameterBase ParameterSummary
        {
            get
            {
                // The base summary must be a ParameterSuite; only its display name is changed, to
                // the localized FluorescencePolarization text.
                ParameterSuite summary = base.ParameterSummary as ParameterSuite;
                summary.DisplayName = ReadersCommonResourceHelper.GetString(ReadMode.FluorescencePolarization.ToString());
                return summary;
            }
        }

        #region Implementation of Serialization


        // ***********************************************
        // Serialize the non-serializable members of class
        // ***********************************************
        public override void Serialize(ISectionWriter sectionWriter)
        {
            // No fields are added, so files written by this class match the base layout.
            base.Serialize(sectionWriter);
        }

        // ***************************************************
        // Deserialize the non-serializable members of class
        // ***************************************************
        public override bool Deserialize(ISectionReader sectionReader)
        {
            // Reading delegates entirely to the base, matching Serialize.
            return base.Deserialize(sectionReader);
        }
        #endregion
    }
}
