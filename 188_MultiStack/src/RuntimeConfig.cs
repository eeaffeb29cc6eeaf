using System;
using System.Diagnostics;
using System.IO;

namespace MultiStack
{
    /// <summary>
    /// Configuration of the MultiMode StakMax, originally read from Config.xml
    /// </summary>
    public class RuntimeConfig : IConfigProvider
    {
        private bool useJobLists;
        private WorkflowType workflowType;
        private string simpleModeProtocol;
	    private bool simpleModeGroupPlates;
        private DSMultistackConfig config;
        private string confFile;
        private readonly StackerConfig stacker = new StackerConfig();
        private readonly ReaderConfig reader = new ReaderConfig();
        private readonly BarcodeConfig barcode = new BarcodeConfig();
        private readonly ContinueSkipOrPause noBarcode = new ContinueSkipOrPause();
        private readonly SkipOrPause noJob = new SkipOrPause();
        private readonly LoopOrStop stackFinished = new LoopOrStop();

        // default location for everything
        private static readonly string applicDataFolder =
            Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData)
            + "\\Multimode\\StakMax\\";

        /// <summary>
        /// Default constructor uses path to Config.xml
        /// </summary>
        /// <param name="configFilePath">location of Config.xml</param>
        public RuntimeConfig(string configFilePath)
        {
            // The constructor does blocking file I/O and throws if Config.xml cannot be parsed; a
            // default file is written first when none exists, so a missing file never fails
            // construction.
            confFile = configFilePath;
            CheckIfFolderExists(applicDataFolder);
            CheckIfFileExists();
            // Must run after CheckIfFileExists, which guarantees the file exists; this call then
            // re-reads it into a fresh data set, so the data set loaded there is replaced.
            InitialzeConfigurationFromFile();
        }

        private void CheckIfFolderExists(string applicDataFolder)
        {
            if(!Directory.Exists(applicDataFolder))
            {
                Directory.CreateDirectory(applicDataFolder);
            }
        }

        /// <summary>
        /// Applic data folder
        /// </summary>
        public static string ApplicDataFolder
        {
            get
            {
                return applicDataFolder;
            }
        }

        /// <summary>
        /// Location of joblists
        /// </summary>
        public static string JobListFolder
        {
            get
            {
                return applicDataFolder + "JobLists";
            }
        }

        /// <summary>
        /// Stacker configuration
        /// </summary>
        public StackerConfig Stacker
        {
            get
            {
                return stacker;
            }
        }

        /// <summary>
        /// Reader configuration settings
        /// </summary>
        public ReaderConfig Reader
        {
            get
            {
                return reader;
            }
        }

        /// <summary>
        /// Barcode configuration
        /// </summary>
        public BarcodeConfig Barcode
        {
            get
            {
                return barcode;
            }
        }

        /// <summary>
        /// Data read from Config.xml
        /// </summary>
        public DSMultistackConfig DataSet
        {
            get
            {
                return config;
            }
        }

        /// <summary>
        /// Use joblists
        /// </summary>
        public bool UseJobLists
        {
            get
            {
                return useJobLists;
            }
            set
            {
                useJobLists = value;
            }
        }

        /// <summary>
        /// Working mode
        /// </summary>
        public WorkflowType WorkflowType
        {
            get
            {
                return workflowType;
            }
            set
            {
                workflowType = value;
            }
        }

        /// <summary>
        /// Protocol in simple mode
        /// </summary>
        public string SimpleModeProtocol
        {
            get
            {
                return simpleModeProtocol;
            }
            set
            {
                simpleModeProtocol = value;
            }
        }

        /// <summary>
        /// Whether to group plates in simple mode.
        /// </summary>
        public bool SimpleModeGroupPlates
        {
            get
            {
                return simpleModeGroupPlates;
            }
            set
            {
                simpleModeGroupPlates = value;
            }
        }

        /// <summary>
        /// Number of times to repeat whole stack
        /// </summary>
        public int NrOfStackRepeats
        {
            get
            {
                if (OnStackFinished.Loop.Active)
                {
                    return OnStackFinished.Loop.Loops;
                }
                return 0;
            }
        }

