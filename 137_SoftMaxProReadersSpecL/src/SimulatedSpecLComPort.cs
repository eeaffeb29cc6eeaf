/*
 * Simulates an instrument behind a serial port. SendCommand takes command strings, updates
 * in-memory instrument state and returns firmware-style reply text, always with a communication
 * result of Ok. A read is set up by "!action clear", then "!action" lines that carry read counts,
 * "!plateinfo", "!map read", and "!readorder" or "!readhead"; "!EXECUTE" then starts it. While the
 * read runs, each "!QUEUE" moves a cursor over PMT positions, wavelengths and time points and
 * queues text datasets. "!TRANSFER n" hands those datasets out oldest first, and "!STATUS" reports
 * BUSY until every expected value has been transferred. Commands that start with "@" are
 * simulator-only controls: they set the closed-drawer state, schedule a FATAL status, or make a
 * chosen command fail until "!RESET".
 */
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Text;
using GALRARIX.DeviceInterface;
using SoftMaxPro.Logger;
using SoftMaxPro.ReaderInterface;
using SoftMaxPro.Readers;

namespace SoftMaxPro.ReadersSpecL
{
    public class SimulatedSpecLComPort : SimulatedComPort
    {
        #region Constants
        /// <summary>
        /// Every reply ends with the "&gt;" prompt; this is the plain success reply used by most
        /// commands.
        /// </summary>
        private const string mOKCommandResponse = "OK\t\n>";

        #endregion

        #region Fields
        protected ReaderStatus mReaderStatus;
        protected DrawerStatus mDrawerStatus = DrawerStatus.Closed;
        private DrawerState mClosedDrawerState = DrawerState.Landscape;
        /// <summary>
        /// The placeholder receives the numeric error code; SendCommand fills it when an armed
        /// failure matches.
        /// </summary>
        private string mFailCommandResponse = "FAIL\t {0}\t\r\n>";
        private bool _mReadInProgress;
        private bool _isLedCalibrationReads;
        private bool _isCustomCalibrationReads;
        private int _mAperture = 96;
        private int _currentWell;
        private int _currentPoint;
        private int _plateRows = 8;
        private int _plateColumns = 12;
        private bool _allWellsDone;
        private bool _allReadsDone;
        private int _numberOfReads;
        private int _numberOfActions;
        private Collection<ActionNumberAndReads> _actionAndNumberOfReads;
        private int _totalTimePoints;
        private int _currentTimePoint;
        /// <summary>
        /// Well selection indexed [row, column] from zero. Each "!map read" replaces it with a
        /// plate-sized array, so the starting 16 by 24 size only matters before the first map.
        /// </summary>
        private bool[,] _wellsToRead = new bool[16, 24];
        /// <summary>
        /// Number of PMT row positions in one column: half the plate rows when both PMTs read
        /// together, otherwise all rows. It is recomputed on each execute.
        /// </summary>
        private int _stepsPerColumn = 4;
        /// <summary>
        /// Simulated timestamp written into each dataset. It grows by TimeBetweenReads for each
        /// queue step that yields wells.
        /// </summary>
        private int _timeOfRead;
        private const int TimeBetweenReads = 2000;
        /// <summary>
        /// First-in, first-out list of dataset lines, filled by queue polls and drained by
        /// transfer.
        /// </summary>
        private Collection<string> _availableDataSets = new Collection<string>();
        private int _currentWavelength;
        private int _numberOfWavelengths;
        private int _numberOfPmtsUsed;
        private string _pmt1Name;
        private string _pmt2Name;
        private bool _isLandscape;
        private int _numberOfWellsToRead;
        private int _totalNumberOfReads;
        private int _numberOfValuesTransferred;
        /// <summary>
        /// Action types that count as reads; only these add to the time-point total.
        /// </summary>
        private readonly string[] _mReadActions = new[] { "READ", "DUAL_WAVE", "INJ_READ", "READ_INJ" };
        private int _currentPmtRowIndex;
        private int _currentPmtColumnIndex;
        private double _mTargetTemperature;
        private double _mCurrentTemperature = 25.0;
        /// <summary>
        /// Status polls left before FATAL is reported; only used once the countdown has started.
        /// </summary>
        private int mCountdownToFatalStatus;
        private bool mCountdownToFatalStarted = false;
        private int mCountdownToFail;
        /// <summary>
        /// Uppercased command strings that should fail; null means no failure injection is armed.
        /// </summary>
        private Collection<string> mCommandsThatFail;
        private SimulatedNvramValues mSimulatedNvramValues;

        #endregion

        #region Constructor & Properties
        public SimulatedSpecLComPort()
        {
            InitializeSimulation();
        }

        // StringBuilder that will be used to return responses from the simulated ComPort to Readers and Services 
        protected StringBuilder CommandBuffer
        {
            get; set;
        }

        private void InitializeSimulation()
        {
            CommandBuffer = new StringBuilder();
            mReaderStatus = ReaderStatus.Waiting;
            mDrawerStatus = DrawerStatus.Closed;
            mSimulatedNvramValues = new SimulatedNvramValues();
        }

