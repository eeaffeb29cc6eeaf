using System;
using System.ServiceModel;
using System.ServiceModel.Channels;
using ExcelDna.Integration;
using SoftMaxPro.AutomationExtensions;
using System.Diagnostics;
using Microsoft.Win32;

namespace SoftMaxPro.AutomationClient
{
    /// <summary>
    /// Client facade that turns each call into an SMPAutomationCommand and hands it to the
    /// transport. Call Initialize before any command method: until then mClientTransport is null
    /// and every command call throws NullReferenceException.
    /// </summary>
    public sealed class SMPAutomationClient : IDisposable
    {
        #region Public member variables

        /// <summary>
        /// Occurs when the results to a command are provided by the SMP application after the command has been performed. The event data will be serialized by the WCF service.
        /// </summary>
        public event EventHandler<CommandStatusEventArg> CommandCompleted = delegate { };

        /// <summary>
        /// Occurs when the status of the instrument that is associated with the connected SMP application changes.
        /// </summary>
        public event EventHandler<InstrumentStatusEventArgs> InstrumentStatusChanged = delegate { };

        /// <summary>
        /// Occurs when SMP will generat an error to display on the screen. Can be used to suppress the warning and error dialogs.
        /// </summary>
        public event EventHandler<ErrorEventArgs> ErrorReport = delegate { };
        #endregion

        #region Private member variables

        /// <summary>
        /// Stays null until the first Initialize call. After that it is reused for the life of this
        /// object, so reconnecting never stacks duplicate event subscriptions.
        /// </summary>
        private ClientTransport mClientTransport;  // WCF client that will send calls to the automation server in the SMP application
        /// <summary>
        /// These defaults are used by the Initialize overloads that take no server, no port, or
        /// only a timeout.
        /// </summary>
        private static int sDefaultPort = 9000;
        private static string sDefaultURL = "localhost";
        #endregion

        #region Public events

        /// <summary>
        /// Fields are public and writable. A handler that changes them changes what any later
        /// handler of the same event sees.
        /// </summary>
        public class CommandStatusEventArg : EventArgs
        {
            /// <summary>
            /// QueueID matches the int returned by the command method that queued this command. Use
            /// it to pair a result with its request.
            /// </summary>
            public int QueueID;
            public bool QueueEmpty;
            public int CommandID;
            public int IntResult;
            public string StringResult;
            public double DoubleResult;

            public CommandStatusEventArg(int queueID, bool queueEmpty, int commandID, int intResult, string stringResult, double doubleResult)
            {
                this.QueueID = queueID;
                this.QueueEmpty = queueEmpty;
                this.CommandID = commandID;
                this.IntResult = intResult;
                this.StringResult = stringResult;
                this.DoubleResult = doubleResult;
            }
        }

        /// <summary>
        /// QueueID ties the error to the queued command that caused it.
        /// </summary>
        public class ErrorEventArgs : EventArgs
        {
            public int QueueID;
            public string Error;

            public ErrorEventArgs(string error, int queueID)
            {
                this.Error = error;
                this.QueueID = queueID;
            }
        }

        public class InstrumentStatusEventArgs : EventArgs
        {
            public string Status;

            public InstrumentStatusEventArgs(string status)
            {
                this.Status = status;
            }
        }
        #endregion

        #region Public interfaces


        #region Non-VBA client

        /// <summary>
        /// Creates a new instance of the SMP WCF client. Call subsequently Initialize to connect to the WCF server.
        /// </summary>
        public SMPAutomationClient()
        {
            mClientTransport = null;
        }

        /// <summary>
        /// Indicates if the client transport has been disposed.
        /// <example>
        /// In this code example, Quit is invoked only if PlateReader has not been disposed.
        /// <code>
        /// if(!PlateReader.IsDisposed)
        ///     PlateReader.Quit();
        /// </code>
        /// </example>
        /// </summary>
        public bool IsDisposed
        {
            get
            {
                // Returns false when Initialize was never called, because there is no transport
                // yet. So "not disposed" does not mean "connected".
                return (mClientTransport != null && mClientTransport.IsDisposed == true);
            }
        }

        /// <summary>
        /// Creates an SMP WCF client, connects to the default server URL and port number, and registers the callback event handlers. 
        /// The local host – http://localhost:9000 – is the defalt URL and port. 
        /// Many other .NET-compatible languages can be used to create an SMP Automation client, including:
        /// <ul>
        /// <li>4D</li> 
        /// <li>AutoHotKey</li>
        /// <li>C#</li>
        /// <li>Python</li>
        /// </ul>
        /// </summary>
        /// <returns>True if connection to the default URL and port succeeds.</returns>
        /// <remarks>In early versions of SoftMax Pro Software, the Initialize command would throw an exception if it could not connect to 
        /// the local host URL & port and register the event handlers. From version 4.1, the command just returns false if it could not connect to the 
        /// WCF service accepting commands. In release 4.2, extra checks have been added to ensure that the WCF could be disposed and recreated with the
        /// same instance.</remarks>
        public bool Initialize()
        {
            // Delegates to the (server, port) overload, so the empty-server check and the one-time
            // handler wiring apply here too.
            return Initialize(SMPAutomationClient.sDefaultURL, SMPAutomationClient.sDefaultPort);
        }

        /// <summary>
        /// Creates a WCF client and connects to the SoftMax Pro Software specified in the parameters. 
        /// </summary>
        /// <param name="server">The url of the string computer serving the SMP WCF – typically ‘localhost’.</param>
        /// <returns>True if connection to the specified URL and port succeeds.</returns>
        public bool Initialize(string server)
        {
            return Initialize(server, SMPAutomationClient.sDefaultPort);
        }

        /// <summary>
        /// Creates an SMP WCF client, connects to the URL and port number specified in the parameters, and registers the callback event handlers.
        /// </summary>
        /// <param name="server">The url string of the computer running the the WCF server to which this client should connect.</param>
        /// <param name="port">The port of the WCF server to which this client should connect.</param>
        /// <returns>True if connection to the specified URL and port succeeds.</returns>
        public bool Initialize(string server, int port)
        {
            // Empty or null server returns false before any transport is created. A later call
            // with a valid server still works.
            if (server == null || server.Equals(string.Empty))
                return false;

            // The transport and its three handler subscriptions are created only once. Later
            // Initialize calls reuse them to reconnect instead of subscribing again.
            if (mClientTransport == null)
            {
                mClientTransport = new ClientTransport();
                mClientTransport.InstrumentStatusChangedEvent += new EventHandler<InstrumentStatusEventArgs>(mClientTransport_InstrumentStatusChanged);
                mClientTransport.ErrorReportEvent += new EventHandler<ErrorEventArgs>(mClientTransport_ErrorReport);
                mClientTransport.CommandCompletedEvent += new EventHandler<CommandStatusEventArg>(mClientTransport_CommandCompleted);
            }

            // The result reflects only the transport's connect attempt. The handlers stay attached
            // even when it returns false.
            return mClientTransport.Initialize(server, port);
        }

        /// <summary>
        /// Creates an SMP WCF client, connects to the default server URL and port number, and registers the callback event handlers. 
        /// The local host – http://localhost – is default URL and port. 
        /// </summary>
        /// <param name="sendTimeout">The timeout value for sending a call to the WCF service.</param>
        /// <returns>True if connection to the default URL and port succeeds.</returns>
        public bool Initialize(TimeSpan sendTimeout)
        {
            // Same one-time creation as Initialize(server, port). This overload has no
            // empty-server check because it always uses the defaults.
            if(mClientTransport == null)
            {
                mClientTransport = new ClientTransport();
                mClientTransport.InstrumentStatusChangedEvent += new EventHandler<InstrumentStatusEventArgs>(mClientTransport_InstrumentStatusChanged);
                mClientTransport.ErrorReportEvent += new EventHandler<ErrorEventArgs>(mClientTransport_ErrorReport);
                mClientTransport.CommandCompletedEvent += new EventHandler<CommandStatusEventArg>(mClientTransport_CommandCompleted);
            }

            // Always connects to the default host and port; only the send timeout is configurable
            // here.
            return mClientTransport.Initialize(sDefaultURL, sDefaultPort, sendTimeout);
        }