        /// <summary>
        /// Decision when reading fails
        /// </summary>
        public ContinueSkipOrPause OnNoBarcode
        {
            get
            {
                return noBarcode;
            }
        }

        /// <summary>
        /// Decision when reading job list fails
        /// </summary>
        public SkipOrPause OnNoJob
        {
            get
            {
                return noJob;
            }
        }

        /// <summary>
        /// Decision when stack finished
        /// </summary>
        public LoopOrStop OnStackFinished
        {
            get
            {
                return stackFinished;
            }
        }

        private void CheckIfFileExists()
        {
            if (!File.Exists(confFile))
            {
                DSMultistackConfig newConfig = new DSMultistackConfig();
                // Default workflow row: job lists on, type 1, empty simple-mode protocol, no plate
                // grouping. The same values are used when a loaded file has no workflow row.
                newConfig.Workflow.AddWorkflowRow(true, 1, string.Empty, false);
                // One RunConfig row per decision, keyed by the names the ReadDecision methods look
                // up; ReadDecisionNoBarcode and ReadDecisionNoJob have no null check, so these two
                // rows must exist in any file they read.
                newConfig.RunConfig.AddRunConfigRow(
                    "ReadBarcodeFails", false, string.Empty, (int)OnErrorActions.Skip, true);
                newConfig.RunConfig.AddRunConfigRow(
                    "NoJobForPlate", false, string.Empty, (int)OnErrorActions.Skip, true);
                newConfig.RunConfig.AddRunConfigRow(
                    "StackFinished", false, string.Empty, (int)OnErrorActions.Stop, true);
                newConfig.AlarmConfig.AddAlarmConfigRow(true, false, false, false);
                newConfig.BeepAlarm.AddBeepAlarmRow(5);
                newConfig.RunProgramAlarm.AddRunProgramAlarmRow("C:\\WINDOWS\\NOTEPAD.EXE", "");
                newConfig.RedBoxAlarm.AddRedBoxAlarmRow(0, 0, 500, 500);
                newConfig.EmailAlarm.AddEmailAlarmRow("sender@domain.com", "receiver@domain.com",
                                                    "smtp.domain.com", "Alarm!");
                // The single InstrumentConfig row that all Read*Config methods and
                // SaveConfiguration index as row 0; a file without it makes loading and saving
                // fail.
                newConfig.InstrumentConfig.AddInstrumentConfigRow(
                            0, // PlateOrientation
                            128, // TransferPositionX
                            6196, // TransferPositionY
                            false, // HasBeenTeached
                            false, // BarcodeReaderSimulated
                            0, // IntegrationLayout
                            (int)newConfig.InstrumentConfig.ReaderStartTeachingPosXSideBySideColumn.DefaultValue, // ReaderStartTeachingPosXSideBySide
                            (int)newConfig.InstrumentConfig.ReaderStartTeachingPosYSideBySideColumn.DefaultValue, // ReaderStartTeachingPosYSideBySide
                            (int)newConfig.InstrumentConfig.ReaderStartTeachingPosXInARowColumn.DefaultValue, // ReaderStartTeachingPosXInARow
                            (int)newConfig.InstrumentConfig.ReaderStartTeachingPosYInARowColumn.DefaultValue, // ReaderStartTeachingPosYInARow
                            (int)newConfig.InstrumentConfig.ReaderTransPositionOffsetXSideBySideNewColumn.DefaultValue, //ReaderTransPositionOffsetXSideBySideNew
                            (int)newConfig.InstrumentConfig.ReaderTransPositionOffsetYSideBySideNewColumn.DefaultValue, //ReaderTransPositionOffsetYSideBySideNew
                            (int)newConfig.InstrumentConfig.ReaderTransPositionOffsetXSideBySideOldColumn.DefaultValue, //ReaderTransPositionOffsetXSideBySideOld
                            (int)newConfig.InstrumentConfig.ReaderTransPositionOffsetYSideBySideOldColumn.DefaultValue, //ReaderTransPositionOffsetYSideBySideOld
                            (int)newConfig.InstrumentConfig.ReaderTransPositionOffsetXInARowNewColumn.DefaultValue, //ReaderTransPositionOffsetXInARowNew
                            (int)newConfig.InstrumentConfig.ReaderTransPositionOffsetYInARowNewColumn.DefaultValue, //ReaderTransPositionOffsetYInARowNew
                            (int)newConfig.InstrumentConfig.ReaderTransPositionOffsetXInARowOldColumn.DefaultValue, //ReaderTransPositionOffsetXInARowOld
                            (int)newConfig.InstrumentConfig.ReaderTransPositionOffsetYInARowOldColumn.DefaultValue, //ReaderTransPositionOffsetYInARowOld
                            (bool)newConfig.InstrumentConfig.ReaderCartridgeDrawerAutoLockColumn.DefaultValue //ReaderCartridgeDrawerAutoLock 
                        );

                // AcceptChanges marks the rows unchanged, so WriteXml stores a plain snapshot
                // rather than pending edits.
                newConfig.AcceptChanges();
                newConfig.WriteXml(confFile);
            }
            config = new DSMultistackConfig();
            config.ReadXml(confFile);
        }