        /// <summary>
        /// True when instrument is busy, false when instrument is idle
        /// </summary>
        private bool ReadInProgress
        {
            get
            {
                return _mReadInProgress;
            }

            set
            {
                _mReadInProgress = value;
                // Keeping mReaderStatus in step with the flag means every start or end of a read
                // also updates the reported reader status.
                mReaderStatus = _mReadInProgress ? ReaderStatus.ExecutingMeasurement : ReaderStatus.Waiting;
            }
        }

        #endregion

        #region ComPort

        /// <summary>
        /// Simulates communication with instrument firmware
        /// </summary>
        /// <param name="command">Generic command object to specify what should be send to simulated instrument via the ComPort</param>
        /// <returns>Generic response object with simulated responses from instrument firmware</returns>
        public override CommunicationResponse SendCommand(object command)
        {
            var commandBase = command as SerialCommandBase;
            var returnResponse = new SerialCommandResponse { ResponseString = mOKCommandResponse };

            // Injected failures are checked before any handling, so a failing command changes no
            // state. The failure shows only in the reply text; the communication result stays Ok.
            if (CheckIfThisCommandShouldFail(commandBase.CommandString))
            {
                var errorcode = 1005;
                returnResponse.ResponseString = String.Format(mFailCommandResponse, errorcode);
                returnResponse.CommandResult = CommunicationResult.Ok;
                return returnResponse;
            }

            // Only exact whole-string matches land here, so commands that carry parameters fall to
            // the default branch.
            switch (commandBase.CommandString.ToUpper(CultureInfo.InvariantCulture))
            {
                case "!EXECUTE":
                    ProcessExecuteCommand();
                    break;
                case "!ABORT":
                    // Abort only clears the flag; queued datasets and the read cursor are left as
                    // they are.
                    ReadInProgress = false;
                    break;
                case "!STATUS":
                    returnResponse.ResponseString = GetReaderStatusResponseString();
                    break;
                case "!QUEUE":
                    returnResponse.ResponseString = GetQueueResponseString();
                    break;
                case "!OPEN":
                    // Status shows OPEN until "!CLOSE"; the closed-drawer plate state is kept for
                    // when the drawer is closed again.
                    mDrawerStatus = DrawerStatus.Open;
                    break;
                case "!CLOSE":   // Not used by SpecL - for testing GUI handling of unexpected open/close
                    mDrawerStatus = DrawerStatus.Closed;
                    break;
                case "!HARDWARE":
                    //Full Hilo-L has aperture. 
                    returnResponse.ResponseString = GetReaderHardwareResponseString();
                    break;
                case "!RESET":
                    ProcessResetCommand();
                    break;
                default:
                    return ProcessOtherCommands(commandBase.CommandString);
            }

            returnResponse.CommandResult = CommunicationResult.Ok;
            return returnResponse;
        }

        /// <summary>
        /// Most of the commands only need to respond with "OK".
        /// This method provides such a generic response.
        /// </summary>
        /// <returns>A response to the command</returns>
        private SerialCommandResponse GetOkCommandResponse()
        {
            var returnResponse = new SerialCommandResponse { ResponseString = mOKCommandResponse };
            returnResponse.CommandResult = CommunicationResult.Ok;
            return returnResponse;
        }

        private CommunicationResponse ProcessOtherCommands(string commandString)
        {
            StringComparison comparisonType = StringComparison.OrdinalIgnoreCase;
            // Some internal commands have more parameters, parse out 
            if (commandString.StartsWith("!transfer", comparisonType))
            {
                return ProcessTransferCommand(commandString);
            }

            // This check must come before the plain "!action" prefix, which would also match
            // "!action clear".
            if (commandString.StartsWith("!action clear", comparisonType))
            {
                return ProcessActionClearCommand(commandString);
            }

            if (commandString.StartsWith("!action", comparisonType))
            {
                return ProcessActionCommand(commandString);
            }

            if (commandString.StartsWith("!plateinfo", comparisonType))
            {
                return ProcessPlateInfo(commandString);
            }

            if (commandString.StartsWith("!map read", comparisonType))
            {
                return ProcessMapReadCommand(commandString);
            }

            if (commandString.StartsWith("!lightsource", comparisonType))
            {
                return ProcessLightSource(commandString);
            }
            
            if (commandString.StartsWith("!readhead", comparisonType))
            {
                return ProcessReadHead(commandString);
            }

            if (commandString.StartsWith("!readorder", comparisonType))
            {
                return ProcessReadOrder(commandString);
            }


            if(commandString.StartsWith("!temp", comparisonType))
            {
                return ProcessTemperature(commandString);
            }

            if (commandString.StartsWith("!aperture", comparisonType))
            {
                return ProcessApertureCommand(commandString);
            }

            // Remaining commands get an OK reply unless one of the queries below replaces its
            // text.
            var response = GetOkCommandResponse();
            if (commandString.StartsWith("!NVRAM", comparisonType))
            {
                response.ResponseString = GetNvramReturnValueString(commandString);
                return response;
            }

            if (commandString.StartsWith("!USERNUM", comparisonType))
            {
                response.ResponseString = GetUserNumberReturnValueString(commandString);
                return response;
            }

            if (commandString.StartsWith("!BARCODE", comparisonType))
            {
                response.ResponseString = GetBarcodeReturnValueString(commandString);
                return response;
            }

            // Whatever is left is split at the first space into a command word and space-separated
            // parameters for the "@" simulator controls; any other command is simply answered OK.
            string command;
            string[] parameters = { };
            int parameterStart = commandString.IndexOf(" ", comparisonType);
            if (parameterStart != -1)
            {
                command = commandString.Substring(0, parameterStart).Trim();
                parameters = commandString.Substring(parameterStart).Trim().Split(new[] { ' ' });
            }
            else
            {
                command = commandString;
            }

            if (command.StartsWith("@", comparisonType))
            {
                response.ResponseString = ProcessSimulatorInternalCommands(command, parameters);
            }

            return response;
        }

