/*
 * Emulates a serial-connected plate and cuvette reader by answering text commands with reply
 * strings and generated measurement data. SendCommand is the single entry point: it applies any
 * injected failure or timeout first, handles exact command names in a switch, and passes
 * everything else to ProcessOtherCommands, whose handlers store read settings (read type, mode,
 * wavelengths, plate geometry, kinetic interval, data-set count) in fields. A read runs as !CLEAR
 * DATA, then setting commands, then !READ, then !QUEUE polls until data is reported, then one
 * !TRANSFER per data set. Each transfer formats one data set for a plate or a cuvette, using
 * formula values or values loaded from a data file. Commands that begin with @ are simulator
 * controls that inject failures, timeouts and a fatal status, and set temperature ranges, data-set
 * overrides and path check values.
 */
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Text;
using GALRARIX.CommonComponents.PlateUtility;
using GALRARIX.DeviceInterface;
using GALRARIX.Utilities;
using SoftMaxPro.ReaderInterface;
using SoftMaxPro.Utilities;

namespace SoftMaxPro.Readers
{
    /// <summary>
    /// This class emulates the behavior of a serial port session that communicates with a reader.
    /// The current functinality simulates the FlexStation series reader.
    /// It simulates a reader taking endpoint, spectrum, or kinetic measurements.
    /// No error handling is simulated at this time.
    /// It simulates cuvette, 96 well plate, 384 well plate readings
    /// </summary>
    public class SimulatedMaxlineComPort : SimulatedComPort
    {
        /// <summary>
        /// Reported by !STATUS and drives the read. It is Measuring from !READ until the last
        /// !TRANSFER or a !CANCEL, and Idle otherwise. It becomes CalTableOff once a fatal
        /// countdown runs out, which !STATUS reports as FATAL.
        /// </summary>
        protected ReaderStatus mReaderStatus;

        /// <summary>
        /// Path Check calculations
        /// </summary>
        private const int ConstCountDownToDataInQueue = 1;
        /// <summary>
        /// Set from ConstCountDownToDataInQueue at each !READ and lowered by GetQueueResponse while
        /// measuring. With the constant at 1, the first !QUEUE after !READ answers 0 and the second
        /// answers 1.
        /// </summary>
        private int mCountDownToDataInQueue;
        /// <summary>
        /// Plate width from !XPOS or !DEFAULT. GetValue uses it to turn a row and column into a
        /// running well number, so it can differ from mNumberOfColumns, which sizes the reported
        /// rectangle.
        /// </summary>
        private int mTotalNumberOfColumns;
        /// <summary>
        /// Index of the data set the next !TRANSFER returns. !READ resets it, each transfer raises
        /// it, and it is multiplied by the temperature step. The read ends when it reaches
        /// mExpectedNumberOfDataSets.
        /// </summary>
        private int mCurrentDatasetIndex;
        /// <summary>
        /// Time index for well scan data. It advances once per transferred well scan set and only
        /// !CLEAR DATA resets it, so it keeps counting across the several !READ commands of one
        /// well scan.
        /// </summary>
        private int mWellScanDatasetIndex;
        /// <summary>
        /// True for a plate absorbance endpoint read whose last two wavelengths are 900 and 998.
        /// The plate formatter then appends those two as extra series labelled 900 and 998.
        /// </summary>
        private bool mIsPathCheckUsed;
        /// <summary>
        /// Cuvette counterpart of mIsPathCheckUsed. When set, the cuvette formatter reports
        /// reference values in place of readings.
        /// </summary>
        private bool mIsReadPathCheckCuvette;
        /// <summary>
        /// This pair, in the last two positions of a wavelength command, marks a read as a path
        /// check read.
        /// </summary>
        protected const int ConstFirstPathCheckWavelength = 900;
        protected const int ConstSecondPathCheckWavelength = 998;

        /// <summary>
        /// Set only through SetCuvetteRefRead. While true, every cuvette reading that is not a path
        /// check reports mCuvetteRefReadValue, in absorbance and in the other modes.
        /// </summary>
        private bool mIsReadForCuvetteRef;

        /// <summary>
        /// Cuvette
        /// </summary>
        private int mReadCuvetteIndex;

        /// <summary>
        /// READ TAKE.
        /// </summary>
        protected SettingsType mSettingsType;
        /// <summary>
        /// Set only by !STRIP and returned by GetReadParameters. The formatted rectangle starts
        /// from the first well of a plate built from the column and row counts, not from this
        /// value.
        /// </summary>
        protected int mStartColumn; // the starting column of the selection rectangle, index starts from 0

        /// <summary>
        /// Set by !STRIP. It sizes the reported rectangle and the grid read from a data file, while
        /// the value formulas use TotalNumberOfColumns.
        /// </summary>
        protected int mNumberOfColumns; // the number of columns in the selection rectangle

        /// <summary>
        /// Set through NumberOfRows by !YPOS, or to 8 by !DEFAULT.
        /// </summary>
        protected int mNumberOfRows; // the number of rows in the read data selection

        private int mExpectedNumberOfDataSets; // number of data sets the server expects to receive
        /// <summary>
        /// Number of wavelengths in the latest wavelength command. A spectrum mode command forces
        /// it to 1, and ProcessReadCommand lowers it by two when a plate path check pair is found.
        /// </summary>
        private int mNumberOfSpectralSamples; // number of discrete wavelengths expected in each dataset

        /// <summary>
        /// Taken from the first KINETIC parameter and reset to 0 by !CLEAR DATA. Each data set's
        /// time stamp advances by this many seconds of ticks.
        /// </summary>
        protected double mKineticInterval; // interval in seconds for kinetic reads 

        /// <summary>
        /// Number of ticks added to reported time stamps per second of kinetic interval.
        /// </summary>
        protected const double ConstTicksPerSecond = 5000d;

        /// <summary>
        /// Outcome of the last data file load. If a file was requested but the load failed, plate
        /// reads return empty data and !QUEUE never reports data for plates.
        /// </summary>
        protected bool mSimulateValuesAreSuccessful;
        /// <summary>
        /// Set together with mSimulateDataFilename by SetEndpointSimulationFromDataFile. When true,
        /// file values take precedence over the formulas for every read type.
        /// </summary>
        private bool mSimulateValuesFromFile;
        /// <summary>
        /// The file is read in full at each !READ that starts a sequence, not when this is set.
        /// </summary>
        private string mSimulateDataFilename;

        /// <summary>
        /// The last two wavelength values of the latest wavelength command. They are 0 when fewer
        /// than two were given or a value does not parse. ProcessReadCommand compares them with the
        /// path check pair.
        /// </summary>
        private int mLastWavelength;
        private int mSecondLastWavelength;

        /// <summary>
        /// Parsed wavelengths in command order, one per spectral sample. Entries that do not parse
        /// stay 0. Polarization values add 1.001 times the wavelength of their series.
        /// </summary>
        private double[] mWavelengths;

        private bool mUseOverrideNumberOfDataSets;

        /// <summary>
        /// Temperature range of a read. Each !TRANSFER reports the minimum plus the data-set index
        /// times the step; endpoint and well scan reads use a zero step, so they stay at the
        /// minimum.
        /// </summary>
        private double mMinimumTemperature;
        private double mMaximumTemperature;
        private double mTemperatureStep;

        /// <summary>
        /// Basic acknowledgement used as the reply to most commands.
        /// </summary>
        private readonly string mOKCommandResponse = "OK\t\r\n>";

        /// <summary>
        /// Every simulated failure reports this reason code through mFailCommandResponse.
        /// </summary>
        private readonly int mFailReasonCode = 100;
        private readonly string mFailCommandResponse = "FAIL\t {0}\t\r\n>";
        /// <summary>
        /// Upper-cased commands that time out once their countdown runs out. Null or empty means
        /// none.
        /// </summary>
        private Collection<string> mCommandsThatTimeout;
        /// <summary>
        /// Upper-cased commands that answer FAIL once their countdown runs out. Null or empty means
        /// none.
        /// </summary>
        private Collection<string> mCommandsThatFail;

        /// <summary>
        /// Set by SetCountdownToFatalStatus. From then on every !STATUS lowers
        /// mCountdownToFatalStatus, until InitializeSimulation clears the flag.
        /// </summary>
        protected bool mCountdownToFatalStarted;
        /// <summary>
        /// Double acknowledgement returned for absorbance and cuvette read type commands and for
        /// !READSTAGE.
        /// </summary>
        private readonly string mOKCommandResponse2 = "OK\t\r\n>\r\nWhatever\t\r\n>";

        private const double constDefaultCuvetteRefReadValue = 0.05;

        protected DrawerStatus mDrawerStatus = DrawerStatus.Closed;
        protected ReadMode mReadMode = ReadMode.Absorbance;
        protected ReadType mReadType = ReadType.Kinetic;

        /// <summary>
        /// Start time stamp of every read. Data set n is stamped mReadStartTick + n *
        /// mKineticInterval * ConstTicksPerSecond.
        /// </summary>
        protected double mReadStartTick = 50000;
        private int mSpectrumStartWavelength = 360; // This is the default wavelength start
        private int mSpectrumStep = 100; // This is the default wavelngth step. 100 nm is initial value.

        private double constDefaultTemperature = 35;
        /// <summary>
        /// Holds data loaded from a simulation file and serves per-well value strings from it.
        /// </summary>
        private readonly PlateDataConversionUtility mPlateDataConversionUtility = new PlateDataConversionUtility();
        /// <summary>
        /// Default plate path check readings. GetValueForWavelength900 and GetValueForWavelength998
        /// return them whenever substitution does not apply.
        /// </summary>
        private const double constDefaultValue900 = 0.053;
        private const double constDefaultValue998 = 0.14;
        private const double constDefaultWaterConstant900 = 0.063;
        private const double constDefaultWaterConstant998 = 0.2166;
        private const double constDefaultPathCheckCuvetteReference900 = 0.095;
        private const double constDefaultPathCheckCuvetteReference998 = 0.242;
        /// <summary>
        /// These countdowns start high, so nothing triggers until a setter supplies a real count.
        /// </summary>
        protected int mCountdownToTimeout = 999;
        protected int mCountdownToFail = 999;
        protected int mCountdownToFatalStatus = 999;
        /// <summary>
        /// NaN only until the constructor runs InitializeSimulation, which loads the defaults.
        /// </summary>
        protected double mCuvetteRefReadValue = double.NaN;
        protected double mValue900 = double.NaN;
        protected double mValue998 = double.NaN;
        protected double mWaterConstant900 = double.NaN;
        protected double mWaterConstant998 = double.NaN;
        protected double mPathCheckCuvetteReference900 = double.NaN;
        protected double mPathCheckCuvetteReference998 = double.NaN;
        /// <summary>
        /// Wells, as zero-based row and column, that receive substituted path check values. Null or
        /// empty means every well.
        /// </summary>
        protected RowColumnCollection mPathCheckWells;
        protected bool mSubstitutePathCheckValues;

        private string mErrorLogResponse;
        private bool mNvramDataThatLooksReal;

        /// <summary>
        /// Instantiate the data model needed for the simulation.
        /// </summary>
        public SimulatedMaxlineComPort()
        {
            // Must run first, so the minimum temperature it sets is the one copied into
            // CurrentTemperature.
            InitializeSimulation();

            CurrentTemperature = mMinimumTemperature;
            // Command capture starts off. SetCommandLogging arms it, and the next !CLEAR DATA
            // opens a capture window.
            EnableReadCommandsLogging = false;
            ReceivingReadCommands = false;
            CommandBuffer = new StringBuilder();
        }

        protected internal SettingsType SettingsType => mSettingsType;

        protected internal ReadType ReadType => mReadType;

