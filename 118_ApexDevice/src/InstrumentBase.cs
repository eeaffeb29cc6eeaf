using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using System.Windows.Forms;
using Nordanix.Controls;
using Nordanix.Controls.IInteractionServices;
using Nordanix.Controls.InteractionServices;
using Apex.Device.Communication;
using Apex.Device.Methods;
using Apex.Extensibility;
using Apex.Extensibility.Device;
using Apex.Extensibility.Interfaces;
using Apex.Extensibility.Layouts;
using Apex.Remoting;
using VelvoVex;

namespace Apex.Device
{
  [Serializable]
  public abstract class InstrumentBase : IInstrument, ICollectionItem, IDirectCommunication
  {
    /// <summary>
    /// Gets estimated time needed for a method
    /// </summary>
    public virtual double TimeToStartMethode
    {
      get { return 10; }
    }



    /// <summary>
    ///     This method should be used in every cell reader
    ///     to make it obvious for the user that the method is currently running/preparing
    ///     at the moment.
    ///     In addition checks are implemented to stop the method when the current labware unexpected times out.
    ///     E.g. in case the user cancels the action while in preparation or for whatever reason
    ///     the setup is not recognized anymore by this instrument.
    /// </summary>
    /// <param name="lab">Labware to be currently processed</param>
    /// <param name="lay">Layout which currently is used</param>
    /// <param name="mth">Current Method is which currently is executed</param>
    public virtual void SetCurrentLabware(ILabware lab, ILayout lay, MethodBase mth = null)
    {
    }

    internal abstract string ReadEEPROMAddress(EEPROMTypes eeprom, int unit, int addr, bool word);

    internal abstract void WriteEEPROMAddress(EEPROMTypes eeprom, int unit, int addr, int val, bool word);
        
    /// <summary>
    ///     Checks if given bit in response of SGS command is set
    /// </summary>
    /// <param name="sgsString">SGS response string to parse</param>
    /// <param name="position">Settings parameter to look for. Use NordanixBitPosition enum</param>
    /// <returns></returns>
    internal virtual bool IsBitEnabledInSgsResponse(string sgsString, int position)
    {
      // Drops the "+ " prefix and splits on single spaces, so position counts fields after that
      // prefix. A position past the end reads as false rather than throwing.
      string[] values = sgsString.Replace("+ ", "").Split(' ');
      if (values.Length > position && values[position] == "1")
      {
        return true;
      }
      return false;
    }

    /// <summary>
    ///     Sends SGS command to instrument. All sgs responses have same base, so returns common part for all commands
    /// </summary>
    /// <returns>SGS response to parse</returns>
    protected virtual string SendSgsToInstrument()
    {
      // Strips the "+ " prefix here as well, so callers get the bare field list.
      return SendSimpleCmd("SGS", 12, 14).Replace("+ ", "");
    }

    public bool GetDrawerPosition(string sgsString)
    {
      // The drawer counts as home when either of the first two SGS fields is "1".
      return IsBitEnabledInSgsResponse(sgsString, 0) || IsBitEnabledInSgsResponse(sgsString, 1);
    }

    public virtual bool IsPlateCarrierInHomePosition()
    {
      // When offline the simulated flag is returned and no command is sent.
      if (!Connected)
      {
        return mPlateCarrierIsInHomePositionSimulated;
      }

      try
      {
        return GetDrawerPosition(SendSgsToInstrument());
      }
      catch (DeviceException ex)
      {
        // Only the injector-mode case keeps its device details so the UI can show them. Every
        // other failure becomes a generic "CannotDetectPlateCarrierPosition".
        if (ex.ExtInfo.ToUpperInvariant().Contains("DEVICE IN INJECTOR MODE"))
        {
          // Rethrow this device exception and let the UI handle it
          throw new DeviceException(ex.ExtInfo, ex.Message, ex.DeviceCode, ex.ADICode);
        }
        throw new Exception("CannotDetectPlateCarrierPosition");
      }
      catch (Exception)
      {
        throw new Exception("CannotDetectPlateCarrierPosition");
      }

    }