        private string ProcessSimulatorInternalCommands(string command, string[] parameters)
        {
            // Each simulator control answers with plain OK. Matching is by prefix, and the first
            // control that matches wins.
            var returnString = mOKCommandResponse;
            if (command.StartsWith("@DRAWER", StringComparison.InvariantCultureIgnoreCase))
            {
                ProcessSetDrawerCommand(parameters);
                return returnString;
            }

            if (command.StartsWith("@TOFATAL", StringComparison.InvariantCultureIgnoreCase))
            {
                ProcessCountDownToFatal(parameters);
                return returnString;
            }

            if (command.StartsWith("@FAIL", StringComparison.InvariantCultureIgnoreCase))
            {
                ProcessSetFailCommand(parameters);
            }

            return returnString;
        }

        private string GetReaderHardwareResponseString()
        {
            // Capability text is fixed except for the aperture line, which reflects the last
            // "!aperture" value (96 until set).
            return "OK\t"
                + "\r1.7.2 \t\r\n"
                + "INSTRUMENTID lumi plus only\t\r\n"
                + "LUMI Auto lumie lumif \t\r\n"
                + "LUMIINJ lumiem lumiep lumifm lumifp \t\r\n"
                + GetApertureInfo()
                + "LUMIFilter lumie lumif \t\r\n"
                + "BARCODEREADER yes\t\r\n"
                + "TEMPIRSENSOR no\t\r\n"
                + "\r\n"
                + ">";
        }

        private string GetApertureInfo()
        {
            return string.Format("LUMIAperture Auto {0}\t\r\n", _mAperture);
        }

        private CommunicationResponse ProcessApertureCommand(string commandString)
        {
            if (!commandString.StartsWith("!aperture", StringComparison.OrdinalIgnoreCase))
            {
                return GetOkCommandResponse();
            }

            // The second token is the new aperture, e.g. "!aperture 384" sets 384; without a
            // second token the value is kept.
            var commands = commandString.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (commands.Length > 1)
            {
                _mAperture = int.Parse(commands[1].Trim());
            }

            return GetOkCommandResponse();
        }

        private bool IsWellOrder { get; set; }

        /// <summary>
        /// Run by "!action clear". Resets the read settings and starts an empty action list for
        /// "!action" lines to fill. Since the list starts unset, this must run before any "!action"
        /// or "!EXECUTE".
        /// </summary>
        private void InitializeToReceiveReadCommands()
        {
            // Well order is the default until a "!readorder" says otherwise.
            IsWellOrder = true;
            _isLedCalibrationReads = false;
            _isCustomCalibrationReads = false;
            _numberOfPmtsUsed = 0;
            _numberOfReads = 0;
            _numberOfActions = 0;
            _actionAndNumberOfReads = new Collection<ActionNumberAndReads>();
        }

        private void ProcessExecuteCommand()
        {
            // Reads start only for landscape plates (more columns than rows, as set by
            // "!plateinfo"); otherwise execute is answered OK but status stays IDLE.
            if (_isLandscape)
            {
                InitializeToStartRead();

                if (IsWellOrder)
                {
                    // In well order the cursor is placed on the first position that has a selected
                    // well; with no selected wells the read is never started.
                    if (FindFirstPmtPositionWithWellsToRead() < 1)
                    {
                        return;
                    }
                }
                else
                {
                    // Row -1 lets the first queue poll step the cursor onto row 0 of column 0
                    // before it counts wells.
                    _currentPmtRowIndex = -1; 
                    _currentPmtColumnIndex = 0;   // Must be zero for PlateOrder, 1st step in GetNumberOfWellsToRead will be to IncrementCurrentPmtColumn
                }

                ReadInProgress = true;
            }
        }

        private void InitializeToStartRead()
        {
            // One time point per read across all read actions, e.g. actions with 3 and 5 reads
            // give 8 time points.
            _totalTimePoints = _actionAndNumberOfReads.Sum(action => action.NumberOfReads);
            // Well order starts at 0 because its first queue poll advances the time point before
            // reporting. Plate order is already on time point 1 when its scan begins.
            _currentTimePoint = IsWellOrder ? 0 : 1;

            // SimulatorRead  (simulate a delay in receiving the data)
            _timeOfRead = TimeBetweenReads;
            _currentWavelength = _numberOfWavelengths; // start at the last wavelength because these are decremented

            // For 8 rows this gives 4 steps per column when both PMTs read together (the second
            // PMT covers rows 5 to 8), otherwise 8.
            _stepsPerColumn = _plateRows / 2;
            _stepsPerColumn = _stepsPerColumn * ( ReadBothPmtsAtSameTime() ? 1 : 2 );

            _availableDataSets.Clear();
            _numberOfValuesTransferred = 0;
            // Expected value count that ends the read in GetStatusString, e.g. 3 time points, 96
            // wells and 2 wavelengths give 576. Zero wavelengths still count as one.
            _totalNumberOfReads = _totalTimePoints * _numberOfWellsToRead * Math.Max(1, _numberOfWavelengths);
        }

