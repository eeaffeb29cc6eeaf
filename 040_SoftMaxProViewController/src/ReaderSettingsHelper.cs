using System.Collections.Generic;
using System.Linq;
using SoftMaxPro.ReaderInterface;

namespace SoftMaxPro.ViewController
{
    /// <summary>
    /// Class provides helper events for Reader Settings operations
    /// </summary>
    public static class ReaderSettingsHelper
    {
        /// <summary>
        /// Check to see if the ReaderSettings prefect the IReaderSettingBase Version 2
        /// </summary>
        /// <param name="readerSettings"></param>
        /// <returns></returns>
        public static bool IsConfiguredForExternalMeasurements(this ReaderSettingsBase readerSettings)
        {
            // Only settings that implement IReaderSettingBaseVersion2 expose a measurement list.
            // Any other settings always report false.
            if (readerSettings as IReaderSettingBaseVersion2 != null)
            {
                return (readerSettings as IReaderSettingBaseVersion2).IsMeasurementListAvailable();
            }
            return false;
        }

        /// <summary>
        /// Get the Accessor External Measurement Display Name for a specific accessor name
        /// </summary>
        /// <param name="readerSettings"></param>
        /// <param name="accessorName"></param>
        /// <returns></returns>
        internal static string GetExternalMeasurementDisplayNameForAccessorName(this ReaderSettingsBase readerSettings, string accessorName)
        {
            var readerSettingsLatest = readerSettings as IReaderSettingBaseVersion2;
            if (readerSettingsLatest != null)
            {
                // Null comes back when the settings are not version 2, the name is null or empty,
                // or no measurement matches.
                if (string.IsNullOrEmpty(accessorName))
                    return null;

                // Matching ignores case. SingleOrDefault throws if two measurements match, so
                // accessor names must be unique ignoring case. Every measurement's Accessor is
                // dereferenced here and must be non-null.
                var measurement = readerSettingsLatest.Measurements().SingleOrDefault((measurement1) => measurement1.Accessor.AccessorName.Equals(accessorName, System.StringComparison.OrdinalIgnoreCase));
                if (measurement != null)
                {
                    return measurement.Accessor.DisplayName;
                }
            }

            return null;
        }

        /// <summary>
        /// Get the external measurement accessorname for a specific display name
        /// </summary>
        /// <param name="readerSettings"></param>
        /// <param name="displayName"></param>
        /// <returns></returns>
        internal static string GetExternalMeasurementAccessorNameForDisplayName(this ReaderSettingsBase readerSettings, string displayName)
        {
            var readerSettingsLatest = readerSettings as IReaderSettingBaseVersion2;
            if (readerSettingsLatest != null)
            {
                if (string.IsNullOrEmpty(displayName))
                    return null;

                // Same rules as the accessor-name lookup: display names must be unique ignoring
                // case, and each Accessor must be non-null.
                var measurement = readerSettingsLatest.Measurements().SingleOrDefault((measurement1) => measurement1.Accessor.DisplayName.Equals(displayName, System.StringComparison.OrdinalIgnoreCase));
                if (measurement != null)
                {
                    return measurement.Accessor.AccessorName;
                }
            }

            return null;
        }

        /// <summary>
        /// Get the list of reader accessors that are selected.
        /// </summary>
        /// <param name="readerSettings">Reader setting for the current selected reader.</param>
        /// <returns>Enumerable of reader accessors selected by the user.</returns>
        public static IEnumerable<IReaderAccessor> GetSelectedAccessors(this ReaderSettingsBase readerSettings)
        {
            // Returns null, not an empty sequence, when the settings are not version 2, no list is
            // available, or the list is empty. Callers must check for null.
            var readerSettingsLatest = readerSettings as IReaderSettingBaseVersion2;
            if (readerSettingsLatest != null)
            {
                if (readerSettingsLatest.IsMeasurementListAvailable())
                {
                    var measurements = readerSettingsLatest.Measurements();
                    if (measurements != null && measurements.Count() > 0)
                    {
                        // Deferred LINQ: selection state is read when the caller enumerates the
                        // result, not when this method returns. Entries with a null Accessor are
                        // skipped.
                        var selectedMeasurements = measurements.Where((measurement) => measurement.IsAccessorSelected && measurement.Accessor != null);
                        var accessors = selectedMeasurements.Select((accessorProperty) => accessorProperty.Accessor);
                        return accessors;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Check to see if a specified experimenet name is valid
        /// </summary>
        /// <param name="readerSettings"></param>
        /// <param name="name"></param>
        /// <param name="errorMessage"></param>
        /// <returns></returns>
        public static bool IsExperimentNameValid(this ReaderSettingsBase readerSettings, string name, out string errorMessage)
        {
            // Names count as valid unless a data-operations interface exists and rejects them. On
            // rejection, errorMessage carries that interface's message.
            var readerSettingsLatest = readerSettings as IReaderSettingBaseVersion2;
            if (readerSettingsLatest != null)
            {
                var readerDataOperationsInterface = readerSettingsLatest.GetReaderDataOperationsInterface();
                if (readerDataOperationsInterface != null)
                {
                    if (!readerDataOperationsInterface.IsNameValidForDataOperation(name, out errorMessage))
                    {
                        return false;
                    }
                }
            }
            errorMessage = string.Empty;
            return true;
        }

        /// <summary>
        /// Check to see if a specified plate name is valid
        /// </summary>
        /// <param name="readerSettings"></param>
        /// <param name="name"></param>
        /// <param name="errorMessage"></param>
        /// <returns></returns>
        public static bool IsPlateNameValid(this ReaderSettingsBase readerSettings, string name, out string errorMessage)
        {
            // Plate names go through the same data-operations name check as experiment names.
            var readerSettingsLatest = readerSettings as IReaderSettingBaseVersion2;
            if (readerSettingsLatest != null)
            {
                var readerDataOperationsInterface = readerSettingsLatest.GetReaderDataOperationsInterface();
                if (readerDataOperationsInterface != null)
                {
                    if (!readerDataOperationsInterface.IsNameValidForDataOperation(name, out errorMessage))
                    {
                        return false;
                    }
                }
            }
            errorMessage = string.Empty;
            return true;
        }

        /// <summary>
        /// Get permission if Data Operations are allowed during read
        /// </summary>
        /// <param name="readerSettings"></param>
        /// <returns></returns>
        public static bool IsDataOperationAllowedDuringRead(this ReaderSettingsBase readerSettings)
        {
            // Defaults to allowed when the settings are not version 2 or expose no data-operations
            // interface.
            var readerSettingsLatest = readerSettings as IReaderSettingBaseVersion2;
            if (readerSettingsLatest != null)
            {
                var readerDataOperationsInterface = readerSettingsLatest.GetReaderDataOperationsInterface();
                if (readerDataOperationsInterface != null)
                {
                    return readerDataOperationsInterface.IsDataOperationsAllowedDuringRead();
                }
            }
            return true;
        }
    }
}