        protected internal ReadMode ReadMode => mReadMode;

        protected internal int SpectrumStartWavelength => mSpectrumStartWavelength;

        protected internal int SpectrumStep => mSpectrumStep;

        protected internal int ExpectedNumberOfDataSets
        {
            get
            {
                return mExpectedNumberOfDataSets;
            }

            private set
            {
                if (!mUseOverrideNumberOfDataSets)
                {
                    mExpectedNumberOfDataSets = value;
                }
            }
        }

        private PlateDataConversionUtility PlateDataGenerator => mPlateDataConversionUtility;

        private void InitializeSimulation()
        {
            mMinimumTemperature = constDefaultTemperature;
            mMaximumTemperature = constDefaultTemperature;
            mTemperatureStep = 0;
            mReaderStatus = ReaderStatus.Idle;
            mDrawerStatus = DrawerStatus.Closed;
            CurrentTemperature = constDefaultTemperature;
            mCuvetteRefReadValue = constDefaultCuvetteRefReadValue;
            // Dropping the lists ends any injected failure or timeout, whatever its countdown.
            mCommandsThatTimeout = null;
            mCommandsThatFail = null;
            mCountdownToFatalStarted = false;
            InitializeSimulatedPathCheckValues();
            mErrorLogResponse = GetSimulatedErrorLog();
        }

        /// XML endpoint work around.
        public void SetCuvetteRefRead(bool isReadForCuvetteRef)
        {
            // Read only by the cuvette formatter, for every cuvette data set until it is changed
            // again.
            mIsReadForCuvetteRef = isReadForCuvetteRef;
        }

        public void SetEndpointSimulationFromDataFile(bool simulateFromFile, string fileName)
        {
            // Only stores the request. The success flag goes back to false here and stays false
            // until the next !READ loads the file, so !QUEUE reports no plate data before then.
            mSimulateValuesFromFile = simulateFromFile;
            mSimulateDataFilename = fileName;
            mSimulateValuesAreSuccessful = false;
        }

        /// <summary>
        /// Should be called after finishing data transfer.
        /// </summary>
        private void CleanUpOnReadCompletion()
        {
            // Ends a read by reporting Idle and the drawer open. Runs after the last !TRANSFER and
            // on !CANCEL.
            mReaderStatus = ReaderStatus.Idle;
            mDrawerStatus = DrawerStatus.Open;
        }

        /// <summary>
        /// Simulates sending the command to the reader and getting a response.
        /// The sequence of commands and reply resembles an actual reader.
        /// This emulates all the commands and responses..
        /// </summary>
        /// <param name="command">The command to send to the reader.</param>
        /// <returns>
        /// The response to the command.
        /// </returns>
        public override CommunicationResponse SendCommand(object command)
        {
            // The command must be a SerialCommandBase, because every branch below reads
            // CommandString from it.
            SerialCommandBase commandBase = command as SerialCommandBase;

            // While a capture window is open, each command is appended trimmed, including the
            // closing !READ, which also closes the window.
            if (EnableReadCommandsLogging && ReceivingReadCommands)
            {
                if (commandBase.CommandString.Equals("!READ", StringComparison.OrdinalIgnoreCase))
                {
                    ReceivingReadCommands = false;
                }

                CommandBuffer.AppendLine(commandBase.CommandString.Trim());
            }

            SerialCommandResponse response = new SerialCommandResponse();
            // Default reply, which most switch cases keep.
            response.ResponseString = OkCommandResponse;

            // Failures are checked before timeouts, so a command listed in both fails, and its
            // timeout countdown is not lowered on that call.
            if (CheckIfThisCommandShouldFail(commandBase.CommandString))
            {
                // A failure is still a completed exchange, with result Ok and FAIL text, unlike a
                // timeout.
                response.ResponseString = string.Format(CultureInfo.InvariantCulture, mFailCommandResponse, mFailReasonCode);
                response.CommandResult = CommunicationResult.Ok;
                return response;
            }

            if (CheckIfThisCommandShouldTimeout(commandBase.CommandString))
            {
                // Empty text with a Timeout result imitates a reader that never answered.
                response.ResponseString = string.Empty;
                response.CommandResult = CommunicationResult.Timeout;
                return response;
            }

            // Matches the whole upper-cased string, so these cases catch only the exact command
            // with nothing after it. Anything else goes to ProcessOtherCommands in its original
            // case.
            switch (commandBase.CommandString.ToUpper(CultureInfo.InvariantCulture))
            {
                case "!CLEAR DATA":
                    ProcessFirstOfReadCommands();
                    break;

                case "!OPTION":
                    response.ResponseString = GetOptionResponse();
                    break;

                case "!STATUS":
                    response.ResponseString = GetReaderStatusResponse();
                    break;

                case "!READ":
                    // Starts the measurement. Data then becomes available through !QUEUE and
                    // !TRANSFER.
                    ProcessReadCommand();
                    break;

                case "!CANCEL":
                    ProcessStopCommand();
                    break;

                case "!QUEUE":
                    response.ResponseString = GetQueueResponse();
                    break;

                case "!TRANSFER":
                    response.ResponseString = ProcessTransferCommand();
                    break;

                case "!OPEN":
                    mDrawerStatus = DrawerStatus.Open;
                    break;

                case "!CLOSE":
                    mDrawerStatus = DrawerStatus.Closed;
                    break;

                case "!TEMP":
                    response.ResponseString = GetTempCommandResponse();
                    break;

                case "!VER":
                    // Firmware comes from the base class.
                    response.ResponseString = string.Format(CultureInfo.InvariantCulture, "OK\t\r\n>\r\n{0}\r\n\r\n>", Firmware);
                    break;

                case "!WELLSCANMODE":
                    // This query always reports off, even after !WELLSCANMODE ON.
                    response.ResponseString = string.Format(CultureInfo.InvariantCulture, "OK\t\r\n>\r\n{0}\r\n>", "off");
                    break;

                case "!WELLSCANMODE ON":
                    // Only sets the read type. !CLEAR DATA resets it to endpoint, so in a read
                    // sequence this must come after !CLEAR DATA.
                    mReadType = ReadType.WellScan;
                    break;

                case "!":
                    break;

                case "!WELLSCANMODE OFF":
                    break;

                case "!REFERENCE 200 1000": // do nothing, it is a varian or SpectraMax M2
                    break;

                case "!AIR_CAL": // do nothing, just accept the command
                    break;

                case "!HELP": // do nothing, just accept the command
                    break;

                default:
                    // The string goes on in its original case, so parameter values there are
                    // matched case-sensitively.
                    response.ResponseString = ProcessOtherCommands(commandBase.CommandString);
                    break;
            }

            response.CommandResult = CommunicationResult.Ok;
            return response;
        }

        /// <summary>
        /// !CLEAR DATA starts a new read definition: one endpoint data set, no path check, well
        /// scan time index back to zero, no kinetic interval. Read mode, settings type, wavelengths
        /// and geometry are kept from earlier commands.
        /// </summary>
        private void ProcessFirstOfReadCommands()
        {
            mReaderStatus = ReaderStatus.Idle;
            if (EnableReadCommandsLogging)
            {
                // Clears earlier captures, so GetLog returns only this sequence.
                CommandBuffer.Remove(0, CommandBuffer.Length);
                CommandBuffer.AppendLine("!CLEAR DATA");
                ReceivingReadCommands = true;
            }

            // Goes through the setter, so a @DATAPOINTS override survives.
            ExpectedNumberOfDataSets = 1;
            mReadType = ReadType.Endpoint;

            mIsPathCheckUsed = false;
            mIsReadPathCheckCuvette = false;
            mWellScanDatasetIndex = 0;
            mKineticInterval = 0;
        }

        /// <summary>
        /// Handles !READ. It marks the reader as measuring, detects a path check read, computes the
        /// temperature step and loads file data, all from settings stored by earlier commands. That
        /// order is why the setting commands must come before !READ.
        /// </summary>
        protected virtual void ProcessReadCommand()
        {
            // Restarts the queue countdown and data-set index, so the first !TRANSFER returns set
            // 0.
            mCountDownToDataInQueue = ConstCountDownToDataInQueue;
            mCurrentDatasetIndex = 0;
            mDrawerStatus = DrawerStatus.Closed;
            mReaderStatus = ReaderStatus.Measuring;
            // Example: !WAVELENGTH 450 900 998 on an absorbance plate endpoint read gives three
            // samples. Here the count drops to one, and the plate formatter emits series 0
            // followed by the 900 and 998 series.
            if (mReadType == ReadType.Endpoint
                && mReadMode == ReadMode.Absorbance
                && SecondLastWavelength == ConstFirstPathCheckWavelength
                && LastWavelength == ConstSecondPathCheckWavelength)
            {
                if (mSettingsType == SettingsType.Plate)
                {
                    mIsPathCheckUsed = true;
                    // Only the plate path drops the pair. The cuvette path keeps both as its two
                    // samples, which GetSimulatedPathCheckCuvetteReferenceValues maps to its 900
                    // and 998 references by index.
                    NumberOfSpectralSamples -= 2;
                }
                else // cuvette
                {
                    mIsReadPathCheckCuvette = true;
                }
            }
            else
            {
                // Only the plate flag is cleared here. The cuvette flag is reset by !CLEAR DATA.
                mIsPathCheckUsed = false;
            }

            // caculate the temperature step for endpoint/spectrum or kinetic reads
            if (ReadType == ReadType.WellScan || ReadType == ReadType.Endpoint)
            {
                // A zero step keeps every transfer at the minimum temperature.
                mTemperatureStep = 0;
            }
            else
            {
                // Spreads the range evenly, so the first set reports the minimum and the last the
                // maximum. For example, 25 to 37 over 5 sets gives a step of 3, and set 2 reports
                // 31. With equal ends and one set this is 0/0, NaN, which ProcessTransferCommand
                // treats as no step.
                mTemperatureStep = (mMaximumTemperature - mMinimumTemperature) / (mExpectedNumberOfDataSets - 1);
            }

            // A well scan issues several !READ commands per sequence. Loading only while the index
            // is 0 keeps the file data from being reloaded mid-sequence.
            if (mWellScanDatasetIndex == 0)
            {
                GenerateDataFromSimulationFile();
            }
        }

        protected void GenerateDataFromSimulationFile()
        {
            if (mSimulateValuesFromFile) // if a simulated xml is specified, load its simulated values early 
            {
                // A failed load blocks plate data both in GetQueueResponse and in
                // ConstructSimulationReadDataSet.
                mSimulateValuesAreSuccessful = CreateSimulatedDataFromFile(ReadType);
            }
        }

        private void ProcessStopCommand()
        {
            CleanUpOnReadCompletion();
        }

        #region Simulate responses for all other regular commands