        private string GetQueueResponseString()
        {
            try
            {
                // Polling the queue is what advances the simulated read, so each call moves the
                // cursor once and may add datasets.
                int numberOfWellsRead = ReadInProgress ? GetNumberOfWellsRead() : 0;

                return string.Format("OK\t\r{0}\r\n>", numberOfWellsRead);
            }
            catch (Exception ex)
            {
                // Any exception while advancing is logged, and the poll is answered as zero wells.
                SmpLogger.Trace(TraceEventId.ExceptionError, ex.Message, ex.StackTrace);
            }

            return "OK\t\r0\r\n>";
        }


        private CommunicationResponse ProcessTransferCommand(string commandString)
        {
            if (commandString.StartsWith("!transfer", StringComparison.OrdinalIgnoreCase))
            {
                // The second token is how many datasets to hand out, e.g. "!transfer 10".
                int numberDatasets = int.Parse(commandString.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)[1].Trim());
                string returnDataString = string.Format("OK\t\r{0}\r\n>", GetFromAvailableDatasets(numberDatasets));

                var transferCommandResponse = new SerialCommandResponse { ResponseString = returnDataString };
                transferCommandResponse.CommandResult = CommunicationResult.Ok;

                return transferCommandResponse;
            }

            return GetOkCommandResponse();
        }

        /// <summary>
        /// Removes up to numberDatasets of the oldest entries, each ending with a line break, and
        /// counts them as transferred. Returns an empty string when none are waiting.
        /// </summary>
        private string GetFromAvailableDatasets(int numberDatasets)
        {
            string returnDataSets = "";

            for (int i = 0; i < numberDatasets; i++)
            {
                if (_availableDataSets.Count <= 0)
                {
                    break;
                }

                returnDataSets += _availableDataSets[0] + "\r\n";
                _availableDataSets.RemoveAt(0);
                _numberOfValuesTransferred++;
            }

            return returnDataSets;
        }

        private void PrepareAvailableDatasets(int numberOfDatasets)
        {
            // Runs after each queue step with the well count just found. Zero means the read has
            // ended and the cursor may be past the plate, so nothing is indexed.
            if ( numberOfDatasets <= 0 )
            {
                return;
            }

            // Each productive step advances the timestamp by 2000, so the first datasets after
            // execute carry 4000.
            _timeOfRead += TimeBetweenReads;

            if (_wellsToRead[_currentPmtRowIndex, _currentPmtColumnIndex])
            {
                _availableDataSets.Add(GetFirstPmtReadDataset());
            }

            // The second PMT reads the well _stepsPerColumn rows further down in the same column.
            if (ReadBothPmtsAtSameTime() && _wellsToRead[_currentPmtRowIndex + _stepsPerColumn, _currentPmtColumnIndex])
            {
                _availableDataSets.Add(GetSecondPmtReadDataset());
            }
        }

        private string GetFirstPmtReadDataset()
        {
            // Builds one space-separated dataset: action number, 1-based row and column, PMT name,
            // read number within the action, a zero, then the analog, digital and reference
            // signals and the timestamp. Empty if the time point lies past all actions.
            int actionNumber;
            int readNumber;
            if (!GetCurrentActionNumber(out actionNumber, out readNumber))
            {
                return "";
            }

            int row = _currentPmtRowIndex + 1;
            int col = _currentPmtColumnIndex + 1;
            // With two wavelengths, the second one is reported under the second PMT name.
            string pmtName = _currentWavelength == 1 ? _pmt1Name : _pmt2Name;
            int anaSignal;
            int digSignal;
            int refSignal;

            GetSimulatedSignals(row, col, _currentWavelength, _currentTimePoint,
                                out anaSignal, out digSignal, out refSignal);

            return string.Format("{0} {1} {2} {3} {4} {5} {6} {7} {8} {9}",
                                 actionNumber, row, col, pmtName, readNumber, 0, anaSignal, digSignal, refSignal, _timeOfRead);
        }

        private string GetSecondPmtReadDataset()
        {
            int actionNumber;
            int readNumber;
            if (!GetCurrentActionNumber(out actionNumber, out readNumber))
            {
                return "";
            }

            // Row of the paired well, e.g. cursor row index 1 with 4 steps per column gives row 6.
            int row = _currentPmtRowIndex + 1 + _stepsPerColumn ;
            int col = _currentPmtColumnIndex + 1;
            string pmtName = _pmt2Name;
            int anaSignal;
            int digSignal;
            int refSignal;

            GetSimulatedSignals(row, col, _currentWavelength, _currentTimePoint,
                                out anaSignal, out digSignal, out refSignal);

            return string.Format("{0} {1} {2} {3} {4} {5} {6} {7} {8} {9}",
                                 actionNumber, row, col, pmtName, readNumber, 0, anaSignal, digSignal, refSignal, _timeOfRead);
        }