        /// <summary>
        /// Returns an array of folder names containing protocols or data.
        /// </summary>
        /// <param name="type"> A string which indicates whether to retrieve protocol or data folders.</param>
        /// <param name="folder">A string which selects the parent folder from which folder names should be retrieved.</param>
        /// <returns>ID of the command that was added to the queue. This ID could be used to determine when the command has completed.</returns>
        public int GetAllFolders(string folder = "", string type = "data")
        {
            SMPAutomationCommand smpAutomationCommand = new SMPAutomationCommand();
            // Results arrive later through CommandCompleted. The int returned here is only the
            // queue ID.
            smpAutomationCommand.Command = (int)SMPCommandsEnum.CommandGetAllFolders;
            // The default folder "" and type "data" are passed through unchanged. How they are
            // interpreted is left to the server.
            smpAutomationCommand.string1 = folder;
            smpAutomationCommand.string2 = type;
            return mClientTransport.SendCommand(smpAutomationCommand);
        }

        /// <summary>
        /// Returns an array of document names from the specified folder.
        /// </summary>
        /// <param name="folder"> The folder from which document names should be retrieved.</param>
        /// <param name="type">A string which indicates whether to retrieve protocols, data, or all documents in the folder.</param>
        /// <returns>ID of the command that was added to the queue. This ID could be used to determine when the command has completed.</returns>
        public int GetDocuments(string folder, string type = "all")
        {
            SMPAutomationCommand smpAutomationCommand = new SMPAutomationCommand();
            smpAutomationCommand.Command = (int)SMPCommandsEnum.CommandGetDocuments;
            smpAutomationCommand.string1 = folder;
            smpAutomationCommand.string2 = type;
            return mClientTransport.SendCommand(smpAutomationCommand);
        }

        /// <summary>
        /// Starts the instrument’s read operations to collect data. 
        /// Works same as when the Read button is pushed on the SoftMax Pro Software user interface.
        /// </summary>
        /// <returns>ID of the command that was added to the queue. This ID could be used to determine when the command has completed.</returns>
        public int StartRead()
        {
            SMPAutomationCommand smpAutomationCommand = new SMPAutomationCommand();
            smpAutomationCommand.Command = (int)SMPCommandsEnum.CommandRead;
            return this.mClientTransport.SendCommand(smpAutomationCommand);
        }

        /// <summary>
        /// Starts the instrument’s read operations to collect data. 
        /// Append the data to the existing data in the workspace.
        /// </summary>
        /// <returns>ID of the command that was added to the queue. This ID could be used to determine when the command has completed.</returns>
        public int AppendRead()
        {
            SMPAutomationCommand smpAutomationCommand = new SMPAutomationCommand();
            smpAutomationCommand.Command = (int)SMPCommandsEnum.CommandRead;
            // Same command code as StartRead. Only bool1 = true tells the server to append instead
            // of replacing the data.
            smpAutomationCommand.bool1 = true; //AppendData
            return this.mClientTransport.SendCommand(smpAutomationCommand);
        }

        /// <summary>
        /// Aborts an ongoing Read on the device. If the command is successful, the instrument producing error 13 and a user message box showing "Read is cancelled".
        /// </summary>
        /// <returns>ID of the command that was added to the queue. This ID could be used to determine when the command has completed.</returns>
        public int InterruptRead()
        {
            SMPAutomationCommand smpAutomationCommand = new SMPAutomationCommand();
            smpAutomationCommand.Command = (int)SMPCommandsEnum.CommandInterruptRead;
            // Abort-type commands set executeImmediately, while ordinary commands such as
            // StartRead leave it unset. Keep this flag on stop, cancel and pause requests so they
            // are not held behind the read they are meant to stop.
            smpAutomationCommand.executeImmediately = true;
            return this.mClientTransport.SendCommand(smpAutomationCommand);
        }

        /// <summary>
        /// Starts a workflow on the SoftMax Pro Software. 
        /// The WCF returns immediately to the connected client. If a workflow is running or waiting, 
        /// the new workflow is added to the queue. 
        /// The workflow is run only if there is no other workflow running. You can wait for the WCF 
        /// CommandCompleted event or poll the GetInstrumentStatus command to determine when the 
        /// new workflow has started. After the CommandCompleted event fires if the GetInstrumentStatus 
        /// command is sent immediately, the command is not stored in the queue. 
        /// </summary>
        /// <returns>ID of the command that was added to the queue. This ID could be used to determine when the command has completed.</returns>
        public int StartWorkflow()
        {
            SMPAutomationCommand smpAutomationCommand = new SMPAutomationCommand();
            smpAutomationCommand.Command = (int)SMPCommandsEnum.CommandStartWorkflow;
            return this.mClientTransport.SendCommand(smpAutomationCommand);
        }

        /// <summary>
        /// Pauses a workflow which is currently running. The WCF returns immediately to the connected 
        ///client. The pause does not take effect until the current workflow step finishes. You can 
        /// determine when the current workflow has paused by polling the GetInstrumentStatus command. 
        /// The instrument status goes from “busy” to “idler”. 
        /// </summary>
        /// <returns>ID of the command that was added to the queue. This ID could be used to determine when the command has completed.</returns>
        public int PauseWorkflow()
        {
            SMPAutomationCommand smpAutomationCommand = new SMPAutomationCommand();
            smpAutomationCommand.Command = (int)SMPCommandsEnum.CommandPauseWorkflow;
            // Marked for immediate execution like the other interrupting commands. The pause
            // itself still waits for the current workflow step to finish.
            smpAutomationCommand.executeImmediately = true;
            return this.mClientTransport.SendCommand(smpAutomationCommand);
        }

        /// <summary>
        /// Resumes a paused workflow on the SoftMax Pro Software. You can determine when the workflow has 
        /// resumed by polling the GetInstrumentStatus command. The instrument status goes from “idle” to “busy”.
        /// </summary>
        /// <returns>ID of the command that was added to the queue. This ID could be used to determine when the command has completed.</returns>
        public int ResumeWorkflow()
        {
            SMPAutomationCommand smpAutomationCommand = new SMPAutomationCommand();
            smpAutomationCommand.Command = (int)SMPCommandsEnum.CommandResumeWorkflow;
            // Not marked executeImmediately, so the resume is handled as an ordinary queued
            // command.
            return this.mClientTransport.SendCommand(smpAutomationCommand);
        }

        /// <summary>
        /// Cancels the instrument device of the currently executed workflow. If the command is successful, 
        /// the instrument producing error 13 and a user message box showing "Read is cancelled".
        /// </summary>
        /// <returns>ID of the command that was added to the queue. This ID could be used to determine when the command has completed.</returns>
        public int CancelWorkflow()
        {
            SMPAutomationCommand smpAutomationCommand = new SMPAutomationCommand();
            smpAutomationCommand.Command = (int)SMPCommandsEnum.CommandCancelWorkflow;
            // Immediate, like InterruptRead, so the cancel is not queued behind the running
            // workflow.
            smpAutomationCommand.executeImmediately = true;
            return this.mClientTransport.SendCommand(smpAutomationCommand);
        }

        /// <summary>
        /// Sets the SoftMax Pro Software to instrument simulation mode. When this command is sent, 
        /// the SoftMax Pro Software closes the currently active Drawer or Nanoliter Dispensing PlateHead 
        /// selections and selects the first instrument with instrument simulation modules installed. 
        /// If an icon is highlighted meaning that new data have been collected by the instrument, 
        /// the SoftMax Pro Software appends a 2 before the file name to indicate that the data have 
        /// been collected by instrument simulation.
        /// </summary>
        /// <param name="on">Turns simulation on and off</param>
        /// <returns>ID of the command that was added to the queue. This ID could be used to determine when the command has completed.</returns>
        public int SetSimulationMode(bool on)
        {
            SMPAutomationCommand smpAutomationCommand = new SMPAutomationCommand();
            smpAutomationCommand.Command = (int)SMPCommandsEnum.CommandSetSimulationMode;
            smpAutomationCommand.bool1 = on;
            return this.mClientTransport.SendCommand(smpAutomationCommand);
        }

        /// <summary>
        /// Sets the current instrument in SoftMax Pro Software to the instrument you specify. 
        /// If you specify an instrument that has no PlateHeads and Options you specify, 
        /// the SoftMax Pro Software selects the specified instrument with its first PlateHead and Options.
        /// If you don’t specify the instrument with all PlateHeads or Options configurations, 
        /// the SoftMax Pro software changes the instrument.
        /// </summary>
        /// <param name="port">The port to use on the computer to connect to the device. This parameter is only valid for the SpectraMax plate readers.</param>
        /// <param name="reader">The name or the serial number of the reader pushed out by the SoftMax Pro Software 
        /// in the Select Instrument dialogue box by clicking on the button “…”.</param>
        /// <returns>ID of the command that was added to the queue. This ID could be used to determine when the command has completed.</returns>
        public int SetReader(string port, string reader)
        {
            SMPAutomationCommand smpAutomationCommand = new SMPAutomationCommand();
            smpAutomationCommand.Command = (int)SMPCommandsEnum.CommandSetReader;
            smpAutomationCommand.string1 = port;
            // string1 carries the port and string2 the reader name or serial number. The server
            // depends on this slot order.
            smpAutomationCommand.string2 = reader; //serialnumber
            return this.mClientTransport.SendCommand(smpAutomationCommand);
        }