        private void InitialzeConfigurationFromFile()
        {
            try
            {
                config = new DSMultistackConfig();
                config.ReadXml(confFile);
                
                // An empty Workflow table gets a default row so Workflow[0] below cannot throw;
                // this row exists only in memory until SaveConfiguration writes the file.
                if (config.Workflow.Rows.Count == 0)
                {
                    config.Workflow.AddWorkflowRow(true, 1, string.Empty, false);
                }

                // Workflow
                DSMultistackConfig.WorkflowRow writeConfig = config.Workflow[0];
                UseJobLists = writeConfig.UseJobList;
                // Simple-mode fields are read only when job lists are off, so in job-list mode
                // they keep their defaults of null and false.
                if (!useJobLists)
                {
                    // Simple Mode
                    SimpleModeProtocol = writeConfig.SimpleModeProtocol;
                    // Older files may lack this column; a null value is treated as not grouping.
                    SimpleModeGroupPlates = writeConfig.IsSimpleModeGroupPlatesNull()? false : writeConfig.SimpleModeGroupPlates;
                }

                this.WorkflowType = (WorkflowType)writeConfig.Type; // WorkflowType is an enum defined in this assembly

                // run config decisions
                ReadDecisionNoBarcode(config);
                ReadDecisionNoJob(config);
                ReadDecisionStackFinished(config);

                // various device configuration settings
                ReadReaderConfig();
                ReadBarcodeConfig();
                ReadStackerConfig();
            }
            catch(Exception e)
            {
                // The original exception type and stack trace are discarded; callers only get a
                // generic Exception with the message text.
                throw new Exception("Loading the configuration failed: " + e.Message);
            }
            
        }

