using GALRARIX.CommonComponents.ReaderWriter;
using GALRARIX.Utilities;
using SoftMaxPro.Readers.SettingsUI;
using SoftMaxPro.ReaderInterface;
using System.Linq;
using System.Collections.ObjectModel;

namespace SoftMaxPro.Readers.SettingsModel
{
    /// <summary>
    /// Settings for SpectraMaxM5 options
    /// </summary>
    public class SpectraMaxM5CuvetteSettings : SpectraMaxM5Settings
    {
        /// <summary>
        /// This is the cuvette variant of the M5 settings.
        /// </summary>
        public SpectraMaxM5CuvetteSettings()
            : base()
        { 
        }

        public SpectraMaxM5CuvetteSettings(SpectraMaxM5CuvetteSettings originalObject)
            : base(originalObject)
        {
        }

        public override SettingsType SettingsType
        {
            get
            {
                return ReaderInterface.SettingsType.Cuvette;
            }
        }

        /// <summary>
        /// The cuvette port offers only absorbance, fluorescence and luminescence.
        /// </summary>
        public override Collection<ReadMode> GetSupportedReadModes()
        {
            return new Collection<ReadMode>
                {
                    ReadMode.Absorbance, ReadMode.Fluorescence, ReadMode.Luminescence
                };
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
        /// Bottom reads are disabled for every mode except absorbance; luminescence also enables an
        /// integration time.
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