        /// <summary>
        /// Additional simulated commands that the simulator will respond to.
        /// </summary>
        /// <param name="commandString"></param>
        /// <returns></returns>
        private string ProcessOtherCommands(string commandString)
        {
            // Accepted commands that need no handling keep this acknowledgement.
            string responseString = OkCommandResponse;
            string simpleCommandName;
            string[] commandParameters = new string[0];

            // Splits at the first space: the name comes before it, and the rest is trimmed and
            // split on single spaces, so repeated spaces give empty parameters.
            int index = commandString.IndexOf(" ", StringComparison.OrdinalIgnoreCase);
            if (index != -1)
            {
                simpleCommandName = commandString.Substring(0, index).Trim();
                commandParameters = commandString.Substring(index).Trim().Split(' ');
            }
            else
            {
                simpleCommandName = commandString;
            }

            // Names are matched by prefix in this order, so the exact !CLEAR and !ERROR forms are
            // tested before the prefix checks that would also catch them.
            if (simpleCommandName.StartsWith("!READTYPE", StringComparison.CurrentCultureIgnoreCase))
            {
                responseString = ProcessReadTypeCommand(commandParameters);
            }
            else if (simpleCommandName.StartsWith("!MODE", StringComparison.CurrentCultureIgnoreCase))
            {
                responseString = ProcessModeCommand(commandParameters);
            }
            else if (simpleCommandName.StartsWith("!WAVELENGTH", StringComparison.CurrentCultureIgnoreCase)
                     || simpleCommandName.StartsWith("!EMWAVELENGTH", StringComparison.CurrentCultureIgnoreCase)
                     || simpleCommandName.StartsWith("!EXWAVELENGTH", StringComparison.CurrentCultureIgnoreCase))
            {
                responseString = ProcessWavelengthCommand(commandParameters);
            }
            else if (simpleCommandName.StartsWith("!XPOS", StringComparison.CurrentCultureIgnoreCase))
            {
                responseString = ProcessXPosCommand(commandParameters);
            }
            else if (simpleCommandName.StartsWith("!YPOS", StringComparison.CurrentCultureIgnoreCase))
            {
                responseString = ProcessYPosCommand(commandParameters);
            }
            else if (simpleCommandName.StartsWith("!STRIP", StringComparison.CurrentCultureIgnoreCase))
            {
                responseString = ProcessStripCommand(commandParameters);
            }
            else if (simpleCommandName.StartsWith("!DEFAULT", StringComparison.CurrentCultureIgnoreCase))
            {
                responseString = ProcessDefaultCommand();
            }
            else if (simpleCommandName.StartsWith("!PATHCAL", StringComparison.CurrentCultureIgnoreCase))
            {
                responseString = ProcessPathCalCommand();
            }
            else if (simpleCommandName.StartsWith("!USER_NUMBER", StringComparison.CurrentCultureIgnoreCase))
            {
                // Appended whenever logging is enabled, even outside a capture window.
                if (EnableReadCommandsLogging)
                {
                    CommandBuffer.AppendLine(commandString.Trim());
                }

                responseString = ProcessUserNumberCommand(commandParameters);
            }
            else if (simpleCommandName.StartsWith("!READSTAGE", StringComparison.CurrentCultureIgnoreCase))
            {
                responseString = mOKCommandResponse2;
            }
            else if (simpleCommandName.StartsWith("!TEMP", StringComparison.CurrentCultureIgnoreCase))
            {
                // Reached only with parameters, since a bare !TEMP is answered as a query by the
                // switch.
                ProcessSetTempCommand(commandParameters);
            }
            else if (commandString.Equals("!CLEAR", StringComparison.CurrentCultureIgnoreCase))
            {
                // After this, !ERROR returns only the acknowledgement until @INIT restores the
                // log.
                mErrorLogResponse = OkCommandResponse;
            }
            else if (commandString.Equals("!ERROR", StringComparison.CurrentCultureIgnoreCase))
            {
                responseString = mErrorLogResponse;
            }
            else if (simpleCommandName.StartsWith("!ERROR", StringComparison.CurrentCultureIgnoreCase))
            {
                // !ERROR followed by parameters gets a fixed code reply.
                responseString = "OK\t\r\n>" + "\t\r\n" + "100" + "\r\n>";
            }
            else if (simpleCommandName.StartsWith("@", StringComparison.CurrentCultureIgnoreCase))
            {
                // Simulator controls, handled only here.
                responseString = ProcessSimulatorInternalCommands(simpleCommandName, commandParameters);
            }
            else if (simpleCommandName.StartsWith("!NVRAM", StringComparison.CurrentCultureIgnoreCase))
            {
                responseString = ProcessSimulatorNvramCommands(commandParameters);
            }
            else if (!simpleCommandName.StartsWith("!SHAKE", StringComparison.CurrentCultureIgnoreCase)
                     && !simpleCommandName.StartsWith("!SPEED", StringComparison.CurrentCultureIgnoreCase)
                     && !simpleCommandName.StartsWith("!CSPEED", StringComparison.CurrentCultureIgnoreCase)
                     && !simpleCommandName.StartsWith("!ORDER", StringComparison.CurrentCultureIgnoreCase)
                     && !simpleCommandName.StartsWith("!PMT", StringComparison.CurrentCultureIgnoreCase)
                     && !simpleCommandName.StartsWith("!CAL", StringComparison.CurrentCultureIgnoreCase)
                     && !simpleCommandName.StartsWith("!TOP", StringComparison.CurrentCultureIgnoreCase)
                     && !simpleCommandName.StartsWith("!EMFILTER", StringComparison.CurrentCultureIgnoreCase)
                     && !simpleCommandName.StartsWith("!AUTO", StringComparison.CurrentCultureIgnoreCase)
                     && !simpleCommandName.StartsWith("!FPW", StringComparison.CurrentCultureIgnoreCase)
                     && !simpleCommandName.StartsWith("!CLEAR", StringComparison.CurrentCultureIgnoreCase)
                     && !simpleCommandName.StartsWith("!INIT", StringComparison.CurrentCultureIgnoreCase)
                     && !simpleCommandName.StartsWith("!TAG", StringComparison.CurrentCultureIgnoreCase)
                     && !simpleCommandName.StartsWith("!FPSETTLETIME", StringComparison.CurrentCultureIgnoreCase)
                     && !simpleCommandName.StartsWith("!CARCOL", StringComparison.CurrentCultureIgnoreCase)
                     && !simpleCommandName.StartsWith("!COUNTTIME", StringComparison.CurrentCultureIgnoreCase)
                     && !simpleCommandName.StartsWith("!BAUD", StringComparison.CurrentCultureIgnoreCase)
                     && !simpleCommandName.StartsWith("!RESEND", StringComparison.CurrentCultureIgnoreCase)
                     && !simpleCommandName.StartsWith("!RESET", StringComparison.CurrentCultureIgnoreCase)
                     && !simpleCommandName.StartsWith("!TIME", StringComparison.CurrentCultureIgnoreCase))
            {
                responseString = string.Format(CultureInfo.InvariantCulture, mFailCommandResponse, mFailReasonCode);
            }

            return responseString;
        }

        /// <summary>
        /// Fixed text returned by !ERROR until !CLEAR.
        /// </summary>
        private static string GetSimulatedErrorLog()
        {
            return "OK\t\r\n>\r\n"
                   + "current boot count 339,firmware 2.00b227 27Jan06\r\n"
                   + "320 Absorbance boot check failed, min Ref = 7976 , limit = 10000, abs_cuv(331)\r\n"
                   + "320 Absorbance boot check failed, min Ref = 7868 , limit = 10000, abs_cuv(332)\r\n"
                   + "106 command invalid, measurement in progress, open(332) (15 times)\r\n"
                   + "320 Absorbance boot check failed, min Ref = 7803 , limit = 10000, abs_cuv(333)\r\n"
                   + "320 Absorbance boot check failed, min Ref = 7590 , limit = 10000, abs_cuv(334)\r\n"
                   + "100 command not found, þø÷iv(336)\r\n"
                   + "205 serial port framing error (336)\r\n"
                   + "100 command not found, þø÷v(336)\r\n"
                   + "205 serial port framing error (336)\r\n"
                   + "320 Absorbance boot check failed, min Ref = 7584 , limit = 10000, abs_cuv(337)\r\n"
                   + "320 Absorbance boot check failed, min Ref = 7468 , limit = 10000, abs_cuv(338)\r\n"
                   + "320 Absorbance boot check failed, min Ref = 7555 , limit = 10000, abs_cuv(339)\r\n"
                   + "\r\n>";
        }

        private string ProcessSimulatorNvramCommands(string[] parameters)
        {
            if (parameters == null || parameters.Length == 0)
            {
                if (!mNvramDataThatLooksReal)
                {
                    return mOKCommandResponse + "\r\nNvram...\r\n\r\n>";
                }

                return mOKCommandResponse + "\r\n"
                       + "pmt calVolts=      550" + "\t" + "pmt sens    =    1.057" + "\t" + "\r\n"
                       + "pmt cal  Lamp Volts=      600" + "\r\n"
                       + "rfumult     =    2.810" + "\t" + "\r\n"
                       + "rfumult bot =    3.810" + "\t" + "\r\n"
                       + "rfumult cuv =    1.000" + "\t" + "\r\n"
                       + "ex calflag  =    20580" + "\t" + "ex mcal z   =      -34" + "\r\n"
                       + "                 " + "\t" + "ex mcal z bot =   -20" + "\r\n"
                       + "                 " + "\t" + "ex mcal z abs plate =   -270" + "\r\n"
                       + "                 " + "\t" + "ex mcal z cuv =   -270" + "\r\n"
                       + "em calflag  =    20753" + "\t" + "em mcal z   =      -23" + "\r\n"
                       + "                 " + "\t" + "em mcal z bot =      -20" + "\r\n"
                       + "                 " + "\t" + "em mcal z cuv =      0" + "\r\n"
                       + "calign      =     1626" + "\t" + "\r\n"
                       + "carriage col move wait (ms)  =      100" + "\r\n"
                       + "                 " + "\t" + "abs calign  =     3700" + "\r\n"
                       + "                 " + "\t" + "abs airCal offset =     4850" + "\r\n"
                       + "salign      =     -200" + "\t" + "\r\n"
                       + "xoffset Top =     -200" + "\t" + "xoffset Top Lum =     -350" + "\r\n"
                       + "yoffset Top =        0" + "\r\n"
                       + "yoffset Abs =        0" + "\t" + "yoffset Bot Abs =  -250" + "\r\n"
                       + "xscale      =   1.0000" + "\t" + "xscale abs  =   1.0000" + "\r\n"
                       + "yscale      =   1.0000" + "\r\n"
                       + "yscale bot abs =   1.0000" + "\r\n"
                       + "exFwdelay      =       20 ms" + "\r\n"
                       + "emFwdelay      =       30 ms" + "\r\n"
                       + "contrast       =  0 " + "\r\n"
                       + "low lamp volts (fluoro) =  650 " + "\r\n"
                       + "low lamp volts (abs) =  500 " + "\r\n"
                       + "med lamp volts (abs) =  500 " + "\r\n"
                       + "lamp type   =     1162 " + "\r\n"
                       + "numflash    = 145135376" + "\t" + "bootCount   =      324" + "\r\n"
                       + "burn in     =    OFF" + "\t" + "burn in time (hrs) =    8" + "\r\n"
                       + "time on (hrs) = 7316" + "\r\n"
                       + "instrument ID =    1" + "\r\n\r\n>";
            }

            if (parameters.Length > 1)
            {
                return mOKCommandResponse;
            }

            return mOKCommandResponse + "\r\n" + "     -23" + "\t" + "\r\n\r\n>";
        }

