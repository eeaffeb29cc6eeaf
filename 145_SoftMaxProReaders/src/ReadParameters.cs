/*
 * Carries the settings of one read as plain settable properties with no logic or checks: mode,
 * type, expected data sets and wavelengths, settings type, and row, column and start-column
 * counts; unset values keep their type's default.
 */
using SoftMaxPro.ReaderInterface;

namespace SoftMaxPro.Readers
{
    public class ReadParameters
    {
        public ReadMode ReadMode
        {
            get;
            set;
        }

        public ReadType ReadType
        {
            get;
            set;
        }

        public int ExpectedNumberOfDataSets
        {
            get;
            set;
        }

        public int NumberOfWavelengths
        {
            get;
            set;
        }

        public SettingsType SettingsType
        {
            get;
            set;
        }

        public int NumberOfColumns
        {
            get;
            set;
        }

        public int NumberOfRows
        {
            get;
            set;
        }

        public int StartColumn
        {
            get;
            set;
        }
    }
}
