/*
 * A fluorescence polarization variant of the spectrum wavelength settings. It inherits all
 * spectrum behavior and changes only a few things: the excitation and emission limits come from
 * the FP entries of SupportedWavelengthRanges, the summary display name is changed, and copy and
 * compatibility require this exact type. Serialization adds no fields, and the UI class is the
 * ordinary spectrum UI.
 */
using GALRARIX.CommonComponents;
using GALRARIX.CommonComponents.ReaderWriter;
using GALRARIX.Utilities;
using SoftMaxPro.ReaderInterface;
using System;

namespace SoftMaxPro.Readers.SettingsModel
{
    public class MaxlineFluorescencePolarizationSpectrumWavelengthSettings : MaxlineFluorescenceSpectrumWavelengthSettings
    {
        public MaxlineFluorescencePolarizationSpectrumWavelengthSettings() { }

        /// <summary>
        /// Accepts any MaxlineFluorescenceSpectrumWavelengthSettings, including the non-FP parent,
        /// unlike CopyFrom, which ignores anything that is not this type.
        /// </summary>
        public MaxlineFluorescencePolarizationSpectrumWavelengthSettings(MaxlineFluorescenceSpectrumWavelengthSettings originalObject)
            : base(originalObject)
        {
        }

        /// <summary>
        /// These four overrides mean that any code reading the limits through the base type's
        /// virtual properties gets the FP ranges for this object.
        /// </summary>
        public override int ExcitationMin
        { get { return SupportedWavelengthRanges.FpExcitationMinimum; }
            set { SupportedWavelengthRanges.FpExcitationMinimum = value; }
        }
        public override int ExcitationMax
        { get { return SupportedWavelengthRanges.FpExcitationMaximum; }
            set { SupportedWavelengthRanges.FpExcitationMaximum = value; }
        }
        public override int EmissionMin
        { get { return SupportedWavelengthRanges.FpEmissionMinimum; }
            set { SupportedWavelengthRanges.FpEmissionMinimum = value; }
        }
        public override int EmissionMax
        { get { return SupportedWavelengthRanges.FpEmissionMaximum; }
            set { SupportedWavelengthRanges.FpEmissionMaximum = value; }
        }
        #region Clone/Copy/Modify

        public override bool IsCompatibleWith(object inSettings)
        {
            // A plain spectrum settings object is rejected here even though the base alone might
            // accept it.
            if (!(inSettings is MaxlineFluorescencePolarizationSpectrumWavelengthSettings))
            {
                return false;
            }
            return base.IsCompatibleWith(inSettings);
        }

        public override void CopyFrom(object inSettings)
        {
            // An argument of any other type is ignored silently and this object stays unchanged.
            if (!(inSettings is MaxlineFluorescencePolarizationSpectrumWavelengthSettings))
            {
                return;
            }
            base.CopyFrom(inSettings);
        }

        public override IParameterBase ParameterSummary
        {
            get
            {
                // Reuses the base summary and only replaces its display name with the localized
                // string keyed by the FluorescencePolarization enum name. The base summary must be
                // a ParameterSuite for the next line to work.
                ParameterSuite summary = base.ParameterSummary as ParameterSuite;
                summary.DisplayName = ReadersCommonResourceHelper.GetString(ReadMode.FluorescencePolarization.ToString());
                return summary;
            }
        }

        #endregion


        #region Get UI Class
        public override Type GetUIClassType()
        {
            return typeof(Readers.SettingsUI.MaxlineFluorescenceSpectrumWavelengthSettingsUI);
        }
        #endregion

        #region Implementation of Serialization


        // ***********************************************
        // Serialize the non-serializable members of class
        // ***********************************************
        public override void Serialize(ISectionWriter sectionWriter)
        {
            // No fields are added, so the written layout is identical to the base's.
            base.Serialize(sectionWriter);
        }

        // ***************************************************
        // Deserialize the non-serializable members of class
        // ***************************************************
        public override bool Deserialize(ISectionReader sectionReader)
        {
            // The result is the base result, so the success semantics are the base's.
            return base.Deserialize(sectionReader);
        }
        #endregion
    }
}
