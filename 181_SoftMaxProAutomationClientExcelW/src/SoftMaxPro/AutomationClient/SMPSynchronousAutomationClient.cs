/*
 * Exposes SoftMax Pro automation commands as Excel worksheet functions. It turns the client's
 * asynchronous, event-driven commands into blocking calls. One of the SMPInitialize functions must
 * succeed first: Connect stores a single shared client and a private instance that listens to the
 * client's error, completion and instrument status events. Each command function then clears the
 * instance's per-command state, sends the command, and polls until a completion event reports a
 * queue id at least as high as the one the client returned; any result is then read from the last
 * completion event. Until a connection exists, and after SMPDispose, the functions that check the
 * client skip the call and return fixed defaults such as an empty string, -9999 or 0. SMPHasError
 * and SMPGetErrorMessage describe only the most recent command, because each command resets the
 * error state.
 */
namespace SoftMaxPro.AutomationClient
{
  using System;
  using System.Collections.Generic;
  using System.Threading;

  using ExcelDna.Integration;

  using SoftMaxPro.AutomationClient.ExcelWorkflow.Workflow;

  /// <summary>
  /// Interface to synchronize Excel with the SMP 6 Automation Client
  /// </summary>
  public class SMPSynchronousAutomationClient
  {

    #region Member Variables
    /// <summary>
    /// Maps upper-case format names to export formats. SMPExportAs and SMPExportSectionAs
    /// upper-case their argument before the lookup, so "plate" and "Plate" both select PLATE.
    /// </summary>
    private static readonly Dictionary<string, SMPAutomationClient.ExportAsFormat> _dictionary = new Dictionary<string, SMPAutomationClient.ExportAsFormat>()
    {
      { "XML", SMPAutomationClient.ExportAsFormat.XML },
      { "PLATE", SMPAutomationClient.ExportAsFormat.PLATE },
      { "TIME", SMPAutomationClient.ExportAsFormat.TIME },
      { "COLUMNS", SMPAutomationClient.ExportAsFormat.COLUMNS }
    };

    /// <summary>
    /// The one connected client shared by all worksheet functions. Connect sets it together with
    /// _instance and SMPDispose clears both, so whenever this is non-null _instance is too. That is
    /// why the functions test only _client before using _instance.
    /// </summary>
    private static SMPAutomationClient _client = null;
    /// <summary>
    /// Listens to _client's events and holds the per-command state; it is always replaced together
    /// with _client.
    /// </summary>
    private static SMPSynchronousAutomationClient _instance = null;
    /// <summary>
    /// Interface version read right after connecting, which SMPGetDataCopy compares to choose a
    /// data layout; SMPDispose does not clear it.
    /// </summary>
    private static string _version = null;

    /// <summary>
    /// Highest QueueID seen in a completion event. It only ever grows, and WaitForCommandToComplete
    /// compares it with the id a command returned.
    /// </summary>
    private int mCommandId;
    private string mErrorMessage = string.Empty;
    /// <summary>
    /// Latest status pushed by the InstrumentStatusChanged event; starts empty.
    /// </summary>
    private string mInstrumentStatus = string.Empty;
    /// <summary>
    /// Most recent completion event, whatever its queue id. It is cleared before each command so
    /// that a result left over from an earlier command isn't read back.
    /// </summary>
    private SMPAutomationClient.CommandStatusEventArg mCommandCompleteEvent;
    /// <summary>
    /// Set by the Error handler or SetError, and cleared by PrepareToExecuteCommand.
    /// </summary>
    private bool mHasError;
    #endregion

    #region Excel Functions
    /// <summary>
    /// Executes the given workflow
    /// </summary>
    [ExcelFunction(Description = "Execute a workflow", Category = "SMP 6 Automation")]
    public static object SMPExecuteWorkflow(object[,] rawWorkflow)
    {
      // Any exception from building or running the workflow is turned into a Result holding its
      // message, which is returned to Excel instead of letting the call fail.
      try
      {
        // The raw cell range is handed to SMPAutomationWorkflow, and whatever its
        // SMPExecuteWorkflow returns goes back to Excel unchanged.
        SMPAutomationWorkflow workFlow = new SMPAutomationWorkflow(rawWorkflow);
        return workFlow.SMPExecuteWorkflow();
      }
      catch (Exception e)
      {
        return new Result(new string[] { e.Message });
      }
    }


    /// <summary>
    /// Connects to the automation server
    /// </summary>
    [ExcelFunction(Description = "Connect to SoftMax Pro 6", Category = "SMP 6 Automation")]
    public static bool SMPInitialize()
    {
      return Connect(client => client.Initialize());
    }