    /// <summary>
    /// Retreives information, if plate is inserted and the plate carrier should get recorded properly
    /// </summary>
    /// <returns>True, if plate is inserted and plate carrier should get recorded properly</returns>
    public virtual bool IsPlateInserted()
    {
      return true;
    }

    /// <summary>
    /// If instrument supports barcode readers and readings, returns retrieved barcode
    /// </summary>
    /// <returns></returns>
    public virtual String GetPlateBarcode(String defaultBarcode = "")
    {
      return defaultBarcode;
    }

    /// <summary>
    /// Returns the measured height of a plate if available, otherwise provided default value
    /// </summary>
    /// <param name="defaultHeight"></param>
    /// <returns></returns>
    public virtual Double GetMeasuredPlateHeight(Double defaultHeight = 0)
    {
      return defaultHeight;
    }



    /// <summary>
    /// Analyzes device communication error messages and returns user friendly device exceptions
    /// </summary>
    /// <param name="msg">Instrument message to convert to device exception</param>
    /// <returns>User friendly device exception</returns>
    public virtual DeviceException CheckDeviceMessage(string msg)
    {

      string error = string.Empty;

      // Matching is case-insensitive because the text is lowered first, and the prefix must match
      // exactly, including the trailing space. Any message that is not listed yields null, which
      // lets callers tell communication errors apart from instrument replies.
      switch (msg.ToLower().Replace("- communication error: ", ""))
      {
        case "port not found or in use":
          error = PropertieClass.GetText("CommErrorPortNotFound");
          break;
        case "write error":
          error = PropertieClass.GetText("CommErrorWrite");
          break;
        case "read error":
          error = PropertieClass.GetText("CommErrorRead");
          break;
        case "time out":
          error = PropertieClass.GetText("CommErrorTimeOut");
          break;
        case "control character not correct":
          error = PropertieClass.GetText("CommErrorControlChar");
          break;
        case "negative acknowledgement":
          error = PropertieClass.GetText("CommErrorNegativeAck");
          break;
        case "unexpected end of transmission":
          error = PropertieClass.GetText("CommErrorUnexpectedEnd");
          break;
        case "response buffer size exceeded":
          error = PropertieClass.GetText("CommErrorBufferSize");
          break;
        case "wrong frame number":
          error = PropertieClass.GetText("CommErrorWrongFrameNumber");
          break;
        case "checksum not correct":
          error = PropertieClass.GetText("CommErrorChecksum");
          break;
        case "instrument busy":
          error = PropertieClass.GetText("DeviceFluoroError144");
          break;
        case "instrument not found":
          error = PropertieClass.GetText("CommErrorInstrNotFound");
          break;
      }

      if (error.Length == 0) return null;

      return new DeviceException(error, PropertieClass.GetText("DeviceCommunication"), PropertieClass.GetText("NA"), 0);

    }

    /// <summary>
    /// Analyzes device communication error messages and returns user friendly device exceptions
    /// </summary>
    /// <param name="e">exception containing error message to analyze</param>
    /// <returns>User friendly device exception</returns>
    public virtual DeviceException CheckDeviceMessage(Exception e)
    {
      // Exceptions raised by the comm server are wrapped as they are. Other messages get the "- "
      // prefix so they fit the keys of the string overload.
      if(e.Source.Contains("commsrv") || e.Source.Contains("CommServerProxy"))
        return new DeviceException(e.Message, PropertieClass.GetText("DeviceCommunication"), PropertieClass.GetText("NA"), 0);
      string msg = e.Message.Replace("Communication error:", "- Communication error:");
      return CheckDeviceMessage(msg);
    }

    public virtual void OnChangeBaudRate(uint nBaudRate)
    {
      // A baud change is applied by reconnecting. This assumes _conn is already set.
      _conn.Unplug();
      _conn.Plug(false);
    }

    /// <summary>
    ///     changes the port of the instrument
    ///     DO NEVER CALL WHEN DEVICE IS CONNECTED
    /// </summary>
    public virtual void OnChangePort()
    {
      if (Connected)
        _conn.Unplug();
      Connect();
    }