        /// <summary>
        /// Retrieves the SoftMax Pro Software selection “Setting”.
        /// The selection returns the port number along with the reader serial number or the reader name 
        /// (depending on which radio button is selected)
        /// </summary>
        /// <returns>The result string from device name command is returned in the CommandCompleted event StringResult.</returns>
        public int GetReaderName()
        {
            SMPAutomationCommand smpAutomationCommand = new SMPAutomationCommand();
            smpAutomationCommand.Command = (int)SMPCommandsEnum.CommandGetReaderName;
            return this.mClientTransport.SendCommand(smpAutomationCommand);
        }

        /// <summary>
        /// Changes the highlighted document section. If this call results in a new protocol being selected, 
        /// a default data document is created for it. After that, the active section might have changed. 
        /// You can use the GetFormulaResult command to read the SECTIONNAME formula to determine the value 
        /// of the active section. You should do this after a series of SelectSection and AppendTitleOfNextDataSection 
        /// calls to make sure that the title you are appending is correct.
        /// </summary>
        /// <param name="sectionName">String that chooses a section that has a name starting with the given string. 
        /// If multiple sections have been collected, the SoftMax Pro Software selects the first one with a name that begins with the given string.</param>
        /// <returns>ID of the command that was added to the queue. This ID could be used to determine when the command has completed.</returns>
        public int SelectSection(string sectionName)
        {
            SMPAutomationCommand smpAutomationCommand = new SMPAutomationCommand();
            smpAutomationCommand.Command = (int)SMPCommandsEnum.CommandSelectSection;
            smpAutomationCommand.string1 = sectionName;
            return this.mClientTransport.SendCommand(smpAutomationCommand);
        }

        /// <summary>
        /// Appends a string at the end of the current data title and sets the title of the next selected data document.
        /// </summary>
        /// <param name="append">The string to append to the data title of the next data document which will appear after a subsequent SelectSection command. 
        /// Can contain any characters your computers language understands, but characters not in the MS Windows ANSI character set will be substituted with 
        /// a ‘?’.</param>
        /// <returns>ID of the command that was added to the queue. This ID could be used to determine when the command has completed.</returns>
        public int AppendTitle(string append)
        {
            SMPAutomationCommand smpAutomationCommand = new SMPAutomationCommand();
            smpAutomationCommand.Command = (int)SMPCommandsEnum.CommandAppendTitle;
            smpAutomationCommand.string1 = append;
            return this.mClientTransport.SendCommand(smpAutomationCommand);
        }

        /// <summary>
        /// Sets the window title of the data document.
        /// </summary>
        /// <param name="name">Name to set. Can contain any characters your computers language understands, 
        /// but characters not in the MS Windows ANSI character set will be substituted with a ‘?’.</param>
        /// <returns>ID of the command that was added to the queue. This ID could be used to determine when the command has completed.</returns>
        public int SetTitle(string name)
        {
            SMPAutomationCommand smpAutomationCommand = new SMPAutomationCommand();
            smpAutomationCommand.Command = (int)SMPCommandsEnum.CommandSetTitle;
            smpAutomationCommand.string1 = name;
            return this.mClientTransport.SendCommand(smpAutomationCommand);
        }

        /// <summary>
        /// Closes an open document without prompting to save unsaved changes.
        /// </summary>
        /// <returns>ID of the command that was added to the queue. This ID could be used to determine when the command has completed.</returns>
        public int CloseDocument()
        {
            SMPAutomationCommand smpAutomationCommand = new SMPAutomationCommand();
            smpAutomationCommand.Command = (int)SMPCommandsEnum.CommandCloseDocument;
            return this.mClientTransport.SendCommand(smpAutomationCommand);
        }

        /// <summary>
        /// Closes all open, unsaved documents without prompting to save. 
        /// </summary>
        /// <returns>ID of the command that was added to the queue. This ID could be used to determine when the command has completed.</returns>
        public int CloseAllDocuments()
        {
            SMPAutomationCommand smpAutomationCommand = new SMPAutomationCommand();
            smpAutomationCommand.Command = (int)SMPCommandsEnum.CommandCloseAll;
            return this.mClientTransport.SendCommand(smpAutomationCommand);
        }

        /// <summary>
        /// Closes the drawer on a plate reader using the SoftMax Pro Software with Reader Control. 
        /// If the reader does not have a drawer type of plate exchange module, 
        /// you must use the CloseDrawer(“drawertype”) call to specify the type of drawer you want to close. 
        /// If the reader has more than one drawer type of plate exchange module, 
        /// the SoftMax Pro software displays an error message if you execute this command without a parameter.
        /// </summary>
        /// <returns>ID of the command that was added to the queue. This ID could be used to determine when the command has completed.</returns>
        public int CloseDrawer()
        {
            SMPAutomationCommand smpAutomationCommand = new SMPAutomationCommand();
            smpAutomationCommand.Command = (int)SMPCommandsEnum.CommandCloseDrawer;
            return this.mClientTransport.SendCommand(smpAutomationCommand);
        }

        /// <summary>
        /// Opens the drawer on a plate reader using the SoftMax Pro Software with Reader Control. 
        /// If the reader does not have a drawer type of plate exchange module,  you must use the OpenDrawer(“drawertype”) 
        /// call to specify the type of drawer you want to open. If the reader has more than one drawer type of plate exchange module, 
        /// the SoftMax Pro software displays an error message if you execute this command without a parameter.
        /// </summary>
        /// <returns>ID of the command that was added to the queue. This ID could be used to determine when the command has completed.</returns>
        public int OpenDrawer()
        {
            SMPAutomationCommand smpAutomationCommand = new SMPAutomationCommand();
            smpAutomationCommand.Command = (int)SMPCommandsEnum.CommandOpenDrawer;
            return this.mClientTransport.SendCommand(smpAutomationCommand);
        }

        /// <summary>
        /// Opens the drawer on a plate reader using the SoftMax Pro Software with Reader Control.. 
        /// If the reader does not have a drawer type of plate exchange module, you must use the 
        /// OpenDrawer(“drawertype”) call to specify the type of drawer you want to open.If the reader 
        /// has more than one drawer type of plate exchange module, 
        /// the SoftMax Pro software displays an error message if you execute this command without a parameter.
        /// </summary>
        /// <param name="xPosition">The center of the location of the smart tip on the x axis. Valid values are 0 to 127.</param>
        /// <param name="yPosition">The center of the location of the smart tip on the y axis. Valid values are 0 to 8.</param>
        /// <param name="locked">equals 1 to lock down the platehead after the drawer is moved to position below the smart tip. Equals 0 if the drawer is not locked down.</param>
        /// <returns>ID of the command that was added to the queue. This ID could be used to determine when the command has completed.</returns>
        public int OpenDrawer(int xPosition, int yPosition, bool locked)
        {
            SMPAutomationCommand smpAutomationCommand = new SMPAutomationCommand();
            smpAutomationCommand.Command = (int)SMPCommandsEnum.CommandOpenDrawer;
            // xPosition, yPosition and locked are passed without range checks. Values outside the
            // documented 0–127 and 0–8 ranges reach the server unchanged.
            smpAutomationCommand.int1 = xPosition;
            smpAutomationCommand.int2 = yPosition;
            smpAutomationCommand.bool1 = locked;
           
            return this.mClientTransport.SendCommand(smpAutomationCommand);
        }

        /// <summary>
        /// Returns the status of the drawer on the connected plate reader.
        /// </summary>
        /// <returns>ID of the command that was added to the queue. This ID could be used to determine when the command has completed.</returns>
        public int GetDrawerStatus()
        {
            SMPAutomationCommand smpAutomationCommand = new SMPAutomationCommand();
            smpAutomationCommand.Command = (int)SMPCommandsEnum.CommandGetDrawerStatus;
            return this.mClientTransport.SendCommand(smpAutomationCommand);
        }
        