        /// <summary>
        /// Synchronizes configuration based on the current data set to Config.xml
        /// </summary>
        public void SaveConfiguration()
        {
            // Unlike loading, saving never throws: failures are only written to Trace, so callers
            // cannot tell whether the file was updated.
            Trace.WriteLine(string.Format(
                "Saving Reader: X:{0} Y:{1} T:{2}", 
                Reader.TransferPosX, Reader.TransferPosY, Reader.HasBeenTeached));

            try
            {
                // workflow settings
                DSMultistackConfig.WorkflowRow writeConfig = config.Workflow[0];
                writeConfig.UseJobList = UseJobLists;
                // Mirrors loading: simple-mode values are written only when job lists are off, so
                // the stored ones survive a switch to job-list mode.
                if (!UseJobLists)
                {
                    // Simple Mode
                    writeConfig.SimpleModeProtocol = SimpleModeProtocol;
                    writeConfig.SimpleModeGroupPlates = SimpleModeGroupPlates;
                }

                writeConfig.Type = (int)this.workflowType; // WorkflowType is an enum defined in this assembly

                // runconfig decisions
                SaveDecisionNoBarcode(config);
                SaveDecisionNoJob(config);
                SaveDecisionStackFinished(config);
              
                // various stacker, reader and barcode reader configuration settings
                config.InstrumentConfig[0].PlateOrientation = (int)Reader.PlateOrientation;
                config.InstrumentConfig[0].ReaderTransferPositionX = Reader.TransferPosX;
                config.InstrumentConfig[0].ReaderTransferPositionY = Reader.TransferPosY;
                config.InstrumentConfig[0].ReaderHasBeenTeached = Reader.HasBeenTeached;

                config.InstrumentConfig[0].IntegrationLayout = (int)stacker.IntegrationLayout;
                // Null teaching start positions are filled with the column defaults so the saved
                // file always holds explicit values.
                if (config.InstrumentConfig[0].IsReaderStartTeachingPosXSideBySideNull())
                {
                    config.InstrumentConfig[0].ReaderStartTeachingPosXSideBySide = (int)config.InstrumentConfig.ReaderStartTeachingPosXSideBySideColumn.DefaultValue;
                }
                if (config.InstrumentConfig[0].IsReaderStartTeachingPosYSideBySideNull())
                {
                    config.InstrumentConfig[0].ReaderStartTeachingPosYSideBySide = (int)config.InstrumentConfig.ReaderStartTeachingPosYSideBySideColumn.DefaultValue;
                }
                if (config.InstrumentConfig[0].IsReaderStartTeachingPosXInARowNull())
                {
                    config.InstrumentConfig[0].ReaderStartTeachingPosXInARow = (int)config.InstrumentConfig.ReaderStartTeachingPosXInARowColumn.DefaultValue;
                }
                if (config.InstrumentConfig[0].IsReaderStartTeachingPosYInARowNull())
                {
                    config.InstrumentConfig[0].ReaderStartTeachingPosYInARow = (int)config.InstrumentConfig.ReaderStartTeachingPosYInARowColumn.DefaultValue;
                }
                
                

                config.AcceptChanges();
                config.WriteXml(confFile);
            }
            catch (Exception e)
            {
                Trace.WriteLine("Error Saving Configuration: " + e.Message);
            }
        }

        /// <summary>
        /// Stacker settings (physical)
        /// </summary>
        public class StackerConfig
        {
            // Plugin settings
            private IntegrationLayout integrLayout;

            /// <summary>
            /// Integration layout to use
            /// </summary>
            public IntegrationLayout IntegrationLayout
            {
                get
                {
                    return integrLayout;
                }
                set
                {
                    integrLayout = value;
                }
            }
            /// <summary>
            /// Position not to drop plates, in non lidded non salad mode
            /// </summary>
            public int DropPositionNonLiddedPlates
            {
                get
                {
                    return dropPosNonLidded;
                }
                set
                {
                    dropPosNonLidded = value;
                }
            }

            /// <summary>
            /// Default drop position 44; it is not read from or written to Config.xml.
            /// </summary>
            private int dropPosNonLidded = 44;
        }


        private void ReadStackerConfig()
        {
            // A null layout falls back to the column default in the typed data set rather than to
            // the enum's zero value.
            if (!config.InstrumentConfig[0].IsIntegrationLayoutNull())
            {
                Stacker.IntegrationLayout = (IntegrationLayout)config.InstrumentConfig[0].IntegrationLayout;
            }
            else
            {
                Stacker.IntegrationLayout = (IntegrationLayout)config.InstrumentConfig.IntegrationLayoutColumn.DefaultValue;
            }
        }

        /// <summary>
        /// Barcode settings (physical)
        /// </summary>
        public  class BarcodeConfig
        {
            /// <summary>
            /// Duration and angle defaults are 5000 ms and 30; only Simulated is loaded from the
            /// file.
            /// </summary>
            private int readDuration = 5000;
            private int readAngle = 30;
            private int readAngleTilt;
            private bool simulated;

            /// <summary>
            /// How long the reading needs to be done (in ms)
            /// </summary>
            public int ReadDuration
            {
                get
                {
                    return readDuration;
                }
                set
                {
                    readDuration = value;
                }
            }
            /// <summary>
            /// Angle to read at. 
            /// </summary>
            public int ReadAngle
            {
                get
                {
                    return readAngle;
                }
                set
                {
                    readAngle = value;
                }
            }
            /// <summary>
            /// Angle to read at on Z-Axis.
            /// </summary>
            public int ReadAngleTilt
            {
                get
                {
                    return readAngleTilt;
                }
                set
                {
                    readAngleTilt = value;
                }
            }
            /// <summary>
            /// Whether barcode reader is simulated
            /// </summary>
            public bool Simulated
            {
                get
                {
                    return simulated;
                }
                set
                {
                    simulated = value;
                }
            }
            public int BarcodeReadDelay;
           
        }
       
