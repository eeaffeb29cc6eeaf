/*
 * Provides a reader object that mostly reports fixed values or declines requests. Command
 * execution, the compatibility check and LastErrorMessage throw NotSupportedException, while the
 * calibration UI and the space requirements return null. The only state it keeps is the settings
 * object passed to SetReaderSettings.
 */
using System;
using Apex.Device;
using Apex.Extensibility.Device;
using Apex.Extensibility.Interfaces;
using Apex.Remoting;
using GALRARIX.ExceptionLogging;
using SoftMaxPro.Logger;
using SoftMaxPro.MultiModeReadersInterfaces;
using SoftMaxPro.MultiModeSettings;
using SoftMaxPro.MultiModeSettings.MoreSettings;
using SoftMaxPro.ReaderInterface;

namespace SoftMaxPro.MultiModeRead
{
    public class ParadigmRead : IRead
    {
        private IReaderDevice _readerDevice;
        private IReaderDeviceInternal _Instrument;
        private ReaderSettingsBase _readerSettings;

        public CommandResponse ExecuteCommand(DeviceCommand command, object parameters)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Together with GetMinimumTemperature this gives a fixed range of 15 to 45 degrees,
        /// whatever settings are stored.
        /// </summary>
        public double GetMaximumTemperature()
        {
            return 45.0;
        }

        public double GetMinimumTemperature()
        {
            return 15.0;
        }

        public object GetReaderCalibrationUI()
        {
            return null;
        }


        /// <summary>
        /// Accepts the run time and does nothing with it.
        /// </summary>
        public void SetSimulatedReadRunTime(int runTimeInMilliseconds)
        {

        }

        public event EventHandler<StartReadEventArgs> ReaderStarted;
        public event EventHandler ReadCompleted;
        public event EventHandler<DataReadyEventArgs> DataReady;
        public event EventHandler<TemperatureChangedEventArgs> TemperatureChanged;
        public event EventHandler<ReaderMessageEventArgs> ReaderMessage;
        public event EventHandler<ReaderMessageEventArgs> ConfirmReaderMessage;
        public event EventHandler<ReaderModelChangedEventArgs> ReaderModelChanged;
        public event EventHandler<CalibrationCompleteEventArgs> CalibrationCompleteEvent;
        public event EventHandler<DiagnosticsModeEventArgs> DiagnosticsModeChanged;
        public string LastErrorMessage { get { throw new NotSupportedException(); } }

        public IReadSpaceRequirements GetReadSpaceRequirements(ReaderSettingsBase settings)
        {
            return null;
        }

        public bool IsReaderSettingsCompatibleForRead(ReaderSettingsBase readerSettings)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Stores the reference as given, without any check.
        /// </summary>
        public void SetReaderSettings(ReaderSettingsBase settingsBase)
        {
            _readerSettings = settingsBase;
        }
    }
    /// <summary>
    /// A read command that keeps its read arguments and, when executed, marks the reader device
    /// busy.
    /// </summary>
    internal class StartReadCommand : IReadCommand
    {
        private IReadArgsBase _readArgsBase;
        private IReaderDevice _readerDevice;
        private StartReadCommand(IReadArgsBase readArgsBase, IReaderDevice device)
        {
            _readArgsBase = readArgsBase;
        }
        public void Execute()
        {

            // Sets the device status to Busy and starts nothing else.
            _readerDevice.Status = ReaderStatus.Busy;
        }
    }
}
