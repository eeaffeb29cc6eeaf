using System;
using System.Collections.Generic;
using GALRARIX.DeviceInterface;
using SoftMaxPro.ReaderInterface;

namespace SoftMaxPro.MultiModeReadersInterfaces
{
    /// <summary>
    /// A multi-mode reader driver, published as a "MultiModeReader.ReaderDevice" plug-in: the
    /// connection, status and configuration of one instrument.
    /// </summary>
    public interface IReaderDevice : IDeviceModel
    {
        event EventHandler<StatusChangedEventArgs> StatusChanged;

        bool IsSimulated { get; set; }
        string FirmwareVersion { get; }
        ReaderStatus Status { get; set; }
        string Temperature { get; }
        DrawerStatus DrawerStatus { get; }
        bool CanStartRead { get; }
        bool IsOnline { get; }
        string CommPort { get; }

        /// <summary>
        /// Name under which the device's instrument descriptor plug-ins are registered.
        /// </summary>
        string GetUniqueName();
        IEnumerable<IInstrumentDescriptor> GetSupportedDevices();
        bool Initialize(string communicationName);
        void UninitializeDevice();
        object GetReaderConfigUI();
        bool ApplyReaderConfig(object configUI);
        IInternalReaderCommandsList GetCommandsList();
    }

    /// <summary>
    /// Builds the read, settings and general parts of a reader model for a device; published as a
    /// plug-in under the instrument's name.
    /// </summary>
    public interface IReaderClassesFactory
    {
        IRead GenerateRead(IReaderDevice device);
        IReadSettings GenerateSettings(IReaderDevice device);
        IReaderModelGeneral GenerateModel(IReaderDevice device);
        bool IsCartridgeSupported(string cartridge);
    }

    /// <summary>
    /// Runs reads and instrument commands and raises the read events.
    /// </summary>
    public interface IRead
    {
        event EventHandler<StartReadEventArgs> ReaderStarted;
        event EventHandler ReadCompleted;
        event EventHandler<DataReadyEventArgs> DataReady;
        event EventHandler<TemperatureChangedEventArgs> TemperatureChanged;
        event EventHandler<ReaderMessageEventArgs> ReaderMessage;
        event EventHandler<ReaderMessageEventArgs> ConfirmReaderMessage;
        event EventHandler<ReaderModelChangedEventArgs> ReaderModelChanged;
        event EventHandler<CalibrationCompleteEventArgs> CalibrationCompleteEvent;
        event EventHandler<DiagnosticsModeEventArgs> DiagnosticsModeChanged;

        string LastErrorMessage { get; }
        CommandResponse ExecuteCommand(DeviceCommand command, object parameters);
        double GetMaximumTemperature();
        double GetMinimumTemperature();
        object GetReaderCalibrationUI();
        void SetSimulatedReadRunTime(int runTimeInMilliseconds);
        IReadSpaceRequirements GetReadSpaceRequirements(ReaderSettingsBase settings);
        bool IsReaderSettingsCompatibleForRead(ReaderSettingsBase readerSettings);
        void SetReaderSettings(ReaderSettingsBase settingsBase);
    }

    /// <summary>
    /// Creates, converts and edits the reader settings of a device.
    /// </summary>
    public interface IReadSettings
    {
        IEnumerable<IReaderSettingsFactory> GetSettingsFactories();
        ReaderSettingsBase GenerateReadSettings();
        ReaderSettingsBase GetReaderSettings();
        ReaderSettingsUIWrapper GetReaderSettingsUI(ReaderSettingsBase readerSettingsToModify);
        ReaderSettingsUIWrapper GetReaderSettingsUI(ReaderSettingsBase readerSettingsToModify, IPlateInfo info);
        bool ImportPlateType(string fileName);
        void OneTimeIntialize();
        ReaderSettingsBase ConvertFromReaderSettings5X(IReaderSettings5x settings5X);
    }

    /// <summary>
    /// General facts about a reader model.
    /// </summary>
    public interface IReaderModelGeneral
    {
        Uri GetReaderConnectedImageUri();
    }
}
