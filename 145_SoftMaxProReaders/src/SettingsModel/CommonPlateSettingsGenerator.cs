/*
 * Lists the read modes, read types and mode/type pairs offered for plate reads. Each call builds a
 * new collection, so changes made by a caller do not carry over to later calls. Compared with the
 * cuvette lists, plate reads add TimeResolved to the modes and WellScan to the types.
 */
using GALRARIX.Utilities;
using SoftMaxPro.ReaderInterface;
using System.Collections.ObjectModel;

namespace SoftMaxPro.Readers.SettingsModel
{
    public static class CommonPlateSettingsGenerator
    {

        public static Collection<ReadMode> GetSupportedReadModes()
        {
            return new Collection<ReadMode>()
            {
               ReadMode.Absorbance,
               ReadMode.Fluorescence,
               ReadMode.Luminescence,
               ReadMode.TimeResolved  
            };
        }

        public static Collection<ReadType> GetSupportedReadTypes()
        {
            return new Collection<ReadType>()
            {
                ReadType.Endpoint,
                ReadType.Kinetic,
                ReadType.Spectrum,
                ReadType.WellScan
            };
        }

        /// <summary>
        /// Sixteen pairs, grouped by mode: each of the four modes combined with each of the four
        /// types.
        /// </summary>
        public static Collection<ReadModeAndType> GetSupportedReadModeAndTypeCombinations()
        {
            return new Collection<ReadModeAndType>()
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
                 new ReadModeAndType(ReadMode.TimeResolved, ReadType.WellScan)
            };
        }
    }
}