    /// <summary>
    /// Connects to the automation server on the given server
    /// </summary>
    [ExcelFunction(Description = "Connect to SoftMax Pro 6 on given server", Category = "SMP 6 Automation")]
    public static bool SMPInitializeByServer(string server)
    {
      return Connect(client => client.Initialize(server));
    }

    /// <summary>
    /// Connects to the automation server on the given server and port
    /// </summary>
    [ExcelFunction(Description = "Connect to SoftMax Pro 6 on given server using given port", Category = "SMP 6 Automation")]
    public static bool SMPInitializeByServerAndPort(string server, string port)
    {
      // Excel passes the port as text. Convert.ToInt32 throws on text that is not an integer, so
      // "8000" connects on port 8000, but "abc" fails before any client is created.
      return SMPInitializeByServerAndPort(server, Convert.ToInt32(port));
    }

    /// <summary>
    /// Connects to the automation server on the given server and port
    /// </summary>
    [ExcelFunction(Description = "Connect to SoftMax Pro 6 on given server using given port", Category = "SMP 6 Automation")]
    public static bool SMPInitializeByServerAndPort(string server, int port)
    {
      return Connect(client => client.Initialize(server, port));
    }

    /// <summary>
    /// Makes a new client and connects it with the given call; only a client that connected
    /// replaces the earlier one, without disposing it or removing the earlier handlers.
    /// </summary>
    private static bool Connect(Func<SMPAutomationClient, bool> initialize)
    {
      // A new client is built for each attempt. If it fails, it is dropped and _client, _instance
      // and _version keep their previous values.
      SMPAutomationClient client = new SMPAutomationClient();
      bool result = initialize(client);
      if (result)
      {
        _client = client;
        // The order matters here. The new instance must subscribe to the client's events before
        // any command is sent, and SMPGetVersion needs both _client and _instance set. Otherwise
        // the wait for the version command would never see its completion.
        _instance = new SMPSynchronousAutomationClient();
        _instance.Initialize(_client);
        _version = SMPGetVersion();
      }
      return result;
    }

    /// <summary>
    /// Disconnects from the automation server
    /// </summary>
    [ExcelFunction(Description = "Closes the final automation application dialog", Category = "SMP 6 Automation")]
    public static bool SMPDispose()
    {
      // Unsubscribes the instance's handlers before disposing the client, then clears both fields.
      // Returns false when nothing was connected.
      if (_client != null)
      {
        _instance.Dispose(_client);
        _client.Dispose();
        _instance = null;
        // From here on, every guarded function returns its no-connection default until another
        // SMPInitialize succeeds.
        _client = null;
        return true;
      }
      return false;
    }

    /// <summary>
    /// Appends given title to current title
    /// </summary>
    [ExcelFunction(Description = "Appends text to the title of the specified section", Category = "SMP 6 Automation")]
    public static void SMPAppendTitle(string title)
    {
      if (_client != null)
      {
        // Every command follows this pattern: reset the per-command state, send the command (which
        // returns its queue id), then block until a completion with that id or a higher one
        // arrives.
        _instance.PrepareToExecuteCommand();
        _instance.WaitForCommandToComplete(_client.AppendTitle(title));
      }
    }

    /// <summary>
    /// Closes the current document
    /// </summary>
    [ExcelFunction(Description = "Closes the current document", Category = "SMP 6 Automation")]
    public static void SMPCloseDocument()
    {
      if (_client != null)
      {
        _instance.PrepareToExecuteCommand();
        _instance.WaitForCommandToComplete(_client.CloseDocument());
      }
    }

    /// <summary>
    /// Closes all current documents
    /// </summary>
    [ExcelFunction(Description = "Closes all the currently open documents", Category = "SMP 6 Automation")]
    public static void SMPCloseAllDocuments()
    {
      if (_client != null)
      {
        _instance.PrepareToExecuteCommand();
        _instance.WaitForCommandToComplete(_client.CloseAllDocuments());
      }
    }

    /// <summary>
    /// Closes the instrument drawer (MicrotiterPlateReader only)
    /// </summary>
    [ExcelFunction(Description = "Closes the instrument drawer", Category = "SMP 6 Automation")]
    public static void SMPCloseDrawer()
    {
      if (_client != null)
      {
        _instance.PrepareToExecuteCommand();
        _instance.WaitForCommandToComplete(_client.CloseDrawer());
      }
    }