        /// <summary>
        /// Every !READTYPE resets the settings type to plate first, so only the cuvette parameters
        /// switch to cuvette. Parameters are matched case-sensitively, and unknown ones leave the
        /// mode unchanged unless they start with TIME.
        /// </summary>
        private string ProcessReadTypeCommand(string[] parameters)
        {
            string response = OkCommandResponse;
            mSettingsType = SettingsType.Plate;
            if (parameters != null && parameters.Length != 0)
            {
                switch (parameters[0])
                {
                    case "ABSPLA":
                        mReadMode = ReadMode.Absorbance;
                        // Absorbance and all cuvette types answer with the double acknowledgement.
                        response = mOKCommandResponse2;
                        break;

                    case "ABSCUV":
                        mSettingsType = SettingsType.Cuvette;
                        mReadMode = ReadMode.Absorbance;
                        response = mOKCommandResponse2;
                        break;

                    case "FLU":
                        mReadMode = ReadMode.Fluorescence;
                        break;

                    case "FLUCUV":
                        // this is a fluorescent cuvette
                        mReadMode = ReadMode.Fluorescence;
                        mSettingsType = SettingsType.Cuvette;
                        response = mOKCommandResponse2;
                        break;

                    case "LUM":
                        mReadMode = ReadMode.Luminescence;
                        break;

                    case "LUMCUV":
                        // this is a luminesence cuvette read
                        mReadMode = ReadMode.Luminescence;
                        mSettingsType = SettingsType.Cuvette;
                        response = mOKCommandResponse2;
                        break;

                    case "POLAR":
                        mReadMode = ReadMode.FluorescencePolarization;
                        break;

                    case "CUVETTE":
                        // this is a cuvette read
                        mSettingsType = SettingsType.Cuvette;
                        response = mOKCommandResponse2;
                        // CUVETTE switches to cuvette but keeps the current read mode.
                        break;

                    default:
                        if (parameters[0].StartsWith("TIME", StringComparison.CurrentCultureIgnoreCase))
                        {
                            mReadMode = ReadMode.TimeResolved;
                        }

                        break;
                }
            }

            return response;
        }

        /// <summary>
        /// Needs all positional parameters: KINETIC takes interval and count, SPECTRUM takes start,
        /// step and count. A missing one throws from the indexer, and a non-numeric one throws from
        /// Parse. No mode here changes the read type for ENDPOINT.
        /// </summary>
        private string ProcessModeCommand(string[] parameters)
        {
            string response = OkCommandResponse;
            if (parameters != null && parameters.Length != 0)
            {
                switch (parameters[0])
                {
                    case "KINETIC":
                        mReadType = ReadType.Kinetic;
                        // Example: !MODE KINETIC 10 30 gives 30 data sets 10 seconds apart.
                        ExpectedNumberOfDataSets = int.Parse(parameters[2], CultureInfo.InvariantCulture);
                        mKineticInterval = double.Parse(parameters[1], CultureInfo.InvariantCulture);
                        break;

                    case "SPECTRUM":
                    case "EMSPECTRUM":
                    case "EXSPECTRUM":
                        mReadType = ReadType.Spectrum;

                        // Each spectrum data set carries one value per well, so the wavelength
                        // steps become data sets.
                        NumberOfSpectralSamples = 1;
                        mSpectrumStartWavelength = int.Parse(parameters[1], CultureInfo.InvariantCulture);
                        mSpectrumStep = int.Parse(parameters[2], CultureInfo.InvariantCulture);
                        ExpectedNumberOfDataSets = int.Parse(parameters[3], CultureInfo.InvariantCulture);
                        break;

                    case "ENDPOINT":
                        // Read type is not changed here, since !CLEAR DATA already set endpoint.
                        ExpectedNumberOfDataSets = 1;
                        break;
                }
            }

            return response;
        }

        /// <summary>
        /// Handle all the wavelength commands for emission, excitation and bottom values.
        /// The Reader business logic constructs commands joining all the filters needed for 
        /// emission, excitation and top cutoff forming a wavelength command.
        /// </summary>
        /// <param name="parameters"></param>
        /// <returns></returns>
        protected virtual string ProcessWavelengthCommand(string[] parameters)
        {
            // The parameter count becomes the sample count before SaveWavelengthValues sizes its
            // array from it. The last two values are kept for path check detection in
            // ProcessReadCommand.
            NumberOfSpectralSamples = parameters.Length;

            SaveWavelengthValues(parameters);

            // Fewer than two wavelengths cannot form the 900/998 pair, so both values are zeroed.
            if (parameters.Length >= 2)
            {
                // A value that does not parse as an integer stores 0, so it cannot match the pair.
                if (int.TryParse(parameters[parameters.Length - 1], NumberStyles.Float, CultureInfo.InvariantCulture, out mLastWavelength))
                {
                    LastWavelength = int.Parse(parameters[parameters.Length - 1], CultureInfo.InvariantCulture);
                }
                else
                {
                    LastWavelength = 0;
                }

                if (int.TryParse(parameters[parameters.Length - 2], NumberStyles.Float, CultureInfo.InvariantCulture, out mSecondLastWavelength))
                {
                    SecondLastWavelength = int.Parse(parameters[parameters.Length - 2], CultureInfo.InvariantCulture);
                }
                else
                {
                    SecondLastWavelength = 0;
                }
            }
            else
            {
                LastWavelength = 0;
                SecondLastWavelength = 0;
            }

            return OkCommandResponse;
        }

        /// <summary>
        /// Sized by NumberOfSpectralSamples, which the caller sets to the parameter count first, so
        /// each index reads an existing parameter.
        /// </summary>
        private void SaveWavelengthValues(string[] parameters)
        {
            // set all values for each wavelength
            mWavelengths = new double[NumberOfSpectralSamples];
            for (int count = 0; count < NumberOfSpectralSamples; count++)
            {
                double doubleValue;
                if (double.TryParse(
                    parameters[count], NumberStyles.Float, CultureInfo.InvariantCulture, out doubleValue))
                {
                    mWavelengths[count] = doubleValue;
                }
            }
        }

        /// <summary>
        /// The third parameter is the column count, so fewer than three parameters throw.
        /// </summary>
        private string ProcessXPosCommand(string[] parameters)
        {
            TotalNumberOfColumns = int.Parse(parameters[2].Trim(), CultureInfo.InvariantCulture);
            return OkCommandResponse;
        }

        /// <summary>
        /// The third parameter is the row count, so fewer than three parameters throw.
        /// </summary>
        private string ProcessYPosCommand(string[] parameters)
        {
            NumberOfRows = int.Parse(parameters[2].Trim(), CultureInfo.InvariantCulture);
            return OkCommandResponse;
        }

        /// <summary>
        /// !STRIP takes the zero-based start column and the column count of the rectangle, in that
        /// order.
        /// </summary>
        private string ProcessStripCommand(string[] parameters)
        {
            mStartColumn = int.Parse(parameters[0], CultureInfo.InvariantCulture);
            mNumberOfColumns = int.Parse(parameters[1], CultureInfo.InvariantCulture);
            return OkCommandResponse;
        }

        /// <summary>
        /// Restores a 12 by 8 plate for the value formulas. The !STRIP rectangle is left unchanged.
        /// </summary>
        private string ProcessDefaultCommand()
        {
            TotalNumberOfColumns = 12;
            NumberOfRows = 8;
            return OkCommandResponse;
        }

        /// <summary>
        /// Creates a serial command response with the given result and response string.
        /// </summary>
        /// <param name="result"></param>
        /// <param name="responseString"></param>
        /// <returns></returns>
        protected static SerialCommandResponse GetCommandResponse(CommunicationResult result, string responseString)
        {
            SerialCommandResponse response = new SerialCommandResponse();
            response.CommandResult = result;
            response.ResponseString = responseString;
            return response;
        }

        /// <summary>
        /// Replies to !QUEUE with a count of 0 or 1 waiting data sets.
        /// </summary>
        private string GetQueueResponse()
        {
            const string retVal = "OK\t\r\n>\r\n0\t\r\n>";

            // don't mess with data transfers if read commands are being enabled.
            // this permits retrieval of the subcommands without interruption from any 
            // automatic sys polling and also keeps the data from being deleted.
            if (EnableReadCommandsLogging)
            {
                return retVal;
            }

            // if they want data from file and the file didn't have good data then return no data
            if (mSimulateValuesFromFile && !mSimulateValuesAreSuccessful && mSettingsType != SettingsType.Cuvette)
            {
                // Cuvette reads are exempt from this check.
                return retVal;
            }

            string returnString = retVal;
            ReaderStatus readerStatus = mReaderStatus;
            // While measuring, the first ConstCountDownToDataInQueue polls report 0, and every
            // later poll reports 1 until the read ends.
            if (readerStatus == ReaderStatus.Measuring)
            {
                if (mCountDownToDataInQueue > 0)
                {
                    mCountDownToDataInQueue--;
                }
                else
                {
                    returnString = "OK\t\r\n>\r\n1\t\r\n>";
                }
            }

            return returnString;
        }

        /// <summary>
        /// Each !TRANSFER returns one data set, then advances the index. It sets the temperature
        /// first, so the data set header carries it.
        /// </summary>
        private string ProcessTransferCommand()
        {
            // Example: minimum 25 with step 3 gives 25, 28, 31 for sets 0, 1 and 2. A NaN step
            // from equal ends over one set counts as 0, and the result is rounded to one decimal.
            double currentTemp = double.IsNaN(mTemperatureStep) ? 0 : mCurrentDatasetIndex * mTemperatureStep;
            CurrentTemperature = Math.Round(mMinimumTemperature + currentTemp, 1);

            string response = OkCommandResponse;
            // Outside a measurement, !TRANSFER returns only the acknowledgement.
            if (mReaderStatus == ReaderStatus.Measuring)
            {
                response = SimulateDataFromModel(mCurrentDatasetIndex);
                mCurrentDatasetIndex++;
                // After the last set the read ends and the @DATAPOINTS override is dropped, so an
                // override applies to one read only.
                if (mCurrentDatasetIndex >= mExpectedNumberOfDataSets)
                {
                    CleanUpOnReadCompletion();
                    mUseOverrideNumberOfDataSets = false;
                }
            }

            return response;
        }

        private void ProcessSetTempCommand(string[] parameters)
        {
            // Uses the first parameter only. The next !TRANSFER replaces this from the temperature
            // range.
            CurrentTemperature = double.Parse(parameters[0], CultureInfo.InvariantCulture);
        }

        private string GetTempCommandResponse()
        {
            // Reports the same temperature three times.
            return string.Format(CultureInfo.InvariantCulture, "OK\t\r\n>\r\n{0}\t {0}\t {0}\r\n>", CurrentTemperature);
        }

        /// <summary>
        /// Returns the default options for this reader.
        /// </summary>
        /// <returns></returns>
        protected virtual string GetOptionResponse()
        {
            // Range and label size are fixed. ReaderModel and Firmware come from the base class;
            // @READERMODEL changes the model.
            const string DefaultWavelengthRange = "200\r1000\r1";
            string labelSize = "15 \t45"; // width  SPACE height

            return
                string.Format(CultureInfo.InvariantCulture, "OK\t\r\n>\r\n{0}\r\n{1} \r\n{2}\r\n{3}\r\n>", 
                    ReaderModel, DefaultWavelengthRange, labelSize, Firmware);
        }

        /// <summary>
        /// Returns the current reader configuration status as specified manually in the simulator
        /// </summary>
        /// <returns></returns>
        protected virtual string GetReaderStatusResponse()
        {
            // Each !STATUS lowers the countdown. For example, a count of 3 makes the third poll
            // report FATAL, and every later poll sets FATAL again until @INIT clears the started
            // flag.
            if (mCountdownToFatalStarted)
            {
                mCountdownToFatalStatus--;
                if (mCountdownToFatalStatus <= 0)
                {
                    mCountdownToFatalStatus = 0;
                    mReaderStatus = ReaderStatus.CalTableOff;
                }
            }

            // Replies with OK, >, the drawer state and then the reader state followed by >, each
            // separated by newlines.
            return "OK\n" + ">\n" + GetDrawerStatusString() + "\n" + GetReaderStatusString() + ">";
        }

