using System;
using GALRARIX.CommonComponents.PlateUtility;
using GALRARIX.DeviceInterface;
using SoftMaxPro.ReaderInterface;
using SoftMaxPro.Readers;

namespace SoftMaxPro.ReadersFlex3
{
    /// <summary>
    /// SimulatedFlex3ComPort class inherits from SimulatedMaxlineComPort
    /// </summary>
    public class SimulatedFlex3ComPort : SimulatedMaxlineComPort
    {
        /// <summary>
        /// Represents the fluid fatal status
        /// </summary>
        private bool _mFluidFatal;

        /// <summary>
        /// Pipet mode simulation
        /// </summary>
        private bool _mSimulateFluidicBeforeRead;

        /// <summary>
        /// Represents the start column set by the strip command
        /// </summary>
        private int startCol;

        /// <summary>
        /// Represents the Tips Drawer Status
        /// </summary>
        private DrawerStatus mTipsDrawerStatus = DrawerStatus.Closed;

        /// <summary>
        /// Represents the Compound Drawer Status
        /// </summary>
        private DrawerStatus mCompoundDrawerStatus = DrawerStatus.Closed;  // this is a coversion for reagents

        /// <summary>
        /// Initializes a new instance of the SimulatedFlex3ComPort class.
        /// </summary>
        public SimulatedFlex3ComPort() : base()
        {
            // hardware will be replaced with this value
            ReaderModel = "Flexstation III";
        }
        #region Private Fields

        /// <summary>
        /// Represents the head count value here it will be either 8 or 16
        /// </summary>
        private int _mHeadCount = 8;

        /// <summary>
        /// Represents whether plate is present or not
        /// </summary>
        private bool _mPlatePresent = true;

        /// <summary>
        /// Represents cycle count of fludics to do before read is completed
        /// </summary>
        private int _mDoFluidicCyclesBeforeRead = 5;

        #endregion

        #region Public methods

        #region Request and Response