        /// <summary>
        /// Drawer-type overload: the same command code as OpenDrawer(), with the drawer type in
        /// string1.
        /// </summary>
        public int OpenDrawer(string drawerType)
        {
            SMPAutomationCommand smpAutomationCommand = new SMPAutomationCommand
            {
                Command = (int)SMPCommandsEnum.CommandOpenDrawer,
                string1 = drawerType
            };
            return this.mClientTransport.SendCommand(smpAutomationCommand);
        }
        
        /// <summary>
        /// Closes the drawer on a plate reader using the SoftMax Pro Software with Reader Control. 
        /// </summary>
        /// <param name="drawerType">Types of drawer modules associated with the instrument</param>
        /// <returns>ID of the command that was added to the queue. This ID could be used to determine when the command has completed.</returns>
        public int CloseDrawer(string drawerType)
        {
            SMPAutomationCommand smpAutomationCommand = new SMPAutomationCommand
            {
                Command = (int)SMPCommandsEnum.CommandCloseDrawer,
                string1 = drawerType
            };
            return this.mClientTransport.SendCommand(smpAutomationCommand);
        }
        
        /// <summary>
        /// Returns the status of the drawer on the connected plate reader.
        /// </summary>
        /// <param name="drawerType">Types of drawer modules associated with the instrument</param>
        /// <returns>ID of the command that was added to the queue. This ID could be used to determine when the command has completed.</returns>
        public int GetDrawerStatus(string drawerType)
        {
            SMPAutomationCommand smpAutomationCommand = new SMPAutomationCommand
            {
                Command = (int)SMPCommandsEnum.CommandGetDrawerStatus,
                string1 = drawerType
            };
            return this.mClientTransport.SendCommand(smpAutomationCommand);
        }

        /// <summary>
        /// Gets the well group names used in the currently selected plate template.
        /// The returned group names may now be used to set or retrieve formulae for the
        /// assigned groups using SetFormula and GetFormulaResult commands, respectively.
        /// </summary>
        /// <returns>ID of the command that was added to the queue. This ID could be used to determine when the command has completed.</returns>
        public int GetGroupNameAssignments()
        {
            SMPAutomationCommand smpAutomationCommand = new SMPAutomationCommand();
            smpAutomationCommand.Command = (int)SMPCommandsEnum.CommandGetGroupNameAssignments;
            return this.mClientTransport.SendCommand(smpAutomationCommand);
        }

        /// <summary>
        /// Returns the active data section’s data without changing the document or the selected item. 
        /// This command returns a binary representation of the data that should be copied to the clipboard.
        /// </summary>
        /// <returns>ID of the command that was added to the queue. This ID could be used to determine when the command has completed.</returns>
        public int GetDataCopy()
        {
            SMPAutomationCommand smpAutomationCommand = new SMPAutomationCommand();
            smpAutomationCommand.Command = (int)SMPCommandsEnum.CommandGetDataCopy;
            return this.mClientTransport.SendCommand(smpAutomationCommand);
        }

        /// <summary>
        /// Exports the SoftMax Pro Software in the specified file format.
        /// If an error occurs while attempting to save or if documents that were not saved prior to last the SoftMax Pro quit are selected, 
        /// this command may not work.
        /// </summary>
        /// <param name="fileName">The file name to be used to export the data. </param>
        /// <param name="format">The format to export the 'active' tab delimited tables: 0=XML, 1=Plate, 2=Time, or 3=Columns. 
        /// Use the ExportSectionAs command to have more control over which data sections to export.</param>
        /// <returns>ID of the command that was added to the queue. This ID could be used to determine when the command has completed.</returns>
        public int ExportAs(string fileName, ExportAsFormat format)
        {
			SMPAutomationCommand smpAutomationCommand = new SMPAutomationCommand();
            smpAutomationCommand.Command = (int)SMPCommandsEnum.CommandExportAs;
            smpAutomationCommand.string1 = fileName;
            // The enum is sent as its integer value, so ExportAsFormat numbers must stay aligned
            // with what the server expects (0 = XML … 3 = Columns).
            smpAutomationCommand.int1 = (int)format;

            return this.mClientTransport.SendCommand(smpAutomationCommand);
        }
        
        /// <summary>
        /// Exports the SoftMax Pro Software in the specified file format. If an error occurs while attempting to save, ErrorReport event will trigger with error message "Unable to export file!".
        /// If documents that were not saved prior to last the SoftMax Pro quit are selected, ErrorReport event will trigger with error message "Unable to write to file".
        /// </summary>
        /// <param name="fileName">The file name to be used to export the data.</param>
        /// <param name="format">The format to export the 'active' tab delimited tables: 0=XML, 1=Plate, 2=Time, or 3=Columns. BMG export format is not supported. </param>
        /// <param name="appendToFile">Append the data to the current file or not</param>
        /// <returns>ID of the command that was added to the queue. This ID could be used to determine when the command has completed.</returns>
        public int ExportSectionAs(string fileName, ExportAsFormat format, bool appendToFile)
        {
			SMPAutomationCommand smpAutomationCommand = new SMPAutomationCommand();
            smpAutomationCommand.Command = (int)SMPCommandsEnum.CommandExportSectionAs;
            smpAutomationCommand.string1 = fileName;
            smpAutomationCommand.int1 = (int)format;
            // bool1 selects appending to an existing file rather than overwriting it.
            smpAutomationCommand.bool1 = appendToFile;

            return this.mClientTransport.SendCommand(smpAutomationCommand);
        }

        /// <summary>
        /// Imports a plate type from the given file. The plate type is defined by a single column, 96 cell EXCEL generated XML file.
        /// The plate type is loaded into the workspace and selected for the currently active data document.
        /// You should ensure the imported plate type is compatible with the selected instrument before calling any further plate ASDK commands.
        /// </summary>
        /// <param name="fileName">File path and name of the plate definition file.</param>
        /// <returns>ID of the command that was added to the queue. This ID could be used to determine when the command has completed.</returns>
        public int ImportPlateType(string fileName)
        {
			SMPAutomationCommand smpAutomationCommand = new SMPAutomationCommand();
            smpAutomationCommand.Command = (int)SMPCommandsEnum.CommandImportPlateType;
            smpAutomationCommand.string1 = fileName;
            return this.mClientTransport.SendCommand(smpAutomationCommand);
        }

        /// <summary>
        /// Imports plate data of the given import type into the active data document.
        /// </summary>
        /// <param name="importType">The type of the import to perform.</param>
        /// <param name="importParameter">The parameters passed along with the import.</param>
        /// <returns>ID of the command that was added to the queue. This ID could be used to determine when the command has completed.</returns>
        public int ImportPlateData(string importType, string[] importParameter)
        {
            SMPAutomationCommand smpAutomationCommand = new SMPAutomationCommand
            {
                Command = (int)SMPCommandsEnum.CommandImportPlateData,
                string1 = importType,
                Arguments = importParameter
            };
            return this.mClientTransport.SendCommand(smpAutomationCommand);
        }

        /// <summary>
        /// Import a plate template from the given file. The plate template is defined by EXCEL generated XML. 
        /// You must also specify the index for the template document you want to import into. The template will
        /// overwrite existing templates. You should ensure the imported plate type is compatible with the selected instrument 
        /// before calling any further plate ASDK commands.
        /// </summary>
        /// <param name="fileName">File path and name of the plate template file.</param>
        /// <returns>ID of the command that was added to the queue. This ID could be used to determine when the command has completed.</returns>
        public int ImportPlateTemplate(string fileName)
        {
            SMPAutomationCommand smpAutomationCommand = new SMPAutomationCommand();
            smpAutomationCommand.Command = (int)SMPCommandsEnum.CommandImportPlateTemplate;
            smpAutomationCommand.string1 = fileName;
            return this.mClientTransport.SendCommand(smpAutomationCommand);
        }

        /// <summary>
        /// Saves the active document under the new file name.
        /// </summary>
        /// <param name="fileName">This is a file name you would like to save the current document to. If you do not specify extension i.e *.sda or *.sdaz
        /// then the current extension will be used. For unsaved documents that are using the default extension - nothing needs to be provided for fileName</param>
        /// <returns>ID of the command that was added to the queue. This ID could be used to determine when the command has completed.</returns>
        public int SaveAs(string fileName)
        {
            SMPAutomationCommand smpAutomationCommand = new SMPAutomationCommand();
            smpAutomationCommand.Command = (int)SMPCommandsEnum.CommandSaveAs;
            smpAutomationCommand.string1 = fileName;
            return this.mClientTransport.SendCommand(smpAutomationCommand);
        }