        private void ReadBarcodeConfig()
        {
            // When the column is null the Simulated flag keeps its default of false.
            if(!config.InstrumentConfig[0].IsBarcodeSimulatedNull())
            {
                Barcode.Simulated = config.InstrumentConfig[0].BarcodeSimulated;
            }
        }

        /// <summary>
        /// Reader settings
        /// </summary>
        public class ReaderConfig
        {
            /// <summary>
            /// Orientation of plates
            /// </summary>
            public Apex.Extensibility.Layouts.PlateOrientation PlateOrientation
            {
                get
                {
                    return plateOrientation;
                }
                set
                {
                    plateOrientation = value;
                }
            }
            /// <summary>
            /// Whether reader has been teached
            /// </summary>
            public bool HasBeenTeached;

            /// <summary>
            /// X Coordinate of where reader must start teaching process
            /// </summary>
            public int StartTeachingPosXSideBySide = 128;

            /// <summary>
            /// Y Coordinate of where reader must start teaching process
            /// </summary>
            public int StartTeachingPosYSideBySide = 5876;

            /// <summary>
            /// X Coordinate of where reader must start teaching process
            /// </summary>
            public int StartTeachingPosXInARow = 2858;

            /// <summary>
            /// Y Coordinate of where reader must start teaching process
            /// </summary>
            public int StartTeachingPosYInARow = 6120;

            
            /// <summary>
            /// X Coordinate of where reader was teached
            /// </summary>
            public int TransferPosX = 128;//read from config when possible

            /// <summary>
            /// Y Coordinate of where reader was teached
            /// </summary>
            public int TransferPosY = 5786;//read from config when possible

            /// <summary>
            /// For pathway integration
            /// X offset of reader position, if standing in the transfer position for surefire, side by side layout
            /// </summary>
            public int TransPosOffsetXSideBySideOld = 0;

            /// <summary>
            /// For pathway integration
            /// Y offset of reader position, if standing in the transfer position for surefire, side by side layout
            /// </summary>
            public int TransPosOffsetYSideBySideOld = 0;

            /// <summary>
            /// For pathway integration
            /// X offset of reader position, if standing in a final transfer position for stackmax, side by side layout
            /// </summary>
            public int TransPosOffsetXSideBySideNew = 0;

            /// <summary>
            /// For pathway integration
            /// Y offset of reader position, if standing in a final transfer position for stackmax, side by side layout
            /// </summary>
            public int TransPosOffsetYSideBySideNew = 0;

            /// <summary>
            /// For pathway integration
            /// X offset of reader position, if standing in the transfer position for surefire, in a row layout
            /// </summary>
            public int TransPosOffsetXInARowOld = 0;

            /// <summary>
            /// For pathway integration
            /// Y offset of reader position, if standing in the transfer position for surefire, in a row layout
            /// </summary>
            public int TransPosOffsetYInARowOld = 0;

            /// <summary>
            /// For pathway integration
            /// X offset of reader position, if standing in a final transfer position for stackmax, in a row layout
            /// </summary>
            public int TransPosOffsetXInARowNew = 0;

            /// <summary>
            /// For pathway integration
            /// Y offset of reader position, if standing in a final transfer position for stackmax, in a row layout
            /// </summary>
            public int TransPosOffsetYInARowNew = 0;

            /// <summary>
            /// Lock the cartridge drawer when it's closed
            /// </summary>
            public bool CartridgeDrawerAutoLock = true;

            private Apex.Extensibility.Layouts.PlateOrientation plateOrientation;
        }



