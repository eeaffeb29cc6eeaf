/*
 * Common control surface for a multi-mode plate reader. It covers identity and firmware queries,
 * connection handling, shaking, drawers, temperature control, firmware update and the creation of
 * optimizer objects for labware, read height and tuning. IParadigmFilterMaxReader extends it, and
 * IParadigmReader extends that, so a reader behind either one must implement every member here.
 * Several actions come in a silent form and a dialog form, such as SilentShake beside
 * ShakeWithGUI.
 */
using Apex.Device;
using Apex.Extensibility.Device;
using Apex.Extensibility.Interfaces;
using Apex.LabwareLib;
using Apex.Remoting;
using System.Collections.Generic;
using SoftMaxPro.Readers.SettingsModel;

namespace SoftMaxPro.ParadigmPlugIn
{
    public interface IMultiModeReader
    {
        void SetupAutomix(AutomixSettings automixSettings, IDetectMethod method);

        string FirmwareVersion { get; }
        string GetInstrumentSerialNumber();
        bool IsMeasTechSupported(string cartridgeName, MeasureTech measTech);
        void SetEjectionPosition(bool manualFeed);
        string ReaderName { get; }
        double ReaderTemperature { get; }
        void SilentDisconnect();
        void Refresh();
        string FormatErrorText(DeviceException de);
        void Load();
        void SilentShake();
        void ShakeWithGUI();
        bool IsShaking();
        void StopShaking();
        bool CanDoLabwareOptimization(IDetectMethod method, ILabware labware);
        bool CanOptimizeReadHeight(MeasureTech measTech, IList<IDetectMethod> methods, bool readFromBottom);
        InstrumentStatus GetInstrumentStatus();
        bool HasUpperCartridgeDrawer();
        bool HasLowerCartridgeDrawer();
        void FWUpdate(FWTypes fwType, string fileName);
        void OpenCloseUpperDrawer();
        void OpenCloseLowerDrawer();
        void ShowLockInstrumentDlg();
        bool IsPlateCarrierInHomePosition();
        /// <summary>
        /// The two flags let the caller choose whether a message is shown and whether an exception
        /// may be thrown.
        /// </summary>
        bool IsInInjectmode(bool showMessage, bool throwException);
        bool IsTransportLocked();
        bool IsConnected();
        bool CanLockPlateTransport();
        IEnumerable<string> EEPROMVersionInfo();
        string SerialNumber();
        uint V2ConfigDeviceType();
        string PICVersion();
        void ShowSettingsDialog();

        /// <summary>
        /// The set point can be written, while the current temperature can only be read;
        /// IsTempControlInstalled is offered beside them.
        /// </summary>
        float TempControlSetTemperature { get; set; }
        float TempControlCurrentTemperature { get; }
        bool IsTempControlInstalled();

        MeasureTech[] ValidMethodsList();

        bool UnlockMultiStackModeReader();
        bool LockMultiStackModeReader();
        void DisplayTeachingWizard();
        /// <summary>
        /// Takes a well range as start and end well names, together with plate orientation, lid
        /// state and reading height.
        /// </summary>
        LabwareOptimizer GenerateLabwareOptimizer(ILabware labware, IDetectMethod method, Apex.Extensibility.Layouts.PlateOrientation orientation, bool lidded, double readingHeight, string startWell, string endWell);
        ReadHeightOptimizer GenerateReadHeightOptimizer(IDetectMethod method, ILabware labware, ILayout layout);
        /// <summary>
        /// Takes the same method, labware and layout triple as GenerateReadHeightOptimizer.
        /// </summary>
        TunableOptimizer GenerateTunableOptimizer(IDetectMethod method, ILabware labware, ILayout layout);
    }
}