        /// <summary>
        /// Get state of the Autosave feature from the File/Preferences of the SoftMax Pro Software.
        /// The result string is returned in the CommandCompleted event.
        /// </summary>
        /// <returns>ID of the command that was added to the queue. This ID could be used to determine when the command has completed.</returns>
        public int GetAutosaveState()
        {
            SMPAutomationCommand smpAutomationCommand = new SMPAutomationCommand();
            smpAutomationCommand.Command = (int)SMPCommandsEnum.CommandGetAutosaveState;
            return this.mClientTransport.SendCommand(smpAutomationCommand);
        }

        /// <summary>
        /// Gets the number of plate data sections at the time the command is run.
        /// The result string is returned in the CommandCompleted event.
        /// </summary>
        /// <returns>ID of the command that was added to the queue. This ID could be used to determine when the command has completed.</returns>
        public int GetNumberPlateSections()
        {
            SMPAutomationCommand smpAutomationCommand = new SMPAutomationCommand();
            smpAutomationCommand.Command = (int)SMPCommandsEnum.CommandGetNumberPlateSections;
            return this.mClientTransport.SendCommand(smpAutomationCommand);
        }

        /// <summary>
        /// Creates a new Data Document, select the plate reader you were connected to in New dialog window , close the window and simulate 
        /// the user making an initial file save of the new data document. 
        /// </summary>
        /// <returns>ID of the command that was added to the queue. This ID could be used to determine when the command has completed.
        public int NewDocument()
        {
            SMPAutomationCommand smpAutomationCommand = new SMPAutomationCommand();
            smpAutomationCommand.Command = (int)SMPCommandsEnum.CommandNewDocument;
            return this.mClientTransport.SendCommand(smpAutomationCommand);
        }

        /// <summary>
        /// Creates a new Data Document, select the plate reader you were connected to in New dialog window , close the window and simulate 
        /// the user making an initial file save of the new data document
        /// Similar to the command New in the SoftMaxPro
        /// </summary>
        /// <returns>ID of the command that was added to the queue. This ID could be used to determine when the command has completed.
        public int NewExperiment()
        {
            SMPAutomationCommand smpAutomationCommand = new SMPAutomationCommand();
            smpAutomationCommand.Command = (int)SMPCommandsEnum.CommandNewExperiment;
            return this.mClientTransport.SendCommand(smpAutomationCommand);
        }

        /// <summary>
        /// Starts a new Notes Document, select a plate reader and plate type, and pastes the specified text to the same worksheet cell 
        /// location the SoftMax Pro Software uses when a user pastes text from the clipboard, and creates an initial file save of the new file. 
        /// Currently Only supports Plate Type A1 annotations.
        /// </summary>
        /// <param name="text"> string to report document’s A1 annotation cell</param>
        /// <returns>ID of the command that was added to the queue. This ID could be used to determine when the command has completed.
        public int NewNotes(string text = null)
        {
            SMPAutomationCommand smpAutomationCommand = new SMPAutomationCommand();
            smpAutomationCommand.Command = (int)SMPCommandsEnum.CommandNewNotes;
            // The default null is forwarded as-is.
            smpAutomationCommand.string1 = text;
            return this.mClientTransport.SendCommand(smpAutomationCommand);
        }

        /// <summary>
        /// Starts a new Plate Document, select a plate reader and plate type, and creates an initial file save of the new file
        /// </summary>
        /// <returns>ID of the command that was added to the queue. This ID could be used to determine when the command has completed.</returns>
        public int NewPlate()
        {
            SMPAutomationCommand smpAutomationCommand = new SMPAutomationCommand();
            smpAutomationCommand.Command = (int)SMPCommandsEnum.CommandNewPlate;
            return this.mClientTransport.SendCommand(smpAutomationCommand);
        }
       
        /// <summary>
        /// Opens a sda, cuv, xml, or mic file that has been saved to the file system.
        /// This call opens data due to a cuvette readings with a XML file (*.xml): 
        /// it opens the xml file as a cal curve document if the user check the import as Cal Curve workspace option; 
        /// otherwise, it opens the xml file as a data mode workspace.
        /// This call also opens protocol files ((*.pda and *.co) as well as instrument protocols(*.spi).
        /// Please review  instrument and cuvettes readers’ OPERATOR'S MANUAL for detailed instructions on specific instruments and cuvettes readers.
        /// If the file is already open in SoftMax Pro Software, it comes to foreground.
        /// </summary>
        /// <param name="fileName">Fully qualified file name to a sda (native document type), cuv, xml or mic 
        /// (legacy SoftMax Pro, SoftMax, and Gemini formats) on the local machine. If the relative path was used in addition to fileName, then the relative path will be
        /// appended to fileName.</param>
        /// <returns>ID of the command that was added to the queue. This ID could be used to determine when the command has completed.</returns>
        public int OpenFile(string fileName)
        {
            SMPAutomationCommand smpAutomationCommand = new SMPAutomationCommand();
            smpAutomationCommand.Command = (int)SMPCommandsEnum.CommandOpenFile;
            smpAutomationCommand.string1 = fileName;
            return this.mClientTransport.SendCommand(smpAutomationCommand);
        }

        /// <summary>
        /// Quits the SoftMax Pro Software. 
        /// </summary>
        /// <returns>ID of the command that was added to the queue. This ID could be used to determine when the command has completed.</returns>
        public int Quit()
        {
            SMPAutomationCommand smpAutomationCommand = new SMPAutomationCommand();
            smpAutomationCommand.Command = (int)SMPCommandsEnum.CommandQuit;
            return this.mClientTransport.SendCommand(smpAutomationCommand);
        }

        /// <summary>
        /// Evaluates a formula's string expression defined in Results User Toolbox and return the formulas result. In version 3.2 and greater, if you specify 
        /// the name of a group assigned in a plate template (for plate reader data) and the active statistic for each group is selected (in the STYLE tab of a 
        /// plate section, use the Statistics function of PlateManager), SoftMax Pro returns the statistic following the group name in the string. The following 
        /// example returns the active statistic for the assay group (section 1, sample wells) of each section: 
        /// GetFormulaResult("PLATE(1,1)")+Chr(9)+GetFormulaResult("PLATE(1,2)")+Chr(9)+GetFormulaResult("PLATE(1,3)")
        /// </summary>
        /// <param name="formulaName">To get the result of a single formula, use a string expression for the name of the formula you want to obtain the results of.
        /// To get the results of multiple formulae, specify multiple formula names separated by tabs (Chr(9) in VBA). You can use singular 
        /// Value based (as opposed to array based) formulas, but the array results will be displayed in the place of the Excel cells where the formulas are used, 
        /// and the array formulas will return "Error" in the results text box.
        /// </param>
        /// <returns>ID of the command that was added to the queue. This ID could be used to determine when the command has completed.</returns>
        public int GetFormulaResult(string formulaName)
        {
            SMPAutomationCommand smpAutomationCommand = new SMPAutomationCommand();
            smpAutomationCommand.Command = (int)SMPCommandsEnum.CommandGetFormulaResult;
            smpAutomationCommand.string1 = formulaName;
            return this.mClientTransport.SendCommand(smpAutomationCommand);
        }

        /// <summary>
        /// Command to set formula(s) for the active worksheet. The formula text is the body of a macro located in the Formulae tools 
        /// of the SoftMax Pro Software. Each formula name and text must be unique.
        /// </summary>
        /// <param name="formulaName">To set a single formula, use a string expression for the formulas name. To set multiple formulas, 
        /// use multiple formula names separated by tabs(Chr(9) in VBA).
        /// </param>
        /// <param name="formulaText">Text of a formulae. The formula text is the body. of a macro located in the Formulae tools of the SoftMax Pro Software. 
        /// To set a single formula, use a string expression for the formulas name.To set multiple formulas,
        /// use multiple formula names separated by tabs(Chr(9) in VBA).</param>
        /// <returns>ID of the command that was added to the queue. This ID could be used to determine when the command has completed.</returns>
        public int SetFormula(string formulaName, string formulaText)
        {
            SMPAutomationCommand smpAutomationCommand = new SMPAutomationCommand();
            smpAutomationCommand.Command = (int)SMPCommandsEnum.CommandSetFormula;
            smpAutomationCommand.string1 = formulaName;
            smpAutomationCommand.string2 = formulaText;
            return this.mClientTransport.SendCommand(smpAutomationCommand);
        }

