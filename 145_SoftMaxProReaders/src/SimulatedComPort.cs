/*
 * Simulates a serial reader connection by answering each command string with a fixed or
 * state-based text reply instead of talking to hardware. SendCommand is the single entry point: it
 * reads the command text, picks a reply by exact string match and updates simulated state such as
 * the drawer status. The drawer, status, queue, transfer and well-scan strings are kept in fields,
 * so a later !STATUS reflects an earlier !OPEN or !CLOSE. Every reply is marked
 * CommunicationResult.Ok, including replies to unknown commands.
 */
using System;
using System.Globalization;
using GALRARIX.DeviceInterface;

namespace SoftMaxPro.Readers
{
    /// <summary>
    /// SimulatedComPort is a stub implementation of the Communication class. 
    /// </summary>
    public class SimulatedComPort : Communication
    {
        private string mName;

        /// <summary>
        /// Temperature reported in response to a TEMP command
        /// </summary>
        protected double CurrentTemperature { get; set; }

        /// <summary>
        /// The reader model simulated; Options- SPECTRAmax Plus 384, SPECTRAmax M5, SPECTRAmax M5e, SPECTRAmax M2e
        /// </summary>
        private string mReaderModel = "SPECTRAmax M5e";

        /// <summary>
        /// The Reader's firmware version string
        /// </summary>
        private string mFirmware = Properties.Resources.Simulator;

        /// <summary>
        /// String representing the state of the drawer open status question
        /// </summary>
        private string mDrawerStatus = "CLOSED";

        /// <summary>
        /// String representing the status describing what the reader is doing
        /// </summary>
        private string mStatusResponse = "IDLE";

        /// <summary>
        /// String representing the queue index for the reader
        /// </summary>
        private string mQueueResponse = ">\n>\n0";

        /// <summary>
        /// String representing the status of the read result transfer
        /// </summary>
        private string mTranfserResponse = string.Empty;

        /// <summary>
        /// String representing the well scan mode
        /// </summary>
        private string mWellScanMode = "on";

        public SimulatedComPort()
        {
            // The !OPTION reply reports MockFirmware, not the Firmware property.
            MockFirmware = "Firmware";
            // Reported by !TEMP; a value of 35 formats as "35" in each of the three fields.
            CurrentTemperature = 35;
            mName = "Simulation";
        }

        public override string Name
        {
            get { return mName; }
        }

        public string Firmware
        {
            get { return mFirmware; }
            protected set { mFirmware = value; }
        }

        public string ReaderModel
        {
            get { return mReaderModel; }
            protected set { mReaderModel = value; }
        }

        public string MockFirmware { get; set; }

        /// <summary>
        /// Handles the sending of a command to the reader
        /// </summary>
        /// <param name="command">command to send</param>
        /// <returns>response to the command sent</returns>
        public override CommunicationResponse SendCommand(object command)
        {
            // The command must be a SerialCommandBase, because its CommandString is read directly
            // on the next lines.
            var commandHandlerArgs = command as SerialCommandBase;
            // The reply starts empty, so cases that set no text, such as !OPEN and "!", return an
            // empty string.
            var response = new SerialCommandResponse { ResponseString = string.Empty };
            var commandEcho = commandHandlerArgs.CommandString;

            // Matching is exact and case-sensitive. A command with arguments goes to the default
            // branch unless its full text, like "REFERENCE 200 1000", is listed as a case.
            switch (commandEcho)
            {
                case "!ERROR COUNT":
                    {
                        response.ResponseString = "OK\t\r\n>\r\n0\r\n>";
                        break;
                    }
                case "!OPTION":
                    {
                        // The reader model is on the third newline-separated line of the reply and
                        // MockFirmware is on the sixth.
                        response.ResponseString = "Junk \n Junk \n" + mReaderModel + "\n Junk \n Junk \n" + MockFirmware;
                        break;
                    }
                case "!STATUS":
                    {
                        // The drawer state is on the third line and the activity status on the
                        // fourth, so a prior !OPEN or !CLOSE changes what this returns.
                        response.ResponseString = "OK\n>\n" + mDrawerStatus + "\n" + mStatusResponse;
                        break;
                    }
                case "!QUEUE":
                    {
                        response.ResponseString = mQueueResponse;
                        break;
                    }
                case "!TRANSFER":
                    {
                        response.ResponseString = mTranfserResponse;
                        break;
                    }
                case "!OPEN":
                    {
                        // Changes the drawer state but returns no text, unlike !CLOSE.
                        mDrawerStatus = "OPENED";
                        break;
                    }
                case "!CLOSE":
                    {
                        response.ResponseString = "OK\n>\n";
                        mDrawerStatus = "CLOSED";
                        break;
                    }
                // These commands are only acknowledged; none of them changes simulated state.
                case "INIT PLATECAL":
                case "REFERENCE 200 1000":
                case "!AIR_CAL":
                case "!CLEAR DATA":
                case "!READ":
                case "!CANCEL":
                case "!SHAKE NOW":
                case "!SHAKE STOP":
                    {
                        response.ResponseString = "OK\n>\n";
                        break;
                    }
                case "!TEMP":
                    {
                        // The temperature is repeated in three tab-separated fields and formatted
                        // with the invariant culture, so 35.5 stays "35.5" in any locale.
                        response.ResponseString = string.Format(CultureInfo.InvariantCulture,
                            "OK\t\r\n>\r\n{0}\t {0}\t {0}\r\n>", CurrentTemperature);
                        break;
                    }
                case "!WELLSCANMODE":
                    {
                        response.ResponseString = string.Format(CultureInfo.InvariantCulture,
                            "OK\t\r\n>\r\n{0}\r\n>", mWellScanMode);
                        break;
                    }
                case "!":
                    {
                        break;
                    }
                default:
                    {
                        response.ResponseString = "Unknown command";
                        var commandName = commandHandlerArgs.CommandString;
                        // Splits at the first space: "!USER_NUMBER 1" gives the name
                        // "!USER_NUMBER" and the argument " 1", whose spaces are stripped below.
                        var spaceIndex = commandName.IndexOf(" ", StringComparison.OrdinalIgnoreCase);
                        var commandArgument = string.Empty;
                        if (spaceIndex != -1)
                        {
                            commandArgument = commandHandlerArgs.CommandString.Substring(spaceIndex);
                            commandName = commandName.Remove(spaceIndex);
                        }
                        if (commandName == "!USER_NUMBER")
                        {
                            response.ResponseString = "OK\n>\n";
                            commandArgument = commandArgument.Replace(" ", "");
                            // Only the arguments 0 and 1 get a number appended; any other argument
                            // gets just the acknowledgement.
                            if (commandArgument.Equals("0") || commandArgument.Equals("1"))
                            {
                                // Packs the current date as month*1000000 + day*10000 + year. For
                                // example, month 3 and day 7 give 3,070,000 plus the four-digit
                                // year.
                                var userNumber = DateTime.Now.Year;
                                userNumber += DateTime.Now.Day * 10000;
                                userNumber += DateTime.Now.Month * 1000000;
                                response.ResponseString += userNumber.ToString(CultureInfo.InvariantCulture) + "\r\n>";
                            }
                        }
                        break;
                    }
            }
            // Set on every branch, so the result code cannot tell an unknown command apart from a
            // known one; only the "Unknown command" text shows it.
            response.CommandResult = CommunicationResult.Ok;

            return response;
        }
    }
}