        /// <summary>
        /// Returns the reader status string
        /// </summary>
        protected string GetReaderStatusString()
        {
            // Statuses not listed below give an empty string.
            string retVal = string.Empty;

            switch (mReaderStatus)
            {
                case ReaderStatus.Idle:
                    retVal = "IDLE";
                    break;

                case ReaderStatus.Measuring:
                case ReaderStatus.Reading:
                case ReaderStatus.Moving:
                    retVal = "MEASURING";
                    break;

                case ReaderStatus.Offline:
                    retVal = "OFFLINE";
                    break;

                case ReaderStatus.Error:
                case ReaderStatus.CalTableOff:
                    retVal = "FATAL";
                    break;
            }

            return retVal;
        }

        /// <summary>
        /// Returns the drawer open/closed status string
        /// </summary>
        protected string GetDrawerStatusString()
        {
            string retVal = string.Empty;
            DrawerStatus drawerStatus = mDrawerStatus;
            if (drawerStatus == DrawerStatus.Closed)
            {
                retVal = "CLOSED";
            }
            else
            {
                retVal = "OPEN";
            }

            return retVal;
        }

        /// <summary>
        /// Path Check
        /// Initial output from PATHCAL command: OK\t <900nm water constant>\t <998nm water constant>
        /// Typical output: OK\t0.2256\t0.2800
        /// </summary>
        /// <returns></returns>
        private string ProcessPathCalCommand()
        {
            double wavelength900Value;
            double wavelength998Value;
            GetSimulatedWaterConstantValues(out wavelength900Value, out wavelength998Value);
            // Returns the water constants, by default 0.063 and 0.2166, unless @WATERCONSTANT
            // changed them.
            return string.Format(CultureInfo.InvariantCulture, "OK\t\r\n>{0} \t {1}\t\r\n>", wavelength900Value, wavelength998Value);
        }

        /// <summary>
        /// Initial output from USER_NUMBER command: OK\tMMDDYYYY
        /// Final output from USER_NUMBER command: OK\tN1\t\r\n>\r\n  N1,N2<CR><LF>
        /// </summary>
        /// <returns></returns>
        private string ProcessUserNumberCommand(string[] parameters)
        {
            string response = OkCommandResponse;
            if (parameters != null && parameters.Length != 0)
            {
                // reader checks parentheses around USER_PARAM calls.  "0" sets command context to "USER_PARAM("; "1" sets context to ",".
                if (parameters[0].Equals("0") || parameters[0].Equals("1")) 
                {
                    // Packs the current date as month*1000000 + day*10000 + year. For month 11 and
                    // day 5 that is 11050000 plus the year; months below 10 give one digit fewer,
                    // with no leading zero.
                    int datetime = DateTime.Now.Year;
                    datetime += DateTime.Now.Day * 10000; // XXXX0000
                    datetime += DateTime.Now.Month * 1000000; // XX000000
                    response += datetime.ToString(CultureInfo.InvariantCulture) + "\r\n>";
                }
            }

            return response;
        }

        #endregion

        /// <summary>
        /// Kinetic, spectrum and well scan reads use the kinetic formatter. Endpoint and any other
        /// type go through the endpoint path with time index 0.
        /// </summary>
        protected virtual string SimulateDataFromModel(int dataSetIndex)
        {
            string returnString = string.Empty;

            switch (mReadType)
            {
                // kinetic and spectrum both use the same method to compose data
                case ReadType.Kinetic:
                case ReadType.Spectrum:
                    returnString = SimulateKineticData(dataSetIndex);
                    break;

                case ReadType.WellScan:

                    // WellScans are always kinetic, therefore use kinetic data with a time index pointing to the well scan data set in progress
                    returnString = SimulateKineticData(mWellScanDatasetIndex);
                    // Well scan time comes from its own index, not the transfer index, so it keeps
                    // counting across the reads of one sequence.
                    mWellScanDatasetIndex++;
                    break;

                default: // if not sim from file then sim null data for endpoint
                    returnString = StartSimulatedEndpointRead();
                    break;
            }

            return returnString;
        }

        private string StartSimulatedEndpointRead()
        {
            // if they've indicated they want to sim an error with endpoint then return null and cancel reading
            if (mSimulateValuesFromFile && !mSimulateValuesAreSuccessful && mSettingsType == SettingsType.Plate)
            {
                // An endpoint plate read whose file load failed sends empty data.
                return string.Empty;
            }

            return SimulateEndpointData();
        }

        /// <summary>
        /// Generate a simulated data set with values in place of the endpoint (i.e. all kinetic data time indexes equal to zero) data.
        /// </summary>
        /// <returns></returns>
        internal string SimulateEndpointData()
        {
            return ConstructSimulationReadDataSet(0, mReadType, mReadMode);
        }

        /// <summary>
        /// Generate a simulated data set with values in place of the kinetic data.
        /// </summary>
        /// <param name="timeIndex"></param>
        /// <returns></returns>
        internal string SimulateKineticData(int timeIndex)
        {
            return ConstructSimulationReadDataSet(timeIndex, mReadType, mReadMode);
        }

        /// <summary>
        /// Constructs the simulation read data set in one of two ways depending on if a simulation file has been specified.
        /// - If specified, then constructs the return string with the values from the saved data file.
        /// - If not, then constructs the return string with the calculated values.
        /// </summary>
        /// <param name="dataSetIndex"></param>
        /// <param name="readType"></param>
        /// <param name="readMode"></param>
        /// <returns></returns>
        protected string ConstructSimulationReadDataSet(int dataSetIndex, ReadType readType,
            ReadMode readMode)
        {
            // Only plates honour a failed file load. Cuvettes are formatted either way.
            if (mSettingsType == SettingsType.Plate)
            {
                // if they want data from file and the file didn't have good data then return null
                if (mSimulateValuesFromFile && !mSimulateValuesAreSuccessful)
                {
                    return string.Empty;
                }

                return ConstructSimulationReadDataSetForPlate(dataSetIndex, readType);
            }

            return ConstructSimulationReadDataSetForCuvette(dataSetIndex, readType, readMode);
        }

        /// <summary>
        /// Builds a plate data set: OK, &gt;, a header of time, temperature and plate, an L: line
        /// listing series indices, then one block per series from GetDataStringForOneWavelength,
        /// with path check blocks last.
        /// </summary>
        protected string ConstructSimulationReadDataSetForPlate(int dataSetIndex, ReadType readType)
        {
            StringBuilder returnString = new StringBuilder();

            // Example: with a 10-second interval, set 3 is stamped 50000 + 3*10*5000 = 200000.
            double time = mReadStartTick + dataSetIndex * mKineticInterval * ConstTicksPerSecond; // Tick = microsec.
            string temperature = string.Format(CultureInfo.InvariantCulture,"{0}\t {1}\t {2}", time, CurrentTemperature, "plate");

            // Create wavelength index line, i.e. L: 0,1,2....N-1, N
            string wavelenghthIndexLine = "L:";
            int maxWavelengthIndex;
            // Spectrum reads carry one series per data set.
            if (mReadType == ReadType.Spectrum)
            {
                maxWavelengthIndex = 1; // there is only one endpoint with many values
            }
            else
            {
                maxWavelengthIndex = NumberOfSpectralSamples;
            }

            // Example: three samples give L: followed by 0, 1 and 2, separated by tabs.
            for (ushort wavelengthIndex = 0; wavelengthIndex < maxWavelengthIndex; wavelengthIndex++)
            {
                wavelenghthIndexLine = wavelenghthIndexLine + "\t" + wavelengthIndex.ToString(CultureInfo.InvariantCulture);
            }

            // Path check series are labelled with the wavelengths themselves, not with the next
            // indices.
            if (mIsPathCheckUsed)
            {
                wavelenghthIndexLine += "\t900\t998";
            }

            returnString.Append("OK" + "\r\n");
            returnString.Append(">" + "\r\n");
            returnString.Append(temperature + "\r\n");
            returnString.Append(wavelenghthIndexLine + "\r\n");

            // get rect selection rowcol values
            IWellPlate testPlate = WellHelper.GetWellPlate(mNumberOfColumns, NumberOfRows);
            // The rectangle covers the plate built from the !STRIP column count and the row count,
            // from its first to its last well.
            RowColumnBase firstWellInSelectedRect = testPlate.GetWell(0, 0);
            RowColumnBase lastWellInSelectedRect = testPlate.GetWell(NumberOfRows - 1, mNumberOfColumns - 1);

            // For each wavelength, fill the all cells making up the selected region
            for (ushort wavelengthIndex = 0; wavelengthIndex < maxWavelengthIndex; wavelengthIndex++)
            {
                returnString.Append(GetDataStringForOneWavelength(wavelengthIndex, firstWellInSelectedRect, lastWellInSelectedRect
                    , dataSetIndex, GetValue, mReadMode, readType));
            }

            if (mIsPathCheckUsed)
            {
                // Path check blocks take the series indices right after the normal ones. The 900
                // and 998 providers ignore the index and choose values by well.
                returnString.Append(GetDataStringForOneWavelength((ushort)maxWavelengthIndex, firstWellInSelectedRect, lastWellInSelectedRect
                                                          , dataSetIndex, GetValueForWavelength900, mReadMode, readType));
                returnString.Append(GetDataStringForOneWavelength((ushort)(maxWavelengthIndex + 1), firstWellInSelectedRect, lastWellInSelectedRect
                                                          , dataSetIndex, GetValueForWavelength998, mReadMode, readType));
            }

            return returnString.ToString();
        }

        /// <summary>
        /// Writes one series block: an L: line with the series index, one line per column holding a
        /// value for each row, and a closing blank line. Polarization reads add a B line per
        /// column, and kinetic polarization reads also add T and BT time lines.
        /// </summary>
        private string GetDataStringForOneWavelength(ushort seriesIndex, RowColumnBase firstWellInSelectedRect,
            RowColumnBase lastWellInSelectedRect,
            int dataSetIndex, SimulatedDataValueProvider valueProvider,
            ReadMode readMode, ReadType readType)
        {
            StringBuilder returnString = new StringBuilder();
            string colsIndexLine = "L:" + "\t" + seriesIndex;
            returnString.Append(colsIndexLine);
            returnString.Append("\r\n");

            for (ushort columnIndex = (ushort)firstWellInSelectedRect.ColumnIndex; columnIndex <= lastWellInSelectedRect.ColumnIndex; columnIndex++)
            {
                string eachDataLineString = GetEachDataLine(seriesIndex, firstWellInSelectedRect, columnIndex, lastWellInSelectedRect, valueProvider, dataSetIndex, false);
                returnString.Append(eachDataLineString);
                returnString.Append("\r\n");

                if (readMode == ReadMode.FluorescencePolarization)
                {
                    // Add time for kinetic ones
                    if (readType == ReadType.Kinetic)
                    {
                        string eachTimeDataLine = GetEachTimeDataLine(firstWellInSelectedRect, dataSetIndex, columnIndex, lastWellInSelectedRect, false, 0);
                        returnString.Append(eachTimeDataLine);
                        returnString.Append("\r\n");
                    }

                    string eachDataLineString2 = GetEachDataLine(seriesIndex, firstWellInSelectedRect, columnIndex, lastWellInSelectedRect, valueProvider, dataSetIndex, true);
                    returnString.Append(eachDataLineString2);
                    returnString.Append("\r\n");
                    if (readType == ReadType.Kinetic)
                    {
                        // The BT line is stamped 5 seconds later than the T line.
                        string eachTimeDataLine = GetEachTimeDataLine(firstWellInSelectedRect, dataSetIndex, columnIndex, lastWellInSelectedRect, true, 5);
                        returnString.Append(eachTimeDataLine);
                        returnString.Append("\r\n");
                    }
                }
            }

            returnString.Append("\r\n");
            return returnString.ToString();
        }

