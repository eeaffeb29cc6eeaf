using GALRARIX.Utilities;
using SoftMaxPro.ReaderInterface;
using System.Collections.ObjectModel;

namespace SoftMaxPro.Readers.SettingsModel
{
    public static class CommonPlateSettingsGenerator
    {

        /// <summary>
        /// Plate readers support all four modes.
        /// </summary>
        public static Collection<ReadMode> GetSupportedReadModes()
        {
            return new Collection<ReadMode>()
            {
               ReadMode.Read,
               ReadMode.Auto,
               ReadMode.Shake,
               ReadMode.Stir  
            };
        }

        /// <summary>
        /// ReadWell is supported for plates only; the cuvette list does not include it.
        /// </summary>
        public static Collection<ReadType> GetSupportedReadTypes()
        {
            return new Collection<ReadType>()
            {
                ReadType.Endpoint,
                ReadType.Kinetic,
                ReadType.Spectrum,
                ReadType.ReadWell
            };
        }

        /// <summary>
        /// Every mode is paired with every type, which gives 4 x 4 = 16 entries.
        /// </summary>
        public static Collection<ReadModeAndType> GetSupportedReadModeAndTypeCombinations()
        {
            return new Collection<ReadModeAndType>()
            {
                 new ReadModeAndType(ReadMode.Read, ReadType.Endpoint),
                 new ReadModeAndType(ReadMode.Read, ReadType.Kinetic),
                 new ReadModeAndType(ReadMode.Read, ReadType.Spectrum),
                 new ReadModeAndType(ReadMode.Read, ReadType.ReadWell),
                 new ReadModeAndType(ReadMode.Auto, ReadType.Endpoint),
                 new ReadModeAndType(ReadMode.Auto, ReadType.Kinetic),
                 new ReadModeAndType(ReadMode.Auto, ReadType.Spectrum),
                 new ReadModeAndType(ReadMode.Auto, ReadType.ReadWell),
                 new ReadModeAndType(ReadMode.Shake, ReadType.Endpoint),
                 new ReadModeAndType(ReadMode.Shake, ReadType.Kinetic),
                 new ReadModeAndType(ReadMode.Shake, ReadType.Spectrum),
                 new ReadModeAndType(ReadMode.Shake, ReadType.ReadWell),
                 new ReadModeAndType(ReadMode.Stir, ReadType.Endpoint),
                 new ReadModeAndType(ReadMode.Stir, ReadType.Kinetic),
                 new ReadModeAndType(ReadMode.Stir, ReadType.Spectrum),
                 new ReadModeAndType(ReadMode.Stir, ReadType.ReadWell)
            };
        }
    }
}