    /// <summary>
    /// Closes the instrument drawer (MicrotiterPlateReader only)
    /// </summary>
    [ExcelFunction(Description = "Closes the instrument drawer", Category = "SMP 6 Automation")]
    public static void SMPCloseDrawer(string drawerType)
    {
      if (_client != null)
      {
        _instance.PrepareToExecuteCommand();
        _instance.WaitForCommandToComplete(_client.CloseDrawer(drawerType));
      }
    }

    /// <summary>
    /// Export data into specified format
    /// </summary>
    [ExcelFunction(Description = "Exports data in the Columns, Plate, or XML format", Category = "SMP 6 Automation")]
    public static void SMPExportAs(string path, string exportAsFormat)
    {
      if (_client != null)
      {
        _instance.PrepareToExecuteCommand();
        // A name outside the four keys sends nothing and records an error instead, which
        // SMPHasError and SMPGetErrorMessage then report.
        if (_dictionary.ContainsKey(exportAsFormat.ToUpper()))
        {
          _instance.WaitForCommandToComplete(_client.ExportAs(path, _dictionary[exportAsFormat.ToUpper()]));
        }
        else
        {
          // No command is sent, so there is nothing to wait for.
          _instance.SetError("Invalid export format: " + exportAsFormat);
        }
      }
    }

    /// <summary>
    /// Export currently selected section into specified format
    /// </summary>
    [ExcelFunction(Description = "Exports the currently selected section", Category = "SMP 6 Automation")]
    public static void SMPExportSectionAs(string path, string exportAsFormat, bool append)
    {
      if (_client != null)
      {
        _instance.PrepareToExecuteCommand();
        // Same lookup as SMPExportAs; the append flag is passed through unchanged.
        if (_dictionary.ContainsKey(exportAsFormat.ToUpper()))
        {
          _instance.WaitForCommandToComplete(_client.ExportSectionAs(path, _dictionary[exportAsFormat.ToUpper()], append));
        }
        else
        {
          _instance.SetError("Invalid export format: " + exportAsFormat);
        }
      }
    }

    /// <summary>
    /// Returns the autosave state.
    /// </summary>
    /// <returns>Autosave state</returns>
    [ExcelFunction(Description = "Returns the current autosave setting for the active document", Category = "SMP 6 Automation")]
    public static string SMPGetAutosaveState()
    {
      if (_client != null)
      {
        _instance.PrepareToExecuteCommand();
        _instance.WaitForCommandToComplete(_client.GetAutosaveState());
        // Read from the last completion event, or empty if none was recorded.
        return _instance.StringResult();
      }
      return string.Empty;
    }

    /// <summary>
    /// Returns the group names assigned to the current plate.
    /// </summary>
    /// <returns>Group names</returns>
    [ExcelFunction(Description = "Copies group names to the client for the current plate", Category = "SMP 6 Automation")]
    public static string SMPGetGroupNameAssignments()
    {
      if (_client != null)
      {
        _instance.PrepareToExecuteCommand();
        _instance.WaitForCommandToComplete(_client.GetGroupNameAssignments());
        return _instance.StringResult();
      }
      return string.Empty;
    }

    /// <summary>
    /// Get Data
    /// </summary>
    /// <returns>Protocol data</returns>
    [ExcelFunction(Description = "Copies data to the client for the current plate", Category = "SMP 6 Automation")]
    public static string SMPGetDataCopy()
    {
      if (_client != null)
      {
        _instance.PrepareToExecuteCommand();
        _instance.WaitForCommandToComplete(_client.GetDataCopy());
        string data = _instance.StringResult();
        // For VERSION6210 the data is reshaped: a tab is put in front and each line break is
        // padded with tabs. For example, "a\r\nb" becomes "\ta\t\t\r\n\tb", so every row starts
        // one column to the right and each row but the last ends with two extra tabs.
        if (_version.Equals(SMPAutomationClient.Version.VERSION6210))
        {
          return "\t" + data.Replace("\r\n", "\t\t\r\n\t");
        }
        return data;
      }
      return string.Empty;
    }

    /// <summary>
    /// Gets the drawer status (MicrotiterPlateReader only)
    /// </summary>
    /// <returns>Plate Reader drawer status</returns>
    [ExcelFunction(Description = "Get drawer status", Category = "SMP 6 Automation")]
    public static string SMPGetDrawerStatus()
    {
      if (_client != null)
      {
        _instance.PrepareToExecuteCommand();
        _instance.WaitForCommandToComplete(_client.GetDrawerStatus());
        return _instance.StringResult();
      }
      return string.Empty;
    }