        protected virtual string GetEachDataLine(int seriesIndex, RowColumnBase firstWellInSelectedRect,
            int colIndex, RowColumnBase lastWellInSelectedRect, SimulatedDataValueProvider valueProvider, int dataSetIndex, bool isBValue)
        {
            // Columns are labelled one-based, so index 0 becomes 1: or 1B:.
            string eachDataLineString = (colIndex + 1) + (isBValue ? "B" : string.Empty) + ":";
            for (ushort rowIndex = (ushort)firstWellInSelectedRect.RowIndex; rowIndex <= lastWellInSelectedRect.RowIndex; rowIndex++)
            {
                // Row values come from the supplied provider, so the same loop serves normal
                // readings and path check values.
                string value = valueProvider(seriesIndex, colIndex, rowIndex, mReadType, mReadMode, dataSetIndex, isBValue);
                eachDataLineString = eachDataLineString + "\t" + value;
            }

            return eachDataLineString;
        }

        protected virtual string GetEachTimeDataLine(RowColumnBase firstWellInSelectedRect,
            int dataSetIndex, int colIndex, RowColumnBase lastWellInSelectedRect, bool isBValue, int addedTime)
        {
            string eachDataLineString = (colIndex + 1) + (isBValue ? "BT" : "T") + ":";
            for (ushort rowIndex = (ushort)firstWellInSelectedRect.RowIndex; rowIndex <= lastWellInSelectedRect.RowIndex; rowIndex++)
            {
                // Every row gets the same stamp. For example, set 2 with interval 10 and offset 5
                // gives 50000 + 25*5000 = 175000.
                double time = mReadStartTick + (dataSetIndex * mKineticInterval + addedTime) * ConstTicksPerSecond; // Tick = microsec.
                eachDataLineString = eachDataLineString + "\t" + time;
            }

            return eachDataLineString;
        }

        // Replicate the format specified in 4.2.2.7 !READ & READSTAGE Reply in the
        // USB/RS-232 Reader Command Set (Rev J).
        protected string ConstructSimulationReadDataSetForCuvette(int dataSetIndex, ReadType readType,
            ReadMode readMode)
        {
            // Builds a cuvette data set with the same header as a plate but the word cuvette, then
            // one entry per series instead of column lines.
            StringBuilder returnString = new StringBuilder();
            string separator = "\t";
            string endLine = "\r\n";

            double time = mReadStartTick + dataSetIndex * mKineticInterval * ConstTicksPerSecond; // Tick = microsec.
            string temperature = string.Format(CultureInfo.InvariantCulture, "{0}\t {1}\t {2}", time, CurrentTemperature, "cuvette");

            // Create wavelength index line, i.e. L: 0,1,2....N-1, N
            string wavelenghthIndexLine = "L:";
            int maxWavelengthIndex;
            if (mReadType == ReadType.Spectrum)
            {
                maxWavelengthIndex = 1; // there is only one endpoint with many values
            }
            else
            {
                maxWavelengthIndex = NumberOfSpectralSamples;
            }

            for (ushort wavelengthIndex = 0; wavelengthIndex < maxWavelengthIndex; wavelengthIndex++)
            {
                wavelenghthIndexLine = wavelenghthIndexLine + separator
                                                  + wavelengthIndex.ToString(CultureInfo.InvariantCulture);
            }

            returnString.Append("OK" + endLine);
            returnString.Append(">" + endLine);
            returnString.Append(temperature + endLine);
            returnString.Append(wavelenghthIndexLine + endLine);

            // Absorbance writes the value and then the transmittance on one L: line, followed by a
            // blank line. Other modes write the transmittance on the L: line and the value on the
            // next line after a tab and three spaces.
            for (ushort wavelengthIndex = 0; wavelengthIndex < maxWavelengthIndex; wavelengthIndex++)
            {
                string valueString = string.Empty;
                // The same transmittance is reported for every reading.
                double transmittanceValue = 80.2322;
                if (mReadMode == ReadMode.Absorbance)
                {
                    if (mIsReadPathCheckCuvette)
                    {
                        // Path check cuvette reads report references: index 0 gets the 900 value,
                        // and any other index gets the 998 value.
                        valueString = GetSimulatedPathCheckCuvetteReferenceValues(wavelengthIndex);
                    }
                    else
                    {
                        valueString = mIsReadForCuvetteRef ? GetValueForCuvetteRefRead() : GetValueForCuvette(wavelengthIndex, 0, 0, readType, readMode, dataSetIndex);
                    }

                    string wavelengthDataString = "L:" + separator + wavelengthIndex + separator + valueString
                                                               + separator + transmittanceValue.ToString(CultureInfo.InvariantCulture);
                    returnString.Append(wavelengthDataString + endLine);
                    returnString.Append(endLine);
                }
                else
                {
                    // Reference read substitution applies in the non-absorbance modes too.
                    valueString = mIsReadForCuvetteRef ? GetValueForCuvetteRefRead() : GetValueForCuvette(wavelengthIndex, 0, 0, readType, readMode, dataSetIndex);
                    string wavelengthDataString = "L:" + separator + wavelengthIndex + separator + transmittanceValue.ToString(CultureInfo.InvariantCulture) + separator;
                    returnString.Append(wavelengthDataString + endLine);
                    string valueDataString = separator + "   " + valueString;
                    returnString.Append(valueDataString + endLine);
                }
            }

            return returnString.ToString();
        }