        //  return true when read is found, false when timepoint is not in Action and number of reads
        private bool GetCurrentActionNumber(out int actionNumber, out int readNumber)
        {
            // Walks the actions in order, subtracting each action's read count. E.g. actions (1, 3
            // reads) and (2, 5 reads) map time point 5 to action 2, read 2. Past the last action
            // it reports action 1 and returns false.
            readNumber = _currentTimePoint;

            for ( int actionIndex = 0; actionIndex < _actionAndNumberOfReads.Count; actionIndex++ )
            {
                var actionAndReads = _actionAndNumberOfReads[actionIndex];
                if (actionAndReads.NumberOfReads >= readNumber)
                {
                    actionNumber = actionAndReads.ActionNumber;
                    return true;
                }
                readNumber = readNumber - actionAndReads.NumberOfReads;
            }

            actionNumber = 1;
            return false;
        }

        public void GetSimulatedSignals(int rowNumber, int colNumber, int waveNumber, int timepoint, out int anaSig, out int digSig, out int refSig)
        {
            // Signals grow with well position and by 10% per time point. E.g. row 2, column 3 on a
            // 12-column plate gives 27; at time point 10 that doubles to 54, giving 20800 analog,
            // 2800 digital and 540 reference.
            int multiplier = rowNumber * _plateColumns + colNumber;
            double multiplierForTimepoint = (1.0 + timepoint * 0.10) * multiplier;
            anaSig = 10000 + (int)(200 * multiplierForTimepoint);
            digSig = 100 + (int)(50 * multiplierForTimepoint);
            refSig = (int)(10 * multiplierForTimepoint);
        }

        private CommunicationResponse ProcessPlateInfo(string commandString)
        {
            if (!commandString.StartsWith("!plateinfo", StringComparison.OrdinalIgnoreCase))
            {
                return GetOkCommandResponse();
            }

            // Tokens 3 and 4 are the row and column counts. A parse failure is logged, and any
            // count not yet assigned keeps its earlier value.
            string[] commands = commandString.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            try
            {
                _plateRows = int.Parse(commands[3]);
                _plateColumns = int.Parse(commands[4]);
                // This landscape flag decides whether execute starts a read.
                _isLandscape = _plateColumns > _plateRows;
            }
            catch
            {
                SmpLogger.Trace(TraceEventId.Default, "Simulator: ProcessPlateInfo()", "Error parsing for Plate #rows or #columns.");
            }
            
            return GetOkCommandResponse();
        }

        private CommunicationResponse ProcessActionCommand(string commandString)
        {
            if(!commandString.StartsWith("!action", StringComparison.OrdinalIgnoreCase))
            {
                return GetOkCommandResponse();
            }
            
            // The action number is the second token, the type the third, and the read count the
            // fifth. Only read types are recorded, each as an action number with its read count.
            string[] commands = commandString.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            string readAction = commands[2].Trim().ToUpper();

            // Read commands should send the number of reads
            if ( _mReadActions.Contains(readAction) )
            {
                int actionNumber = int.Parse(commands[1].Trim());
                int numberOfReads = int.Parse(commands[4].Trim());
                var actionAndReads = new ActionNumberAndReads(actionNumber, numberOfReads);
                _actionAndNumberOfReads.Add(actionAndReads);
                _numberOfActions++;
                _numberOfReads += numberOfReads;
            }

            return GetOkCommandResponse();
        }

        private CommunicationResponse ProcessActionClearCommand(string commandString)
        {
            if (commandString.StartsWith("!action clear", StringComparison.OrdinalIgnoreCase))
            {
                InitializeToReceiveReadCommands();
            }

            return GetOkCommandResponse();
        }

        private CommunicationResponse ProcessMapReadCommand(string commandString)
        {
            if (!commandString.StartsWith("!map read", StringComparison.OrdinalIgnoreCase))
            {
                return GetOkCommandResponse();
            }

            GetReadAreaFromMapCommand(commandString);

            return GetOkCommandResponse();
        }

        private void GetReadAreaFromMapCommand(string mapCommand)
        {
            // After "!map read" come one hex mask per plate row, with bits from left to right
            // marking columns. "!plateinfo" must already have set the plate size. Selected wells
            // are also counted.
            _numberOfWellsToRead = 0;
            _wellsToRead = new bool[_plateRows, _plateColumns];

            // A single-well plate reads well (0, 0) without parsing any mask.
            if (_plateColumns == 1 && _plateRows == 1)
            {
                _wellsToRead[0, 0] = true;
                return;
            }

            string[] commands = mapCommand.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            int nextCommandToRead = 2;

            int endIndex = _plateRows + nextCommandToRead;
            for (int row = nextCommandToRead; row < endIndex; row++)
            {
                bool[] wellColumns = DeConstructWellsSelection(commands[row]);

                for (int column = 0; column < wellColumns.Length; column++)
                {
                    _wellsToRead[row - 2, column] = wellColumns[column];

                    if (wellColumns[column])
                    {
                        _numberOfWellsToRead++;
                    }
                }
            }
        }