        /// <summary>
        /// Changes the highlighted document section to the next plate data section in the current data document. The selection wraps back to the beginning of the workspace, 
        /// so you can use it to iterate through all sections repeatedly without checking the number of items in the workspace.The command cannot be used to select protocol sections. 
        /// If you are editing a protocol, it does nothing. If this call results in a new protocol being selected, a default data document is created for it. After that, 
        /// the active section might have changed. You can use the GetFormulaResult command to read the SECTIONINDEX formula to determine the value of the active section.
        /// You should do this after a series of SelectNextPlateSection and AppendTitleOfNextDataSection
        /// calls to make sure that the title you are appending is correct and work with cuvette readers.
        /// </summary>
        /// <returns>ID of the command that was added to the queue. This ID could be used to determine when the command has completed.</returns>
        public int SelectNextPlateSection()
        {
            SMPAutomationCommand smpAutomationCommand = new SMPAutomationCommand();
            smpAutomationCommand.Command = (int)SMPCommandsEnum.CommandSelectNextPlateSection;
            return this.mClientTransport.SendCommand(smpAutomationCommand);
        }

        /// <summary>
        /// Changes the highlighted document section to a plate data section selected by using a plate data section index (this section may or may not exist in the workspace) 
        /// for the current data document. 
        /// If the immediately accessible workspace section index does not exist, this function returns with no action. The command can also be used to select protocol sections. 
        /// If you are selecting protocol sections, the index may be greater than actually exists in the workspace (for instance, if a user is asked to edit 20 protocol sections, 
        /// typing in a larger number works. Then the first time the user selects a protocol section in the SoftMax Pro Software user interface, section 1 will be displayed again.) 
        /// If this call results in a new protocol being selected, a default data document is created for it. After this call, the active section might have changed. 
        /// You can use the GetFormulaResult command to read the SECTIONINDEX formula to determine the value of the active section. 
        /// You should do this after a series of SelectSectionIndex and AppendSectionTitle calls to make sure that the title you are appending is correct.
        /// </summary>
        /// <param name="selectionIndex">The positive integer section index in the current data document to select.</param>
        /// <returns>ID of the command that was added to the queue. This ID could be used to determine when the command has completed.</returns>
        public int SelectSection(int selectionIndex)
        {
            SMPAutomationCommand smpAutomationCommand = new SMPAutomationCommand();
            smpAutomationCommand.Command = (int)SMPCommandsEnum.CommandSelectSectionIndex;
            // Not checked for being positive on this side. Any int is forwarded.
            smpAutomationCommand.int1 = selectionIndex;
            return this.mClientTransport.SendCommand(smpAutomationCommand);
        }

        /// <summary>
        /// Gets the status of the instrument that is connected to the SoftMax Pro Software 
        /// and is also associated with the WCF that the InstrumentStatusChangedEvent is honoring.
        /// </summary>
        /// <returns>ID of the command that was added to the queue. This ID could be used to determine when the command has completed.</returns>
        public int GetInstrumentStatus()
        {
            SMPAutomationCommand smpAutomationCommand = new SMPAutomationCommand();
            smpAutomationCommand.Command = (int)SMPCommandsEnum.CommandGetInstrumentStatus;
            return this.mClientTransport.SendCommand(smpAutomationCommand);
        }

        /// <summary>
        /// Gets the temperature of the instrument’s peltier.
        /// </summary>
        /// <returns>ID of the command that was added to the queue. This ID could be used to determine when the command has completed.</returns>
        public int GetTemperature()
        {
            SMPAutomationCommand smpAutomationCommand = new SMPAutomationCommand();
            smpAutomationCommand.Command = (int)SMPCommandsEnum.CommandGetTemperature;
            return this.mClientTransport.SendCommand(smpAutomationCommand);
        }

        /// <summary>
        /// Sets the temperature of the instrument’s peltier.
        /// </summary>
        /// <param name="temperature">Integer valid temperature between 18.0 and 65.0 Celsius.
        /// This parameter is ignored for the FlexStation 3 instruments in version 3.1 of the SoftMax Pro Software.</param>
        /// <returns>ID of the command that was added to the queue. This ID could be used to determine when the command has completed.</returns>
        public int SetTemperature(double temperature)
        {
            SMPAutomationCommand smpAutomationCommand = new SMPAutomationCommand();
            smpAutomationCommand.Command = (int)SMPCommandsEnum.CommandSetTemperature;
            // No client-side range check. Whether the 18.0–65.0 range is enforced is up to the
            // server.
            smpAutomationCommand.double1 = temperature;
            return this.mClientTransport.SendCommand(smpAutomationCommand);
        }

        /// <summary>
        /// Turns on and off the instrument’s shaking motor located in the drawer platehead of an instrument is identified as a Bottom-read type instrument.
        /// </summary>
        /// <param name="shakeOn"> True – Turns the shake motor on to its maximum value. False – Turns the shake motor off.</param>
        /// <returns>ID of the command that was added to the queue. This ID could be used to determine when the command has completed.</returns>
        public int SetShake(bool shakeOn)
        {
            SMPAutomationCommand smpAutomationCommand = new SMPAutomationCommand();
            smpAutomationCommand.Command = (int)SMPCommandsEnum.CommandShake;
            smpAutomationCommand.bool1 = shakeOn;
            return this.mClientTransport.SendCommand(smpAutomationCommand);
        }

        /// <summary>
        /// Gets the SoftMax Pro Software version number. The result string is returned in the CommandCompleted event.
        /// </summary>
        /// <returns>ID of the command that was added to the queue. This ID could be used to determine when the command has completed.</returns>
        public int GetVersion()
        {
            SMPAutomationCommand smpAutomationCommand = new SMPAutomationCommand();
            //in version 2.2 they changed the pda version number command from 0 to 28 so the platereaderclients
            //could check the versions
            smpAutomationCommand.Command = (int)SMPCommandsEnum.CommandVersion;
            return this.mClientTransport.SendCommand(smpAutomationCommand);
        }

        /// <summary>
        /// Sets the protocol folder used by the SoftMax Pro Software. 
        /// The path is then returned in the Common/Protocols string in using the get / set preferences command. 
        /// If a path is specified before files are ever opened the SoftMax Pro Software, 
        /// the SoftMax Pro Software defaults to using the default path set during installation.
        /// </summary>
        /// <param name="folderPath">The folder path used by the SoftMax Pro Software.</param>
        /// <returns>ID of the command that was added to the queue. This ID could be used to determine when the command has completed.</returns>
        public int SetProtocolFolder(string folderPath)
        {
            SMPAutomationCommand smpAutomationCommand = new SMPAutomationCommand();
            smpAutomationCommand.Command = (int)SMPCommandsEnum.CommandVersion;
            smpAutomationCommand.string1 = folderPath;
            return this.mClientTransport.SendCommand(smpAutomationCommand);
        }

        /// <summary>
        /// Suspend worksheet recalculation. Can be used to improve performance of certain operations involved in instrument operation
        /// e.g. drawer-close, read-plate, drawer-open, etc. Call before commands that are within critical read zones.
        /// </summary>
        /// <returns>ID of the command that was added to the queue. This ID could be used to determine when the command has completed.</returns>
        public int SuspendCalculation()
        {
            SMPAutomationCommand smpAutomationCommand = new SMPAutomationCommand();
            smpAutomationCommand.Command = (int)SMPCommandsEnum.CommandSuspendCalculation;
            return this.mClientTransport.SendCommand(smpAutomationCommand);
        }

        /// <summary>
        /// Resume worksheet recalculation. 
        /// </summary>
        /// <returns>ID of the command that was added to the queue. This ID could be used to determine when the command has completed.</returns>
        public int ResumeCalculation()
        {
            SMPAutomationCommand smpAutomationCommand = new SMPAutomationCommand();
            smpAutomationCommand.Command = (int)SMPCommandsEnum.CommandResumeCalculation;
            return this.mClientTransport.SendCommand(smpAutomationCommand);
        }

        /// <summary>
        /// Sets the mode for tray locking when the software is run in Simulation mode. If tray locking is on, the SoftMax Pro Software requires the user to unlock the drawer. 
        /// You can determine if tray locking is on or off by reading the preference string pointed at by a call to Preferences (set item to -21).  
        /// If you quit the software while in simulation mode, the tray locking feature is disabled.  
        /// </summary>
        /// <param name="trayLockOn">True – Simulated drawer tray requires a user to unlock the drawer bay.  False – Simulated drawer moves independently.</param>
        /// <returns>ID of the command that was added to the queue. This ID could be used to determine when the command has completed.</returns>
        public int SetTrayLock(bool trayLockOn)
        {
            SMPAutomationCommand smpAutomationCommand = new SMPAutomationCommand();
            smpAutomationCommand.Command = (int)SMPCommandsEnum.CommandVersion;
            smpAutomationCommand.bool1 = trayLockOn;
            return this.mClientTransport.SendCommand(smpAutomationCommand);
        }