    /// <summary>
    /// Gets the drawer status (MicrotiterPlateReader only)
    /// </summary>
    /// <returns>Plate Reader drawer status</returns>
    [ExcelFunction(Description = "Get drawer status", Category = "SMP 6 Automation")]
    public static string SMPGetDrawerStatus(string drawerType)
    {
      if (_client != null)
      {
        _instance.PrepareToExecuteCommand();
        _instance.WaitForCommandToComplete(_client.GetDrawerStatus(drawerType));
        return _instance.StringResult();
      }
      return string.Empty;
    }

    /// <summary>
    /// Gets the result for a specific formula on the target plate
    /// </summary>
    /// <returns>Formula result</returns>
    [ExcelFunction(Description = "Returns the result from the specified formula", Category = "SMP 6 Automation")]
    public static string SMPGetFormulaResult(string formulaName)
    {
      if (_client != null)
      {
        _instance.PrepareToExecuteCommand();
        _instance.WaitForCommandToComplete(_client.GetFormulaResult(formulaName));
        return _instance.StringResult();
      }
      return string.Empty;
    }

    /// <summary>
    /// Get Number of Sections
    /// </summary>
    /// <returns>Number of sections</returns>
    [ExcelFunction(Description = "Returns the number of Plate sections in the active experiment", Category = "SMP 6 Automation")]
    public static int SMPGetNumberPlateSections()
    {
      if (_client != null)
      {
        _instance.PrepareToExecuteCommand();
        _instance.WaitForCommandToComplete(_client.GetNumberPlateSections());
        // IntResult also returns -9999 when no completion event was recorded, so the same value
        // marks "no count" in both branches.
        return _instance.IntResult();
      }
      return -9999;
    }

    /// <summary>
    /// Gets the version of the automation interface
    /// </summary>
    /// <returns>Version number</returns>
    [ExcelFunction(Description = "Returns the version of the SoftMax Pro Automation Interface", Category = "SMP 6 Automation")]
    public static string SMPGetVersion()
    {
      // Connect also calls this right after a successful connection to fill _version.
      if (_client != null)
      {
        _instance.PrepareToExecuteCommand();
        _instance.WaitForCommandToComplete(_client.GetVersion());
        return _instance.StringResult();
      }
      return string.Empty;
    }

    /// <summary>
    /// Import Data
    /// </summary>
    [ExcelFunction(Description = "Import data into plate sections", Category = "SMP 6 Automation")]
    public static void SMPImportPlateData(string importType, string importParameter)
    {
      // Forwards the same single string to the variable-parameter form.
      SMPImportPlateDataVariableParams(importType, importParameter);
    }

    /// <summary>
    /// Import Data
    /// </summary>
    [ExcelFunction(Description = "Import data into plate sections", Category = "SMP 6 Automation")]
    public static void SMPImportPlateDataVariableParams(string importType, string importParameters)
    {
      if (_client != null)
      {
        _instance.PrepareToExecuteCommand();
        // The whole parameter string becomes a one-element array; it is not split into several
        // parameters.
        _instance.WaitForCommandToComplete(_client.ImportPlateData(importType, new string[] { importParameters } ));
      }
    }

    /// <summary>
    /// Imports a plate template from a file
    /// </summary>
    [ExcelFunction(Description = "Imports a plate template", Category = "SMP 6 Automation")]
    public static void SMPImportPlateTemplate(string path)
    {
      if (_client != null)
      {
        _instance.PrepareToExecuteCommand();
        _instance.WaitForCommandToComplete(_client.ImportPlateTemplate(path));
      }
    }

    /// <summary>
    /// Logs on a user with GxP permissions
    /// </summary>
    [ExcelFunction(Description = "Logon a user to a GxP system", Category = "SMP 6 Automation")]
    public static void SMPLogon(string userName, string password)
    {
      if (_client != null)
      {
        _instance.PrepareToExecuteCommand();
        _instance.WaitForCommandToComplete(_client.Logon(userName, password));
      }
    }

    /// <summary>
    /// Logs off the GxP user specified by the Logon command
    /// </summary>
    [ExcelFunction(Description = "Logoff from a GxP system", Category = "SMP 6 Automation")]
    public static void SMPLogoff()
    {
      if (_client != null)
      {
        _instance.PrepareToExecuteCommand();
        _instance.WaitForCommandToComplete(_client.Logoff());
      }
    }

    /// <summary>
    /// Create New Document
    /// </summary>
    [ExcelFunction(Description = "Creates a new document", Category = "SMP 6 Automation")]
    public static void SMPNewDocument()
    {
      if (_client != null)
      {
        _instance.PrepareToExecuteCommand();
        _instance.WaitForCommandToComplete(_client.NewDocument());
      }
    }

