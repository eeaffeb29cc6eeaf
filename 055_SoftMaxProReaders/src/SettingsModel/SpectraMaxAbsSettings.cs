namespace SoftMaxPro.Readers.SettingsModel
{
    using GALRARIX.CommonComponents.ReaderWriter;

    /// <summary>
    /// The model settings for SpectraMax ABS.
    /// </summary>
    public class SpectraMaxAbsSettings : SpectraMax190Settings
    {
        /// <summary>
        /// Gets the minimum absorbance wavelength available for this specific model.
        /// </summary>
        public override int MinWavelength => 340;

        /// <summary>
        /// Gets the maximum absorbance wavelength available for this specific model.
        /// </summary>
        public override int MaxWavelength => 850;

        /// <summary>
        /// Initializes a new instance of the <see cref="SpectraMaxAbsSettings"/> class.
        /// </summary>
        public SpectraMaxAbsSettings()
        {
            InitializeReaderFeatures();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SpectraMaxAbsSettings"/> class.
        /// </summary>
        /// <param name="originalObject">
        /// The original object.
        /// </param>
        public SpectraMaxAbsSettings(SpectraMaxAbsSettings originalObject)
            : base(originalObject)
        {
            InitializeReaderFeatures();
        }

        /// <summary>
        /// Set the reader-specific settings defaults.
        /// </summary>
        private void InitializeReaderFeatures()
        {
            // The ABS has no path check. Both constructors set this so copies keep the
            // restriction.
            IsPathCheckSupported = false;
        }

        /// <summary>
        /// Check if this setting is compatible with a specific setting.
        /// </summary>
        /// <param name="inSettings">
        /// The in settings.
        /// </param>
        /// <returns>
        /// True if compatible
        /// </returns>
        public override bool IsCompatibleWith(object inSettings)
        {
            // Settings that use path check are incompatible with this model, because it turns path
            // check support off.
            if (inSettings is MaxlineSettings maxlineInSettings && !IsPathCheckSupported && maxlineInSettings.IsPathCheckUsed)
            {
                return false;
            }

            return base.IsCompatibleWith(inSettings);
        }

        /// <summary>
        /// Copies the settings from the specified object.
        /// </summary>
        /// <param name="inSettings">
        /// The settings to copy from.
        /// </param>
        public override void CopyFrom(object inSettings)
        {
            base.CopyFrom(inSettings);
            // After copying, path check is cleared so that copied settings never ask for a feature
            // this reader lacks.
            PathCheckSettings.IsPathCheckSelected = false;
        }

        public override void Serialize(ISectionWriter sectionWriter)
        {
            base.Serialize(sectionWriter);
        }

        public override bool Deserialize(ISectionReader sectionReader)
        {
            return base.Deserialize(sectionReader);
        }
    }
}