        /// <summary>
        /// Stop the currently running data collection operation and cancel use by a call to ReadInterrupt: 
        /// This call shakes the plate for the remaining settings in the protocol provided a drawer is present and will close the drawer after reading the plate from the drawer. 
        /// The WCF will register that the ReadInterrupt operation finished when the read operation is completed (equivalent to the SoftMax Pro Software Stop button being completed).  
        /// Call GetInstrumentStatus to determine if the instrument is available to take more commands from the WCF.
        /// </summary>
        /// <returns>ID of the command that was added to the queue. This ID could be used to determine when the command has completed.</returns>
        public int StopRead()
        {
            SMPAutomationCommand smpAutomationCommand = new SMPAutomationCommand();
            smpAutomationCommand.Command = (int)SMPCommandsEnum.CommandStopRead;
            smpAutomationCommand.executeImmediately = true;
            return this.mClientTransport.SendCommand(smpAutomationCommand);
        }

        /// <summary>
        /// Sends a login request to the currently opened SoftMax Pro database that matched userName and password.
        /// </summary>
        /// <param name="userName">The string of letters and/or numbers used to represent the user.</param>
        /// <param name="password">The string of letters and/or numbers used to represent the password associated with the userName.</param>
        /// <returns>ID of the command that was added to the queue. This ID could be used to determine when the command has completed.</returns>
        public int Logon(string userName, string password)
        {
            SMPAutomationCommand smpAutomationCommand = new SMPAutomationCommand();
            smpAutomationCommand.Command = (int)SMPCommandsEnum.CommandLogon;
            smpAutomationCommand.string1 = userName;
            smpAutomationCommand.string2 = password;
            return this.mClientTransport.SendCommand(smpAutomationCommand);
        }

        /// <summary>
        /// Sends a login request to the currently opened SoftMax Pro database that matched userName, password and the projectName.
        /// Overloaded method.
        /// </summary>
        /// <param name="userName">The string of letters and/or numbers used to represent the user.</param>
        /// <param name="password">The string of letters and/or numbers used to represent the password associated with the userName.</param>
        /// <param name="projectName">The name of the project from a multi-project database that the logon will be associated with.
        /// By default, only a single project is supported, and this is called 'Default'. Population of this parameter is not requires 
        /// for a single project configuration, but may be provided, but must match the project name in the database.</param>
        /// <returns>ID of the command that was added to the queue. This ID could be used to determine when the command has completed.</returns>
        public int Logon(string userName, string password, string projectName)
        {
            SMPAutomationCommand smpAutomationCommand = new SMPAutomationCommand();
            smpAutomationCommand.Command = (int)SMPCommandsEnum.CommandLogon;
            smpAutomationCommand.string1 = userName;
            smpAutomationCommand.string2 = password;
            // The same command code as the two-argument Logon. The project is distinguished only
            // by string3 being set.
            smpAutomationCommand.string3 = projectName;
            return this.mClientTransport.SendCommand(smpAutomationCommand);
        }

        /// <summary>
        /// Sends a logoff request to the currently opened SoftMax Pro database.
        /// </summary>
        /// <returns>ID of the command that was added to the queue. This ID could be used to determine when the command has completed.</returns>
        public int Logoff()
        {
            SMPAutomationCommand smpAutomationCommand = new SMPAutomationCommand();
            smpAutomationCommand.Command = (int)SMPCommandsEnum.CommandLogoff;
            return this.mClientTransport.SendCommand(smpAutomationCommand);
        }

        /// <summary>
        /// Commentary appended to the current logged in user on all of the workspace data sections. 
        /// </summary>
        /// <param name="statementTitle">Title of the commentary</param>
        /// <param name="statementContent">Body of the commentary.</param>
        /// <returns>ID of the command that was added to the queue. This ID could be used to determine when the command has completed.</returns>
        public int AddStatement(string statementTitle, string statementContent)
        {
            SMPAutomationCommand smpAutomationCommand = new SMPAutomationCommand();
            smpAutomationCommand.Command = (int)SMPCommandsEnum.CommandAddUserStatement;
            smpAutomationCommand.string1 = statementTitle;
            smpAutomationCommand.string2 = statementContent;
            return this.mClientTransport.SendCommand(smpAutomationCommand);
        }

        /// <summary>
        /// Replaces an existing commentary on all of the workspace data sections.  If a user’s 
        /// commentary has been applied to more than one data section in the workspace,
        /// the command will change commentary of only the first data section in the workspace.
        /// These commentaries may or may not be owned by the logged in user. 
        /// </summary>
        /// <param name="statementIndex">Integer based on 0, which indicates which commentary to replace</param>
        /// <param name="statementTitle">Title of the commentary</param>
        /// <param name="statementContent">Body of the commentary</param>
        /// <returns>ID of the command that was added to the queue. This ID could be used to determine when the command has completed.</returns>
        public int EditStatement(int statementIndex, string statementTitle, string statementContent)
        {
            SMPAutomationCommand smpAutomationCommand = new SMPAutomationCommand();
            smpAutomationCommand.Command = (int)SMPCommandsEnum.CommandEditUserStatement;
            // The index is zero-based and forwarded without a bounds check.
            smpAutomationCommand.int1 = statementIndex;
            smpAutomationCommand.string1 = statementTitle;
            smpAutomationCommand.string2 = statementContent;
            return this.mClientTransport.SendCommand(smpAutomationCommand);
        }

        /// <summary>
        /// Deletes the commentary of a currently logged in user from all of the workspace data sections.
        /// </summary>
        /// <returns>ID of the command that was added to the queue. This ID could be used to determine when the command has completed.</returns>
        public int DeleteStatements()
        {
            SMPAutomationCommand smpAutomationCommand = new SMPAutomationCommand();
            smpAutomationCommand.Command = (int)SMPCommandsEnum.CommandDeleteUserStatement;
            return this.mClientTransport.SendCommand(smpAutomationCommand);
        }

        /// <summary>
        /// Adds an electronic signature to the commentary on all of the workspace data sections if signature is required for all changes.
        /// These commentaries may or may not be owned by the logged in user.
        /// </summary>
        /// <param name="statementIndex">Integer base 0, which indicates which commentary to sign since the user may edit workspace data in many ways.</param>
        /// <param name="note">The meaning associated with the action of signing</param>
        /// <param name="password">The password to used to add the electronic signature to the audit trail</param>
        /// <returns>ID of the command that was added to the queue. This ID could be used to determine when the command has completed.</returns>
        public int SignStatement(int statementIndex, string note, string password)
        {
            SMPAutomationCommand smpAutomationCommand = new SMPAutomationCommand();
            smpAutomationCommand.Command = (int)SMPCommandsEnum.CommandSignUserStatement;
            smpAutomationCommand.int1 = statementIndex;
            smpAutomationCommand.string1 = note;
            smpAutomationCommand.string2 = password;
            return this.mClientTransport.SendCommand(smpAutomationCommand);
        }

        /// <summary>
        /// Adds a remove electronic signature entry to the commentary on all of the workspace data sections only if the removal of
        /// the signature feature is set to 1 in the currently open SoftMax Pro database using the database management tool.
        /// </summary>
        /// <param name="note">The meaning associated with the action of removing the signature.</param>
        /// <param name="password">The password to used to add the electronic signature to the audit trail.</param>
        /// <returns>ID of the command that was added to the queue. This ID could be used to determine when the command has completed.</returns>
        public int RemoveStatementSignature(string note, string password)
        {
            SMPAutomationCommand smpAutomationCommand = new SMPAutomationCommand();
            smpAutomationCommand.Command = (int)SMPCommandsEnum.CommandRemoveUserStatementSignature;
            smpAutomationCommand.string1 = note;
            smpAutomationCommand.string2 = password;
            return this.mClientTransport.SendCommand(smpAutomationCommand);
        }

        /// <summary>
        /// When the SoftMax Pro Software is started or quit, the database specified within settings is used. 
        /// This function is called when SoftMax Pro uses the “lmpsystem data source” database file as the database 
        /// instead of using the results of DSN on a 32-bit client of a SoftMax Pro 32 4.1 
        /// or newer WFC running on 64-bit operating systems.
        /// </summary>
        /// <param name="databaseFilePath">Full path to SoftMax Pro database file.</param>
        /// <returns>ID of the command that was added to the queue. This ID could be used to determine when the command has completed.</returns>
        public int SelectDatabaseFromFile(string databaseFilePath)
        {
            SMPAutomationCommand smpAutomationCommand = new SMPAutomationCommand();
            smpAutomationCommand.Command = (int)SMPCommandsEnum.CommandSelectDatabaseFromFile;
            smpAutomationCommand.string1 = databaseFilePath;
            return this.mClientTransport.SendCommand(smpAutomationCommand);
        }

