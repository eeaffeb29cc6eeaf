using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using GALRARIX.CommonComponents.PlateUtility;
using GALRARIX.Utilities;
using SoftMaxPro.ReaderInterface.ExternalDataSupport;

namespace SoftMaxPro.ReaderInterface
{
    /// <summary>
    /// Extension methods that forward to IReaderSettingBaseVersion2 when the settings object implements it.
    /// </summary>
    public static class ReaderSettingsDerivedExtensions
    {
        /// <summary>
        /// True if the settings do not implement IReaderSettingBaseVersion2 or use a plate for the read.
        /// </summary>
        /// <param name="readerSettingsBase"></param>
        /// <returns></returns>
        public static bool IsPlateUsedForRead(this ReaderSettingsBase readerSettingsBase)
        {
            // With `as`, a null argument or settings that lack the interface give null instead of
            // throwing.
            var iFace = readerSettingsBase as IReaderSettingBaseVersion2;
            // Defaults to true: settings without IReaderSettingBaseVersion2, or a null argument,
            // are treated as using a plate.
            return iFace == null || iFace.IsPlateUsedForRead();
        }
        /// <summary>
        /// True if a measurement list is available.
        /// </summary>
        /// <param name="readerSettingsBase"></param>
        /// <returns></returns>
        public static bool IsMeasurementListAvailable(this ReaderSettingsBase readerSettingsBase)
        {
            var iFace = readerSettingsBase as IReaderSettingBaseVersion2;
            // Defaults to false when the interface is absent, including for a null argument.
            return iFace != null && iFace.IsMeasurementListAvailable();
        }

        /// <summary>
        /// True if saving is required before a data operation.
        /// </summary>
        /// <param name="readerSettingsBase"></param>
        /// <returns></returns>
        public static bool IsSaveBeforeDataOperationRequired(this ReaderSettingsBase readerSettingsBase)
        {
            var iFace = readerSettingsBase as IReaderSettingBaseVersion2;
            // Defaults to false: saving is not required unless the settings say so.
            return iFace != null && iFace.IsSaveBeforeDataOperationRequired();
        }

        /// <summary>
        /// True if the settings allow an offline read.
        /// </summary>
        /// <param name="readerSettingsBase"></param>
        /// <returns></returns>
        public static bool IsOfflineReadCapable(this ReaderSettingsBase readerSettingsBase)
        {
            var iFace = readerSettingsBase as IReaderSettingBaseVersion2;
            // Defaults to false, so older settings are never read offline.
            return iFace != null && iFace.IsOfflineReadCapable();
        }

        /// <summary>
        /// Gets the zoom well control, or null.
        /// </summary>
        /// <param name="readerSettingsBase"></param>
        /// <returns></returns>
        public static IZoomWellControl GetZoomWellControl(this ReaderSettingsBase readerSettingsBase, IPlateInfo info)
        {
            var iFace = readerSettingsBase as IReaderSettingBaseVersion2;
            if (iFace != null)
            {
                return iFace.GetZoomWellControl(info);
            }
            // Null means the settings offer no zoom well control. Callers must check for null.
            return null;
        }

        /// <summary>
        /// True if a zoom well control is available.
        /// </summary>
        /// <param name="readerSettingsBase"></param>
        /// <returns></returns>
        public static bool IsZoomWellControlAvailable(this ReaderSettingsBase readerSettingsBase)
        {
            var iFace = readerSettingsBase as IReaderSettingBaseVersion2;
            // Defaults to false when the interface is absent.
            return iFace != null && iFace.IsZoomWellControlAvailable();
        }

        /// <summary>
        /// Gets the reader data operations, or null.
        /// </summary>
        /// <param name="readerSettingsBase"></param>
        /// <returns></returns>
        public static IReaderDataOperations GetReaderDataOperationsInterface(this ReaderSettingsBase readerSettingsBase)
        {
            var iFace = readerSettingsBase as IReaderSettingBaseVersion2;
            if (iFace != null)
            {
                return iFace.GetReaderDataOperationsInterface();
            }
            // Null means the settings offer no reader data operations.
            return null;
        }

        /// <summary>
        /// Gets the plate data operations, or null.
        /// </summary>
        /// <param name="readerSettingsBase"></param>
        /// <returns></returns>
        public static IExternalOperations GetPlateDataOperations(this ReaderSettingsBase readerSettingsBase)
        {
            var iFace = readerSettingsBase as IReaderSettingBaseVersion2;
            if (iFace != null)
            {
                return iFace.GetPlateDataOperations();
            }
            // Null means the settings offer no plate data operations.
            return null;
        }

        /// <summary>
        /// Gets the label name of the measurement choice, or null.
        /// </summary>
        /// <param name="readerSettingsBase"></param>
        /// <returns></returns>
        public static String MeasurementChoiceLabelName(this ReaderSettingsBase readerSettingsBase)
        {
            var iFace = readerSettingsBase as IReaderSettingBaseVersion2;
            if (iFace != null)
            {
                return iFace.MeasurementChoiceLabelName();
            }
            // Null, not empty, when the interface is absent.
            return null;
        }

        /// <summary>
        /// Gets the measurements, or an empty collection.
        /// </summary>
        /// <param name="readerSettingsBase"></param>
        /// <returns></returns>
        public static IEnumerable<IReaderAccessorProperties> Measurements(this ReaderSettingsBase readerSettingsBase)
        {
            var iFace = readerSettingsBase as IReaderSettingBaseVersion2;
            if (iFace != null)
            {
                return iFace.Measurements();
            }
            // Returns a new empty collection instead of null, so callers can always enumerate the
            // result.
            return new Collection<IReaderAccessorProperties>();
        }

    }
}
