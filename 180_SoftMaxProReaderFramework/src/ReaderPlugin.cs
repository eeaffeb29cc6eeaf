namespace SoftMaxPro.ReaderFramework
{
  using System;
  using System.Collections.Generic;
  using System.Collections.ObjectModel;
  using System.Diagnostics;
  using System.Diagnostics.CodeAnalysis;
  using System.Linq;
  using System.Text;
  using System.Threading.Tasks;
  using System.Windows;
  using System.Xml.Serialization;
  using DocumentModelInterface;
  using DataEvents;
  using Logger;
  using GALRARIX.CommonComponents.PlateUtility;
  using GALRARIX.DeviceInterface;
  using SoftMaxPro.ReaderInterface;
  using SoftMaxPro.Utilities;

  /// <summary>
  /// Default implementation of <see cref="IReaderPlugin"/>.
  /// </summary>
  public class ReaderPlugin : IReaderPluginVersion2, IReaderPluginVersion3, IReaderPluginVersion4
  {
      private bool disposed;

      private readonly IReaderModel mReaderModel;
      private IPlateOrCuvetteDataAccess mPlateOrCuvetteDataAccess;
      private ushort mReadingCuvetteIndex;

      private IEnumerable<WellMetaData> _readingWells;

      private IReadArgsBase _readArgs;
      private bool _interruptRequested;
      private bool _interrupting;
      private Task _stoppingTask;
      private bool _canceling;

      /// <summary>
      /// Occurs when data is ready.
      /// </summary>
      public event EventHandler<ReadEventArgs> DataReady = (e, w) => { };

      /// <summary>
      /// Occurs when reader is started.
      /// </summary>
      public event EventHandler<StartReadEventArgs> ReaderStarted = (e, w) => { };

      /// <summary>
      /// Occurs when a read is completed.
      /// </summary>
      public event EventHandler<ReadCompletedEventArgs> ReadCompleted = (e, w) => { };

      /// <summary>
      /// Occurs when instrument status changed.
      /// </summary>
      public event EventHandler<StatusChangedEventArgs> StatusChanged = (e, w) => { };

      /// <summary>
      /// Occurs when temperature changed.
      /// </summary>
      public event EventHandler<TemperatureChangedEventArgs> TemperatureChanged = (e, w) => { };

      /// <summary>
      /// Occurs when Change temp
      /// </summary>
      public event EventHandler<TemperatureControlChangedEventArgs> TemperatureControlChanged = (e, w) => { };

      /// <summary>
      /// Occurs when reader sends a non-blocking message to [th UI]
      /// </summary>
      public event EventHandler<ReaderMessageEventArgs> ReaderMessage = ((e, w) => { });

      /// <summary>
      /// Occurs when reader sends a blocking notification to UI
      /// </summary>
      public event EventHandler<ReaderMessageEventArgs> ConfirmReaderMessage = (e, w) => { };

      /// <summary>
      /// Occurs when reader model has been changed.
      /// </summary>
      public event EventHandler<ReaderModelChangedEventArgs> ReaderModelChanged = (e, w) => { };

      /// <summary>
      /// Called when calibration is complete.
      /// </summary>
      public event EventHandler<CalibrationCompleteEventArgs> CalibrationCompleteEvent = (e, w) => { };

      /// <summary>
      /// Occurs when diagnostics mode changes.
      /// </summary>
      public event EventHandler<DiagnosticsModeEventArgs> DiagnosticsModeChanged = (e, w) => { };

      private List<int> _referenceIndexesSet = new List<int>();

      /// <summary>
      /// Initializes a new instance of the <see cref="ReaderPlugin" /> class.
      /// </summary>
      /// <param name="inReaderModel">private IReaderModel</param>
      /// <param name="communicationName">Name of the communication used by the reader model.</param>
      /// <param name="communication">Optional - connection</param>
      public ReaderPlugin(IReaderModel inReaderModel, string communicationName, Communication communication)
      {
          this.mReaderModel = inReaderModel;
          this.mReaderModel.ReaderStarted += this.OnReadStartedEvent;
          this.mReaderModel.ReadCompleted += this.OnReadCompletedEvent;
          this.mReaderModel.StatusChanged += this.OnStatusChangedEvent;
          this.mReaderModel.TemperatureChanged += this.OnTemperatureChangedEvent;
          this.mReaderModel.TemperatureControlChanged += this.OnTemperatureControlChanged;
          this.mReaderModel.DataReady += this.OnDataReadyEvent;
          this.mReaderModel.ReaderMessage += this.OnReaderMessage;
          this.mReaderModel.ConfirmReaderMessage += this.OnConfirmReaderMessage;
          this.mReaderModel.ReaderModelChanged += this.OnReaderModelChanged;
          this.mReaderModel.CalibrationCompleteEvent += this.OnCalibrationCompleteEvent;

          // Initialization runs after most handlers are attached, so that events raised during
          // initialization are relayed. Diagnostics mode changes are subscribed only afterwards.
          this.Initialize(communicationName, communication);

          this.mReaderModel.DiagnosticsModeChanged += this.OnDiagnosticsModeChanged;
      }

      private void Initialize(string communicationName, Communication communication)
      {
          // Offline and mock connections skip device initialization. The "mock" match ignores
          // case.
          if (communicationName != null && !communicationName.Equals(ReaderFrameworkResourceHelper.GetString("Offline")) &&
              !communicationName.ToLower(System.Globalization.CultureInfo.CurrentCulture).Contains("mock"))
          {
              // A connection object that is given takes priority over connecting by name.
              if (communication == null)
              {
                  this.mReaderModel.Initialize(communicationName);
              }
              else
              {
                  this.mReaderModel.Initialize(communication);
              }
          }

      }

      /// <summary>
      /// Gets the name of the model.
      /// </summary>
      /// <value>The name of the model.</value>
      [XmlAttribute]
      public string ModelName
      {
          get
          {
              return this.mReaderModel.DisplayName();
          }
      }

      /// <summary>
      /// Gets the status.
      /// </summary>
      /// <value>The status.</value>
      public ReaderStatus Status
      {
          get
          {
              return this.mReaderModel.Status;
          }
      }

      /// <summary>
      /// Gets the status of the drawer opening.
      /// </summary>
      public DrawerStatus DrawerStatus
      {
          get
          {
              return this.mReaderModel.DrawerStatus;
          }
      }

      /// <summary>
      /// Gets the last error message.
      /// </summary>
      /// <value>The last error message.</value>
      public string LastErrorMessage
      {
          get
          {
              return this.mReaderModel.LastErrorMessage;
          }
      }

      /// <summary>
      /// Gets the Maximum Temperature the reader can achieve
      /// </summary>
      /// <value>Maximum temperature stat.</value>
      public double MaximumTemperature
      {
          get
          {
              return this.mReaderModel.GetMaximumTemperature();
          }
      }

      /// <summary>
      /// Gets the Minimum Temperature the reader can achieve
      /// </summary>
      /// <value>Minimum Temperature stat.</value>
      public double MinimumTemperature
      {
          get
          {
              return this.mReaderModel.GetMinimumTemperature();
          }
      }

      public IReaderModel ReaderModel
      {
          get
          {
              return mReaderModel;
          }
      }

      protected bool IsReadForCuvetteRef { get; set; }

      protected Collection<int> ListOfCuvettesForRefRead { get; set; }

      protected internal IPlateOrCuvetteDataAccess PlateOrCuvetteDataAccess
      {
          get { return mPlateOrCuvetteDataAccess; }
          set { mPlateOrCuvetteDataAccess = value; }
      }

      #region Dispose

      /// <summary>
      /// Implementation of IDisposable interface
      /// </summary>
      public void Dispose()
      {
          this.Dispose(true);
          GC.SuppressFinalize(this);
      }

      private void Dispose(bool disposing)
      {
          if (!this.disposed)
          {
              if (disposing)
              {
                  this.UnsubscribeEvents();
              }

          }

          // Repeated Dispose calls do nothing beyond setting the flag again.
          this.disposed = true;
      }

      /// <summary>
      /// Unsubscribe from events to cleanup delegates attached
      /// </summary>
      private void UnsubscribeEvents()
      {
          this.mReaderModel.ReaderStarted -= this.OnReadStartedEvent;
          this.mReaderModel.ReadCompleted -= this.OnReadCompletedEvent;
          this.mReaderModel.StatusChanged -= this.OnStatusChangedEvent;
          this.mReaderModel.TemperatureChanged -= this.OnTemperatureChangedEvent;
          this.mReaderModel.TemperatureControlChanged -= this.OnTemperatureControlChanged;
          this.mReaderModel.DataReady -= this.OnDataReadyEvent;
          this.mReaderModel.ReaderMessage -= this.OnReaderMessage;
          this.mReaderModel.ConfirmReaderMessage -= this.OnConfirmReaderMessage;
          this.mReaderModel.ReaderModelChanged -= this.OnReaderModelChanged;
          this.mReaderModel.CalibrationCompleteEvent -= this.OnCalibrationCompleteEvent;
          this.mReaderModel.DiagnosticsModeChanged -= this.OnDiagnosticsModeChanged;

          // Resets the public events to no-op handlers, which drops outside subscribers and keeps
          // the raise calls free of null checks.
          this.DataReady = (e, w) => { };
          this.ReaderStarted = (e, w) => { };
          this.ReadCompleted = (e, w) => { };
          this.StatusChanged = (e, w) => { };
          this.TemperatureChanged = (e, w) => { };
          this.ReaderMessage = ((e, w) => { });
          this.DiagnosticsModeChanged = (e, w) => { };
      }

      #endregion

      /// <summary>
      /// Takes the reader offline.
      /// </summary>
      public virtual void GoOffline()
      {
          this.ReaderModel.ExecuteCommand(DeviceCommand.GoOffline, null);
      }

      /// <summary>
      /// Sends a command to the reader.
      /// </summary>
      /// <param name="command">Command that is <see cref="DeviceCommand"/></param>
      /// <param name="parameters">The parameters.</param>
      /// <returns>The response of the reader model.</returns>
      public CommandResponse ExecuteCommand(DeviceCommand command, object parameters)
      {
          return this.ReaderModel.ExecuteCommand(command, parameters);
      }

      /// <summary>
      /// Gets the commands list.
      /// </summary>
      /// <returns>The Collection of Command.</returns>
      public IInternalReaderCommandsList GetCommandsList()
      {
          return this.ReaderModel.GetCommandsList();
      }

      /// <summary>
      /// Sends the command.
      /// </summary>
      /// <remarks>
      /// This method is not required. Reader model can use this method.
      /// </remarks>
      public virtual CommandResponse SendCommand(string command, object[] arguments)
      {
          return this.ReaderModel.ExecuteCommand(DeviceCommand.SendCommand, command);
      }

      /// <summary>
      /// Sets the simulated read run time.
      /// </summary>
      /// <param name="runTimeInMilliseconds">The run time in milliseconds.</param>
      public virtual void SetSimulatedReadRunTime(int runTimeInMilliseconds)
      {
          this.ReaderModel.SetSimulatedReadRunTime(runTimeInMilliseconds);
      }

      /// <summary>
      /// Attempts to interrupt the current read gracefully.
      /// If the current reader does not support interruption, call is ignored.
      /// </summary>
      public void InterruptRead()
      {
          if (!CanInterrupt())
          {
              return;
          }

          // The request is not acted on here. The next data packet turns it into _interrupting,
          // and the read then stops once all wells have reached the same data set.
          _interruptRequested = true;

          IsInterrupting = true;
          // The UI underneath may not get the interrupting flag.
          // So attach and call the handler manually.
          OnStatusChangedEvent(this, new StatusChangedEventArgs(Status));
      }


      /// <summary>
      /// Flag if the reader is in the process of an interrupt (exiting out gracefully)
      /// </summary>
      public bool IsInterrupting { get; private set; }


      /// <summary>
      /// Determines whether this reader plugin can handle a request to interrupt the read.
      /// </summary>
      /// <returns>Flag to denote can interrupt</returns>
      public bool CanInterrupt()
      {
          // A second interrupt while one is already running is refused.
          if (IsInterrupting)
          {
              return false;
          }

          var settings = GetReaderSettings();
          if (settings == null)
          {
              return false;
          }

          // Interrupting is possible only during an active read, and only on readers whose
          // settings allow interrupt or append.
          return settings.IsInterruptOrAppendSupported() && Status == ReaderStatus.Reading;
      }


      /// <summary>
      /// Reads the cuvette ref.
      /// </summary>
      /// <param name="cuvetteDataAccess">The cuvette set data access instance.</param>
      /// <param name="cuvettesToReadRef">Collection of cuvettes to read.</param>
      /// It is passed explicitely because for read-ref, mPlateCuvetteSetDataAccess contains ALL set.
      /// While We need only a collection of cuvette for this call.
      public virtual void StartRefRead(IPlateOrCuvetteDataAccess cuvetteDataAccess, Collection<int> cuvettesToReadRef)
      {
          this.InitializeForRead();

          this.ListOfCuvettesForRefRead = cuvettesToReadRef;
          this.IsReadForCuvetteRef = true;
          this.PlateOrCuvetteDataAccess = cuvetteDataAccess;
          _readArgs = null;
          this.ReaderModel.ExecuteCommand(DeviceCommand.StartRefRead, null);
      }

      /// <summary>
      /// Reads the well or the cuvette.
      /// </summary>
      /// <param name="plateOrCuvetteDataAccess">The plate or cuvette data access instance.</param>
      /// <param name="cuvetteToRead">index of the cuvette to read.</param>
      /// <param name="readArgs">The read args.</param>
      /// <returns>
      /// true - Starting successful
      /// false - Starting failed.
      /// </returns>
      public virtual bool StartRead(IPlateOrCuvetteDataAccess plateOrCuvetteDataAccess, int cuvetteToRead, IReadArgsBase readArgs)
      {
          this.InitializeForRead();

          this.ListOfCuvettesForRefRead = null;
          this.IsReadForCuvetteRef = false;
          this.PlateOrCuvetteDataAccess = plateOrCuvetteDataAccess;
          _readArgs = readArgs;
          // The cuvette index is narrowed to ushort, so it must lie between 0 and 65535.
          this.mReadingCuvetteIndex = (ushort)cuvetteToRead;

          // Plate reads set up per-well, per-wavelength counters that the interrupt completion
          // check uses. Cuvette reads instead record the cuvette's time offset before the read
          // starts.
          if ((PlateOrCuvetteDataAccess is IPlateDataAccess))
          {
              var wellsToRead = this.GetReaderSettings().GetWellsToRead();
              _readingWells = wellsToRead.Select(well => new WellMetaData(well.RowIndex, well.ColumnIndex, GetReaderSettings().NumberOfSpectralSamples)).ToList();
          }
          else
          {
              var da = PlateOrCuvetteDataAccess as ICuvetteDataAccess;
              if (da != null)
              {
                  da.RecordTimeOffset(mReadingCuvetteIndex);
              }
          }

          _referenceIndexesSet.Clear();
          return this.ReaderModel.ExecuteCommand(DeviceCommand.StartRead, readArgs).Result == CommandResult.Success;
      }

      /// <summary>
      /// Resets every cancel and interrupt flag, so that state from a previous read cannot drop or
      /// stop data in the new one.
      /// </summary>
      private void InitializeForRead()
      {
          IsInterrupting = false;
          _interruptRequested = false;
          _interrupting = false;
          _canceling = false;
      }

      /// <summary>
      /// Stop reading operation.
      /// </summary>
      public virtual void StopRead()
      {
          // Marks the stop as a user cancel. The interrupt path calls StopReadInternal directly,
          // so that it is reported as an interrupt instead.
          _canceling = true;
          StopReadInternal();
      }

      private void StopReadInternal()
      {
          // Clearing the data access makes PushParsedDataToModel ignore any data that arrives
          // after the stop.
          this.PlateOrCuvetteDataAccess = null;
          _readArgs = null;
          this.ReaderModel.ExecuteCommand(DeviceCommand.StopRead, null);
      }

      /// <summary>
      /// Returns the reader plugin name and firmware.
      /// </summary>
      /// <returns>Reader model name and firmware.</returns>
      public override string ToString()
      {
          return this.ModelName + "\n" + (this.ReaderModel.IsSimulated ? string.Empty : ReaderFrameworkResourceHelper.GetString("FirmwareRevisionHeader")) + this.ReaderModel.FirmwareVersion;
      }

      /// <summary>
      /// Shakes this instance.
      /// </summary>
      /// <returns>Returns true or false indicating
      /// whether or not the shake started successfully.</returns>
      public virtual bool StartShake()
      {
          var command = this.ReaderModel.ExecuteCommand(DeviceCommand.StartShake, null);
          // Any result other than Success also gives false.
          if (command.Result == CommandResult.Failed)
          {
              return false;
          }

          return (command.Result == CommandResult.Success);
      }

      /// <summary>
      /// Stops the shake.
      /// </summary>
      public virtual void StopShake()
      {
          this.ReaderModel.ExecuteCommand(DeviceCommand.StopShake, null);
      }

      /// <summary>
      /// Opens or closes the drawer.
      /// </summary>
      public virtual void OpenOrCloseDrawer()
      {
          this.ReaderModel.ExecuteCommand(DeviceCommand.OpenOrCloseDrawer, null);
      }

      /// <summary>
      /// Opens the drawer.
      /// </summary>
      /// <param name="withWait">if set to <c>true</c> [with wait].</param>
      public virtual void OpenDrawer(bool withWait)
      {
          this.ReaderModel.ExecuteCommand(DeviceCommand.OpenDrawer, withWait);
      }

      /// <summary>
      /// Opens the drawer.
      /// </summary>
      /// <param name="withWait">The with wait.</param>
      /// <param name="xPosition">The x position.</param>
      /// <param name="yPosition">The y position.</param>
      /// <param name="locked">If the drawer remains locked after opening.</param>
      public virtual void OpenDrawer(bool withWait, int xPosition, int yPosition, bool locked)
      {
          this.ReaderModel.ExecuteCommand(DeviceCommand.OpenDrawer, String.Format("{0} {1} {2} {3}", withWait, xPosition, yPosition, locked));
      }
      /// <summary>
      /// Closes the drawer.
      /// </summary>
      public virtual void CloseDrawer()
      {
          this.ReaderModel.ExecuteCommand(DeviceCommand.CloseDrawer, null);
      }

      /// <summary>
      /// Opens drawer associated with reader's drawer type.
      /// </summary>
      /// <param name="drawerType">Instruament drawer type</param>
      public void OpenDrawer(string drawerType)
      {
          this.ReaderModel.ExecuteCommand(DeviceCommand.OpenDrawer, drawerType);
      }

      /// <summary>
      /// Closes drawer associated with reader's drawer type.
      /// </summary>
      /// <param name="drawerType">Instruament drawer type</param>
      public void CloseDrawer(string drawerType)
      {
          this.ReaderModel.ExecuteCommand(DeviceCommand.CloseDrawer, drawerType);
      }

      /// <summary>
      /// Returns current status of drawer assoc with drawer type.
      /// </summary>
      /// <param name="drawerType">Instrument drawer type</param>
      /// <returns>status of drawer open or closed</returns>
      public DrawerStatus GetDrawerStatus(string drawerType)
      {
          CommandResponse result = this.ReaderModel.ExecuteCommand(DeviceCommand.GetDrawerStatus, drawerType);
          if (result.Result == CommandResult.Failed)
          {
              throw new NotImplementedException("The command failed or it is not supported by the connected reader.");
          }
          // The response is cast directly, so a successful result must carry a DrawerStatus.
          return (DrawerStatus)result.Response;
      }

      /// <summary>
      /// Sets the temperature.
      /// </summary>
      /// <param name="temperature">The temperature.</param>
      /// <returns>if command successful true else false</returns>
      public virtual bool SetTemperature(double temperature)
      {
          var result = this.ReaderModel.ExecuteCommand(DeviceCommand.SetTemperature, temperature);
          if (result.Result == CommandResult.Failed)
          {
              return false;
          }

          return (result.Result == CommandResult.Success);
      }

      /// <summary>
      /// Gets the temperature.
      /// </summary>
      /// <returns>temperature as string</returns>
      public virtual string GetTemperature()
      {
          CommandResponse result = this.ReaderModel.ExecuteCommand(DeviceCommand.GetTemperature, null);
          // A null response gives an empty string. A response that is not a string gives null.
          if (result.Response == null)
          {
              return string.Empty;
          }
          return result.Response as string;
      }

      /// <summary>
      /// To move reader to/from automation mode, if supported.
      /// </summary>
      /// <param name="inAutomationMode"></param>
      public virtual void SetIsInAutomationMode(bool inAutomationMode)
      {
          ReaderModel.ExecuteCommand(DeviceCommand.SetIsInAutomationMode, inAutomationMode);
      }

      /// <summary>
      /// Uninitialize the IDeviceModel
      /// </summary>
      /// <returns>an error message, if any, else an empty string</returns>
      public virtual string Uninitialize()
      {
          return this.mReaderModel.Uninitialize();
      }

      /// <summary>
      /// Indicates whether the current object is equal to another object of the same type.
      /// </summary>
      /// <returns>
      /// true if the current object is equal to the <paramref name="otherReader"/> parameter; otherwise, false.
      /// </returns>
      /// <param name="otherReader">A object to compare with this object.</param>
      public bool Equals(IReaderPlugin otherReader)
      {
          // Readers are equal when their models have the same hash code. otherReader must not be
          // null.
          return this.ReaderModel.GetHashCode() == otherReader.ReaderModel.GetHashCode();
      }

      /// <summary>
      /// Gets the reader settings pane.
      /// </summary>
      /// <param name="readerSettings"> </param>
      /// <param name="plateInfo"> </param>
      /// <returns>
      /// returns ReaderDataSource's ReaderSettings,
      /// or if method not implemented, will call the model's GetReaderSettingsUI
      /// </returns>
      public ReaderSettingsUIWrapper GetReaderSettingsPane(ReaderSettingsBase readerSettings, IPlateInfo plateInfo)
      {
          // Newer models also receive plate information when they build the settings UI.
          if ((mReaderModel is IReaderModelVersion2))
          {
              var readerModelVersion2 = mReaderModel as IReaderModelVersion2;
              return readerModelVersion2.GetReaderSettingsUI(readerSettings, plateInfo);
          }
          return mReaderModel.GetReaderSettingsUI(readerSettings);
      }

      /// <summary>
      /// Applies the reader config.
      /// </summary>
      /// <param name="configUI">The config UI.</param>
      /// <returns>
      /// true if one or more values have changed; otherwise false.
      /// </returns>
      public bool ApplyReaderConfig(object configUI)
      {
          return this.mReaderModel.ApplyReaderConfig(configUI);
      }

      /// <summary>
      /// Gets the reader config UI.
      /// </summary>
      /// <returns>UI element representing reader's configuration.</returns>
      public object GetReaderConfigUI()
      {
          return this.mReaderModel.GetReaderConfigUI();
      }

      /// <summary>
      /// Gets the Reader calibration UI.
      /// </summary>
      /// <returns>UI element representing reader's calibration.</returns>
      public object GetReaderCalibrationUI()
      {
          return this.mReaderModel.GetReaderCalibrationUI();
      }

      /// <summary>
      /// Gets the Reader connected image URI.
      /// </summary>
      /// <returns>Uri of reader connected image.</returns>
      public Uri GetReaderConnectedImageUri()
      {
          return this.mReaderModel.GetReaderConnectedImageUri();
      }

      /// <summary>
      /// News the reader plate settings.
      /// </summary>
      /// <returns>A ReaderSettingsBase instance</returns>
      public ReaderSettingsBase NewReaderPlateSettings()
      {
          return this.mReaderModel.NewReaderSettings(SettingsType.Plate);
      }

      /// <summary>
      /// News the reader cuvette settings.
      /// </summary>
      /// <returns>A ReaderSettingsBase instance.</returns>
      public ReaderSettingsBase NewReaderCuvetteSettings()
      {
          return this.mReaderModel.NewReaderSettings(SettingsType.Cuvette);
      }

      /// <summary>
      /// Determines whether  reader settings are compatible for read.
      /// </summary>
      /// <param name="readerSettings">Reader settings.</param>
      /// <returns>
      /// false if parameters are incorrect.
      /// </returns>
      public bool IsReaderSettingsCompatibleForRead(ReaderSettingsBase readerSettings)
      {
          return this.mReaderModel.IsReaderSettingsCompatibleForRead(readerSettings);
      }

      /// <summary>
      /// Gets the reader settings.
      /// </summary>
      /// <returns>instance of ReaderSettingsBase</returns>
      public ReaderSettingsBase GetReaderSettings()
      {
          return this.mReaderModel.GetReaderSettings();
      }

      ///<summary>
      /// Returns the type of ReaderSettings, diagnositcs or normal
      ///</summary>
      ///<param name="settings"></param>
      ///<returns>Read space requirements</returns>
      public IReadSpaceRequirements ReadSpaceRequirements(ReaderSettingsBase settings)
      {
          var readerModel = mReaderModel as IReaderModelVersion2;
          return readerModel == null ? null : readerModel.ReadSpaceRequirements(settings);
      }

      /// <summary>
      /// Sets the reader settings.
      /// </summary>
      /// <param name="inReaderSettings">The reader settings.</param>
      public void SetReaderSettings(ReaderSettingsBase inReaderSettings)
      {
          this.mReaderModel.SetReaderSettings(inReaderSettings);
      }

      /// <summary>
      /// Called when status is changed event.
      /// </summary>
      /// <param name="e">The EventArg which holds properties of new status.</param>
      public void NotifyStatusChanged(StatusChangedEventArgs e)
      {
          this.StatusChanged(this, e);
      }

      /// <summary>
      /// Called when read started event.
      /// </summary>
      /// <param name="e">The EventArg which hold infomration about what is read.</param>
      protected void NotifyReadStarted(StartReadEventArgs e)
      {
          this.ReaderStarted(this, e);
      }

      /// <summary>
      /// Called when reader's read is completed.
      /// </summary>
      /// <param name="e">The e.</param>
      protected void NotifyReadCompleted(ReadCompletedEventArgs e)
      {
          this.ReadCompleted(this, e);
      }

      /// <summary>
      /// Called when reader sends a message.
      /// </summary>
      /// <param name="e">The e.</param>
      protected void NotifyReaderMessage(ReaderMessageEventArgs e)
      {
          this.ReaderMessage(this, e);
      }

      /// <summary>
      /// Called when data is ready event.
      /// </summary>
      /// <param name="e">The acquired data.</param>
      protected void NotifyDataReady(DataReadyEventArgs e)
      {
          this.OnDataReadyEvent(this, e);
      }

      /// <summary>
      /// Called when diagnosisMode
      /// </summary>
      /// <param name="e">Provides <see cref="bool"/> value indicating diagnosis mode.</param>
      protected void NotifyDiagnosticsModeChanged(DiagnosticsModeEventArgs e)
      {
          this.OnDiagnosticsModeChanged(this, e);
      }

      ////Event Registered for reader and invoked by reader!!!

      /// <summary>
      /// Called when read started event.
      /// </summary>
      /// <param name="sender">The sender.</param>
      /// <param name="e">Event argument which hold the number of points.</param>
      private void OnReadStartedEvent(object sender, StartReadEventArgs e)
      {
          this.ReaderStarted(this, e);
      }

      /// <summary>
      /// Called when when data is ready - calls notification and parses the data.
      /// </summary>
      /// <param name="sender">The sender.</param>
      /// <param name="e">Event argument that contains the AcquiredData, hold the raw spectral data.</param>
      private void OnDataReadyEvent(object sender, DataReadyEventArgs e)
      {
          if (e == null)
          {
              return;
          }

          // Only the concrete AcquiredData type is written to the document. Every payload,
          // whatever its type, is still handed to the event processor for DataReady.
          if (e.AcquiredData is AcquiredData)
          {
              ProcessAcquiredData(e.AcquiredData as AcquiredData);
          }
          IProcessDataEvent processDataEvent = ProcessDataEventFactory.Generate(e.AcquiredData, DataReady);
          if (processDataEvent != null)
          {
              processDataEvent.Process();
          }
      }

      /// <summary>
      /// A cuvette-type acquisition that arrives during a plate read with path check carries the
      /// two path-check ratios at wavelength indexes 0 and 1. They are stored as constants instead
      /// of as measurements.
      /// </summary>
      private void ProcessAcquiredData(AcquiredData acquiredData)
      {
          if (GetReaderSettings().SettingsType == SettingsType.Plate &&
              acquiredData.GetAcquisitionType() == SettingsType.Cuvette)
          {
              if (GetReaderSettings().IsPathCheckUsed)
              {
                  ReadData ratioA;
                  ratioA = acquiredData.GetValue(0, 0, 0);
                  ReadData ratioB;
                  ratioB = acquiredData.GetValue(1, 0, 0);
                  var plateDataAccess = mPlateOrCuvetteDataAccess as IPlateDataAccess;
                  if (plateDataAccess != null)
                  {
                      plateDataAccess.SetPathCheckWavelengthConstants(ratioA.Value, ratioB.Value);
                  }
              }
          }
          else
          {
              PushParsedDataToModel(acquiredData);
          }
      }

      /// <summary>
      /// Called when read completed event.
      /// </summary>
      /// <param name="sender">The sender.</param>
      /// <param name="e">The EventArg.</param>
      private void OnReadCompletedEvent(object sender, EventArgs e)
      {
          // The arguments are built before the flags are reset, so that listeners learn whether
          // the read ended by cancel or by interrupt.
          var status = new ReadCompletedEventArgs(_canceling, _interrupting);
          // Clearing the stop task lets the next read's ObserveApplingRawData write data again.
          _stoppingTask = null;
          IsInterrupting = false;
          _canceling = false;
          this.NotifyReadCompleted(status);
      }

      /// <summary>
      /// Called when status changed.
      /// </summary>
      /// <param name="sender">The sender.</param>
      /// <param name="e">Event argument which hold the status of the reader.</param>
      private void OnStatusChangedEvent(object sender, StatusChangedEventArgs e)
      {
          this.StatusChanged(this, e);
      }

      /// <summary>
      /// Called when reader sends a non-blocking message.
      /// </summary>
      /// <param name="sender">The sender.</param>
      /// <param name="e">A ReaderMessageEventArgs instance denoting a non-blocking message to [th UI].</param>
      private void OnReaderMessage(object sender, ReaderMessageEventArgs e)
      {
          this.ReaderMessage(this, e);
      }

      /// <summary>
      /// Called when reader sends a confirm message.
      /// </summary>
      /// <param name="sender">The sender.</param>
      /// <param name="e">A ReaderMessageEventArgs instance denoting a blocking message.</param>
      private void OnConfirmReaderMessage(object sender, ReaderMessageEventArgs e)
      {
          this.ConfirmReaderMessage(this, e);
      }

      /// <summary>
      /// Called when reader sends temperature changed event.
      /// </summary>
      /// <param name="sender">The sender.</param>
      /// <param name="e">Event argument which hold the temperature reader sends - (for future use).</param>
      private void OnTemperatureChangedEvent(object sender, TemperatureChangedEventArgs e)
      {
          this.TemperatureChanged(this, e);
      }

      /// <summary>
      /// Called when diagnostics mode changed event.
      /// </summary>
      /// <param name="sender">The sender.</param>
      /// <param name="diagnosticsModeEventArgs">Event argument denoting the true/false value of diagnostics mode</param>
      private void OnDiagnosticsModeChanged(object sender, DiagnosticsModeEventArgs diagnosticsModeEventArgs)
      {
          this.DiagnosticsModeChanged(this, diagnosticsModeEventArgs);
      }

      ///<summary>
      /// Called when Temperature Control Changed event
      ///</summary>
      ///<param name="sender"></param>
      ///<param name="temperatureControlChangedEventArgs"></param>
      private void OnTemperatureControlChanged(object sender, TemperatureControlChangedEventArgs temperatureControlChangedEventArgs)
      {
          this.TemperatureControlChanged(this, temperatureControlChangedEventArgs);
      }

      /// <summary>
      /// Called when reader model is changed.
      /// </summary>
      /// <param name="sender">The sender.</param>
      /// <param name="e">event argument describing the change</param>
      private void OnReaderModelChanged(object sender, ReaderModelChangedEventArgs e)
      {
          this.ReaderModelChanged(this, e);
      }

      /// <summary>
      /// Called when Calibration is complete.
      /// </summary>
      /// <param name="sender">The sender.</param>
      /// <param name="e">event argument describing Calibration Complete</param>
      private void OnCalibrationCompleteEvent(object sender, CalibrationCompleteEventArgs e)
      {
          this.CalibrationCompleteEvent(this, e);
      }

      /// <summary>
      /// Offset added to the reader's data set index when the data is appended after data already
      /// in the document. It is 0 when there are no read args, for example in a reference read.
      /// </summary>
      private int DataSetOffset
      {
          get
          {
              if (_readArgs == null || _readArgs.ReadPlateDataArgs == null)
              {
                  return 0;
              }

              return _readArgs.ReadPlateDataArgs.DataSetOffset;
          }
      }

      /// <summary>
      /// Sets the parsed data into model.
      /// </summary>
      /// <param name="acquiredData">The acquired data.</param>
      internal void PushParsedDataToModel(AcquiredData acquiredData)
      {
          if (mPlateOrCuvetteDataAccess == null)
          {
              SmpLogger.Trace(TraceEventId.ReaderPluginPushData, "[ReaderPlugIn.PushParsedDataToModel]", "mPlateCuvetteSetDataAccess is null. Data cannot be pushed!");
              return;
          }
          if (HandleInterruptionRequest(acquiredData))
          {
              return;
          }

          bool dataLost = false;
          // Every push below writes to the same offset-applied index, so plate, cuvette and event
          // all refer to the same data set.
          int dataSetIndexOnDataModel = OffsetAppliedDatasetIndex(acquiredData);

          ReadType readType = GetReaderSettings().ReadType;
          switch (readType)
          {
              case ReadType.Spectrum:
                  dataLost = this.PushSpectrumDataToModel(acquiredData);
                  // For a spectrum read, each data set is one wavelength, so the count read is the
                  // data set index plus one.
                  mPlateOrCuvetteDataAccess.SetProperty("!NumWavelengthsRead", dataSetIndexOnDataModel + 1);
                  break;
              case ReadType.Flex:
                  // With path check on, the last two acquired wavelengths are path-check readings
                  // and do not count as measurement wavelengths.
                  var totalWavelengths = GetReaderSettings().IsPathCheckUsed ? acquiredData.GetNumberOfWavelengths() - 2 : acquiredData.GetNumberOfWavelengths();
                  mPlateOrCuvetteDataAccess.SetProperty("!NumWavelengthsRead", totalWavelengths);
                  dataLost = this.PushNonSpectrumDataToModel(acquiredData);
                  break;
              default:
                  var totalWavelengths2 = GetReaderSettings().IsPathCheckUsed ? acquiredData.GetNumberOfWavelengths() - 2 : acquiredData.GetNumberOfWavelengths();
                  mPlateOrCuvetteDataAccess.SetProperty("!NumWavelengthsRead", totalWavelengths2);
                  dataLost = this.PushNonSpectrumDataToModel(acquiredData);
                  break;
          }

          IPlateDataAccess plateDataAccess = mPlateOrCuvetteDataAccess as IPlateDataAccess;
          var readWells = acquiredData.GetWellsWithData();
          // Wells are marked as read only for plates, and only when the reader reported which
          // wells carry data.
          if (plateDataAccess != null && readWells != null)
          {
              foreach (RowColumnBase readWell in readWells)
              {
                  plateDataAccess.Set_IsWellRead((ushort)readWell.RowIndex, (ushort)readWell.ColumnIndex, true);
              }
          }

          if (DataReady != null)
          {
              ReadEventArgs readEventArgs = new ReadEventArgs(dataSetIndexOnDataModel, acquiredData.GetChecksumResult(), readWells, acquiredData.ReadItems())
              {
                  StartingWavelength = acquiredData.GetStartingWavelength(),
                  NumberOfWavelengths = acquiredData.GetNumberOfWavelengths(),
                  DataLost = dataLost
              };

              if (acquiredData.AcquiredDataContainer != null)
              {
                  readEventArgs.ReadData = acquiredData.AcquiredDataContainer;
              }


              // The sender is null here, unlike the other relayed events, which pass this.
              DataReady(null, readEventArgs);
          }
      }

      /// <summary>
      /// Returns true when incoming data should be discarded because an interrupt stop is already
      /// under way. It also turns a pending interrupt request into the interrupting state, and does
      /// so on the first data that arrives after the request.
      /// </summary>
      private bool HandleInterruptionRequest(AcquiredData acquiredData)
      {
          if (GetReaderSettings().ReadType != ReadType.Interrupted)
          {
              return false;
          }

          // The request flag is taken only once, so InterruptRead does not need to know where in
          // the read cycle the reader is.
          if (_interruptRequested)
          {
              _interruptRequested = false;
              _interrupting = true;
          }

          // Before the stop task exists, data keeps flowing, so that the wells can reach an even
          // point.
          return (_stoppingTask != null && _interrupting);
      }

      /// <summary>
      /// Writes non-spectrum data for every acquired wavelength and well, for a plate or a single
      /// cuvette. It returns true if any value was NaN.
      /// </summary>
      private bool PushNonSpectrumDataToModel(AcquiredData acquiredData)
      {
          int dataSetIndexOnDataModel = OffsetAppliedDatasetIndex(acquiredData);
          float temperature = acquiredData.GetReadTemperature();
          bool regionNoDataLost = false;
          bool isFPData = GetReaderSettings().IsFluorescencePolarization;

          // Read Plate Values
          if (GetReaderSettings().SettingsType == SettingsType.Plate)
          {
              ushort wavelengthIndexInDataModel;

              var plateDataAccess = mPlateOrCuvetteDataAccess as IPlateDataAccess;

              if (plateDataAccess == null)
              {
                  throw new ArgumentNullException("dataAccess");
              }

              var readWells = acquiredData.GetWellsWithData();

              // When there is no well list but there is a data container, the data is not written
              // well by well here. Only the overall point count is advanced.
              if (readWells == null && acquiredData.AcquiredDataContainer != null)
              {
                  plateDataAccess.SetNumPointsRead(dataSetIndexOnDataModel + 1);
              }
              else
              {
                  // Need only one for loop for G5/G3 beacuse time offset wont be updated in plater (x:y:0) is set here but the rest will be set directly in plates
                  readWells = readWells ?? GetReaderSettings().GetWellsToRead().ToArray();
                  var wellsToBeRead = GetReaderSettings().GetWellsToRead();

                  // Time references are recorded only once per data set index, even if that data
                  // set arrives in several packets. _referenceIndexesSet is cleared at each
                  // StartRead.
                  if (!_referenceIndexesSet.Contains(dataSetIndexOnDataModel))
                  {
                      // Time offsets are recorded only for the first data set of the read.
                      if (acquiredData.GetDataSetIndex() == 0)
                      {
                          foreach (RowColumnBase row in wellsToBeRead)
                          {
                              plateDataAccess.RecordTimeOffset((ushort)row.RowIndex, (ushort)row.ColumnIndex);
                          }
                      }

                      foreach (RowColumnBase row in wellsToBeRead)
                      {
                          plateDataAccess.RecordTimeReference((ushort)row.RowIndex, (ushort)row.ColumnIndex, (ushort)dataSetIndexOnDataModel);
                      }
                      _referenceIndexesSet.Add(dataSetIndexOnDataModel);
                  }

                  for (ushort wi = 0; wi < acquiredData.GetNumberOfWavelengths(); wi++)
                  {
                      var wavelengthIndexInAcquiredData = wi;
                      // Wavelength indexes in the model are shifted by the starting wavelength of
                      // this packet. For example, if the packet starts at wavelength 2, local
                      // index 1 is stored at index 3.
                      wavelengthIndexInDataModel = (ushort)(acquiredData.GetStartingWavelength() + wavelengthIndexInAcquiredData);

                      foreach (RowColumnBase well in readWells)
                      {
                          ReadData readData = acquiredData.GetValue(wavelengthIndexInAcquiredData, well.RowIndex, well.ColumnIndex);

                          // For fluorescence polarization, loss is judged on ValueB. For other
                          // reads it is judged on Value.
                          regionNoDataLost = regionNoDataLost || (double.IsNaN(readData.Value) && !isFPData) || (isFPData && double.IsNaN(readData.ValueB));

                          if (!readData.IsKeyValueData)
                          {
                              ObserveApplingRawData(() =>
                              {
                                  plateDataAccess.SetMeasurement((ushort)well.RowIndex, (ushort)well.ColumnIndex,
                                      (ushort)dataSetIndexOnDataModel, wavelengthIndexInDataModel, readData.Value, readData.ValueB, readData.Time,
                                  readData.TimeB, temperature);

                                  // Time offsets are adjusted only when the data is being appended
                                  // after existing data sets.
                                  if (DataSetOffset != 0)
                                  {
                                      plateDataAccess.ApplyTimeOffset((ushort)well.RowIndex, (ushort)well.ColumnIndex, (ushort)dataSetIndexOnDataModel, wavelengthIndexInDataModel);
                                  }

                                  plateDataAccess.SetNumPointsRead((ushort)well.RowIndex, (ushort)well.ColumnIndex, dataSetIndexOnDataModel + 1);
                                  // Also updates the local per-wavelength counts that the
                                  // interrupt completion check compares.
                                  SetNumPoints(well, wavelengthIndexInDataModel, dataSetIndexOnDataModel + 1);
                              });
                          }
                          else
                          {
                              // Key/value data is stored by key and does not update the local
                              // point counts.
                              foreach (var valuePair in readData.MapData)
                              {
                                  ObserveApplingRawData(() =>
                                  {
                                      plateDataAccess.SetMeasurement((ushort)well.RowIndex, (ushort)well.ColumnIndex, (ushort)dataSetIndexOnDataModel, valuePair.Key, valuePair.Value);
                                      plateDataAccess.SetNumPointsRead((ushort)well.RowIndex, (ushort)well.ColumnIndex, dataSetIndexOnDataModel + 1);
                                  });
                              }
                          }
                      }
                  }
              }
          }
          else // Read Cuvette values
          {
              var cuvetteDataAccess = mPlateOrCuvetteDataAccess as ICuvetteDataAccess;

              for (ushort wi = 0; wi < acquiredData.GetNumberOfWavelengths(); wi++)
              {
                  var readData = acquiredData.GetValue(wi, 0, 0);

                  regionNoDataLost = regionNoDataLost || double.IsNaN(readData.Value);

                  // A reference read writes the same value into every cuvette in the list, instead
                  // of into the cuvette being read.
                  if (IsReadForCuvetteRef)
                  {
                      foreach (int cuvetteIndex in ListOfCuvettesForRefRead)
                      {
                          cuvetteDataAccess.SetMeasurementRef((ushort)cuvetteIndex,
                              (ushort)dataSetIndexOnDataModel, wi, readData.Value, readData.Time, temperature);
                      }
                  }
                  else
                  {
                      cuvetteDataAccess.RecordTimeReference(mReadingCuvetteIndex, (ushort)dataSetIndexOnDataModel);
                      cuvetteDataAccess.SetMeasurement(mReadingCuvetteIndex,
                          (ushort)dataSetIndexOnDataModel, wi, readData.Value, readData.Time, temperature);

                      cuvetteDataAccess.SetNumPointsRead(mReadingCuvetteIndex,
                          dataSetIndexOnDataModel + 1);

                      if (DataSetOffset != 0)
                      {
                          cuvetteDataAccess.ApplyTimeOffset(mReadingCuvetteIndex, (ushort)dataSetIndexOnDataModel, wi);
                      }
                  }
              }
          }
          return regionNoDataLost;
      }

      /// <summary>
      /// Stores the point count for one well and wavelength. Wells that are not in _readingWells,
      /// and wavelength indexes beyond the array, are ignored.
      /// </summary>
      private void SetNumPoints(RowColumnBase well, int wavelengthIndexOnDataModel, int dataSetIndexOnDataModel)
      {
          var wellMetaData = _readingWells != null ? _readingWells.SingleOrDefault(obj => obj.RowIndex == well.RowIndex && obj.ColumnIndex == well.ColumnIndex) : null;
          if ((wellMetaData != null) && (wellMetaData.NumPoints != null) && (wavelengthIndexOnDataModel < wellMetaData.NumPoints.Length))
          {
              wellMetaData.NumPoints[wavelengthIndexOnDataModel] = dataSetIndexOnDataModel;
          }
      }

      /// <summary>
      /// Gate for every write into the plate during a read. Once an interrupt has started a stop
      /// task, further data is dropped. In an Interrupted read it also checks whether every well
      /// has caught up to the same point, and only then starts the stop.
      /// </summary>
      private void ObserveApplingRawData(Action dataModifyAction)
      {
          // After the stop task exists, nothing more is written. The document keeps the last
          // complete data set rather than a partial one.
          if (_interrupting && _stoppingTask != null)
          {
              return;
          }

          dataModifyAction();

          // Only an Interrupted read type can end early. All other read types just write and
          // return.
          if (GetReaderSettings().ReadType != ReadType.Interrupted)
          {
              return;
          }

          var plateDataAccess = mPlateOrCuvetteDataAccess as IPlateDataAccess;
          // The completion check runs only while interrupting and before a stop is started, so
          // StopReadInternal is scheduled at most once per read.
          if (plateDataAccess != null && _stoppingTask == null && _interrupting)
          {
              // Collects the highest measurement index set for each well to be read. When all
              // wells report the same non-zero index, the plate holds a full, even data set. For
              // example, indexes {3,3,3} reduce to one value and the plate is done, while {3,2} is
              // not.
              var plateDataIndexes = (from w in GetReaderSettings().GetWellsToRead()
                                      select plateDataAccess.GetHighestSetMeasurementIndex((ushort)w.RowIndex, (ushort)w.ColumnIndex)).Distinct().ToList();

              var isLocalDone = true;
              if (_readingWells != null)
              {
                  // Same check against the local per-wavelength point counts recorded by
                  // SetNumPoints. A single distinct non-zero count means every well and wavelength
                  // has reached the same data set.
                  var wellPoints = _readingWells.SelectMany(w => w.NumPoints ?? new int[0]).Distinct().ToList();
                  isLocalDone = wellPoints.Count == 1 && !wellPoints.Contains(0);
              }
              else
              {
                  isLocalDone = true;
              }

              var isDone = plateDataIndexes.Count == 1 && !plateDataIndexes.Contains(0);

              // The two completion views are traced separately so that any disagreement between
              // them shows up in the log. Only both together trigger the stop.
              if (isLocalDone)
              {
                  SmpLogger.Trace(TraceEventId.ReaderPlugin, "[ReaderPlugin.InterruptRead] done_Local", "");
                  if (!isDone)
                  {
                      SmpLogger.Trace(TraceEventId.ReaderPlugin, "[ReaderPlugin.InterruptRead] !done", string.Format("plateDataIndexes: {0}", plateDataIndexes.Count));
                  }
              }

              if (isDone)
              {
                  SmpLogger.Trace(TraceEventId.ReaderPlugin, "[ReaderPlugin.InterruptRead] done", "");
                  if (!isLocalDone)
                  {
                      StringBuilder sb = new StringBuilder();
                      foreach (var item in _readingWells)
                      {
                          sb.Append(string.Format("{0}", item.NumPoints.Length));
                          if (item.NumPoints.Length > 0)
                          {
                              sb.Append(string.Format("-{0}", item.NumPoints[item.NumPoints.Length - 1]));
                          }
                          sb.Append(",");
                      }
                      SmpLogger.Trace(TraceEventId.ReaderPlugin, "[ReaderPlugin.InterruptRead] !done_Local", sb.ToString());
                  }
              }

              if (isDone && isLocalDone)
              {
                  SmpLogger.Trace(TraceEventId.ReaderPlugin, "[ReaderPlugin.InterruptRead] Interrupt-StopRead", "");
                  // StopReadInternal runs on a worker task so that it is not issued from inside
                  // the data handler that is still running. Setting _stoppingTask here also blocks
                  // further writes through the check above.
                  _stoppingTask = Task.Factory.StartNew(this.StopReadInternal);
              }
          }
      }

      /// <summary>
      /// Puts spectrum data into managed plate/cuvette set data access instance.
      /// </summary>
      /// <param name="acquiredData">The acquired data.</param>
      private bool PushSpectrumDataToModel(AcquiredData acquiredData)
      {
          bool isIsFluorescencePolarization = GetReaderSettings().IsFluorescencePolarization;
          bool dataLost = false;
          SettingsType settingType = GetReaderSettings().SettingsType;
          if (settingType == SettingsType.Plate)
          {
              PushPlateSpectrumData(acquiredData, isIsFluorescencePolarization, ref dataLost);
          }
          else
          {
              dataLost = PushCuvetteSpectrumData(acquiredData, dataLost);
          }
          return dataLost;
      }

      /// <summary>
      /// In cuvette spectrum data, the data set index is stored in the wavelength slot and the data
      /// set slot is always 0. Time is fixed at 1.0.
      /// </summary>
      private bool PushCuvetteSpectrumData(AcquiredData acquiredData, bool dataLost)
      {
          ICuvetteDataAccess cuvetteDataAccess = mPlateOrCuvetteDataAccess as ICuvetteDataAccess;
          int dataSetIndexOnDataModel = OffsetAppliedDatasetIndex(acquiredData);
          float temperature = acquiredData.GetReadTemperature();

          ReadData readData = acquiredData.GetValue(0, 0, 0);
          dataLost = dataLost || double.IsNaN(readData.Value);

          if (this.IsReadForCuvetteRef)
          {
              foreach (int cuvetteIndex in this.ListOfCuvettesForRefRead)
              {
                  cuvetteDataAccess.SetMeasurementRef((ushort)cuvetteIndex, 0, (ushort)dataSetIndexOnDataModel, readData.Value, 1.0D, temperature);
              }
          }
          else
          {
              cuvetteDataAccess.SetMeasurement(mReadingCuvetteIndex, 0, (ushort)dataSetIndexOnDataModel, readData.Value, 1.0D, temperature);
              cuvetteDataAccess.SetNumPointsRead(mReadingCuvetteIndex, dataSetIndexOnDataModel + 1);
          }
          return dataLost;
      }

      /// <summary>
      /// For example, reader data set 2 with DataSetOffset 5 is stored as data set 7.
      /// </summary>
      private int OffsetAppliedDatasetIndex(AcquiredData acquiredData)
      {
          return acquiredData.GetDataSetIndex() + DataSetOffset;
      }

      /// <summary>
      /// In plate spectrum data, the data set index goes into the wavelength slot and the data set
      /// slot is 0, as for cuvettes. The return value is not used by the caller; loss is reported
      /// through dataLost.
      /// </summary>
      private bool PushPlateSpectrumData(AcquiredData acquiredData, bool isFPData, ref bool dataLost)
      {
          float temperature = acquiredData.GetReadTemperature();
          int dataSetIndexOnDataModel = OffsetAppliedDatasetIndex(acquiredData);

          var plateDataAccess = mPlateOrCuvetteDataAccess as IPlateDataAccess;

          if (plateDataAccess == null)
          {
              throw new ArgumentNullException("dataAccess");
          }

          var readWells = acquiredData.GetWellsWithData();
          // If the reader does not name any wells, every well in the settings is assumed to carry
          // data.
          readWells = readWells ?? GetReaderSettings().GetWellsToRead().ToArray();

          if (readWells != null)
          {
              for (ushort wi = 0; wi < acquiredData.GetNumberOfWavelengths(); wi++)
              {
                  foreach (var rowColumnBase in readWells)
                  {
                      var well = rowColumnBase;
                      var readData = acquiredData.GetValue(wi, well.RowIndex, well.ColumnIndex);

                      dataLost = dataLost || double.IsNaN(readData.Value) || (isFPData && double.IsNaN(readData.ValueB));

                      ObserveApplingRawData(() =>
                      {
                          (mPlateOrCuvetteDataAccess as IPlateDataAccess).SetMeasurement((ushort)well.RowIndex, (ushort)well.ColumnIndex, 0,
                              (ushort)dataSetIndexOnDataModel, readData.Value, readData.ValueB, 1.0D, 1.0D, temperature);

                          plateDataAccess.SetNumPointsRead((ushort)well.RowIndex, (ushort)well.ColumnIndex, dataSetIndexOnDataModel + 1);
                      });
                  }
              }
              return true;
          }
          else
          {
              return false;
          }
      }

      /// <summary>
      /// Gets whether or not the reader is in online mode.
      /// </summary>
      /// <value>
      /// The boolean of whether or not the reader is in online mode.
      /// </value>
      public bool IsOnline
      {
          get
          {
              if (mReaderModel == null)
              {
                  // Without a model, online means the status is anything other than ReadFailed.
                  // Models without version 2 use the same rule.
                  return (Status != ReaderStatus.ReadFailed);
              }
              var readerModelVersion2 = mReaderModel as IReaderModelVersion2;

              return readerModelVersion2 != null ? readerModelVersion2.IsOnline : (Status != ReaderStatus.ReadFailed);
          }
      }

      /// <summary>
      /// Gets a value indicating whether this instance is simulated.
      /// </summary>
      /// <value>
      ///   <c>true</c> if this instance is simulated; otherwise, <c>false</c>.
      /// </value>
      public bool IsSimulated
      {
          get
          {
              return this.ReaderModel.IsSimulated;
          }
      }

      /// <summary>
      /// Gets a value indicating if this plugin allows is able/allowed to programmatically close the drawer via external button.
      /// </summary>
      /// <value>
      ///   <c>true</c> if this instances reader plugin can close the drawer with an external button; otherwise, <c>false</c>.
      /// </value>
      public bool HasExternalCloseDrawerButton
      {
          get
          {
              var readerModel = ReaderModel as IReaderModelVersion3;
              if (readerModel == null)
              {
                  // Models without version 3 are treated as having the external close button.
                  return true;
              }
              return readerModel.CanCloseDrawerWithExternalButton;
          }
      }
      /// <summary>
      /// Gets if the instrument is locked for use, through automation
      /// </summary>
      /// <value>
      ///   <c>true</c> if locked; otherwise, <c>false</c>.
      /// </value>
      public bool GxPLockStatus
      {
          get
          {
              var readerModel = ReaderModel as IReaderModelVersion3;
              if (readerModel == null)
              {
                  // Models without version 3 report as locked, and ignore any attempt to set the
                  // lock.
                  return true;
              }
              return readerModel.InstrumentGxPLocked;
          }
          set
          {
              var readerModel = ReaderModel as IReaderModelVersion3;
              if (readerModel == null)
              {
                  return;
              }
              readerModel.InstrumentGxPLocked = value;
          }
      }

      /// <summary>
      /// Per-well point counters with one slot per spectral sample. They are filled by SetNumPoints
      /// and compared when deciding whether an interrupt can stop.
      /// </summary>
      public class WellMetaData : RowColumn
      {
          public int[] NumPoints;

          public WellMetaData(int rowNumber, int columnNumber, int numWavelengths)
              : base(rowNumber, columnNumber)
          {
              NumPoints = new int[numWavelengths];
          }
      }
  }
}