        /// <summary>
        /// Send a Command to the reader and give reader reply
        /// </summary>
        /// <param name="command">The command to send to the simulator.</param>
        /// <returns>The simulated reply.</returns>
        /// <remarks>
        /// The PCs database gets initialized with Flex3 commands All instruments trying to do anything on the reader  
        /// every commands inherits Send method from here.
        /// by using the command string we construct 'response' for command string sent.
        /// All replies can be cusomized  in this function.  Once this function is completed. Execution goes back to each command's response processing routine
        /// </remarks>
        public override CommunicationResponse SendCommand(object command)
        {
            // prepares response to be returned
            CommunicationResponse response = base.SendCommand(command);
            // Assumes every command is a SerialCommandBase; anything else throws on the
            // CommandString accesses below.
            SerialCommandBase commandToProcess = command as SerialCommandBase;
            if (response.CommandResult == CommunicationResult.Ok)
            {
                // Selecting no mode starts the pipetting simulation, reporting ten PIPETTING fluid
                // statuses before idling.
                if (commandToProcess.CommandString.StartsWith("!MODE NONE", StringComparison.CurrentCultureIgnoreCase))
                {
                    _mSimulateFluidicBeforeRead = true;
                    _mDoFluidicCyclesBeforeRead = 10;
                }
                else if (commandToProcess.CommandString.Equals("!READ", StringComparison.CurrentCultureIgnoreCase))
                {
                    // as we are reading the plate, test with reset the drawer status
                    mTipsDrawerStatus = DrawerStatus.Closed;
                    // Starting a read closes every simulated drawer, so later status queries
                    // report them closed.
                    mCompoundDrawerStatus = DrawerStatus.Closed;
                    mDrawerStatus = DrawerStatus.Closed;
                }
                else if (commandToProcess.CommandString.StartsWith("!TOPEN", StringComparison.CurrentCultureIgnoreCase))
                {
                    // simulate opening the tips drawer
                    mTipsDrawerStatus = DrawerStatus.Open;
                }
                else if (commandToProcess.CommandString.StartsWith("!STRIP", StringComparison.CurrentCultureIgnoreCase))
                {
                    // split on int
                    string[] SeparatedValues = commandToProcess.CommandString.Split(' ');
                    // Expects "!STRIP n"; a missing or non-numeric column throws here.
                    startCol = Int32.Parse(SeparatedValues[1]);
                }
                else if (_mSimulateFluidicBeforeRead && commandToProcess.CommandString.Equals("!QUEUE", StringComparison.CurrentCultureIgnoreCase))
                {
                    (response as SerialCommandResponse).ResponseString = "OK\t\r\n>\r\n0\t\r\n>";
                }

                // Response types other than SerialCommandResponse skip the early return and go on
                // to the simulation below.
                SerialCommandResponse flex3Response = response as SerialCommandResponse;

                // get out if the response string does not contain "FAIL

                if (flex3Response != null && flex3Response.ResponseString.IndexOf("FAIL", StringComparison.OrdinalIgnoreCase) < 0)
                {
                    // Successful responses without FAIL are returned as produced by the base port;
                    // only FAIL or unsuccessful results reach the simulation below.
                    return response;
                }

                // Otherwise, the response string includes the word fail -- if the reponse string is returned that was derived from
                // command processed by base class it is feasible the response string came from a placekeeper 
                //(e.g. a visa failure occured and we used placekeeper string but its is likely we were simulating Fail to have it fail later)
                // however, will override the "fail" with an OK later if we find out we are simulating fail;
            }

            // these commands require simulating in the event of a fail condition
            // List below is not exhaustive; Commands need to simulate here after we have handled fail aspects of response string
            // Since the response string may have been provided by the base, we need to check if any of those commands 
            // are required to fulfill the response
            // Command strings used with response strings that include fail and  Place Keepers are:
            // !TOPEN, !TCLOSE, !ROPEN, !RCLOSE, !FSTATUS

            if (commandToProcess.CommandString.StartsWith("!TCLOSE", StringComparison.CurrentCultureIgnoreCase))
            {
                // These drawer commands are handled after a FAIL so the simulated state still
                // changes.
                mTipsDrawerStatus = DrawerStatus.Closed;
            }
            else if (commandToProcess.CommandString.StartsWith("!ROPEN", StringComparison.CurrentCultureIgnoreCase))
            {
                mCompoundDrawerStatus = DrawerStatus.Open;
            }
            else if (commandToProcess.CommandString.StartsWith("!RCLOSE", StringComparison.CurrentCultureIgnoreCase))
            {
                mCompoundDrawerStatus = DrawerStatus.Closed;
            }
            else if (commandToProcess.CommandString.StartsWith("!FSTATUS", StringComparison.CurrentCultureIgnoreCase))
            {
                // internal simulation of fluidic status
                string tipsDrawerStatus = (mTipsDrawerStatus == DrawerStatus.Open) ? "OPEN" : "CLOSED";
                string reagentDrawerStatus = (mCompoundDrawerStatus == DrawerStatus.Open) ? "OPEN" : "CLOSED";
                string baseString = string.Format(
                        "OK\t\r\n>\r\n" +
                        "\r\n" +
                        "TIPS {0}\t\r\n" +
                        "REAGENT {1}\t\r\n", tipsDrawerStatus, reagentDrawerStatus);
                baseString = baseString + "IDLE\t\r\n" + 
                    "\r\n" +     // formerly known as cuvette/mode info "none"
                    ">";                                        
                
                // FSTATUS always answers success with the current drawer states, replacing
                // whatever the base produced.
                response = new SerialCommandResponse { ResponseString = baseString };
                response.CommandResult = CommunicationResult.Ok;
                return response;
            }

            // Default reply for everything below, including the listed commands that only need an
            // OK.
            SerialCommandResponse simulatorResponse = new SerialCommandResponse { ResponseString = "OK\n>\n" };
            simulatorResponse.CommandResult = CommunicationResult.Ok;

            // all cases should prepare a correct response for flex3
            // with the input of "command" which is command string sent.

            // first check if we can process the simulator internal commands
            if (CanProcessSimulatorInternalCommands(commandToProcess, ref simulatorResponse))
            {
                return simulatorResponse; // if yes return the simulator response
            }

            // Commands shorter than six characters cannot match the switch keys and just get OK.
            if (commandToProcess.CommandString.Length < 6)
            {
                return simulatorResponse;
            }

            // Only the first six characters are compared, so "!HEADCOUNT" also matches "!HEADC".
            switch (commandToProcess.CommandString.Substring(0, 6))
            {
                case "!TICKT":
                    {
                        // Description: This command includes Tick increment count for 200 microSecond
                        // Format command: !TICKT.
                        // Format response: OK >\n (TIckt Received) > (>  is for console)
                        simulatorResponse.ResponseString = "OK\n>\n36992595\n>\n";
                    }

                    break;
                case "!HEADC":
                    {
                        // Check to Determine Flex3 Head count
                        // response is a string which describes "8 or 16 Channel Head"
                        simulatorResponse.ResponseString = string.Format(
                            "OK\t\r\n>\r\n" +
                            "\r\n" +
                            "{0} Channel Head\r\n" +
                            "\r\n" +
                            ">", _mHeadCount);
                    }

                    break;
                case "!RECOV":
                    {
                        // Recovery clears the fluid fatal flag raised by @FLUIDFATAL.
                        _mFluidFatal = false;
                        break;
                    }

                case "!FLEXM":
                    {
                        break;
                    }

                case "!FLUID":
                    {
                        break;
                    }

                case "!FCLEA":
                    {
                        break;
                    }

                case "!LEAVE":
                    {
                        break;
                    }

                case "!RXPOS":
                    {
                        break;
                    }

                case "!RWELL":
                    {
                        break;
                    }

                case "!AWELL":
                    {
                        break;
                    }

                case "!TIPSC":
                    {
                        break;
                    }

                case "!AIRGA":
                    {
                        break;
                    }

                case "!EVENT":
                    {
                        break;
                    }
            }

            return simulatorResponse;
        }