    public override string ToString()
    {
      return string.Format("{0}", Connected ? PropertieClass.GetText("InstrumentConnected") : PropertieClass.GetText("InstrumentOffline"));
    }

    public virtual string ToString(bool info)
    {
      StringBuilder info1 = new StringBuilder();
      info1.Append($"{PropertieClass.GetText("Firmware")}: {Config.FWVersion}\r");
      info1.Append($"{PropertieClass.GetText("PICFirmware")}: {Config.FWVersion}\r");
      info1.Append($"{PropertieClass.GetText("Connected")}: {ToString()}\r");
      info1.Append($"{PropertieClass.GetText("Tempered")}: {Config.TempControl}\r");

      return info1.ToString();
    }

    #region properties

    public ICmdConnector Connector
    {
      get { return _conn; }
    }

    public ITemperizer TempControl
    {
      get { return _tempContr; }
    }

    public Shaker Shaker
    {
      get { return _shaker; }
    }

    public ICommDevice CommDevice
    {
      get { return _dev; }
      set { _dev = value; }
    }

    public virtual string ConfigInfo
    {
      get
      {
        return string.Format("Instrument Name: {0}\rSerial Number: {1}\rFW Version: {2}", Name, Config.SerialNr,
                             Config.FWVersion);
      }
    }
    #endregion

    protected void ConnectHlp(ICmdConnector connector)
    {
      // An existing connection is dropped first, without unhooking its handler, before the new
      // connector replaces it.
      if (Connected)
        DisconnectSilent();
      _conn = connector;
      _conn.Plug(true);
      // The handler is attached after Plug, so status changes raised during Plug itself are not
      // forwarded.
      _conn.ConnectionStatusChanged += ConnOnConnectionStatusChanged;
    }

    private void ConnOnConnectionStatusChanged(object sender, ConnectionStatusChangedArgs connectionStatusChangedArgs)
    {
      OnInstrumentStatusChanged(new InstrumentStatusArgs(this, connectionStatusChangedArgs.Status));
    }

    #region IPersistence Members

    public bool Modified
    {
      get { return _modified; }
    }

    public abstract void Initialize();

    #endregion

    #region IOperation Members

    public object Parent
    {
      get { return _parent; }
    }

    public void Print()
    {
    }

    [OperationDescription(4, "InstrumentSettingsCommand", "InstrumentSettingsImage", "SettingsInstrumentToolTip")]
    public void InstrumentSettings()
    {
      string oldAlias = AliasName;
      Edit();
      // A changed alias clears the instrument list through the parent so that displays pick up the
      // new name.
      if (AliasName != oldAlias)
        if (_parent != null)
          ((IInstruments)_parent).AppMgr.Instruments.GetItems(new object[] { "CLEAR" });
    }

    public void InstrumentConnect()
    {
      Connect();
    }

    #endregion

    #region IDevice Members

    public string Name
    {
      get { return _name; }
      set
      {
        if (_name != value)
          _modified = true;
        _name = value;
      }
    }

    public string AliasName
    {
      get
      {
        // An empty alias falls back to Name through the setter, which can mark the instance as
        // modified.
        if (_alias == null || _alias == string.Empty)
          AliasName = Name;
        return _alias;
      }
      set
      {
        if (_alias != value)
          _modified = true;
        _alias = value;
      }
    }

    public virtual void Disconnect()
    {
      if (!Connected)
        return;

      if(_conn != null)
      {
        // The handler is detached before Unplug so that only the explicit Disconnected event below
        // is raised. DisconnectSilent keeps the handler attached.
        _conn.ConnectionStatusChanged -= ConnOnConnectionStatusChanged;
        _conn.Unplug();
      }

      OnInstrumentStatusChanged(new InstrumentStatusArgs(this, ConnectionStatus.Closed));
    }

    protected virtual void DisconnectSilent()
    {
      if (!Connected)
        return;

      if (_conn != null)
      {
        _conn.Unplug();
      }

      OnInstrumentStatusChanged(new InstrumentStatusArgs(this, ConnectionStatus.Closed));
    }

    public bool Connected
    {
      get { return _conn != null && _conn.IsPluged; }
    }