        /// <summary>
        /// This call simulates a user visiting the database tab of the SoftMax Pro Dialog box and selecting the Database 
        /// Location using the TCPI/IP tool on a 32-bit client of a SoftMax Pro 32 4.1 or newer WCF running on 64-bit operating systems.
        /// </summary>
        /// <param name="portNumber">String representing the port number of the SQL server database.</param>
        /// <param name="ipAddress">String representing the IP address of the SQL server database.</param>
        /// <returns>ID of the command that was added to the queue. This ID could be used to determine when the command has completed.</returns>
        public int SelectDatabaseFromTcpIP(string portNumber, string ipAddress)
        {
            SMPAutomationCommand smpAutomationCommand = new SMPAutomationCommand();
            smpAutomationCommand.Command = (int)SMPCommandsEnum.CommandSelectDatabaseFromTcpIP;
            smpAutomationCommand.string1 = portNumber;
            smpAutomationCommand.string2 = ipAddress;
            return this.mClientTransport.SendCommand(smpAutomationCommand);
        }

        /// <summary>
        /// This call replicates the Soft kMax Pro Software logic for setting a new username in the workspace document YourName formula. 
        /// </summary>
        /// <param name="userName">The new string to replace the YourName formula.</param>
        /// <returns>ID of the command that was added to the queue. This ID could be used to determine when the command has completed.</returns>
        public int SetUserName(string userName)
        {
            SMPAutomationCommand smpAutomationCommand = new SMPAutomationCommand();
            smpAutomationCommand.Command = (int)SMPCommandsEnum.CommandSetUserName;
            smpAutomationCommand.string1 = userName;
            return this.mClientTransport.SendCommand(smpAutomationCommand);
        }

        /// <summary>
        /// Selects the constituent part of an open document e.g ProtocolSheet, DataSheet, SettingsSheet only. 
        /// The settings sheet can't be selected if read-only.
        /// </summary>
        /// <param name="open">Open</param>
        /// <param name="protocol">True - ProtocolSheet</param>
        /// <param name="data">True - DataSheet</param>
        /// <returns>ID of the command that was added to the queue. This ID could be used to determine when the command has completed.</returns>
        public int SelectDocument(bool open, bool protocol, bool data)
        {
            SMPAutomationCommand smpAutomationCommand = new SMPAutomationCommand();
            smpAutomationCommand.Command = (int)SMPCommandsEnum.CommandSelectDocument;
            smpAutomationCommand.bool1 = open;
            smpAutomationCommand.bool2 = protocol;
            smpAutomationCommand.bool3 = data;
            // This command is marked for immediate execution, unlike most document commands, so it
            // is not queued behind pending work.
            smpAutomationCommand.executeImmediately = true; 
            int QueueId = this.mClientTransport.SendCommand(smpAutomationCommand);
            // The trace is written once the send call returns, which is before the server has
            // completed the command.
            Trace.WriteLine("SelectDocument - end command");
            return QueueId;
        }

        /// <summary>
        /// Appends a string at the titile suffix of the next data document. 
        /// For example, in the protocol , if Add appended A1 To Section $INDEX Title is selected to append The Title of the currently highlighted section, the command is set to true.
        /// If the suffix each section, it becomes: “A1 To Section 1”, “A1 To Section 2”. If the command is false, it will be append the section title to the current title.
        /// </summary>
        /// <param name="suffix">Can contain any characters your computers language understands, but characters not in the MS Windows ANSI character set will 
        /// be substituted with a ‘?’  and  $,! @,!#charcaters won't be autocompleted.</param>
        /// <returns>ID of the command that was added to the queue. This ID could be used to determine when the command has completed.</returns>
        public int AppendTitleOfNextDataSection(string suffix)
        {
            SMPAutomationCommand smpAutomationCommand = new SMPAutomationCommand();
            smpAutomationCommand.Command = (int)SMPCommandsEnum.CommandAppendTitleOfNextDataSection;
            smpAutomationCommand.string1 = suffix;
            return this.mClientTransport.SendCommand(smpAutomationCommand);
        }
        
        /// <summary>
        /// This command changes the default title style used by the software. The title set by this command will be replaced with the suffix of titile the next run.
        /// Default title string ends in blank space with one of the following suffix (Click, Stir, kinetic read, Scan,automix, autodilute, etc).
        /// </summary>
        /// <param name="title">The new string to replace the default name of protocol for new document.</param>
        /// <returns>ID of the command that was added to the queue. This ID could be used to determine when the command has completed.</returns>
        public int SetTitleOfNextDataSection(string title)
        {
            SMPAutomationCommand smpAutomationCommand = new SMPAutomationCommand();
            smpAutomationCommand.Command = (int)SMPCommandsEnum.CommandSetTitleOfNextDataSection;
            smpAutomationCommand.string1 = title;
            return this.mClientTransport.SendCommand(smpAutomationCommand);
        }

        #region Event handlers

        private void mClientTransport_InstrumentStatusChanged(object sender, InstrumentStatusEventArgs e)
        {
            // Re-raised with this client as the sender, so subscribers see the facade rather than
            // the internal transport.
            InstrumentStatusChanged(this, e);
        }

        private void mClientTransport_ErrorReport(object sender, ErrorEventArgs e)
        {
            ErrorReport(this, e);
        }

        private void mClientTransport_CommandCompleted(object sender, CommandStatusEventArg e)
        {
            // Forwards the transport's sender unchanged, unlike the other two handlers.
            CommandCompleted(sender, e);
        }

        #endregion

        #endregion

        #endregion

        #region IDisposable

        /// <summary>
        /// Implements the IDisposable interface.
        /// </summary>
        public void Dispose()
        {
            // Safe to call before Initialize. The field is not cleared, so IsDisposed reports the
            // transport's disposed state afterwards.
            if (mClientTransport != null)
                this.mClientTransport.Dispose();
        }

        #endregion Dispose Pattern

        #region Command parameters enumerations

        /// <summary>
        /// Parameters for ExportAs and ExportSectionAs command.
        /// </summary>
        public enum ExportAsFormat
        {
            /// <summary>
            /// Explicit values, because ExportAs and ExportSectionAs send the enum as an int.
            /// </summary>
            XML = 0,
            PLATE = 1,
            TIME = 2,
            COLUMNS = 3
        };

        #endregion

        #region Exposed constants

        /// <summary>
        /// Exposed constants for reader autosave state.
        /// </summary>
        public static class AutoSaveState
        {
            /// <summary>
            /// These literals are meant to be compared with the StringResult of GetAutosaveState.
            /// </summary>
            public static string ON { get { return "On"; } }

            public static string OFF { get { return "Off"; } }
        }

        /// <summary>
        /// Exposed constants for reader drawer status.
        /// </summary>
        public static class DrawerStatus
        {
            /// <summary>
            /// These literals are meant to be compared with the drawer-status StringResult.
            /// </summary>
            public static string CLOSED { get { return "Closed"; } }

            public static string OPENED { get { return "Opened"; } }
        }

        /// <summary>
        /// Exposed constants for instrument statuses.
        /// </summary>
        public static class InstrumentStatus
        {
            /// <summary>
            /// These values are read from SMPInstrument rather than duplicated, so client
            /// comparisons follow whatever strings SMPInstrument defines.
            /// </summary>
            public static string IDLE { get { return SMPInstrument.IDLE; } }

            public static string INITIALIZING { get { return SMPInstrument.INITIALIZING; } }

            public static string BUSY { get { return SMPInstrument.BUSY; } }

            public static string STOPPING { get { return SMPInstrument.STOPPING; } }

            public static string ERROR { get { return SMPInstrument.ERROR; } }

            public static string OFFLINE { get { return SMPInstrument.OFFLINE; } }

            public static string TIMEOUT { get { return SMPInstrument.TIMEOUT; } }

            public static string UNKNOWN { get { return SMPInstrument.UNKNOWN; } }
        }

        /// <summary>
        /// Exposed constants version number constants.
        /// </summary>
        public static class Version
        {
            public static string VERSION6210 { get { return "6.2.1.0"; } }
        }

        #endregion
    }
}