        private static bool[] DeConstructWellsSelection(string wellsSelectionString)
        {
            // Converts a hex mask to one flag per bit, most significant first, padded to four bits
            // per hex digit. E.g. "800" gives 12 flags with only the first set. The mask is parsed
            // as a 32-bit integer, so it holds at most 8 hex digits.
            string formattedHexValue = wellsSelectionString.Trim();
            int numberOfWells = formattedHexValue.Length * 4;
            int hex2int = Convert.ToInt32(formattedHexValue, 16);
            string binaryString = Convert.ToString(hex2int, 2).PadLeft(numberOfWells, '0');
            var boolArray = new bool[numberOfWells];
            for (int i = 0; i < binaryString.Length; i++)
            {
                string bit = binaryString.Substring(i, 1);
                boolArray[i] = bit.Equals("1");
            }

            return boolArray;
        }

        private CommunicationResponse ProcessReadOrder(string commandString)
        {
            // "!readorder <#pmt><pmtname><A/P><#wavelengths><orderbyW/P> ramptime 3000"

            if (!commandString.StartsWith("!readorder", StringComparison.OrdinalIgnoreCase))
            {
                return GetOkCommandResponse();
            }

            string[] commands = commandString.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if ( commands.Length < 2 )
            {
                return GetOkCommandResponse();
            }

            // Settings characters are: PMT count, first PMT letter, a third character not read
            // here, wavelength count, then "W" for well order (anything else means plate order).
            // E.g. "2AP1W" gives LumiA and LumiB, one wavelength, well order.
            string readOrderSettings = commands[1].TrimStart();
            _numberOfPmtsUsed = int.Parse(readOrderSettings.Substring(0, 1));
            string pmt1Name = readOrderSettings.Substring(1, 1);
            if (_numberOfPmtsUsed > 0)
            {
                _pmt1Name = "Lumi" + pmt1Name;
            }
            if (_numberOfPmtsUsed > 1)
            {
                _pmt2Name = "Lumi" + GetNextPmt(pmt1Name);
            }
            _numberOfWavelengths = int.Parse(readOrderSettings.Substring(3, 1));
            IsWellOrder = readOrderSettings.Substring(4, 1).Equals(("W"));

            return GetOkCommandResponse();
        }

        private string GetNextPmt(string pmt1)
        {
            // Pairs A with B and C with D; any other letter pairs with F.
            if (pmt1.Equals("A"))
            {
                return "B";
            }

            return pmt1.Equals("C") ? "D" : "F";
        }

        private CommunicationResponse ProcessReadHead(string commandString)
        {
            if (!commandString.StartsWith("!readhead", StringComparison.OrdinalIgnoreCase))
            {
                return GetOkCommandResponse();
            }

            string[] commands = commandString.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            // Only tokens starting with "lumi" count: the second token sets the first PMT name and
            // the third the second.
            _numberOfPmtsUsed = 0;

            if (commands.Length > 1 && commands[1].StartsWith("lumi", StringComparison.OrdinalIgnoreCase))
            {
                _pmt1Name = commands[1].Trim();
                _numberOfPmtsUsed++;
            }
            if (commands.Length > 2 && commands[2].StartsWith("lumi", StringComparison.OrdinalIgnoreCase))
            {
                _pmt2Name = commands[2].Trim();
                _numberOfPmtsUsed++;
            }

            return GetOkCommandResponse();
        }

        private CommunicationResponse ProcessLightSource(string commandString)
        {
            if (!commandString.StartsWith("!lightsource", StringComparison.OrdinalIgnoreCase))
            {
                return GetOkCommandResponse();
            }

            // Any command containing "lightsource led" flags LED calibration reads; only "!action
            // clear" clears the flag.
            if (commandString.IndexOf("lightsource led", StringComparison.OrdinalIgnoreCase) > -1)
            {
                _isLedCalibrationReads = true;
            }

            return GetOkCommandResponse();
        }

        private int GetNumberOfWellsRead()
        {
            // A zero count ends the read here; the count is still passed on so the datasets for
            // this step get queued.
            int numberOfWellsRead = IsWellOrder ? GetNumberOfWellsReadForWellOrder() : GetNumberOfWellsReadForPlateOrder();

            if (numberOfWellsRead == 0)
            {
                ReadInProgress = false;
            }
            
            PrepareAvailableDatasets(numberOfWellsRead);

            return numberOfWellsRead;
        }

        private int GetNumberOfWellsReadForWellOrder()
        {
            // SimulatedRead
            if (_numberOfWavelengths == 2 && GetNextWavelength())
            {
                return GetNumberOfWellsToReadAtCurrentPmtPosition();
            }
            _currentWavelength = 1;

            if (GetNextTimepoint())
            {
                return GetNumberOfWellsToReadAtCurrentPmtPosition();
            }
            _currentTimePoint = 1;

            return FindNextPmtPositionWithWellsToRead();
        }

        private int FindFirstPmtPositionWithWellsToRead()
        {
            _currentPmtRowIndex = 0;
            _currentPmtColumnIndex = 0;
            int numberOfWellsRead = GetNumberOfWellsToReadAtCurrentPmtPosition();
            if (numberOfWellsRead > 0)
            {
                return numberOfWellsRead;
            }

            return FindNextPmtPositionWithWellsToRead();
        }