    /// <summary>
    /// Create NewExperiment
    /// </summary>
    [ExcelFunction(Description = "Creates a new Experiment section", Category = "SMP 6 Automation")]
    public static void SMPNewExperiment()
    {
      if (_client != null)
      {
        _instance.PrepareToExecuteCommand();
        _instance.WaitForCommandToComplete(_client.NewExperiment());
      }
    }

    /// <summary>
    /// Create NewNotes with default text
    /// </summary>
    [ExcelFunction(Description = "Creates a new Notes section within the current Experiment", Category = "SMP 6 Automation")]
    public static void SMPNewNotes(string text = null)
    {
      if (_client != null)
      {
        _instance.PrepareToExecuteCommand();
        _instance.WaitForCommandToComplete(_client.NewNotes(text));
      }
    }

    /// <summary>
    /// Create New Plate
    /// </summary>
    [ExcelFunction(Description = "Creates a new Plate section within the current Experiment", Category = "SMP 6 Automation")]
    public static void SMPNewPlate()
    {
      if (_client != null)
      {
        _instance.PrepareToExecuteCommand();
        _instance.WaitForCommandToComplete(_client.NewPlate());
      }
    }

    /// <summary>
    /// Open Drawer
    /// </summary>
    [ExcelFunction(Description = "Open drawer", Category = "SMP 6 Automation")]
    public static void SMPOpenDrawer()
    {
      if (_client != null)
      {
        _instance.PrepareToExecuteCommand();
        _instance.WaitForCommandToComplete(_client.OpenDrawer());
      }
    }

    /// <summary>
    /// Open Drawer by type
    /// </summary>
    [ExcelFunction(Description = "Open drawer", Category = "SMP 6 Automation")]
    public static void SMPOpenDrawer(string drawerType)
    {
      if (_client != null)
      {
        _instance.PrepareToExecuteCommand();
        _instance.WaitForCommandToComplete(_client.OpenDrawer(drawerType));
      }
    }

    /// <summary>
    /// Open Drawer by position and lock
    /// </summary>
    [ExcelFunction(Description = "Open drawer", Category = "SMP 6 Automation")]
    public static void SMPOpenDrawer(string xPosition, string yPosition, string locked)
    {
      // Text arguments are parsed first. Convert.ToBoolean accepts only "True" or "False" in any
      // letter case, so a lock value of "1" throws before any command is sent.
      SMPOpenDrawer(Convert.ToInt32(xPosition), Convert.ToInt32(yPosition), Convert.ToBoolean(locked));
    }

    /// <summary>
    /// Open Drawer by position and lock
    /// </summary>
    [ExcelFunction(Description = "Open drawer", Category = "SMP 6 Automation")]
    public static void SMPOpenDrawer(int xPosition, int yPosition, bool locked)
    {
      if (_client != null)
      {
        _instance.PrepareToExecuteCommand();
        _instance.WaitForCommandToComplete(_client.OpenDrawer(xPosition, yPosition, locked));
      }
    }

    /// <summary>
    /// Open File
    /// </summary>
    [ExcelFunction(Description = "Opens a protocol file or data file", Category = "SMP 6 Automation")]
    public static void SMPOpenFile(string path)
    {
      if (_client != null)
      {
        _instance.PrepareToExecuteCommand();
        _instance.WaitForCommandToComplete(_client.OpenFile(path));
      }
    }

    /// <summary>
    /// Quit
    /// </summary>
    [ExcelFunction(Description = "Exits the SoftMax Pro Software application", Category = "SMP 6 Automation")]
    public static void SMPQuit()
    {
      if (_client != null)
      {
        _instance.PrepareToExecuteCommand();
        // Quitting the application does not clear _client; SMPDispose is still what releases the
        // connection.
        _instance.WaitForCommandToComplete(_client.Quit());
      }
    }

    /// <summary>
    /// SaveAs
    /// </summary>
    [ExcelFunction(Description = "Saves the current document as a data or protocol file", Category = "SMP 6 Automation")]
    public static void SMPSaveAs(string path)
    {
      if (_client != null)
      {
        _instance.PrepareToExecuteCommand();
        _instance.WaitForCommandToComplete(_client.SaveAs(path));
      }
    }

