/*
 * Device-level model of a reader, built on IReaderDevice. It covers the cartridge pool and keeper
 * cartridges, detection methods, online status, firmware and serial queries, temperature setting
 * and limits, drawers, locking, firmware update and filter carriers. Many members match
 * IParadigmReader and IMultiModeReader in purpose but differ in name or shape, such as
 * GetSerialNumber beside SerialNumber, DeviceType beside V2ConfigDeviceType, and IsInInjectorMode
 * taking only a show-message flag.
 */
using System.Collections.Generic;
using Apex.Device;
using Apex.Device.Cartridges;
using Apex.Device.Filters;
using Apex.Extensibility.Device;
using Apex.Extensibility.Interfaces;
using Apex.Remoting;
using SoftMaxPro.MultiModeReadersInterfaces;
using SoftMaxPro.ReaderInterface;
using SoftMaxPro.ParadigmPlugIn.Settings;

namespace SoftMaxPro.ParadigmPlugIn
{
    public interface IParadigmReaderModel : IReaderDevice
    {
        bool IsAutomated { get; }
        Cartridge[] GetVisibleCartridgePool();
        
        bool IsPMT2Installed();
        bool CanReadFromBottom(string selectedCartridge, ReadMode readMode, ReadType readType);

        MethodProvider[] GetMethodsFromSelectedCartridge(string cartridge);
        IDetectMethod GetDetectMethod(string cartridge, MeasureTech measTech);
        bool IsTopDrawerCartridgeInstalled(Cartridge cartridge);

        bool IsOnline();
        ReaderStatus Status();
        string GetFirmwareVersion();
        string GetDisplayName();

        /// <summary>
        /// Takes the same untyped parameter object as SetTemperature, which returns a
        /// CommandResponse.
        /// </summary>
        bool ValidateSetTemperatureParameters(object parameters);
        CommandResponse SetTemperature(object parameters);
        
        double GetTargetTemperature();
                
        /// <summary>
        /// Reported alongside GetTargetTemperature and GetMaximumTemperature, all as doubles.
        /// </summary>
        double GetMinimumTemperature();

        double GetMaximumTemperature();

        void OpenCloseUpperDrawer();

        void OpenCloseLowerDrawer();

        InstrumentStatus GetInstrumentStatus();
        string GetSerialNumber();
        uint DeviceType();
        string GetPICVersion();

        /// <summary>
        /// Returned as a plain object, so callers must cast it to use it.
        /// </summary>
        object GetReaderCalibrationUI();

        bool CanLockPlateTransport();

        void ShowSettingsDialog();

        bool HasUpperCartridgeDrawer();

        bool HasLowerCartridgeDrawer();

        bool UnlockMultiStackModeReader();

        bool LockMultiStackModeReader();

        void DisplayTeachingWizard();

        string FormatErrorText(DeviceException deviceException);

        bool CanMethodChangeReadHeight(IMultimodeSettings pdmSettings, IDetectMethod method);

        void FWUpdate(FWTypes fwType, string fileName);

        bool IsConnected();

        IEnumerable<string> EEPROMVersionInfo();

        void ShowLockInstrumentDlg();

        void PerformUninitialize();

        bool IsTransportLocked();

        bool IsInInjectorMode(bool showMessage);

        Cartridge GetTopKeeperCartridge(int index);
        Cartridge GetBottomKeeperCartridge(int index);

        /// <summary>
        /// The bool chooses by the excitation flag, and refresh defaults to false when omitted.
        /// </summary>
        FilterCarrier GetFilterCarrier(bool excitation, bool refresh = false);
    }
}
