/*
 * Extends IMultimodeSettings with refresh calls and the reader the settings are tied to. It adds
 * instrument and measuring unit identity, injector details, plate barcode, supported techniques
 * and conversion error state.
 */
using System.Collections.Generic;
using SoftMaxPro.ParadigmPlugIn;
using Apex.Extensibility.Interfaces;

namespace SoftMaxPro.ParadigmPlugIn.Settings
{
    public interface IParadigmFilterMaxReaderSettings : IMultimodeSettings
    {
        void UpdatePmtSettingsVisibility();
        void UpdateCustomParameters();
        /// <summary>
        /// Takes the reader as an argument so that runtime parameters can be updated against it.
        /// </summary>
        void UpdateRunTimeParameters(IMultiModeReader reader);
        IDictionary<string, object> GetReaderAccessorParameters();

        IParadigmFilterMaxReader ParadigmReader { get; set; }
        string UsedInstrumentName { get; }
        string UsedInstrumentSerialNumber { get; }
        string UsedMeasuringUnitName { get; }
        string UsedMeasuringUnitSerialNumber { get; }

        string InjectorSerialNumber { get; set; }
        /// <summary>
        /// A string rather than a number, like the other injector fields beside it.
        /// </summary>
        string NumberOfInjectors { get; set; }
        string InjectorCountProperties { get; set; }

        string PlateBarcode { get; set; }

        MeasureTech[] SupportedMethods { get; set; }

        bool IsLoadedFromDisk { get; set; }

        void SetMethod(MeasureTech measureTech);

        /// <summary>
        /// Paired with the bool GetConvertErrorOccured; despite the Get prefix, both are plain
        /// settable properties.
        /// </summary>
        string GetConvertErrors { get; set; } 

        bool GetConvertErrorOccured { get; set; }

        void UpdateSettings();
    }
}