        private int FindNextPmtPositionWithWellsToRead()
        {
            // Steps the cursor until a position has at least one selected well; returns 0 once it
            // runs past the last column.
            int numberOfWellsToRead;
            do
            {
                if (GoToNextPmtReadPosition())
                {
                    return 0;
                }

                numberOfWellsToRead = GetNumberOfWellsToReadAtCurrentPmtPosition();
            } while (numberOfWellsToRead <= 0);

            return numberOfWellsToRead;
        }

        private bool GoToNextPmtReadPosition()
        {
            // Single-wavelength reads move down every column. Otherwise columns alternate: even
            // indexes (first, third column and so on) move down and odd indexes move up. Returns
            // true only when the cursor has left the plate.
            if (IsSawToothReadWellsSequence() || IsOddNumberColumn())
            {
                _currentPmtRowIndex++;
                if (_currentPmtRowIndex < _stepsPerColumn)
                {
                    return false;
                }

            }
            else
            {
                _currentPmtRowIndex--;
                if (_currentPmtRowIndex >= 0)
                {
                    return false;
                }
            }

            // set row to either top or bottom 
            _currentPmtRowIndex = IsSawToothReadWellsSequence() || !IsOddNumberColumn() ? 0 : _stepsPerColumn - 1;

            // The row has already been set for the column being entered: top for columns that move
            // down, or bottom (_stepsPerColumn - 1) after an even index so the next odd-index
            // column moves up.
            _currentPmtColumnIndex++;
            return _currentPmtColumnIndex >= _plateColumns;
        }

        private bool IsSawToothReadWellsSequence()
        {
            return _numberOfWavelengths == 1;
        }

        private bool IsOddNumberColumn()
        {
            // Zero-based test: index 0 is column 1, so true means an odd column when counted from
            // 1.
            return _currentPmtColumnIndex % 2 == 0;
        }
        private bool GetNextWavelength()
        {
            // Moves to the next wavelength and reports whether it exists; callers reset to 1 when
            // it does not.
            _currentWavelength++;

            if (_currentWavelength <= _numberOfWavelengths)
            {
                return true;
            }

            return false;
        }

        private bool GetNextTimepoint()
        {
            _currentTimePoint++;

            if (_currentTimePoint <= _totalTimePoints)
            {
                return true;
            }

            return false;
        }

        private int GetNumberOfWellsToReadAtCurrentPmtPosition()
        {
            // Counts the well under the first PMT and, when both PMTs read together, the paired
            // well _stepsPerColumn rows below, giving 0, 1 or 2.
            int numberOfWellsToRead = 0;
            if ( _wellsToRead[ _currentPmtRowIndex, _currentPmtColumnIndex ] )
            {
                numberOfWellsToRead++;
            }

            if (ReadBothPmtsAtSameTime() && _wellsToRead[_currentPmtRowIndex + _stepsPerColumn, _currentPmtColumnIndex])
            {
                numberOfWellsToRead++;
            }

            return numberOfWellsToRead;
        }

        private bool ReadBothPmtsAtSameTime()
        {
            // Both PMTs read in the same step only for single-wavelength reads with two PMTs.
            return _numberOfWavelengths == 1 && _numberOfPmtsUsed == 2;
        }

        private int GetNumberOfWellsReadForPlateOrder()
        {
            // Plate order: wavelength changes fastest, then every position on the plate, then time
            // point. After the last position, the next time point rescans from the top; 0 comes
            // back once the time points run out.
            if (_numberOfWavelengths == 2 && GetNextWavelength())
            {
                return GetNumberOfWellsToReadAtCurrentPmtPosition();
            }
            _currentWavelength = 1;

            if (FindNextPmtPositionWithWellsToRead() > 0)
            {
                return GetNumberOfWellsToReadAtCurrentPmtPosition();
            }

            if (GetNextTimepoint())
            {
                _currentPmtRowIndex = -1;
                _currentPmtColumnIndex = 0;   // Must be zero for PlateOrder, 1st step in GetNumberOfWellsToRead will be to IncrementPmtColumn
                int numberOfTotalWellsRead = FindNextPmtPositionWithWellsToRead();
                if (numberOfTotalWellsRead > 0)
                {
                    return numberOfTotalWellsRead;
                }
            }

            return 0;
        }

        private string GetReaderStatusResponseString()
        {
            // The status reply is the drawer line, the temperature line and the state line.
            return string.Format("OK\t\r{0}{1}{2}\n>", 
                GetDrawerString(), GetTempString(), GetStatusString());
        }

        private string GetDrawerString()
        {
            // OPEN  or  [EMPTY|LANDSCAPE|PORTRAIT]
            return mDrawerStatus == DrawerStatus.Open ? "OPEN\t\r\n" : string.Format("{0}\t\r\n", GetDrawerState());
        }

        private string GetDrawerState()
        {
            switch (mClosedDrawerState)
            {
                case DrawerState.Empty:
                    return "EMPTY";
                case DrawerState.Landscape:
                    return "LANDSCAPE";
                default:
                    return "PORTRAIT";
            }
        }

        private void ProcessSetDrawerCommand(string[] parameters)
        {
            if (parameters.Length == 0)
            {
                return;
            }

            if (parameters[0].StartsWith("Empty", StringComparison.OrdinalIgnoreCase))
            {
                mClosedDrawerState = DrawerState.Empty;
                return;
            }

            if (parameters[0].StartsWith("Lands", StringComparison.OrdinalIgnoreCase))
            {
                mClosedDrawerState = DrawerState.Landscape;
                return;
            }

            if (parameters[0].StartsWith("Port", StringComparison.OrdinalIgnoreCase))
            {
                mClosedDrawerState = DrawerState.Portrait;
            }

        }