        private void ReadReaderConfig()
        {
            // Each field is overwritten only when its column is not null, so a null column keeps
            // the default from ReaderConfig instead of zero.
            if (!config.InstrumentConfig[0].IsPlateOrientationNull())
            {
                Reader.PlateOrientation = (Apex.Extensibility.Layouts.PlateOrientation)config.InstrumentConfig[0].PlateOrientation;
            }

            if (!config.InstrumentConfig[0].IsReaderHasBeenTeachedNull())
            {
                Reader.HasBeenTeached = config.InstrumentConfig[0].ReaderHasBeenTeached;
            }

            if (!config.InstrumentConfig[0].IsReaderStartTeachingPosXSideBySideNull())
            {
                Reader.StartTeachingPosXSideBySide = config.InstrumentConfig[0].ReaderStartTeachingPosXSideBySide;
            }

            if (!config.InstrumentConfig[0].IsReaderStartTeachingPosYSideBySideNull())
            {
                Reader.StartTeachingPosYSideBySide = config.InstrumentConfig[0].ReaderStartTeachingPosYSideBySide;
            }

            if (!config.InstrumentConfig[0].IsReaderStartTeachingPosXInARowNull())
            {
                Reader.StartTeachingPosXInARow = config.InstrumentConfig[0].ReaderStartTeachingPosXInARow;
            }

            if (!config.InstrumentConfig[0].IsReaderStartTeachingPosYInARowNull())
            {
                Reader.StartTeachingPosYInARow = config.InstrumentConfig[0].ReaderStartTeachingPosYInARow;
            }

            if(!config.InstrumentConfig[0].IsReaderTransferPositionXNull())
            {
                Reader.TransferPosX = config.InstrumentConfig[0].ReaderTransferPositionX;
            }

            if(!config.InstrumentConfig[0].IsReaderTransferPositionYNull())
            {
                Reader.TransferPosY = config.InstrumentConfig[0].ReaderTransferPositionY;
            }

            if (!config.InstrumentConfig[0].IsReaderTransPositionOffsetXSideBySideNewNull())
            {
                Reader.TransPosOffsetXSideBySideNew = config.InstrumentConfig[0].ReaderTransPositionOffsetXSideBySideNew;
            }

            if (!config.InstrumentConfig[0].IsReaderTransPositionOffsetYSideBySideNewNull())
            {
                Reader.TransPosOffsetYSideBySideNew = config.InstrumentConfig[0].ReaderTransPositionOffsetYSideBySideNew;
            }

            if (!config.InstrumentConfig[0].IsReaderTransPositionOffsetXSideBySideOldNull())
            {
                Reader.TransPosOffsetXSideBySideOld = config.InstrumentConfig[0].ReaderTransPositionOffsetXSideBySideOld;
            }

            if (!config.InstrumentConfig[0].IsReaderTransPositionOffsetYSideBySideOldNull())
            {
                Reader.TransPosOffsetYSideBySideOld = config.InstrumentConfig[0].ReaderTransPositionOffsetYSideBySideOld;
            }

            if (!config.InstrumentConfig[0].IsReaderTransPositionOffsetXInARowNewNull())
            {
                Reader.TransPosOffsetXInARowNew = config.InstrumentConfig[0].ReaderTransPositionOffsetXInARowNew;
            }

            if (!config.InstrumentConfig[0].IsReaderTransPositionOffsetYInARowNewNull())
            {
                Reader.TransPosOffsetYInARowNew = config.InstrumentConfig[0].ReaderTransPositionOffsetYInARowNew;
            }

            if (!config.InstrumentConfig[0].IsReaderTransPositionOffsetXInARowOldNull())
            {
                Reader.TransPosOffsetXInARowOld = config.InstrumentConfig[0].ReaderTransPositionOffsetXInARowOld;
            }

            if (!config.InstrumentConfig[0].IsReaderTransPositionOffsetYInARowOldNull())
            {
                Reader.TransPosOffsetYInARowOld = config.InstrumentConfig[0].ReaderTransPositionOffsetYInARowOld;
            }

            if (!config.InstrumentConfig[0].IsReaderCartridgeDrawerAutoLockNull())
            {
                Reader.CartridgeDrawerAutoLock = config.InstrumentConfig[0].ReaderCartridgeDrawerAutoLock;
            }
        }