    /// <summary>
    /// Select Section
    /// </summary>
    [ExcelFunction(Description = "Selects the next Plate section from the current Experiment", Category = "SMP 6 Automation")]
    public static void SMPSelectNextPlateSection()
    {
      if (_client != null)
      {
        _instance.PrepareToExecuteCommand();
        _instance.WaitForCommandToComplete(_client.SelectNextPlateSection());
      }
    }

    /// <summary>
    /// Select Section By Name
    /// </summary>
    [ExcelFunction(Description = "Selects a section by name of the section within the experimentt", Category = "SMP 6 Automation")]
    public static void SMPSelectSectionByName(string sectionName)
    {
      if (_client != null)
      {
        _instance.PrepareToExecuteCommand();
        _instance.WaitForCommandToComplete(_client.SelectSection(sectionName));
      }
    }

    /// <summary>
    /// Select Section By Number
    /// </summary>
    [ExcelFunction(Description = "Selects a section by the order of the section within the experimentt", Category = "SMP 6 Automation")]
    public static void SMPSelectSectionByNumber(string sectionNumber)
    {
      // Cell text is converted with Convert.ToInt32, so "2" is sent as 2, while non-numeric text
      // throws before any command is sent.
      SMPSelectSectionByNumber(Convert.ToInt32(sectionNumber));
    }

    /// <summary>
    /// Select Section By Number
    /// </summary>
    [ExcelFunction(Description = "Selects a section by the order of the section within the experimentt", Category = "SMP 6 Automation")]
    public static void SMPSelectSectionByNumber(int sectionNumber)
    {
      if (_client != null)
      {
        _instance.PrepareToExecuteCommand();
        _instance.WaitForCommandToComplete(_client.SelectSection(sectionNumber));
      }
    }

    /// <summary>
    /// Turn simulation mode ON or OFF
    /// </summary>
    [ExcelFunction(Description = "Turn simulation mode on / off", Category = "SMP 6 Automation")]
    public static void SMPSetSimulationMode(string simulation)
    {
      // Same text-to-bool parsing as the drawer overload: only "True" or "False", in any case.
      SMPSetSimulationMode(Convert.ToBoolean(simulation));
    }

    /// <summary>
    /// Turn simulation mode ON or OFF
    /// </summary>
    [ExcelFunction(Description = "Turn simulation mode on / off", Category = "SMP 6 Automation")]
    public static void SMPSetSimulationMode(bool simulation)
    {
      if (_client != null)
      {
        _instance.PrepareToExecuteCommand();
        _instance.WaitForCommandToComplete(_client.SetSimulationMode(simulation));
      }
    }

    /// <summary>
    /// Selects a plate reader as the currently selected reader
    /// </summary>
    [ExcelFunction(Description = "Selects a reader type and sets the reader status", Category = "SMP 6 Automation")]
    public static void SMPSetReader(string port, string instrument)
    {
      if (_client != null)
      {
        _instance.PrepareToExecuteCommand();
        _instance.WaitForCommandToComplete(_client.SetReader(port, instrument));
      }
    }

    /// <summary>
    /// Shake the microplate (MicrotiterPlateReader only)
    /// </summary>
    [ExcelFunction(Description = "Shakes the microplate", Category = "SMP 6 Automation")]
    public static void SMPSetShake(string shakeState)
    {
      SMPSetShake(Convert.ToBoolean(shakeState));
    }

    /// <summary>
    /// Shake the microplate (MicrotiterPlateReader only)
    /// </summary>
    [ExcelFunction(Description = "Shakes the microplate", Category = "SMP 6 Automation")]
    public static void SMPSetShake(bool shakeState)
    {
      if (_client != null)
      {
        _instance.PrepareToExecuteCommand();
        _instance.WaitForCommandToComplete(_client.SetShake(shakeState));
      }
    }

    /// <summary>
    /// Get the instrument status
    /// </summary>
    /// <returns>Instrument status</returns>
    [ExcelFunction(Description = "Gets the current instrument status", Category = "SMP 6 Automation")]
    public static string SMPGetInstrumentStatus()
    {
      if (_client != null)
      {
        _instance.PrepareToExecuteCommand();
        _instance.WaitForCommandToComplete(_client.GetInstrumentStatus());
        // The status comes from this command's completion event, not from mInstrumentStatus, which
        // the InstrumentStatusChanged handler updates separately.
        return _instance.StringResult();
      }
      // Without a connection this returns the client's UNKNOWN status constant rather than an
      // empty string.
      return SMPAutomationClient.InstrumentStatus.UNKNOWN;
    }

