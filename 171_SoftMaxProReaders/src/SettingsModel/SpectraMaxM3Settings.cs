using GALRARIX.CommonComponents.ReaderWriter;
using GALRARIX.Utilities;
using SoftMaxPro.Readers.SettingsUI;
using SoftMaxPro.ReaderInterface;
using System.Collections.ObjectModel;

namespace SoftMaxPro.Readers.SettingsModel
{ 
	/// <summary>
    /// Settings for SpectraM3 options
    /// </summary>
    public class SpectraMaxM3Settings : SpectraMaxM5Settings
    {
        public SpectraMaxM3Settings()
            : base()
        { }

        public SpectraMaxM3Settings(SpectraMaxM3Settings originalObject)
            : base(originalObject)
        { }

        /// <summary>
        /// M3 drops time-resolved and polarization from the M5 set, keeping absorbance,
        /// fluorescence and luminescence.
        /// </summary>
        public override Collection<ReadMode> GetSupportedReadModes()
        {
            return new Collection<ReadMode>
                {
                    ReadMode.Absorbance, ReadMode.Fluorescence, ReadMode.Luminescence
                };
        }

        /// <summary>
        /// Each of the three modes allows endpoint, kinetic, spectrum and well-scan reads,
        /// giving 12 combinations.
        /// </summary>
        public override Collection<ReadModeAndType> GetSupportedReadModeAndTypeCombinations()
        {
            return new Collection<ReadModeAndType>
                {
                    new ReadModeAndType(ReadMode.Absorbance, ReadType.Endpoint),
                    new ReadModeAndType(ReadMode.Absorbance, ReadType.Kinetic),
                    new ReadModeAndType(ReadMode.Absorbance, ReadType.Spectrum),
                    new ReadModeAndType(ReadMode.Absorbance, ReadType.WellScan),
                    new ReadModeAndType(ReadMode.Fluorescence, ReadType.Endpoint),
                    new ReadModeAndType(ReadMode.Fluorescence, ReadType.Kinetic),
                    new ReadModeAndType(ReadMode.Fluorescence, ReadType.Spectrum),
                    new ReadModeAndType(ReadMode.Fluorescence, ReadType.WellScan),
                    new ReadModeAndType(ReadMode.Luminescence, ReadType.Endpoint),
                    new ReadModeAndType(ReadMode.Luminescence, ReadType.Kinetic),
                    new ReadModeAndType(ReadMode.Luminescence, ReadType.Spectrum),
                    new ReadModeAndType(ReadMode.Luminescence, ReadType.WellScan)
                };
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