        #endregion
        #region Simulator Initializer Commands

        /// <summary>
        /// internal simulation commands
        /// </summary>
        /// <param name="command">Represents the command to execute</param>
        /// <param name="response">Represents the simulator response</param>
        /// <returns>Return true if command processed correctly else return false.</returns>
        private bool CanProcessSimulatorInternalCommands(SerialCommandBase command, ref SerialCommandResponse response)
        {
            // "@HEADCOUNT16" also starts with "@HEADCOUNT1" but not "@HEADCOUNT8", so the order of
            // these checks is safe for both.
            if (command.CommandString.StartsWith("@HEADCOUNT8", StringComparison.CurrentCultureIgnoreCase))
            {
                _mHeadCount = 8;
                return true;
            }
            if (command.CommandString.StartsWith("@HEADCOUNT16", StringComparison.CurrentCultureIgnoreCase))
            {
                _mHeadCount = 16;
                return true;
            }
            if (command.CommandString.StartsWith("@PLATEPRESENT", StringComparison.CurrentCultureIgnoreCase))
            {
                _mPlatePresent = true;
                return true;
            }
            if (command.CommandString.StartsWith("@PLATEABSENT", StringComparison.CurrentCultureIgnoreCase))
            {
                _mPlatePresent = false;
                return true;
            }
            if (command.CommandString.StartsWith("@FLUIDFATAL", StringComparison.CurrentCultureIgnoreCase))
            {
                _mFluidFatal = true;
                return true;
            }

            // Help is accepted with or without the @ prefix.
            if (command.CommandString.StartsWith("@HELP", StringComparison.CurrentCultureIgnoreCase) ||
                command.CommandString.StartsWith("HELP", StringComparison.CurrentCultureIgnoreCase))
            {
                response.ResponseString = "List of internal simulation commands...\r\n" + 
                                          "\r\n" +
                                          "@[FAIL,TIMEOUT] command -- cause 'command' to fail or timeout.\r\n" +
                                          "@PATHCHECK [val900 val998] [c1,r1 c2,r2 ...] -- pathcheck vallues for listed wells\r\n" +
                                          "@PATHCHECK -- this clears the pathcheck substitution values\r\n" +
                                          "              applies to all wells if the list of wells is not provided\r\n" +
                                          "@WATERCONSTANT val900 val998 \r\n" +
                                          "@PATHCHECKCUVETTE val900 val998 \r\n" +
                                          "@CUVETTEREFREAD value \r\n" +
                                          "@TOFATAL nn -- where nn = # of status queries before we return a fatal status\r\n" +
                                          "@TEMP temp1 temp2 -- enter temp1-temp2 range to simulate temperature change during a read \r\n" +
                                          "@READERMODEL SPECTRAmax M2 -- changes name of simulated reader model from SPECTRAmax M5e \r\n" + 
                                          "@DATAPOINTS command -- sets the number of expected data points for the next read only \r\n" + 
                                          "@INIT, @HEADCOUNT8, @HEADCOUNT16, @PLATEPRESENT, @PLATEABSENT, @FLUIDFATAL \r\n";

                return true;
            }

            return false;
        }

