/*
 * Declares the public contract a view uses to drive one plate reader: status, temperature, drawer
 * and shake control, reference and data reads, and GxP locking. It also declares events raised as
 * reads start, stop, deliver data or change state or configuration. It extends IDisposable, so
 * whoever owns an implementation must dispose it. A second, internal interface lets code inside
 * this assembly push values into a controller: a temperature, read-index text, a file path and
 * external read data.
 */
using System;
using System.Collections.ObjectModel;
using DocumentModelWrapper;
using SoftMaxPro.ReaderFramework;
using SoftMaxPro.ReaderFramework.ReadEvents;
using SoftMaxPro.ReaderInterface;

namespace SoftMaxPro.ViewController
{
    /// <summary>
    /// Read-only state sits beside settable properties such as the status and temperature strings,
    /// so views can both read and overwrite them.
    /// </summary>
    public interface IReadController : IDisposable
    {
        event EventHandler<ReadCompletedEventArgs> ReaderStopped;

        event EventHandler<StatusChangedEventArgs> ReaderStatusChanged;

        event EventHandler ReaderConfigurationChanged;

        event EventHandler ReaderTemperatureChanged;

        event EventHandler ReaderTargetTemperatureChanged;

        event EventHandler<DiagnosticsModeEventArgs> ReaderDiagnosticsModeChanged;
        string ReaderName { get; }

        ReaderStatus ReaderStatusEnum { get; }

        IReaderPlugin Reader { get; }

        string ReaderStatusString { get; set; }

        string ReaderTemperatureString { get; set; }

        bool IsOffline { get; }

        bool IsSimulated { get; }

        bool IsReaderIdle { get; set; }

        PlateOrCuvetteSetSection ReadingPlateOrCuvetteSet { get; }

        bool IsReadingReference { get; }

        bool IsDelayedStartReadOn { get; set; }

        DrawerStatus DrawerStatus { get; }

        string ReadPlateString { get; set; }

        string ReadIndexString { get; }

        bool CanReadCuvettes();

        bool IsAutoDetectInstruments { get; }

        bool IsInAutomationMode { get; set; }

        bool DiagnosticsModeEnabled { get; set; }

        event EventHandler<StartReadEventArgs> ReaderStarted;

        event DataReadyEventHandler DataReady;

        bool IsReaderInErrorState();

        bool RefReadIsInProgress();

        bool ReadIsInProgress();

        bool SetTemperature(double temperature);

        string GetTemperature();

        string[] GetFormulas();

        void SetCurrentReaderToOffline();

        void SetReaderConfigurationChange();

        void StopRead();

        void CloseDrawer();

        /// <summary>
        /// Because wait defaults to false, a bare OpenDrawer() call binds to this overload and does
        /// not ask to wait.
        /// </summary>
        void OpenDrawer(bool wait = false);

        void OpenDrawer(int xPosition, int yPosition, bool locked);

        void ReinitializeReaderManager();

        bool StartShake();

        void StopShake();

        IInternalReaderCommandsList GetReaderCommandsList();

        void UpdateUsingCurrentReaderFromReaderManager(IReaderPlugin readerOnPortFromTests);

        string SendCommand(string command);

        void NvramUpdate();

        bool ReadData(PlateOrCuvetteSetSection plateToRead, int appendDataOffset);

        void OpenOrCloseDrawer();

        bool IsConnectedReaderReadyForRead();

        bool IsOfflineReaderReadyForRead();

        bool IsReaderReadyForRead();

        void Suspend();

        void ReadRef(CuvetteSetSection cuvetteSetToRead, Collection<int> cuvettesToReadRef);

        void InterruptRead();

        bool CanInterrupt();
        
        bool GxPLockStatus { get; set; }

        bool CanGxPLockInstrument { get; }
        
        bool ExternalLockOnReadControler { get; set; }

        /// <summary>
        /// These string-keyed drawer overloads sit beside the parameterless and positional drawer
        /// calls, so a caller can pick a drawer by type name.
        /// </summary>
        void CloseDrawer(string drawerType); 

        void OpenDrawer(string drawerType);

        DrawerStatus GetDrawerStatus(string drawerType);
    }

    /// <summary>
    /// Its declaration has no link to IReadController, so an implementer must declare both to be
    /// used through either.
    /// </summary>
    internal interface IReadControllerData
    {
        void SetTemperatureValue(float temperature);

        void SetReadIndexString(string indexString);

        void SendFilePath(string filePath);

        void SetExternalData(IReadExternalData externalData);
    }
}