        private void ReadDecisionStackFinished(DSMultistackConfig config)
        {
            DSMultistackConfig.RunConfigRow row = config.RunConfig.FindByDecisionOn("StackFinished");

            // Unlike the other two decisions, a missing StackFinished row is created here with
            // Stop and alarm on, so older files still load.
            if (row == null)
            {
                row = config.RunConfig.AddRunConfigRow("StackFinished", false, string.Empty, (int)OnErrorActions.Stop, true);

            }
            // Values outside the enum fall through to Stop through the default label.
            switch ((OnErrorActions)row.StandardAction)
            {
                case OnErrorActions.Stop:
                default:
                    stackFinished.Stop.Active = true;
                    stackFinished.Alarm.Active = row.Alarm;
                    break;
                case OnErrorActions.Loop:
                    stackFinished.Loop.Active = true;
                    // Parameter has the form "loops|interval", for example "3|60" gives 3 loops
                    // with an interval of 60. A missing part or non-number throws, and loading
                    // then fails.
                    string[] parameters = row.Parameter.Split('|');
                    stackFinished.Loop.Loops = int.Parse(parameters[0]);
                    stackFinished.Loop.Interval = int.Parse(parameters[1]);
                    break;
            }
        }

        /// <summary>
        /// This is the counterpart of ReadDecisionStackFinished and writes the same
        /// "loops|interval" format that reading expects.
        /// </summary>
        private void SaveDecisionStackFinished(DSMultistackConfig config)
        {
            DSMultistackConfig.RunConfigRow row = config.RunConfig.FindByDecisionOn("StackFinished");

            if (row == null)
            {
                row = config.RunConfig.AddRunConfigRow("StackFinished", false, string.Empty, (int)OnErrorActions.Stop, true);
            }

            if (stackFinished.Stop.Active)
            {
                row.StandardAction = (int)OnErrorActions.Stop;
            }
            else
            {
                // Parameter is rewritten only in loop mode; in stop mode the old loop values stay
                // in the file.
                row.StandardAction = (int)OnErrorActions.Loop;
                row.Parameter = string.Format("{0}|{1}", stackFinished.Loop.Loops, stackFinished.Loop.Interval);
            }
            row.Alarm = stackFinished.Alarm.Active;
        }

        private void ReadDecisionNoJob(DSMultistackConfig config)
        {
            DSMultistackConfig.RunConfigRow row = config.RunConfig.FindByDecisionOn("NoJobForPlate");

            // A null action is treated as Skip with alarm on, the same as the default file.
            if (row.IsStandardActionNull())
            {
                row.StandardAction = (int)OnErrorActions.Skip;
                row.Alarm = true;
            }
            switch((OnErrorActions)row.StandardAction)
            {
                // Unknown action values are treated as Skip. The alarm flag is loaded only for
                // Skip; with Pause it keeps its default.
                case OnErrorActions.Skip:
                default:
                    noJob.Skip.Active = true;
                    noJob.Alarm.Active = row.Alarm;
                    break;
                case OnErrorActions.Pause:
                    noJob.Pause.Active = true;
                    break;
            }
        }

        private void SaveDecisionNoJob(DSMultistackConfig config)
        {
            DSMultistackConfig.RunConfigRow row = config.RunConfig.FindByDecisionOn("NoJobForPlate");

            // Pause is saved whenever Skip is not active, so the saved action depends on the
            // exclusive decision keeping exactly one choice active.
            if(noJob.Skip.Active)
            {
                row.StandardAction = (int)OnErrorActions.Skip;
            }
            else
            {
                row.StandardAction = (int)OnErrorActions.Pause;
            }
            row.Alarm = noJob.Alarm.Active;
        }

        private void ReadDecisionNoBarcode(DSMultistackConfig config)
        {
            DSMultistackConfig.RunConfigRow row = config.RunConfig.FindByDecisionOn("ReadBarcodeFails");

            // A null action is treated as Skip with alarm on. Unknown values also become Skip
            // through the default label.
            if (row.IsStandardActionNull())
            {
                row.StandardAction = (int)OnErrorActions.Skip;
                row.Alarm = true;
            }
            switch ((OnErrorActions)row.StandardAction)
            {
                case OnErrorActions.ContinueWithTimestamp:
                    noBarcode.UseTimestamp.Active = true;
                    break;
                case OnErrorActions.Skip:
                default:
                    noBarcode.Skip.Active = true;
                    noBarcode.Alarm.Active = row.Alarm;
                    break;
                case OnErrorActions.Pause:
                    noBarcode.Pause.Active = true;
                    break;
            }
        }

