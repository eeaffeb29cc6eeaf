namespace SoftMaxPro.ReaderFramework
{
    using System;
    using System.Xml.Serialization;
    using GALRARIX.CommonComponents;
    // using GALRARIX.CommonComponents.PlateCoordinates; -- no type of it is used, and no assembly here holds it
    using System.Collections.ObjectModel;
    using GALRARIX.DeviceInterface;
    using SoftMaxPro.ReaderInterface;
    using DocumentModelInterface;
    
    
    /// <summary>
    /// Interface to abstract concrete class implementations
    /// of reader plugin.
    /// </summary>
    public interface IReaderPlugin : IDisposable
    {
        /// <summary>
        /// Raised when to notify of data ready.
        /// </summary>
        event EventHandler<ReadEventArgs> DataReady;

        /// <summary>
        /// Raised when to notify of start of read.
        /// </summary>
        event EventHandler<StartReadEventArgs> ReaderStarted;

        /// <summary>
        /// Raised when to notify of end of read.
        /// </summary>
        event EventHandler<ReadCompletedEventArgs> ReadCompleted;

        /// <summary>
        /// Raised when to notify of status change.
        /// </summary>
        event EventHandler<StatusChangedEventArgs> StatusChanged;

        /// <summary>
        /// Raised when to notify of temperature change.
        /// Temperature is the average of the sensors in the reader.
        /// </summary>
        event EventHandler<TemperatureChangedEventArgs> TemperatureChanged;

        /// <summary>
        /// Raised when to notify control temperature change.
        /// </summary>
        event EventHandler<TemperatureControlChangedEventArgs> TemperatureControlChanged;

        /// <summary>
        /// Raised when the reader model has changed.
        /// </summary>
        event EventHandler<ReaderModelChangedEventArgs> ReaderModelChanged;

        /// <summary>
        /// Used for reader to send messages to Document model
        /// events will be handled inside of the engine and will not be passed to the black box
        /// </summary>
        event EventHandler<ReaderMessageEventArgs> ReaderMessage;

        /// <summary>
        /// Used for reader to get confirmation messages from Document model
        /// They will not be passed to the black box, but
        /// the device driver will be informed of whether or not they are 
        /// confirmed with a ReadAbortEvent
        /// </summary>
        event EventHandler<ReaderMessageEventArgs> ConfirmReaderMessage;

        /// <summary>
        /// Raised when calibration is complete
        /// contains whether or not the calibration was successful
        /// </summary>
        event EventHandler<CalibrationCompleteEventArgs> CalibrationCompleteEvent;

        /// <summary>
        /// Raised when the reader's diagnostics mode has changed.
        /// </summary>
        event EventHandler<DiagnosticsModeEventArgs> DiagnosticsModeChanged;

        /// <summary>
        /// Raises StatusChanged from outside the plugin, so other parts can report status changes
        /// through the reader.
        /// </summary>
        void NotifyStatusChanged(StatusChangedEventArgs e);

        /// <summary>
        /// Gets the reader model name.
        /// </summary>
        [XmlAttribute]
        string ModelName { get; }

        /// <summary>
        /// Gets the reader's current status.
        /// </summary>
        ReaderStatus Status { get; }

        /// <summary>
        /// Gets the reader's current drawer status.
        /// </summary>
        DrawerStatus DrawerStatus { get; }

        /// <summary>
        /// Gets the last error message.
        /// </summary>
        string LastErrorMessage { get; }

        /// <summary>
        /// Gets the maximum operating temperature.
        /// </summary>
        double MaximumTemperature { get; }

        /// <summary>
        /// Gets the minimum operating.
        /// </summary>
        double MinimumTemperature { get; }

        /// <summary>
        /// Gets the reader model.
        /// </summary>
        IReaderModel ReaderModel { get; }

        /// <summary>
        /// Gets if the engine for the reader is interrupting a read,
        /// and should accept changes to the read settings and plate map coordinates
        /// </summary>
        bool IsInterrupting { get; }

        /// <summary>
        /// Starts a reading on the reader, with settings specified in settings object.
        /// Waits for a response from the reader before returning.
        /// </summary>
        /// <param name="cuvetteDataAccess">Document information.</param>
        /// <param name="cuvettesToReadRef">The cuvettes to read.</param>
        void StartRefRead(IPlateOrCuvetteDataAccess cuvetteDataAccess, Collection<int> cuvettesToReadRef);

        /// <summary>
        /// Starts a reading on the reader.  Then runs thread listening for data until finished.
        /// </summary>
        /// <param name="plateOrCuvetteDataAccess">Document information.</param>
        /// <param name="cuvetteToRead">The cuvette to read.</param>
        /// <param name="readArgs">The read arguments.</param>
        /// <returns>Returns true if started.</returns>
        bool StartRead(IPlateOrCuvetteDataAccess plateOrCuvetteDataAccess, int cuvetteToRead, IReadArgsBase readArgs);

        /// <summary>
        /// Stops the current read.
        /// </summary>
        void StopRead();

        /// <summary>
        /// Starts shaking.
        /// </summary>
        /// <returns>Returns true if successfully started.</returns>
        bool StartShake();

        /// <summary>
        /// Stops shaking.
        /// </summary>
        void StopShake();

        /// <summary>
        /// Sets the stated to the opposite if current value.
        /// </summary>
        void OpenOrCloseDrawer();

        /// <summary>
        /// Opens the carriage using it's default position.
        /// </summary>
        /// <param name="withWait">if true, wait until the move is done, if not return immediately</param>
        void OpenDrawer(bool withWait);

        /// <summary>
        /// Opens the carriage.
        /// </summary>
        /// <param name="withWait">if true, wait until the move is done, if not return immediately</param>
        /// <param name="xPosition">open xPosition</param>
        /// <param name="yPosition">open yPosition</param>
        /// <param name="locked"> locked</param>
        void OpenDrawer(bool withWait, int xPosition, int yPosition, bool locked);

        /// <summary>
        /// Closes the carriage.
        /// </summary>
        void CloseDrawer();

        /// <summary>
        /// Sets the status to Status.Offline.
        /// </summary>
        void GoOffline();

        /// <summary>
        /// Sets the target temperature.
        /// </summary>
        /// <param name="temperature">Temperature in defined units.</param>
        /// <returns>Returns true if target can be met successfully.</returns>
        bool SetTemperature(double temperature);

        /// <summary>
        /// Gets the temperature of the shaker temperature controller.
        /// </summary>
        /// <returns>The temperature as a string.</returns>
        string GetTemperature();

        /// <summary>
        /// Informs the reader plugin that its being controlled from a script and may take different actions
        /// </summary>
        /// <param name="inAutomationMode">state of whether or not this readeris being controlled from a script</param>
        void SetIsInAutomationMode(bool inAutomationMode);

        /// <summary>
        /// Executes a specific internal computer and reader 
        /// </summary>
        /// <param name="command"></param>
        /// <param name="parameters"></param>
        /// <returns></returns>
        CommandResponse ExecuteCommand(DeviceCommand command, object parameters);


        /// <summary>
        /// Returns an object containing all of the readers object internal commands.
        /// This method returns all command for computer and reader.
        /// </summary>
        /// <returns></returns>
        IInternalReaderCommandsList GetCommandsList();

        /// <summary>
        /// Finalizes the reader after a read.
        /// </summary>
        /// <returns>If ending read correctly, the string is empty.  Returns string indicating error.</returns>
        string Uninitialize();

        /// <summary>
        /// Tests equality of readers.
        /// </summary>
        /// <param name="otherReader">Other reader to test.</param>
        bool Equals(IReaderPlugin otherReader);

        /// <summary>
        /// Returns a ReaderSettingsUIWrapper object that wraps the configuration UI plugin object
        /// If the reader doesn't have a configuration UI plugin object, it returns null
        /// </summary>
        ReaderSettingsUIWrapper GetReaderSettingsPane(ReaderSettingsBase readerSettings, IPlateInfo plateInfo);

        /// <summary>
        /// Applies the reader configuration plugin UI.
        /// </summary>
        /// <param name="configUI">Reader config UI plugin control.</param>
        /// <returns>True if success, false if failed</returns>
        bool ApplyReaderConfig(object configUI);

        /// <summary>
        /// Get the reader configuration object for this reader
        /// </summary>
        /// <returns></returns>
        Object GetReaderConfigUI();
        
        /// <summary>
        /// Get the reader calibration object for this reader
        /// </summary>
        /// <returns></returns>
        Object GetReaderCalibrationUI();

        /// <summary>
        /// Get image to display in the current read UI for the ReaderConnected display.
        /// </summary>
        /// <returns></returns>
        Uri GetReaderConnectedImageUri();

        /// <summary>
        /// Gets a new ReaderPlateSettings object for this reader from the plugin.
        /// </summary>
        /// <returns>New ReaderPlateSettings object, or null if not supported.</returns>
        ReaderSettingsBase NewReaderPlateSettings();

        /// <summary>
        /// Gets a new ReaderCuvetteSettings object for this reader from the plugin.
        /// </summary>
        /// <returns>New ReaderCuvetteSettings object, or null if not supported.</returns>
        ReaderSettingsBase NewReaderCuvetteSettings();

        /// <summary>
        /// Returns true if the given reader settings is compatible for this reader, otherwise false;
        /// </summary>
        /// <param name="readerSettings">Reader settings to check.</param>
        /// <returns>Returns true if the given reader settings is compatible for this reader, otherwise false;</returns>
        bool IsReaderSettingsCompatibleForRead(ReaderSettingsBase readerSettings);

        /// <summary>
        /// Gets the current ReaderSettings from the reader plugin.
        /// </summary>
        /// <returns></returns>
        ReaderSettingsBase GetReaderSettings();

        /// <summary>
        /// Sets the settings for the reader.
        /// </summary>
        /// <param name="inReaderSettings">The new reader settings.</param>
        void SetReaderSettings(ReaderSettingsBase inReaderSettings);

        /// <summary>
        /// Sends the given command and returns the response.
        /// </summary>
        /// <param name="command">The command to send.</param>
        /// <param name="arguments">The arguments for the command.</param>
        /// <returns>The response from the reader.</returns>
        CommandResponse SendCommand(string command, Object[] arguments);

        /// <summary>
        /// Sets the simulated read run time, in milliseconds.
        /// </summary>
        /// <param name="runTimeInMilliseconds">The time to set it to.</param>
        void SetSimulatedReadRunTime(int runTimeInMilliseconds);

        /// <summary>
        /// Ignores errors during a read blocking, not allowing the system to continue.
        /// This function is restricted to the following errors only:
        /// Green Dot Fault
        /// Zero Frequency Fault
        /// </summary>
        void InterruptRead();

        /// <summary>
        /// Returns whether or not the ReaderPlugin can ignore errors during a read blocking,
        /// not allowing the system to continue.
        /// This function is restricted to the following errors only:
        /// Green Dot Fault
        /// Zero Frequency Fault
        /// </summary>
        bool CanInterrupt();
    }
}
