/*
 * Reader settings that take everything from SpectraMaxM5Settings except the supported lists. Read
 * modes are narrowed to absorbance, fluorescence, luminescence and time-resolved, which drops
 * fluorescence polarization. The mode and read type pairs are spelled out here instead of coming
 * from the shared generator. Construction, kinetic interval setup and serialization all run
 * through the M5 base.
 */
using GALRARIX.CommonComponents.ReaderWriter;
using SoftMaxPro.ReaderInterface;
using System.Collections.ObjectModel;

namespace SoftMaxPro.Readers.SettingsModel
{
    public class SpectraMaxM4Settings : SpectraMaxM5Settings
    {
        public SpectraMaxM4Settings()
        {
        }

        /// <summary>
        /// Copying goes through the M5 copy constructor, which also reinstalls the M5 minimum
        /// kinetic interval models on the copy.
        /// </summary>
        public SpectraMaxM4Settings(SpectraMaxM4Settings originalObject)
            : base(originalObject)
        {
        }

        public override Collection<ReadMode> GetSupportedReadModes()
        {
            return new Collection<ReadMode> { ReadMode.Absorbance, ReadMode.Fluorescence, ReadMode.Luminescence, ReadMode.TimeResolved };
        }

        public override Collection<ReadModeAndType> GetSupportedReadModeAndTypeCombinations()
        {
            // Each of the four modes is paired with endpoint, kinetic, spectrum and well scan,
            // giving sixteen entries. No fluorescence polarization pairs appear, which matches the
            // read mode list above.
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
                new ReadModeAndType(ReadMode.Luminescence, ReadType.WellScan),

                new ReadModeAndType(ReadMode.TimeResolved, ReadType.Endpoint),
                new ReadModeAndType(ReadMode.TimeResolved, ReadType.Kinetic),
                new ReadModeAndType(ReadMode.TimeResolved, ReadType.Spectrum),
                new ReadModeAndType(ReadMode.TimeResolved, ReadType.WellScan),
            };
        }

        /// <summary>
        /// Nothing is added to the stored form, so these settings write and read exactly as the M5
        /// base does.
        /// </summary>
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