    public string SerialNr
    {
      get { return GetConfig().SerialNr; }
    }

    public string ComPort
    {
      get { return Config.Comport.Name; }
      set { Config.Comport.Name = value; }
    }

    public ConfigBase Config
    {
      get { return GetConfig(); }
    }

    [field: NonSerialized]
    public event SimpleCommandEventHandler SimpleCommandComplete;

    /// <summary>
    /// Event fires, when instrument state changes, e.g. on disconnect from instrument
    /// </summary>
    [field: NonSerialized]
    public event InstrumentStatusChangedHandler StatusChanged;

    public virtual string FormatErrorText(DeviceException de)
    {
      return String.Format("{0}: {1}{2}{3}: {4}{2}{5}: {6}", PropertieClass.GetText("Error"), de.Message,
                           Environment.NewLine, PropertieClass.GetText("ErrorAddInfo"), de.ExtInfo,
                           PropertieClass.GetText("ErrorDeviceCode"), de.DeviceCode);
    }

    public virtual void ShowError(Exception e)
    {
      String msg;
      if (e is DeviceException)
      {
        msg = FormatErrorText((DeviceException) e);
      }
      else
      {
        msg = e.Message;
      }
      MessageBox.Show(msg, PropertieClass.GetText("Error"));
    }

    [field: NonSerialized]
    public event SettingsChangedHandler SettingsChanged;

    protected void OnSettingsChanged()
    {
      if (SettingsChanged != null)
        SettingsChanged(this);
    }

    /// <summary>
    ///     get/set if the instrument is used automaticaly or  from an interface GeminiProxy..
    /// </summary>
    public bool IsAutomated { get; set; }

    public void SetParent(IInstruments i)
    {
      _parent = i;
    }

    #endregion

    /// <summary>
    ///     Checks if the instrument is currently busy
    /// </summary>
    /// <returns>True, if the connection is active or reports busy</returns>
    public bool InstrumentBusy()
    {
      try
      {
        // A null _conn throws here and ends up in the catch. Such an exception counts as busy only
        // if its message contains "BUSY".
        if (_conn.Active)
          return true;
        return false;
      }
      catch (Exception ex)
      {
        return ex.Message.ToUpper().Contains("BUSY");
      }
    }

    [NonSerialized] protected ICmdConnector _conn;
    [NonSerialized] protected ICommDevice _dev;
    [NonSerialized] private BusyForm _bf;
    protected bool _modified;
    [NonSerialized] protected object _parent;
    protected string _name;
    protected Temperizer _tempContr;
    protected Shaker _shaker;
    protected string _alias;

    /// <summary>
    ///     Stores the Plate Carrier home position status, when operating comes simulated way.
    ///     In non-simulated operating mode its status will always reflect the one from the instrument.
    /// </summary>
    [NonSerialized]
    protected bool mPlateCarrierIsInHomePositionSimulated = true;

    [NonSerialized]
    protected bool mUpperCatridgeCarrierIsInHomePositionSimulated = true;

    [NonSerialized]
    protected bool mLowerCartridgeCarrierIsInHomePositionSimulated = true;

    /// <summary>
    ///     Stores the filter holders status, when operating comes simulated way.
    ///     In non-simulated operating mode its status will always reflect the one from the instrument.
    /// </summary>
    [NonSerialized]
    protected bool mEmissionFilterSliderIsInHomePositionSimulated = true;

    [NonSerialized]
    protected bool mExcitationFilterSliderIsInHomePositionSimulated = true;

    /// <summary>
    ///     Time out for instrument initialization process, default is 60 seconds.
    /// </summary>
    [NonSerialized]
    protected int mTimeoutInit = 60;

    internal InstrumentBase(string DevName, object parent)
    {
      _name = DevName;
      _parent = parent;
      _modified = true;
      _alias = DevName;
      IsAutomated = true;
      // Every construction registers a fresh interaction service with the dependency manager.
      DependencyManager.SetDependency<IInteractionService>(InteractionService.Generate());
    }