    /// <summary>
    /// Get the instrument incubator temperature
    /// </summary>
    /// <returns>Instrument incubator temperature</returns>
    [ExcelFunction(Description = "Gets the current instrument incubator temperature", Category = "SMP 6 Automation")]
    public static double SMPGetTemperature()
    {
      if (_client != null)
      {
        _instance.PrepareToExecuteCommand();
        _instance.WaitForCommandToComplete(_client.GetTemperature());
        // Falls back to 0 when no completion event was recorded.
        return _instance.DoubleResult();
      }
      return 0;
    }

    /// <summary>
    /// Set the instrument incubator temperature.
    /// </summary>
    [ExcelFunction(Description = "Sets the current instrument incubator temperature", Category = "SMP 6 Automation")]
    public static void SMPSetTemperature(string temperature)
    {
      SMPSetTemperature(Convert.ToDouble(temperature));
    }

    /// <summary>
    /// Set the instrument incubator temperature.
    /// </summary>
    [ExcelFunction(Description = "Sets the current instrument incubator temperature", Category = "SMP 6 Automation")]
    public static void SMPSetTemperature(double temperature)
    {
      if (_client != null)
      {
        _instance.PrepareToExecuteCommand();
        _instance.WaitForCommandToComplete(_client.SetTemperature(Convert.ToDouble(temperature)));
      }
    }

    /// <summary>
    /// Set Title to given title
    /// </summary>
    [ExcelFunction(Description = "Sets the title of the selected section", Category = "SMP 6 Automation")]
    public static void SMPSetTitle(string newTitle)
    {
      if (_client != null)
      {
        _instance.PrepareToExecuteCommand();
        _instance.WaitForCommandToComplete(_client.SetTitle(newTitle));
      }
    }

    /// <summary>
    /// Sets the username for a GxP system
    /// </summary>
    [ExcelFunction(Description = "Sets the GxP username", Category = "SMP 6 Automation")]
    public static void SMPUserName(string userName)
    {
      if (_client != null)
      {
        _instance.PrepareToExecuteCommand();
        _instance.WaitForCommandToComplete(_client.SetUserName(userName));
      }
    }

    /// <summary>
    /// Start Read
    /// </summary>
    [ExcelFunction(Description = "Reads the current Plate or CuvetteSet section", Category = "SMP 6 Automation")]
    public static void SMPStartRead()
    {
      if (_client != null)
      {
        _instance.PrepareToExecuteCommand();
        _instance.WaitForCommandToComplete(_client.StartRead());
      }
    }

    /// <summary>
    /// Stop Read
    /// </summary>
    [ExcelFunction(Description = "Stops the current Plate or CuvetteSet section read", Category = "SMP 6 Automation")]
    public static void SMPStopRead()
    {
      if (_client != null)
      {
        _instance.PrepareToExecuteCommand();
        _instance.WaitForCommandToComplete(_client.StopRead());
      }
    }

    /// <summary>
    /// Append Read
    /// </summary>
    [ExcelFunction(Description = "Appends to the current Plate or CuvetteSet section read", Category = "SMP 6 Automation")]
    public static void SMPAppendRead()
    {
      if (_client != null)
      {
        _instance.PrepareToExecuteCommand();
        _instance.WaitForCommandToComplete(_client.AppendRead());
      }
    }

    /// <summary>
    /// Interrupt Read
    /// </summary>
    [ExcelFunction(Description = "Interrupts the current Plate or CuvetteSet section read", Category = "SMP 6 Automation")]
    public static void SMPInterruptRead()
    {
      if (_client != null)
      {
        _instance.PrepareToExecuteCommand();
        _instance.WaitForCommandToComplete(_client.InterruptRead());
      }
    }

    /// <summary>
    /// Check the Error state of the last Command
    /// </summary>
    /// <returns>Error status</returns>
    [ExcelFunction(Description = "Did an error occur with the last command", Category = "SMP 6 Automation")]
    public static bool SMPHasError()
    {
      // The short-circuit keeps _instance from being touched when there is no connection. The flag
      // covers the command since the last PrepareToExecuteCommand, plus any error event that
      // arrives afterwards.
      return (_client != null) && _instance.HasErrorValue();
    }

    /// <summary>
    /// Get Error Message
    /// </summary>
    /// <returns>Error message</returns>
    [ExcelFunction(Description = "The error message for the last command if an error occured", Category = "SMP 6 Automation")]
    public static string SMPGetErrorMessage()
    {
      if (_client != null)
      {
        // The message recorded for the last command, or empty when it raised no error.
        return _instance.GetErrorMessageValue();
      }
      return string.Empty;
    }
    #endregion
    #region Event Handlers
    /// <summary>
    /// Handles the client's ErrorReport event and records the error for the current command. It
    /// does not end a pending wait, which still needs a completion event.
    /// </summary>
    void Error(object sender, SMPAutomationClient.ErrorEventArgs e)
    {
      mHasError = true;
      mErrorMessage = e.Error;
    }