        private string GetTempString()
        {
            // Heating is instant: any positive target becomes the current temperature on the next
            // status poll. Until then 25.0 is reported.
            if (_mTargetTemperature > 0)
            {
                _mCurrentTemperature = _mTargetTemperature;
            }
            // Formatted with one decimal, e.g. a target of 37 shows as 37.0 and no target as 0.0.
            string targetTemperature = string.Format(CultureInfo.InvariantCulture, "{0:#0.0}", _mTargetTemperature);
            string currentTemperature = string.Format(CultureInfo.InvariantCulture, "{0:#0.0}", _mCurrentTemperature);
            return string.Format("TEMP {0}  {1}\t\r\n"
                , targetTemperature
                , currentTemperature);
        }

        private CommunicationResponse ProcessTemperature(string commandString)
        {
            if (!commandString.StartsWith("!temp", StringComparison.OrdinalIgnoreCase))
            {
                return GetOkCommandResponse();
            }

            string[] commands = commandString.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);

            // The target is the third token; with fewer tokens the setting is unchanged.
            if (commands.Length > 2)
            {
                _mTargetTemperature = double.Parse(commands[2].Trim());
            }
            return GetOkCommandResponse();
        }

        private string GetStatusString()
        {
            // With a countdown of n, the first n+1 status polls are normal and every later one
            // reports FATAL until "!RESET". E.g. 0 makes the second poll FATAL.
            if (mCountdownToFatalStarted)
            {
                if (mCountdownToFatalStatus < 0)
                {
                    return "FATAL \t\r\n";
                }

                mCountdownToFatalStatus--;
            }

            // A running read ends once transfers reach the expected value count set at execute.
            if (ReadInProgress && _numberOfValuesTransferred >= _totalNumberOfReads)
            {
                ReadInProgress = false;
            }

            string statusString = _mReadInProgress ? "BUSY" : "IDLE";

            return string.Format("{0} \t\r\n", statusString);
        }

        private void ProcessCountDownToFatal(string[] parameters)
        {
            //OK\t\r@TOFATAL 0
            int countdown = int.Parse(parameters[0], CultureInfo.InvariantCulture);
            mCountdownToFatalStatus = countdown;
            mCountdownToFatalStarted = true;
        }

        private void ProcessSetFailCommand(string[] parameters)
        {
            // OK\t\r@FAIL \
            string command = string.Join(" ", parameters);
            // Arms failure for the command given as parameters, replacing any earlier one;
            // matching is on the uppercased full command string.
            if (string.IsNullOrEmpty(command))
            {
                return;
            }

            if (mCommandsThatFail != null)
            {
                mCommandsThatFail.Clear();
            }
           
            mCommandsThatFail = new Collection<string> { command.ToUpper(CultureInfo.InvariantCulture) };
            // With the countdown at 1, the first matching command fails. Each later match keeps
            // failing as the countdown drops further below zero, until "!RESET" clears the list.
            mCountdownToFail = 1;
        }

        private bool CheckIfThisCommandShouldFail(string command)
        {
            if (mCommandsThatFail == null || (!mCommandsThatFail.Contains(command.ToUpper(CultureInfo.InvariantCulture))))
            {
                return false;
            }

            mCountdownToFail--;
            return mCountdownToFail <= 0;
        }

        private void ProcessResetCommand()
        {
            // Clear previous internal test commands
            mCountdownToFatalStarted = false;
            // Disarms the FATAL countdown and command failures; drawer, temperature and read
            // settings are kept.
            mCommandsThatFail = null;
        }

        private string GetNvramReturnValueString(string nvramCommandString)
        {
            // OK\t\r0 \t\r\r\n>
            string paramName = nvramCommandString.Substring(7).Trim();
            // Skips the seven characters of "!NVRAM " and looks up the rest as the parameter name.
            string nvramValue = mSimulatedNvramValues.GetNvramValue(paramName);
            return string.Format("OK\t\r{0} \t\r\r\n>", nvramValue);
        }

        private string GetUserNumberReturnValueString(string commandString)
        {
            double returnValue = -1;
            string[] parameters = commandString.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (parameters.Length > 1)
            {
                // One fixed number is returned when the second token is "0" and another for any
                // other value; without a parameter the reply is -1.
                returnValue = (parameters[1].Equals("0") ? 332759360 : 361380646); 
            }
                
            return string.Format("OK\t\r{0} \t\r\r\n>", returnValue);
        }

        private string GetBarcodeReturnValueString(string commandString)
        {
            // Every barcode command except "!BARCODE READ" returns the fixed simulated barcode;
            // the read command itself only gets OK.
            if (!CommandIsBarcodeRead(commandString))
            {
                return "OK\t\r" + "BarCode123Sim" + "\r\n>";
            }

            return mOKCommandResponse;
        }

        private bool CommandIsBarcodeRead(string commandString)
        {
            return commandString.StartsWith("!BARCODE READ", StringComparison.OrdinalIgnoreCase);
        }

        #endregion
    }
}