        #endregion

        #region Simulated Responses

        /// <summary>
        /// Get Query Response for Reader Status
        /// </summary>
        /// <returns>String which prepares response which can be displayed on Console window</returns>
        protected override string GetReaderStatusResponse()
        {
            // this is the way we used to simulate not in read_ing
            if (mCountdownToFatalStarted)
            {
                // Each status query during a countdown brings the fatal status one step closer; it
                // is clamped at zero.
                mCountdownToFatalStatus--;
                if (mCountdownToFatalStatus <= 0)
                {
                    mCountdownToFatalStatus = 0;
                    mReaderStatus = ReaderStatus.Error;
                }
            }
            
            // While pipetting is simulated the reader always reports IDLE, whatever its real
            // state.
            string readerStatusToReturn = _mSimulateFluidicBeforeRead ? "IDLE" : GetReaderStatusString();

            // The Flex status reply carries drawer, reader, plate and fluidic lines plus an empty
            // trailing line.
            return "OK\t\r\n>\r\n" +
                GetDrawerStatusString() + "\r\n" +
                readerStatusToReturn + "\r\n" +
                GetPlateStatusString() + "\r\n" +  // always add for flex
                GetFluidicStatusString() + "\r\n" +       // add for flex
                "\r\n" +               // add for flex (was mode/cuvette info -- obsolete)
                ">";
        }

        /// <summary>
        /// Represents the current state of plate
        /// </summary>
        /// <returns>Returns string which specifies the plate status</returns>
        private string GetPlateStatusString()
        {
            string statusString = _mPlatePresent ? "PRESENT" : "ABSENT";
            return string.Format("PLATE {0}\t", statusString);
        }

        /// <summary>
        /// Represents the fluidic status 
        /// </summary>
        /// <returns>A string representing Fludic status</returns>
        /// <remarks>
        /// @FLUIDFATAL           -- when making this request, the simulated fluid status will return a fatal condition
        /// </remarks>
        private string GetFluidicStatusString()
        {
            // Each status query consumes one pipetting cycle; once they run out the simulation
            // switches itself off.
            if (_mSimulateFluidicBeforeRead && _mDoFluidicCyclesBeforeRead > 0)
            {
                _mDoFluidicCyclesBeforeRead--;
                return "FLUID PIPETTING\t";
            }

            _mSimulateFluidicBeforeRead = false;
            return string.Format("FLUID {0}\t", _mFluidFatal ? "FATAL" : "IDLE");
        }
        #endregion