        /// <summary>
        /// Returns the substituted 998 value only when substitution is on, mValue900 is not NaN and
        /// the well is selected. Otherwise it returns the default 0.14.
        /// </summary>
        protected string GetValueForWavelength998(int seriesIndex, int colIndex, int rowIndex, ReadType readType,
            ReadMode readMode, int dataSetIndex, bool isBValue)
        {
            if (mSubstitutePathCheckValues &&
                !double.IsNaN(mValue900) && WellIsInList(colIndex, rowIndex))
            {
                return mValue998.ToString(CultureInfo.InvariantCulture);
            }

            return constDefaultValue998.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Returns the substituted 900 value only when substitution is on, mValue998 is not NaN and
        /// the well is selected. Otherwise it returns the default 0.053.
        /// </summary>
        protected string GetValueForWavelength900(int seriesIndex, int colIndex, int rowIndex, ReadType readType,
            ReadMode readMode, int dataSetIndex, bool isBValue)
        {
            if (mSubstitutePathCheckValues &&
                !double.IsNaN(mValue998) && WellIsInList(colIndex, rowIndex))
            {
                return mValue900.ToString(CultureInfo.InvariantCulture);
            }

            return constDefaultValue900.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// If the path check well collection is empty assume that all wells should be
        /// given the value otherwise see if the well is in the list of wells
        /// to modify.
        /// </summary>
        /// <param name="colIndex"></param>
        /// <param name="rowIndex"></param>
        /// <returns></returns>
        private bool WellIsInList(int colIndex, int rowIndex)
        {
            if (mPathCheckWells == null || mPathCheckWells.Count == 0)
            {
                return true;
            }

            foreach (RowColumn wellCoord in mPathCheckWells)
            {
                // Zero-based coordinates, as GetRowColumn stores them.
                if (wellCoord.RowIndex == rowIndex && wellCoord.ColumnIndex == colIndex)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Read value process for plate type
        /// </summary>
        /// <param name="seriesIndex"></param>
        /// <param name="colIndex"></param>
        /// <param name="rowIndex"></param>
        /// <param name="readType"></param>
        /// <param name="readMode"></param>
        /// <param name="datasetIndex"></param>
        /// <param name="isBValue"></param>
        /// <returns></returns>
        private string GetValue(int seriesIndex, int colIndex, int rowIndex, ReadType readType, ReadMode readMode, int datasetIndex, bool isBValue)
        {
            // Returns one well value as invariant text. File data takes precedence in every
            // branch; otherwise a formula chosen by read type and mode supplies the value.
            double doubleValue = 0;
            // Running well number. For example, 12 columns, row 1, column 2 gives 14.
            int index = rowIndex * TotalNumberOfColumns + colIndex;
            double bValueMagicCoefficient = isBValue ? 3d : 1d;

            switch (readType)
            {
                case ReadType.Spectrum:
                    if (mSimulateValuesFromFile)
                    {
                        return PlateDataGenerator.GetWellSpectrumMeasurementValueString(rowIndex, colIndex, datasetIndex);
                    }

                    doubleValue = GenerateSpectrumValue(rowIndex, colIndex, datasetIndex, readMode);
                    break;

                case ReadType.Kinetic:

                    if (mSimulateValuesFromFile)
                    {
                        return PlateDataGenerator.GetWellKineticMeasurementValueString(rowIndex, colIndex, seriesIndex, datasetIndex);
                    }

                    if (readMode == ReadMode.FluorescencePolarization)
                    {
                        // Kinetic polarization doubles column and row and uses steepness 1.
                        // Endpoint polarization uses them as they are, with steepness 2.
                        doubleValue = GenerateKineticFpValue(2 * colIndex, 2 * rowIndex, datasetIndex, seriesIndex, isBValue, 1);
                    }
                    else
                    {
                        doubleValue = GenerateKineticValue(rowIndex, colIndex, datasetIndex, seriesIndex, readMode) * bValueMagicCoefficient;
                    }

                    break;

                case ReadType.WellScan:

                    if (mSimulateValuesFromFile)
                    {
                        return PlateDataGenerator.GetWellKineticMeasurementValueString(rowIndex, colIndex, seriesIndex, datasetIndex);
                    }

                    doubleValue = GenerateWellScanValue(rowIndex, colIndex, seriesIndex, datasetIndex, readMode);
                    break;

                default: // endpoint

                    // Reached by endpoint and any other read type, but file data is used here only
                    // for endpoint.
                    if (mSimulateValuesFromFile && readType == ReadType.Endpoint)
                    {
                        return PlateDataGenerator.GetWellMeasurementValueString(rowIndex, colIndex, seriesIndex);
                    }

                    if (readMode == ReadMode.FluorescencePolarization)
                    {
                        doubleValue = GenerateKineticFpValue(colIndex, rowIndex, datasetIndex, seriesIndex, isBValue, 2);
                    }
                    else
                    {
                        // Example: 12 columns, row 1, column 2, series 0 gives (14+1)*1/100 =
                        // 0.15.
                        doubleValue = (index + 1) * (seriesIndex + 1) * bValueMagicCoefficient / 100d;
                    }

                    break;
            }

            return doubleValue.ToString(CultureInfo.InvariantCulture);
        }

        private string GetValueForCuvetteRefRead()
        {
            return mCuvetteRefReadValue.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Read value process for cuvette type
        /// </summary>
        /// <param name="seriesIndex"></param>
        /// <param name="colIndex"></param>
        /// <param name="rowIndex"></param>
        /// <param name="readType"></param>
        /// <param name="readMode"></param>
        /// <param name="datasetIndex"></param>
        /// <returns></returns>
        private string GetValueForCuvette(int seriesIndex, int colIndex, int rowIndex, ReadType readType, ReadMode readMode, int datasetIndex)
        {
            // Produces the single cuvette value. File values are read from row 0 at column
            // mReadCuvetteIndex; formula values come from the plate formulas at column 0, row 0.
            string valueString = string.Empty;

            switch (readType)
            {
                case ReadType.Endpoint:

                    if (mSimulateValuesFromFile)
                    {
                        valueString = PlateDataGenerator.GetWellMeasurementValueString(0, mReadCuvetteIndex, seriesIndex);
                    }
                    else
                    {
                        // Series 0 reads 0.2 and series 1 reads 0.4.
                        valueString = ((seriesIndex + 1) * 0.2).ToString(CultureInfo.InvariantCulture);
                    }

                    break;

                case ReadType.Spectrum:
                    if (mSimulateValuesFromFile)
                    {
                        valueString = PlateDataGenerator.GetWellSpectrumMeasurementValueString(0, mReadCuvetteIndex, datasetIndex);
                    }
                    else
                    {
                        // The caller passes column 0 and row 0, so the plate formulas yield one
                        // cuvette value.
                        valueString = GetValue(seriesIndex, colIndex, rowIndex, readType, readMode, datasetIndex, false);
                    }

                    break;

                default:

                    if (mSimulateValuesFromFile)
                    {
                        // the pol related modes are all plate modes only
                        valueString = PlateDataGenerator.GetWellKineticMeasurementValueString(0, mReadCuvetteIndex, seriesIndex, datasetIndex);
                    }
                    else
                    {
                        valueString = GetValue(seriesIndex, colIndex, rowIndex, readType, readMode, datasetIndex, false);
                    }

                    break;
            }

            return valueString;
        }

        /// <summary>
        /// Generates a kinetic measurement value.
        /// </summary>
        /// <param name="rowIndex"></param>
        /// <param name="columnIndex"></param>
        /// <param name="timeIndex"></param>
        /// <param name="seriesIndex"></param>
        protected virtual double GenerateKineticValue(int rowIndex, int columnIndex, int timeIndex, int seriesIndex, ReadMode readMode)
        {
            // Sine of time/5 plus the series index, shifted by 2 into the range 1 to 3, and the
            // same for every well. Time 0, series 0 gives 2.
            double v = Math.Sin(timeIndex/5.0 + seriesIndex) + 2.0;
            v = Math.Round(v, 5);
            return v;
        }

        /// <summary>
        /// Polarization value: an exponential of column, scaled row and time, truncated to
        /// hundredths, then scaled and offset by the series wavelength.
        /// </summary>
        private double GenerateKineticFpValue(int colIndex, int rowIndex, int timeIndex, int seriesIndex, bool isBValue, int rowSteep)
        {
            // B values shift the row term by one row.
            double v = rowSteep * (isBValue ? rowIndex + 1 : rowIndex);
            v = 0.1 * (Math.Exp(0.1 * (colIndex + v + timeIndex)) + seriesIndex);
            v = Math.Truncate(100 * v);
            // Needs mWavelengths to have an entry at the series index, so a wavelength command
            // must come before a polarization read. Example: column 0, row 0, time 0, series 0, A
            // value: v is 0.1, truncated 100*v is 10, so the result is 1000 plus 1.001 times the
            // first wavelength.
            v = 100 * v + 1.001 * mWavelengths[seriesIndex];
            v = Math.Round(v, 5);
            return v;
        }
        /// <summary>
        /// Generates a spectrum measurement value.
        /// </summary>
        /// <param name="rowIndex"></param>
        /// <param name="columnIndex"></param>
        /// <param name="spectralIndex"></param>
        /// <returns></returns>
        protected virtual double GenerateSpectrumValue(int rowIndex, int columnIndex, int spectralIndex, ReadMode readMode)
        {
            // Depends only on the spectral index and ranges from 0 to 1. Index 0 gives 0.5.
            double value = 0.5 * (1 + Math.Sin(spectralIndex));

            value = Math.Round(value, 5);
            return value;
        }

        protected virtual double GenerateWellScanValue(int rowIndex, int columnIndex, int spectralIndex, int dataSetIndex, ReadMode readMode)
        {
            double value;
            // Absorbance ranges from 0 to 2, and other modes from 0 to 2000.
            if (readMode == ReadMode.Absorbance)
            {
                value = 1 + Math.Sin(dataSetIndex + spectralIndex);
            }
            else
            {
                value = 1000 * (1 + Math.Sin(dataSetIndex + spectralIndex));
            }

            value = Math.Round(value, 5);
            return value;
        }

        /// <summary>
        /// Path Check
        /// Water constants for path check.
        /// </summary>
        /// <param name="wavelength900"></param>
        /// <param name="wavelength998"></param>
        private void GetSimulatedWaterConstantValues(out double wavelength900, out double wavelength998)
        {
            wavelength900 = mWaterConstant900;
            wavelength998 = mWaterConstant998;
        }

        /// <summary>
        /// The index picks the reference: 0 gives the 900 value, and anything else gives the 998
        /// value.
        /// </summary>
        private string GetSimulatedPathCheckCuvetteReferenceValues(int spectralIndex)
        {
            if (spectralIndex == 0)
            {
                return mPathCheckCuvetteReference900.ToString(CultureInfo.InvariantCulture);
            }

            return mPathCheckCuvetteReference998.ToString(CultureInfo.InvariantCulture);
        }

        protected bool CreateSimulatedDataFromFile(ReadType readType)
        {
            // A missing name or file returns false, which blocks plate data for the read.
            if (string.IsNullOrEmpty(mSimulateDataFilename) || !File.Exists(mSimulateDataFilename))
            {
                return false;
            }

            // The whole file is read as one string and parsed by PlateDataConversionUtility into
            // the grid below.
            StreamReader reader = File.OpenText(mSimulateDataFilename);
            string testData = reader.ReadToEnd();
            reader.Close();

            int rows = mNumberOfRows;
            int cols = mNumberOfColumns;
            int wavelengths = NumberOfSpectralSamples;
            int datapoints = 1;

            // Cuvette data is a single well.
            if (mSettingsType == SettingsType.Cuvette)
            {
                rows = 1;
                cols = 1;
            }

            switch (readType)
            {
                case ReadType.Endpoint:
                    return PlateDataGenerator.CreatePlateModelEndpointData(testData, rows, cols, wavelengths, datapoints);

                case ReadType.Kinetic:
                    // Kinetic files hold one point per expected data set, so the mode command must
                    // come before !READ.
                    datapoints = mExpectedNumberOfDataSets;
                    return PlateDataGenerator.CreatePlateModelKineticDataFromTimeFormat(testData, rows, cols, wavelengths, datapoints);

                case ReadType.WellScan: // kinetic with a zero timeindex
                    // Well scan data is loaded with zero data points.
                    datapoints = 0;
                    return PlateDataGenerator.CreatePlateModelKineticDataFromTimeFormat(testData, rows, cols, wavelengths, datapoints);
            }

            // Spectrum and any other type pass the data-set count as the number of wavelengths.
            wavelengths = mExpectedNumberOfDataSets;
            return PlateDataGenerator.CreatePlateModelSpectrumDataFromTimeFormat(testData, rows, cols, wavelengths);
        }

        /// <summary>
        /// Command Forms:
        /// @subcmd[parameter0 parameter1 ... parameterN] - sets state for this session until a command is received without parameters.
        /// @subcmd - without parameters exits state.
        /// </summary>
        /// <param name="command"></param>
        /// <param name="parameters"></param>
        /// <returns></returns>
        private string ProcessSimulatorInternalCommands(string command, string[] parameters)
        {
            // Matches by prefix in order. @PATHCHECKCUVETTE must be tested before @PATHCHECK, or
            // the shorter prefix would catch it.
            string response = OkCommandResponse;
            if (command.StartsWith("@FAIL", StringComparison.CurrentCultureIgnoreCase))
            {
                ProcessSetFailCommand(parameters);
            }
            else if (command.StartsWith("@TIMEOUT", StringComparison.CurrentCultureIgnoreCase))
            {
                ProcessSetTimeoutCommand(parameters);
            }
            else if (command.StartsWith("@WATERCONSTANT", StringComparison.CurrentCultureIgnoreCase))
            {
                ProcessSubstituteWaterConstantValues(parameters);
            }
            else if (command.StartsWith("@PATHCHECKCUVETTE", StringComparison.CurrentCultureIgnoreCase))
            {
                ProcessSubstitutePathCheckCuvetteReferenceValues(parameters);
            }
            else if (command.StartsWith("@PATHCHECK", StringComparison.CurrentCultureIgnoreCase))
            {
                ProcessSubstitutePathCheckValues(parameters);
            }
            else if (command.StartsWith("@CUVETTEREFREAD", StringComparison.CurrentCultureIgnoreCase))
            {
                ProcessSubstituteCuvetteRefReadValue(parameters);
            }
            else if (command.StartsWith("@TOFATAL", StringComparison.CurrentCultureIgnoreCase))
            {
                ProcessCountDownToFatal(parameters);
            }
            else if (command.StartsWith("@TEMP", StringComparison.CurrentCultureIgnoreCase))
            {
                ProcessSetTemperatureRange(parameters);
            }
            else if (command.StartsWith("@INIT", StringComparison.CurrentCultureIgnoreCase))
            {
                // Resets simulator state but keeps the read settings.
                InitializeSimulation();
            }
            else if (command.StartsWith("@READERMODEL", StringComparison.CurrentCultureIgnoreCase))
            {
                ProcessReaderModelChanged(parameters);
            }
            else if (command.StartsWith("@DATAPOINTS", StringComparison.CurrentCultureIgnoreCase))
            {
                ProcessSetDataPointsCommand(parameters);
            }
            else if (command.StartsWith("@NVRAM", StringComparison.CurrentCultureIgnoreCase))
            {
                // Takes no parameters. Each call flips the reply style.
                mNvramDataThatLooksReal = !mNvramDataThatLooksReal;
            }
            else
            {
                // Unknown @ commands fail with code 100.
                response = string.Format(CultureInfo.InvariantCulture, mFailCommandResponse, mFailReasonCode);
            }

            return response;
        }

        private void ProcessReaderModelChanged(string[] parameters)
        {
            if (parameters.Length != 0)
            {
                // Parameters are rejoined with single spaces, so a model name may contain spaces.
                // An empty parameter list keeps the current model.
                ReaderModel = string.Join(" ", parameters);
            }
        }

        private void ProcessSetTemperatureRange(string[] parameters)
        {
            double min;
            double max;
            // Example: @TEMP 25 37 sets the range. Fewer than two numbers reset both ends to 35.
            if (parameters.Length > 1 &&
                double.TryParse(parameters[0], NumberStyles.Float, CultureInfo.InvariantCulture, out min) &&
                double.TryParse(parameters[1], NumberStyles.Float, CultureInfo.InvariantCulture, out max))
            {
                SetTemperatureRange(min, max);
            }
            else
            {
                SetTemperatureRange(constDefaultTemperature, constDefaultTemperature);
            }
        }

        private void ProcessSubstitutePathCheckValues(string[] parameters)
        {
            if (parameters.Length >= 2)
            {
                double param1;
                if (!double.TryParse(parameters[0], NumberStyles.Float, CultureInfo.InvariantCulture, out param1))
                {
                    return;
                }

                double param2;
                if (!double.TryParse(parameters[1], NumberStyles.Float, CultureInfo.InvariantCulture, out param2))
                {
                    return;
                }

                mValue900 = param1;
                mValue998 = param2;
                mSubstitutePathCheckValues = true;

                if (parameters.Length > 2) // we have well locations to deal with
                {
                    // Wells add to any already listed, so repeated commands with wells build up
                    // the list.
                    if (mPathCheckWells == null)
                    {
                        mPathCheckWells = new RowColumnCollection();
                    }

                    for (int i = 2; i < parameters.Length; i++)
                    {
                        // Entries that are not col,row pairs are skipped.
                        RowColumn wellCoord = GetRowColumn(parameters[i]);
                        if (wellCoord != null)
                        {
                            mPathCheckWells.Add(wellCoord);
                        }
                    }
                }
                else // no well locations specified, so clear if we have any
                {
                    if (mPathCheckWells != null)
                    {
                        // Without wells, the values apply to every well.
                        ClearPathCheckWells();
                    }
                }
            }
            else
            {
                InitializeSimulatedPathCheckValues();
            }
        }

        private void ProcessSubstituteWaterConstantValues(string[] parameters)
        {
            if (parameters.Length >= 2)
            {
                double param1;
                if (!double.TryParse(parameters[0], NumberStyles.Float, CultureInfo.InvariantCulture, out param1))
                {
                    return;
                }

                double param2;
                if (!double.TryParse(parameters[1], NumberStyles.Float, CultureInfo.InvariantCulture, out param2))
                {
                    return;
                }

                mWaterConstant900 = param1;
                mWaterConstant998 = param2;
            }
        }

        private void ProcessSubstitutePathCheckCuvetteReferenceValues(string[] parameters)
        {
            if (parameters.Length >= 2)
            {
                double param1;
                if (!double.TryParse(parameters[0], NumberStyles.Float, CultureInfo.InvariantCulture, out param1))
                {
                    return;
                }

                double param2;
                if (!double.TryParse(parameters[1], NumberStyles.Float, CultureInfo.InvariantCulture, out param2))
                {
                    return;
                }

                mPathCheckCuvetteReference900 = param1;
                mPathCheckCuvetteReference998 = param2;
            }
        }

        private void ProcessSubstituteCuvetteRefReadValue(string[] parameters)
        {
            if (parameters.Length >= 1)
            {
                double param1;
                if (!double.TryParse(parameters[0], NumberStyles.Float, CultureInfo.InvariantCulture, out param1))
                {
                    return;
                }

                mCuvetteRefReadValue = param1;
            }
        }

        /// <summary>
        /// Restores the default path check values, water constants and cuvette references, turns
        /// substitution off and drops the well list. The cuvette reference read value is not
        /// touched here.
        /// </summary>
        private void InitializeSimulatedPathCheckValues()
        {
            mValue900 = constDefaultValue900;
            mValue998 = constDefaultValue998;
            mWaterConstant900 = constDefaultWaterConstant900;
            mWaterConstant998 = constDefaultWaterConstant998;
            mPathCheckCuvetteReference900 = constDefaultPathCheckCuvetteReference900;
            mPathCheckCuvetteReference998 = constDefaultPathCheckCuvetteReference998;
            mSubstitutePathCheckValues = false;

            ClearPathCheckWells();
        }

        private void ClearPathCheckWells()
        {
            if (mPathCheckWells != null)
            {
                mPathCheckWells.Clear();
                mPathCheckWells = null;
            }
        }

        /// <summary>
        /// get a RowColumn object given a string row/column representation <col>,<row>
        /// </summary>
        /// <param name="rowColumnString"></param>
        /// <returns></returns>
        public static RowColumn GetRowColumn(string rowColumnString)
        {
            // Input is a one-based column, a comma, then a one-based row. For example, 3,2 passes
            // row 1 and column 2. A missing comma or a non-integer part gives null.
            int segmentIndex = rowColumnString.IndexOf(',', 0);
            if (segmentIndex > -1)
            {
                int columnIndex;
                int rowIndex;

                if (!int.TryParse(rowColumnString.Substring(0, segmentIndex), NumberStyles.Float, CultureInfo.InvariantCulture, out columnIndex))
                {
                    return null;
                }

                if (!int.TryParse(rowColumnString.Substring(segmentIndex + 1), NumberStyles.Float, CultureInfo.InvariantCulture, out rowIndex))
                {
                    return null;
                }

                return new RowColumn(rowIndex - 1, columnIndex - 1);
            }

            return null;
        }

        private void ProcessSetTimeoutCommand(string[] parameters)
        {
            if (mCommandsThatTimeout != null)
            {
                // Clear empties the stored collection itself, including one a caller passed to
                // SetCommandsThatGenerateTimeout.
                mCommandsThatTimeout.Clear();
            }

            string command = String.Join(" ", parameters);
            if (!string.IsNullOrEmpty(command))
            {
                int numberOfTimesToIgnoreCommand = 1;
                // Upper-cased because the check compares against the upper-cased incoming command.
                Collection<string> commands = new Collection<string>() { command.ToUpper(CultureInfo.InvariantCulture) };
                SetCommandsThatGenerateTimeout(commands, numberOfTimesToIgnoreCommand);
            }
        }

        private void ProcessSetDataPointsCommand(string[] parameters)
        {
            int dataPoints;
            if (parameters.Length == 0)
            {
                mUseOverrideNumberOfDataSets = false;
            }
            else if (int.TryParse(parameters[0], NumberStyles.Float, CultureInfo.InvariantCulture, out dataPoints))
            {
                // Written to the field directly, since the setter refuses values once the override
                // is on.
                mExpectedNumberOfDataSets = dataPoints;
                mUseOverrideNumberOfDataSets = true;
            }
        }

        private void ProcessSetFailCommand(string[] parameters)
        {
            if (mCommandsThatFail != null)
            {
                mCommandsThatFail.Clear();
            }

            string command = string.Join(" ", parameters);
            if (!string.IsNullOrEmpty(command))
            {
                int numberOfTimesToIgnoreCommand = 1;
                Collection<string> commands = new Collection<string>() { command.ToUpper(CultureInfo.InvariantCulture) };
                SetCommandsThatGenerateFail(commands, numberOfTimesToIgnoreCommand);
            }
        }

        private void ProcessCountDownToFatal(string[] parameters)
        {
            // Needs an integer first parameter. A missing or non-numeric one throws.
            int commandsBeforeFatal = int.Parse(parameters[0], CultureInfo.InvariantCulture);
            SetCountdownToFatalStatus(commandsBeforeFatal);
        }

        /// <summary>
        /// Simulate a command timeout on the command specified.
        /// </summary>
        /// <param name="command">The command to simulate a timeout.</param>
        public void SetCommandsThatGenerateTimeout(Collection<string> commands, int countBeforeTimeout)
        {
            // The collection is kept by reference and matched with Contains against upper-cased
            // commands, so entries must be upper case. With count n, the nth matching command and
            // every later one time out.
            mCountdownToTimeout = countBeforeTimeout;
            mCommandsThatTimeout = commands;
        }

        /// <summary>
        ///  Simulate a command that will fail on the command specified.
        /// </summary>
        /// <param name="command">The command to simulate a failure status.</param>
        public void SetCommandsThatGenerateFail(Collection<string> commands, int countBeforeFail)
        {
            // The collection is kept by reference and matched against upper-cased commands, so
            // entries must be upper case. With count n, the nth matching command and every later
            // one fail.
            mCountdownToFail = countBeforeFail;
            mCommandsThatFail = commands;
        }

        private bool CheckIfThisCommandShouldTimeout(string command)
        {
            // Each matching call lowers the countdown, whether or not it triggers.
            if (mCommandsThatTimeout != null && mCommandsThatTimeout.Contains(command.ToUpper(CultureInfo.InvariantCulture)))
            {
                mCountdownToTimeout--;
                if (mCountdownToTimeout <= 0)
                {
                    return true;
                }
            }

            return false;
        }

        private bool CheckIfThisCommandShouldFail(string command)
        {
            // Each matching call lowers the countdown, whether or not it triggers.
            if (mCommandsThatFail != null && mCommandsThatFail.Contains(command.ToUpper(CultureInfo.InvariantCulture)))
            {
                mCountdownToFail--;
                if (mCountdownToFail <= 0)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Sets the countdown to the next reader status to become Fatal.
        /// </summary>
        /// <param name="countBeforeFatal">The status count</param>
        public void SetCountdownToFatalStatus(int countBeforeFatal)
        {
            // GetReaderStatusResponse consumes the countdown, one step per !STATUS.
            mCountdownToFatalStatus = countBeforeFatal;
            mCountdownToFatalStarted = true;
        }

        /// <summary>
        /// Snapshot of the current read settings. Once !READ has run, the wavelength count already
        /// excludes a plate path check pair.
        /// </summary>
        public ReadParameters GetReadParameters()
        {
            ReadParameters ReadParameters = new ReadParameters();
            ReadParameters.ReadMode = mReadMode;
            ReadParameters.ReadType = mReadType;
            ReadParameters.SettingsType = mSettingsType;

            ReadParameters.NumberOfRows = NumberOfRows;
            ReadParameters.NumberOfColumns = mNumberOfColumns;

            ReadParameters.NumberOfWavelengths = NumberOfSpectralSamples;
            ReadParameters.ExpectedNumberOfDataSets = mExpectedNumberOfDataSets;
            ReadParameters.StartColumn = mStartColumn;
            return ReadParameters;
        }

        protected ReaderStatus ReaderStatus
        {
            get
            {
                return mReaderStatus;
            }

            set
            {
                mReaderStatus = value;
            }
        }

        /// <summary>
        /// Used by the value formulas, not by the rectangle size.
        /// </summary>
        public int TotalNumberOfColumns
        {
            get
            {
                return mTotalNumberOfColumns;
            }

            set
            {
                mTotalNumberOfColumns = value;
            }
        }

        public int NumberOfRows
        {
            get
            {
                return mNumberOfRows;
            }

            set
            {
                mNumberOfRows = value;
            }
        }

        public int NumberOfSpectralSamples
        {
            get
            {
                return mNumberOfSpectralSamples;
            }

            set
            {
                mNumberOfSpectralSamples = value;
            }
        }

        public int SecondLastWavelength
        {
            get
            {
                return mSecondLastWavelength;
            }

            set
            {
                mSecondLastWavelength = value;
            }
        }

        public int LastWavelength
        {
            get
            {
                return mLastWavelength;
            }

            set
            {
                mLastWavelength = value;
            }
        }

        protected string OkCommandResponse => mOKCommandResponse;

        protected string OkCommandResponse2 => mOKCommandResponse2;

        public DrawerStatus DrawerStatus
        {
            get
            {
                return mDrawerStatus;
            }

            set
            {
                mDrawerStatus = value;
            }
        }

        public bool IsPathCheckUsed
        {
            get { return mIsPathCheckUsed; }
            set { mIsPathCheckUsed = value; }
        }

        public bool IsReadPathCheckCuvette
        {
            get { return mIsReadPathCheckCuvette; }
            set { mIsReadPathCheckCuvette = value; }
        }

        /// <summary>
        /// Setting it changes which data set the next !TRANSFER returns and which temperature it
        /// reports.
        /// </summary>
        public int CurrentDataSetIndex
        {
            get { return mCurrentDatasetIndex; }
            set { mCurrentDatasetIndex = value; }
        }

        /// <summary>
        /// Setting it changes how many more !QUEUE polls report no data during a measurement.
        /// </summary>
        public int CountdownToDataInQueue
        {
            get { return mCountDownToDataInQueue; }
            set { mCountDownToDataInQueue = value; }
        }

        /// <summary>
        /// Created in the constructor. While logging is enabled, it holds the commands captured
        /// between !CLEAR DATA and !READ.
        /// </summary>
        protected StringBuilder CommandBuffer { get; set; }

        protected bool EnableReadCommandsLogging { get; set; }

        /// <summary>
        /// Opened by !CLEAR DATA when logging is enabled, and closed by !READ.
        /// </summary>
        protected bool ReceivingReadCommands { get; set; }

        /// <summary>
        /// Returns the captured commands, one per line.
        /// </summary>
        public string GetLog()
        {
            return CommandBuffer.ToString();
        }

        /// <summary>
        /// Enabling only arms capture, which starts at the next !CLEAR DATA. While enabled, !QUEUE
        /// always reports no data.
        /// </summary>
        public virtual void SetCommandLogging(bool value)
        {
            EnableReadCommandsLogging = value;
        }

        /// <summary>
        /// Sets only the range. The step is computed at the next !READ from the expected data-set
        /// count.
        /// </summary>
        public void SetTemperatureRange(double min, double max)
        {
            mMinimumTemperature = min;
            mMaximumTemperature = max;
        }
    }
}
