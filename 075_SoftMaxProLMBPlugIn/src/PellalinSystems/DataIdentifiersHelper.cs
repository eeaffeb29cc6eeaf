/*
 * Holds one process-wide IDataIdentifiers that callers can replace. The getter falls back to a
 * shared default DataIdentifiers whenever no replacement is set, so assigning null restores the
 * default prefixes.
 */
using GALRARIX.ImagingDeviceInterface;
using SoftMaxPro.LMBPlugIn.Settings;
using SoftMaxPro.ReaderInterface;

namespace SoftMaxPro.LMBPlugIn.PellalinSystems
{
    internal static class DataIdentifiersHelper
    {
        private static IDataIdentifiers s_currentDataIdentifiers;

        private static IDataIdentifiers s_defaultDataIdentifiers = new DataIdentifiers();

        internal static IDataIdentifiers DataIdentifiers
        {
            get { return s_currentDataIdentifiers ?? s_defaultDataIdentifiers; }
            set { s_currentDataIdentifiers = value; }
        }
    }
}
