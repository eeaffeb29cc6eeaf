using GALRARIX.CommonComponents.ReaderWriter;
using GALRARIX.Utilities;
using SoftMaxPro.Readers.SettingsUI;
using SoftMaxPro.ReaderInterface;
using System.Linq;
using System.Collections.ObjectModel;
using SoftMaxPro.ReadersM5.Properties;


namespace SoftMaxPro.Readers.SettingsModel
{
    /// <summary>
    /// Settings for SpectraMaxM3 options
    /// </summary>
    public class SpectraMaxM3CuvetteSettings : SpectraMaxM3Settings
    {
        /// <summary>
        /// This is the cuvette variant of the M3 settings; the read types and combinations come
        /// from the shared cuvette generator.
        /// </summary>
        public SpectraMaxM3CuvetteSettings()
            : base()
        { 
        }

        public SpectraMaxM3CuvetteSettings(SpectraMaxM3CuvetteSettings originalObject)
            : base(originalObject)
        {
        }

        /// <summary>
        /// Marks these settings as cuvette-specific rather than plate settings.
        /// </summary>
        public override SettingsType SettingsType
        {
            get
            {
                return ReaderInterface.SettingsType.Cuvette;
            }
        }

        public override Collection<ReadType> GetSupportedReadTypes()
        {
            return CommonCuvetteSettingsGenerator.GetSupportedReadTypes();
        }

        public override Collection<ReadModeAndType> GetSupportedReadModeAndTypeCombinations()
        {
            return CommonCuvetteSettingsGenerator.GetSupportedReadModeAndTypeCombinations();
        }

        /// <summary>
        /// After the base update, bottom reads are turned off for every mode except absorbance, and
        /// luminescence also gets an integration time.
        /// </summary>
        protected override void UpdateSensitivitySettings()
        {
            base.UpdateSensitivitySettings();

            switch (this.ReadMode)
            {
                case ReadMode.Absorbance:
                {
                    break;
                }
                case ReadMode.Luminescence:
                {
                    mSensitivitySettings.IsIntegrationTimeEnabled = true;
                    mSensitivitySettings.IsReadFromBottomSupported = false;
                    break;
                }
                default:
                {
                    mSensitivitySettings.IsReadFromBottomSupported = false;
                    break;
                }
            }    
        }

        public override ParameterSuite GetSettingsParameters()
        {
            // The cast to MaxlineSettings holds through the base chain, since SpectraMaxM3Settings
            // derives from SpectraMaxM5Settings.
            return CommonCuvetteSettingsGenerator.GetSettingsParameters(this);
        }


        #region ISerializable Members

        /// <summary>
        /// Serialize the current object to the given writer
        /// </summary>
        /// <param name="sectionWriter">The writer to use for serialization</param>
        public override void Serialize(ISectionWriter sectionWriter)
        {
            // Call the base class Serialize()
            base.Serialize(sectionWriter);
        }


        /// <summary>
        /// Deserialize from the given reader and update the current object
        /// </summary>
        /// <param name="sectionReader">The reader to use for deserialization</param>
        /// <returns>True if deserialization is successful.</returns>
        /// <remarks>The derived class can also customize deserialization version. For example, the older version may not be able to 
        /// recognize new items in it. As a result, the derived class can employ a different algorithm for deserializing the older version
        /// or skip those newly added items (i.e. do not DE-serialize these items to the current object).</remarks>
        public override bool Deserialize(ISectionReader sectionReader)
        {
            return base.Deserialize(sectionReader);
        }
        #endregion
    }
}