    /// <summary>
    ///     sends the given command and shows a progress form while processing it.
    /// </summary>
    /// <param name="cmd">command text</param>
    /// <param name="estTime">estimated time to complete the command</param>
    /// <param name="timeOut">timeout to complete the command</param>
    /// <returns>response of the instrument</returns>
    [Obsolete("Use SendSimpleCmd instead")]
    public string SendCmdWithBusyForm(string cmd, int estTime, int timeOut)
    {
      if (!Connected) return string.Empty;

      InstrCmd iCmd = new InstrCmd(cmd, 1, timeOut, OnCmdDone);
      _bf = new BusyForm(estTime, iCmd);
      _conn.Send(iCmd, IsAutomated);
      // Automated sends show no dialog, so the busy form is only created and disposed.
      if (!IsAutomated)
        _bf.ShowDialog();
      try
      {
        if (iCmd.Error != null)
          throw iCmd.Error;
      }
      finally
      {
        _bf.Dispose();
      }
      string retVal = iCmd.Response;
      // The first two characters of the reply are dropped, the same as in SendSimpleCmd. A reply
      // of two characters or fewer returns empty.
      if (retVal.Length > 2)
        return retVal.Remove(0, 2);
      return string.Empty;
    }

    /// <summary>
    ///     Sends given command, returns response and doesn't requires timeout
    /// </summary>
    /// <param name="cmd">Command text</param>
    /// <param name="estTime">Estimated time of finish</param>
    /// <param name="timeOut">Timeout in seconds</param>
    /// <returns>Instruments response</returns>
    public virtual string SendSimpleCmd(string cmd, int estTime, int timeOut)
    {
      // The command waits for exactly one reply. When offline it returns an empty string, and
      // callers cannot tell that apart from an empty reply.
      if (!Connected) return string.Empty;

      InstrCmd iCmd = new InstrCmd(cmd, 1, timeOut, null);
      _conn.Send(iCmd, true);
      string retVal = iCmd.Response;
      if (retVal.Length > 2)
        return retVal.Remove(0, 2);
      return string.Empty;
    }

    protected void OnCmdDone(CmdResponseEventArgs args)
    {
      Trace.WriteLine("InstrumentBase::OnCmdDone()");
      // This relies on _bf being set, so it is only valid for commands sent through
      // SendCmdWithBusyForm.
      _bf.SetDone();
      if (SimpleCommandComplete != null)
        SimpleCommandComplete(_bf.Command.Response, args.Error);
    }

    protected void OnSimpleCommandComplete(object val, DeviceException arg)
    {
      if (SimpleCommandComplete != null)
        SimpleCommandComplete(val, arg);
    }

    protected void OnInstrumentStatusChanged(InstrumentStatusArgs args)
    {
      if (StatusChanged != null)
        StatusChanged(args);
    }

    /// <summary>
    ///     Retrieves the class containing the config of the device
    /// </summary>
    /// <returns>device specific instance</returns>
    internal abstract ConfigBase GetConfig();

    #region IInstrument Members

    public abstract void Connect();

    public abstract List<PlateOrientation> GetSupportedPlateOrientation(ProcModes readingDirection,
                                                                        MeasureTech measTechnic);

    public abstract MeasureTech GetSupportedTechniques(bool justDefinedFilters);

    public abstract PreparationTypes GetSupportedPreparations();

    public abstract IDetectMethod GetDetectMethod(MeasureTech technique);

    public abstract IDetectMethod[] GetDetectMethods(MeasureTech technique, string filterCarier);

    public abstract IPrepareMethod GetPreparationMethod(PreparationTypes type);

    public abstract Exception CheckFilters(IDetectMethod mthd, bool justDefined,
                                           bool readFromdevice, bool exceptionOnError);

    public abstract void Eject(int xPosition, int yPosition, bool locked);

    public abstract void Load();

    public abstract PlateFormats AllFormats { get; }

    public abstract bool CanScan(PlateFormats pltFormat);

    public abstract IMethodController GetMethodController(IMethod method, ILayout lt);

    public abstract void Refresh();

    #endregion

    #region ICollectionItem Members

    public abstract void Edit();

    public abstract void Delete();

    public abstract void Save();

    #endregion
  }
}
