/*
 * Full reader contract used by the plug-in. It covers cartridge and drawer handling, detection
 * method lookup, initialization and teardown, and the creation of read objects. Initialize takes a
 * communication name and version and returns a ReaderStatus, and Uninitialize is its counterpart.
 * SetupNewRead combines IParadigmSettings with an IDataReady callback to return an IParadigmRead.
 * Maintenance exposes plate and injector queries, and ReaderWentOffline notifies listeners.
 */
using System;
using SoftMaxPro.ParadigmPlugIn.Settings;
using Apex.Extensibility.Interfaces;
using Apex.Device.Cartridges;
using Apex.Device;
using SoftMaxPro.Readers.SettingsModel;
using SoftMaxPro.ReaderInterface;
using Apex.Device.Filters;

namespace SoftMaxPro.ParadigmPlugIn
{
    public interface IParadigmReader : IParadigmFilterMaxReader
    {
        bool DoesMethodSupportReadHeightOptimization(IDetectMethod method, bool readFromBottom);
        bool DoesMethodSupportLabwareOptimization(IDetectMethod method, PlateDescriptor plate);

        IDetectMethod CopyOfDetectionMethod(IDetectMethod original, string cartridge);
        void AddCustomCartridges(bool isSimulation);

        /// <summary>
        /// Answers with a bool and passes a cartridge name back through the out parameter.
        /// </summary>
        bool IsSelectedCartridgeInInstrument(IMultimodeSettings paradigmSettings, out string missingCartridge);

        IDetectMethod GetMethodForOptimization(IDetectMethod method, string cartridge);

        /// <summary>
        /// Same shape as IsSelectedCartridgeInInstrument, but the out string carries a message
        /// instead of a cartridge name.
        /// </summary>
        bool IsSelectedCartridgeInCorrectPosition(IMultimodeSettings paradigmSettings, out string message);

        bool IsAutomated { get; set; }
        bool IsTransmittedLightCartridgeInstalled();
        IInstrument GetInstrument();
        Cartridge[] GetVisibleCartridgePool();

        bool CanReadFromBottom(string selectedCartridge, ReadMode readMode, ReadType readType);

        bool IsPMT2Installed();

        /// <summary>
        /// Same shape as IInstrumentDetector.IsConnected, returning port names through the out
        /// list; it sits beside the parameterless IsConnected inherited from IMultiModeReader.
        /// </summary>
        bool IsConnected(out System.Collections.Generic.List<string> port);
        IDetectMethod GetDetectMethod(string cartridge, MeasureTech measTech);
        /// <summary>
        /// Overload taking an x and y position and a lock flag; the parameterless OpenDrawer below
        /// takes no position.
        /// </summary>
        void OpenDrawer(int xPosition, int yPosition, bool locked);

        void OpenDrawer();
        Cartridge GetTopKeeperCartridge(int index);
        Cartridge GetBottomKeeperCartridge(int index);
        MethodProvider[] GetMethodsFromSelectedCartridge(string cartridge);
        void CloseDrawer();
        ReaderStatus Initialize(string communicationName, int version);
        void Uninitialize();
        bool IsTopDrawerCartridgeInstalled(Cartridge cartridge);
        IParadigmRead SetupNewRead(IParadigmSettings paradigmSettings, IDataReady dataReady);

        IMaintenanceOperations Maintenance { get; }
        string[] GetCartridgeNames();
        /// <summary>
        /// Takes a retry count and a wait per retry in milliseconds.
        /// </summary>
        void WaitForInactiveConnectionThenGetDrawerStatus(int maxRetries, int msPerRetry);

        bool DiagnosticsModeEnabled { get; set; }

        event EventHandler ReaderWentOffline;
    }
}