        /// <summary>
        /// Get Data string for row and columns
        /// </summary>
        /// <param name="seriesIndex">Represents the series index</param>
        /// <param name="firstWellInSelectedRect">Represents the first well in selected rect</param>
        /// <param name="colIndex">Represents the column index</param>
        /// <param name="lastWellInSelectedRect">Represents the last well in length</param>
        /// <param name="valueProvider">This object is provided by the individual test class as implemented for the reader, since we don't always have access to Ex/Em/wavelength info</param>
        /// <param name="dataSetIndex">Represents kinetic index</param>
        /// <param name="isBValue">Represents B values if true else sample values</param>
        /// <returns>Returns the string response which simulate data report</returns>
        protected override string GetEachDataLine(
            int seriesIndex,
            RowColumnBase firstWellInSelectedRect,
            int colIndex,
            RowColumnBase lastWellInSelectedRect,
            SimulatedDataValueProvider valueProvider,
            int dataSetIndex,
            bool isBValue)
        {
            // Column labels are offset by the start column so the parser sees the same labels the
            // reader would send.
            string eachDataLine = (colIndex + mStartColumn) + (isBValue ? "B" : string.Empty) + ":";
            for (ushort row = (ushort)firstWellInSelectedRect.RowIndex; row <= lastWellInSelectedRect.RowIndex; row++)
            {
                string value = valueProvider(seriesIndex, colIndex, row, mReadType, mReadMode, dataSetIndex, isBValue);
                eachDataLine += ("\t" + value);
            }

            return eachDataLine;
        }

        /// <summary>
        /// Get data string for each time reads
        /// </summary>
        /// <param name="firstWellInSelectedRect">Represents the first well in selected rect</param>
        /// <param name="dataSetIndex">This holds the number of reads performed</param>
        /// <param name="colIndex">Represents the column index</param>
        /// <param name="lastWellInSelectedRect">Represents the last well in length</param>
        /// <param name="isBValue">Represents if time is B value</param>
        /// <param name="addedTime">Represents Addedtime</param>
        /// <returns>Returns the string response which simulate data report</returns>
        protected override string GetEachTimeDataLine(
            RowColumnBase firstWellInSelectedRect,
            int dataSetIndex,
            int colIndex,
            RowColumnBase lastWellInSelectedRect,
            bool isBValue,
            int addedTime)
        {
            string eachTimeLine = (colIndex + mStartColumn) + (isBValue ? "BT" : "T") + ":";
            for (ushort row = (ushort)firstWellInSelectedRect.RowIndex; row <= lastWellInSelectedRect.RowIndex; row++)
            {
                // Times are in ticks, 5000 per second, matching the parser's division; e.g.
                // dataset 2 with interval 3 and no added time is start + 30000.
                double time = mReadStartTick + ((dataSetIndex * mKineticInterval) + addedTime) * 5000d;
                eachTimeLine += "\t" + time;
            }

            return eachTimeLine;
        }

        /// <summary>
        /// Calls the KineticDataGenerator method
        /// </summary>
        /// <param name="rowIndex">Represents the rectIndex</param>
        /// <param name="columnIndex">Represents the column index</param>
        /// <param name="timeIndex">Represents the Timeindex</param>
        /// <param name="seriesIndex">Represents the series index</param>
        /// <param name="readMode">Represents the read mode</param>
        /// <returns>Returns double value</returns>
        protected override double GenerateKineticValue(int rowIndex, int columnIndex, int timeIndex, int seriesIndex, ReadMode readMode)
        {
            KineticDataGenerator dataGenerator;
            switch (readMode)
            {
                case ReadMode.Absorbance:
                    dataGenerator = new AbsorbanceKineticDataGenerator();
                    break;

                        // for flex case and fluorescence
                case ReadMode.Fluorescence:
                    dataGenerator = new FluorescenceKineticDataGenerator();
                    break;

                default:
                    dataGenerator = new KineticDataGenerator();
                    break;
            }

            // The strip start column is added so simulated values differ per physical column.
            int wellNumber = (rowIndex * TotalNumberOfColumns) + columnIndex + startCol;
            return dataGenerator.GetValue(wellNumber, timeIndex, seriesIndex);
        }

        #endregion
    }
}
