using System;
using System.Collections.Generic;
using System.Reflection;
using GALRARIX.DeviceInterface;

namespace SoftMaxPro.ReaderInterface
{
    /// <summary>
    /// A reader driver as the application sees it; ReaderModelBase implements it.
    /// </summary>
    public interface IReaderModel : IDeviceModel
    {
        event EventHandler<StartReadEventArgs> ReaderStarted;
        event EventHandler ReadCompleted;
        event EventHandler<DataReadyEventArgs> DataReady;
        event EventHandler<StatusChangedEventArgs> StatusChanged;
        event EventHandler<TemperatureChangedEventArgs> TemperatureChanged;
        event EventHandler<DiagnosticsModeEventArgs> DiagnosticsModeChanged;
        event EventHandler<TemperatureControlChangedEventArgs> TemperatureControlChanged;
        event EventHandler<ReaderMessageEventArgs> ReaderMessage;
        event EventHandler<ReaderMessageEventArgs> ConfirmReaderMessage;
        event EventHandler<ReaderModelChangedEventArgs> ReaderModelChanged;
        event EventHandler<CalibrationCompleteEventArgs> CalibrationCompleteEvent;

        bool IsSimulated { get; set; }
        string FirmwareVersion { get; }
        Assembly ReaderAssembly { get; }
        string LastErrorMessage { get; }
        IEnumerable<IReaderSettingsFactory> GetSettingsFactories();
        ReaderStatus Status { get; }
        string Temperature { get; }
        bool Initialize(Communication communication);
        bool Initialize(string communicationName);
        CommandResponse ExecuteCommand(DeviceCommand command, object parameters);
        Uri GetReaderConnectedImageUri();
        DrawerStatus DrawerStatus { get; }
        double GetMinimumTemperature();
        double GetMaximumTemperature();
        ReaderSettingsBase NewReaderSettings(SettingsType settingsType);
        ReaderSettingsBase GetReaderSettings();
        void SetReaderSettings(ReaderSettingsBase inReaderSettings);
        ReaderSettingsUIWrapper GetReaderSettingsUI(ReaderSettingsBase readerSettingsToModify);
        bool IsReaderSettingsCompatibleForRead(ReaderSettingsBase readerSettings);
        object GetReaderConfigUI();
        object GetReaderCalibrationUI();
        bool ApplyReaderConfig(object configUI);
        bool ImportPlateType(string fileName);
        void SetSimulatedReadRunTime(int runTimeInMilliseconds);
        IInternalReaderCommandsList GetCommandsList();
    }

    /// <summary>
    /// Reader models that take plate information for their settings UI and tell their disk space needs.
    /// </summary>
    public interface IReaderModelVersion2 : IReaderModel
    {
        bool CanStartRead { get; }
        bool IsOnline { get; }
        ReaderSettingsUIWrapper GetReaderSettingsUI(ReaderSettingsBase readerSettingsToModify, IPlateInfo info);
        IReadSpaceRequirements ReadSpaceRequirements(ReaderSettingsBase settings);
        void OneTimeIntialize();
    }

    /// <summary>
    /// Reader models with an external drawer button and a GxP instrument lock.
    /// </summary>
    public interface IReaderModelVersion3 : IReaderModelVersion2
    {
        bool CanCloseDrawerWithExternalButton { get; }
        bool CanGxPLockInstrument { get; }
        bool InstrumentGxPLocked { get; set; }
    }

    /// <summary>
    /// Converts settings of the 5.x generation into settings of the reader model.
    /// </summary>
    public interface IReaderSettings5XConverter
    {
        ReaderSettingsBase ConvertFromReaderSettings5X(IReaderSettings5x settings5X);
    }

    /// <summary>
    /// Free disk space a read needs: below the minimum a read is refused, below the warning level the user is asked.
    /// </summary>
    public interface IReadSpaceRequirements
    {
        int MinSpaceRequiredInMB { get; }
        int WarningSpaceRequiredInMB { get; }
    }

    /// <summary>
    /// Identifies the document, plate and experiment a plate's data belongs to.
    /// </summary>
    public interface IPlateInfo
    {
        string DocumentName { get; }
        string DocumentPath { get; }
        string PlateName { get; }
        string PlateID { get; }
        string ExperimentName { get; }
        string ExperimentID { get; }
        bool PlateHasData { get; }
    }
}
