/*
 * Combines the many reader settings interfaces into one settings contract for this reader. It adds
 * plate information and simulation and auto-PMT flags, plus setters that push sensitivity, method,
 * automix, read area, wavelength, bandwidth and integration timing into the settings. It also has
 * operations for plate library access, microplate import, image analysis reset and an image setup
 * validity check.
 */
#region Using Directives

using System;
using Apex.Extensibility.Interfaces;
using GALRARIX.CommonComponents.ReaderWriter;
using SoftMaxPro.ParadigmPlugIn;
using SoftMaxPro.ParadigmPlugIn.Settings;
using SoftMaxPro.PlateLibrary;
using SoftMaxPro.ReaderInterface;
using SoftMaxPro.Readers.SettingsModel;

#endregion Using Directives

namespace SoftMaxPro.LMBPlugIn
{
    public interface ILMBSettings : IParadigmSettings, IParadigmFilterMaxReaderSettings, IMultimodeSettings,
        IMaxlineSettings, ISMPReaderSettings, ReaderSettingsBase, ICloneable, ISettingsCompatibility,
        ISerializableObject, IReaderExportHeaders, IReaderSettingBaseVersion3, IReaderSettingBaseVersion2
    {
        IPlateInfo PlateInfo { get; set; }

        bool IsSimulated { get; }

        bool IsAutoPMTSupported { get; }

        void UpdatePmtGainOptions();

        void SetCalibratedInterval(CalibrationIntervalType intervalType);

        void UpdateSensitivitySettings();

        void AssignSensitivitySettings(MaxlineSensitivitySettings settings);

        void SetSelectedMethod(MeasureTech method);

        void SetAutomixSettings(AutomixSettings automixSettings);

        MicroplateLibrary GetPlateLibrary();

        void SetReadAreaSettings(ReadAreaSettings readArea);

        void AutoImportMicroplate();

        void SetWavelengthSettings(WavelengthSettings wavelengthSettings);

        /// <summary>
        /// Takes an untyped object, so the argument must be of whatever type the implementation
        /// expects.
        /// </summary>
        void SetBandwidthSettings(object wavelengthSettings);

        /// <summary>
        /// Takes its source values from another IMaxlineSettings instance rather than from
        /// individual values.
        /// </summary>
        void SetTuneSpectrumAbsorbanceWavelenghtValues(IMaxlineSettings maxlineSettings);

        void SetIntegrationStartTime(double time);

        void SetIntegrationEndTime(double time);

        void ResetImageAnalysis();

        int OriginalVersion { get; }

        bool IsImageSetupValidForRead();
    }
}