    /// <summary>
    /// Keeps the latest event for the result getters but moves mCommandId only upward. For example,
    /// events 7 then 5 leave mCommandId at 7 while mCommandCompleteEvent holds event 5.
    /// </summary>
    void CommandCompleted(object sender, SMPAutomationClient.CommandStatusEventArg e)
    {
      mCommandCompleteEvent = e;
      if (e.QueueID > mCommandId)
      {
        mCommandId = e.QueueID;
      }
    }

    /// <summary>
    /// Records the latest status pushed by the client; it is read only through
    /// GetInstrumentStatusValue.
    /// </summary>
    void InstrumentStatus(object sender, SMPAutomationClient.InstrumentStatusEventArgs e)
    {
      mInstrumentStatus = e.Status;
    }
    #endregion

    #region Private Helper Functions

    /// <summary>
    /// Private, so instances are made only by Connect. Starting at -999 means the first wait blocks
    /// for any command id above -999 until a completion event raises it.
    /// </summary>
    SMPSynchronousAutomationClient()
    {
      mCommandId = -999;
    }

    /// <summary>
    /// Clears the last result and error so the getters and SMPHasError reflect only the command
    /// about to be sent.
    /// </summary>
    void PrepareToExecuteCommand()
    {
      mCommandCompleteEvent = null;
      mHasError = false;
      mErrorMessage = string.Empty;
    }

    /// <summary>
    /// Polls every 100 ms until mCommandId reaches commandId. For example, with mCommandId 4 and
    /// commandId 5 it sleeps until a completion with QueueID 5 or more arrives. Because this thread
    /// only sleeps, the update must come from CommandCompleted running on another thread.
    /// </summary>
    void WaitForCommandToComplete(int commandId)
    {
      while (mCommandId < commandId)
      {
        Thread.Sleep(100);
      }
    }

    /// <summary>
    /// String result of the last completion event, or empty when none has been recorded since
    /// PrepareToExecuteCommand.
    /// </summary>
    string StringResult()
    {

      if (null != mCommandCompleteEvent)
      {
        return mCommandCompleteEvent.StringResult;
      }
      return string.Empty;
    }

    /// <summary>
    /// Returns -9999 when no completion event was recorded.
    /// </summary>
    int IntResult()
    {
      if (null != mCommandCompleteEvent)
      {
        return mCommandCompleteEvent.IntResult;
      }
      return -9999;
    }

    double DoubleResult()
    {
      if (null != mCommandCompleteEvent)
      {
        return mCommandCompleteEvent.DoubleResult;
      }
      return 0;
    }

    string GetInstrumentStatusValue()
    {
      return mInstrumentStatus;
    }

    bool HasErrorValue()
    {
      return mHasError;
    }

    string GetErrorMessageValue()
    {
      return mErrorMessage;
    }

    /// <summary>
    /// Records an error found locally, such as an unknown export format, in the same fields the
    /// Error handler uses.
    /// </summary>
    void SetError(string message)
    {
      mHasError = true;
      mErrorMessage = message;
    }

    /// <summary>
    /// Subscribes this instance to the client's events. This must run before the first command, or
    /// completions would be missed and waits would not end.
    /// </summary>
    void Initialize(SMPAutomationClient client)
    {
      client.ErrorReport += new EventHandler<SMPAutomationClient.ErrorEventArgs>(Error);
      client.CommandCompleted += new EventHandler<SMPAutomationClient.CommandStatusEventArg>(CommandCompleted);
      client.InstrumentStatusChanged += new EventHandler<SMPAutomationClient.InstrumentStatusEventArgs>(InstrumentStatus);
    }

    /// <summary>
    /// .NET removes a handler by matching target and method, so these newly created delegates
    /// remove the ones Initialize added.
    /// </summary>
    void Dispose(SMPAutomationClient client)
    {
      client.ErrorReport -= new EventHandler<SMPAutomationClient.ErrorEventArgs>(Error);
      client.CommandCompleted -= new EventHandler<SMPAutomationClient.CommandStatusEventArg>(CommandCompleted);
      client.InstrumentStatusChanged -= new EventHandler<SMPAutomationClient.InstrumentStatusEventArgs>(InstrumentStatus);
    }

    #endregion
  }
}