        private void SaveDecisionNoBarcode(DSMultistackConfig config)
        {
            DSMultistackConfig.RunConfigRow row = config.RunConfig.FindByDecisionOn("ReadBarcodeFails");

            // Choices are checked in order timestamp, skip, pause; if none is active, Pause is
            // written.
            if (noBarcode.UseTimestamp.Active)
            {
                row.StandardAction = (int)OnErrorActions.ContinueWithTimestamp;
            }
            else if (noBarcode.Skip.Active)
            {
                row.StandardAction = (int)OnErrorActions.Skip; 
            }
            else 
            {
                row.StandardAction = (int)OnErrorActions.Pause;
            }
            row.Alarm = noBarcode.Alarm.Active;
        }
    }

    /// <summary>
    /// Config Provider
    /// </summary>
    public class SimpleConfigProvider : IConfigProvider
    {
        private bool useJobLists;
        private WorkflowType workflow;
        private string simpleModeProtocol;
        private bool simpleModeGroupPlates;
        private int stackRepeats;

        /// <summary>
        /// Constructor for joblist mode
        /// </summary>
        /// <param name="wrkflowType"></param>
        /// <param name="nrOfStackRepeats"></param>
        public SimpleConfigProvider(WorkflowType wrkflowType, int nrOfStackRepeats)
        {
            this.useJobLists = true;
            this.workflow = wrkflowType;
            this.stackRepeats = nrOfStackRepeats;
        }

        /// <summary>
        /// Constructor for simple mode
        /// </summary>
        /// <param name="simpleModeProtocol">Protocol to use for each plate</param>
        /// <param name="groupPlates">Whether to group plates in simple mode.</param>
        /// <param name="nrOfStackRepeats">Number of times to repeat whole stack</param>
        public SimpleConfigProvider(string simpleModeProtocol, bool groupPlates, int nrOfStackRepeats)
        {
            this.useJobLists = false;
            this.simpleModeProtocol = simpleModeProtocol; 
            this.simpleModeGroupPlates = groupPlates; 
            this.stackRepeats = nrOfStackRepeats;
        }

        /// <summary>
        /// Use joblists
        /// </summary>
        public bool UseJobLists
        {
            get
            {
                return useJobLists;
            }
        }

        /// <summary>
        /// Workflow type
        /// </summary>
        public WorkflowType WorkflowType
        {
            get
            {
                return workflow;
            }
        }

        /// <summary>
        /// Simple mode protocol
        /// </summary>
        public string SimpleModeProtocol
        {
            get
            {
                return this.simpleModeProtocol;
            }
        }

        /// <summary>
        /// Simple mode plates
        /// </summary>
	    public bool SimpleModeGroupPlates
        {
            get
            {
                return this.simpleModeGroupPlates;
            }
        }

        /// <summary>
        /// Nr of repeats
        /// </summary>
        public int NrOfStackRepeats
        {
            get
            {
                return this.stackRepeats;
            }
        }
    }

    /// <summary>
    /// Can only be error action, or continue with timestamp
    /// </summary>
    public class SkipOrPause
    {
        private MutualExclusiveDecision core;
        private OnErrorChoice skip = new OnErrorChoice();
        private OnErrorChoice pause = new OnErrorChoice();
        private OnErrorOption alarm = new OnErrorOption();

        /// <summary>
        /// Default constructor
        /// </summary>
        public SkipOrPause()
        {
            // Skip and pause exclude each other. The alarm option depends on the active choice
            // through the ChoiceOptionRule arguments.
            core = new MutualExclusiveDecision(
                new OnErrorChoice[] { skip, pause },
                new ChoiceOptionRule[] { new ChoiceOptionRule(skip, alarm, true, false), new ChoiceOptionRule(pause, alarm, true) }
            );
        }

        /// <summary>
        /// Skip
        /// </summary>
        public OnErrorChoice Skip
        {
            get
            {
                return skip;
            }
        }

        /// <summary>
        /// Pause
        /// </summary>
        public OnErrorChoice Pause
        {
            get
            {
                return pause;
            }
        }


        /// <summary>
        /// Alarm
        /// </summary>
        public OnErrorOption Alarm
        {
            get
            {
                return alarm;
            }
        }
    }
}
