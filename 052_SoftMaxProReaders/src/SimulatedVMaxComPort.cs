using System;
using System.Collections.Generic;
using System.Globalization;
using GALRARIX.DeviceInterface;

namespace SoftMaxPro.Readers
{
    /// <summary>
    /// Represents Vmax serial port.
    /// </summary>
    public class SimulatedVMaxComPort : SimulatedMaxlineComPort
    {
        /// <summary>
        /// The current index in a custom data set being returned.
        /// </summary>
        private int mCurrentDataIndex;

        /// <summary>
        /// A mapping of commands and pre-canned success responses to
        /// those commands.
        /// </summary>
        private Dictionary<string, SerialCommandResponse> mCannedResponses;

        /// <summary>
        /// Initializes a new instance of the SimulatedVMaxComPort class.
        /// </summary>
        public SimulatedVMaxComPort()
        {
            ReaderModel = "Vmax";
            NumberOfRows = 8;
            TotalNumberOfColumns = 12;
            // The canned table must be built before the first SendCommand call, which indexes it
            // without a null check.
            ConstructCannedResponses();
        }

        /// <summary>
        /// Sets whether command logging will be enabled or not.
        /// </summary>
        /// <param name="value">True if command logging should be enabled;
        /// false otherwise.</param>
        public override void SetCommandLogging(bool value)
        {
            base.SetCommandLogging(value);

            // The buffer is emptied on every call, whether logging is being turned on or off, so
            // each session starts with no earlier commands.
            if (CommandBuffer.Length > 0)
            {
                CommandBuffer.Remove(0, CommandBuffer.Length);
            }
        }

        /// <summary>
        /// SendCommand is a method that returns CommunicationResponse.
        /// </summary>
        /// <param name="command">It is of type object.</param>
        /// <returns>returns CommunicationResponse.</returns>
        public override CommunicationResponse SendCommand(object command)
        {
            Series1ReaderCommand readerCommand = command as Series1ReaderCommand;
            // Any object that is not a Series1ReaderCommand gets CanceledReadMode with no response
            // data.
            if (readerCommand == null)
            {
                // Mimic a communication error caused by a non-ReaderCommand.
                return new SerialCommandResponse
                {
                    CommandResult = CommunicationResult.NotOk
                };
            }

            // Uppercasing makes the dictionary lookup and the ordinal comparisons below
            // case-insensitive for callers.
            string cmdString = readerCommand.CommandString.ToUpper(CultureInfo.InvariantCulture);

            if (EnableReadCommandsLogging && ReceivingReadCommands && 
                !cmdString.Equals("LCL", StringComparison.CurrentCultureIgnoreCase))
            {
                // The buffer records the caller's original text with surrounding whitespace
                // trimmed, not the uppercased form. LCL is never recorded here.
                CommandBuffer.AppendLine(readerCommand.CommandString.Trim());
            }

            if (EnableReadCommandsLogging && 
                cmdString.Equals("RMT", StringComparison.CurrentCultureIgnoreCase))
            {
                // Logging starts with RMT itself. ReceivingReadCommands is set only after the
                // check above, so the RMT that turns logging on is appended only here.
                CommandBuffer.AppendLine(cmdString);
                ReceivingReadCommands = true;
            }

            // Canned replies are checked before read handling. A read command added to this
            // dictionary would stop returning generated data. A null entry falls through to the
            // handling below.
            if (mCannedResponses.ContainsKey(cmdString))
            {
                SerialCommandResponse comResponse = mCannedResponses[cmdString];
                if (comResponse != null)
                {
                    if (cmdString.Equals("\r") && readerCommand.ExpectedDataLength == 1)
                    {
                        // This changes the shared dictionary instance, not a copy. The Success
                        // result therefore stays on the "\r" reply for every later "\r" command,
                        // whatever its expected length.
                        comResponse.CommandResult = CommunicationResult.Ok;
                    }

                    return comResponse;
                }
            }

            short[] responseValues;
            Series1SerialCommandResponse response;

            response = new Series1SerialCommandResponse
            {
                CommandResult = CommunicationResult.Ok
            };
            // RDP and RNE return endpoint data and always restart at data set 0. STK and RDR start
            // a kinetic run at set 0. NXK and RNR move to the next kinetic set.
            if (cmdString == "RDP" || 
                cmdString == "RNE" ||
                cmdString == "STK" ||
                cmdString == "NXK" || 
                cmdString == "RDR" ||
                cmdString == "RNR")
            {
                SimulatedSeries1DataValueProvider generator;
                if (cmdString == "RDP" || 
                    cmdString == "RNE")
                {
                    generator = GenerateSeries1EndpointValue;

                    // Reset the current data index to 0.
                    mCurrentDataIndex = 0;
                }
                else
                {
                    generator = GenerateSeries1KineticValue;
                    if (cmdString == "STK" ||
                        cmdString == "RDR")
                    {
                        // Reset the current data index to 0.
                        mCurrentDataIndex = 0;
                    }
                    else
                    {
                        // Increment the current data index.
                        mCurrentDataIndex++;
                    }
                }

                responseValues = GetSimulatedData(generator, mCurrentDataIndex);
                response.ResponseBytes = GetVMaxByteArrayFromInt16Array(responseValues);
                // The response buffer keeps its first four bytes free for this header: the three
                // command letters, then a zero terminator. Every command that reaches this point
                // is exactly three characters long, so the indexing is in range.
                response.ResponseBytes[0] = (byte)cmdString[0];
                response.ResponseBytes[1] = (byte)cmdString[1];
                response.ResponseBytes[2] = (byte)cmdString[2];
                response.ResponseBytes[3] = 0; // Terminator.
            }
            else if (cmdString.StartsWith("SWV", StringComparison.OrdinalIgnoreCase))
            {
                response.ResponseString = string.Empty;
                response.CommandResult = CommunicationResult.Ok;
            }
            else if (cmdString.StartsWith("DWV", StringComparison.OrdinalIgnoreCase))
            {
                response.ResponseString = string.Empty;
                response.CommandResult = CommunicationResult.Ok;
            }
            else
            {
                // Any command that is not canned, not a read command, and not SWV or DWV is
                // reported as an Error.
                response.ResponseString = string.Empty;
                response.CommandResult = CommunicationResult.NotOk;
            }

            return response;
        }

        /// <summary>
        /// GetSimulatedData is a method that returns short[].
        /// </summary>
        /// <param name="valueProvider">It is of type SimulatedSeries1DataValueProvider.</param>
        /// <param name="dataSetIndex">It is of type int.</param>
        /// <returns>returns short[].</returns>
        private short[] GetSimulatedData(SimulatedSeries1DataValueProvider valueProvider, int dataSetIndex)
        {
            short[] data = new short[96];
            // The loop bounds are fixed at 8 by 12 and the array at 96, while the index uses
            // TotalNumberOfColumns. These must stay equal to the 12 set in the constructor, or
            // wells will overlap or overrun the array.
            for (int rowIndex = 0; rowIndex < 8; rowIndex++)
            {
                for (int colIndex = 0; colIndex < 12; colIndex++)
                {
                    int dataIndex = (rowIndex * TotalNumberOfColumns) + colIndex;
                    data[dataIndex] = valueProvider(colIndex, rowIndex, dataSetIndex);
                }
            }

            return data;
        }

        /// <summary>
        /// GenerateSeries1KineticValue is a method that returns short.
        /// </summary>
        /// <param name="colIndex">It is of type int.</param>
        /// <param name="rowIndex">It is of type int.</param>
        /// <param name="dataSetIndex">It is of type int.</param>
        /// <returns>returns short.</returns>
        protected virtual short GenerateSeries1KineticValue(
            int colIndex,
            int rowIndex,
            int dataSetIndex)
        {
            // A new generator is built for every well. Any state it holds does not carry over
            // between wells or calls.
            Series1AbsorbanceKineticDataGenerator generator = new Series1AbsorbanceKineticDataGenerator();
            // The Abs value is scaled to thousandths and truncated toward zero when cast. For
            // example, 1.2345 Abs becomes 1234.
            double returnValue = generator.GetValue(rowIndex, colIndex, dataSetIndex, 0) * 1000;
            
            return (short)returnValue;
        }

        /// <summary>
        /// GenerateSeries1EndpointValue is a method that returns short.
        /// </summary>
        /// <param name="colIndex">It is of type int.</param>
        /// <param name="rowIndex">It is of type int.</param>
        /// <param name="dataSetIndex">It is of type int.</param>
        /// <returns>returns short.</returns>
        protected virtual short GenerateSeries1EndpointValue(
            int colIndex, 
            int rowIndex, 
            int dataSetIndex)
        {
            // The value is the one-based well number divided by 100, in thousandths of Abs,
            // truncated to short. Well A1 (0,0) gives about 10, and well H12 (7,11), number 96,
            // gives about 960.
            return (short)(((((rowIndex * TotalNumberOfColumns) + colIndex) + 1) / 100d) * 1000);
        }

        /// <summary>
        /// GetVMaxByteArrayFromInt16Array is a method that returns byte[].
        /// </summary>
        /// <param name="values">It is of type short[].</param>
        /// <returns>returns byte[].</returns>
        private static byte[] GetVMaxByteArrayFromInt16Array(short[] values)
        {
            const int BytesUsed = 2;
            // The array holds two bytes per value plus a four-byte header. For example, 96 values
            // give 196 bytes.
            int totalBytesToGenerate = (values.Length * BytesUsed) + 4;
            byte[] result = new byte[totalBytesToGenerate];

            for (int i = 0; i < values.Length; i++)
            {
                // Data starts at byte 4, after the header; value i goes to bytes 4+2i and 5+2i.
                // The low byte comes first and the high byte second, so -1 (0xFFFF) is written as
                // FF FF.
                int dataOffset = (i + 2) * 2;
                result[dataOffset] = (byte)(values[i] & 0x00FF);
                result[dataOffset + 1] = (byte)(values[i] >> 8 & 0x00FF);
            }

            return result;
        }

        /// <summary>
        /// Constructs the cached responses dictionary for simulations.
        /// During SendCommand() in the simulator, the command is compared
        /// to the dictionary keys.  If there is a match, the Value is
        /// returned and commands are not specifically evaluated.
        /// </summary> 
        private void ConstructCannedResponses()
        {
            mCannedResponses = new Dictionary<string, SerialCommandResponse>();

            mCannedResponses.Add(
                "OPN",
                new Series1SerialCommandResponse
                {
                    ResponseString = "",
                    CommandResult = CommunicationResult.Ok
                });

            mCannedResponses.Add(
                "CLS",
                new Series1SerialCommandResponse
                {
                    ResponseString = "",
                    CommandResult = CommunicationResult.Ok
                });

            mCannedResponses.Add(
                "RMT",
                new Series1SerialCommandResponse
                {
                    ResponseString = "",
                    CommandResult = CommunicationResult.Ok
                });

            mCannedResponses.Add(
                "LCL",
                new Series1SerialCommandResponse
                {
                    ResponseString = "",
                    CommandResult = CommunicationResult.Ok
                });

            mCannedResponses.Add(
                "SHK",
                new Series1SerialCommandResponse
                {
                    ResponseString = "",
                    CommandResult = CommunicationResult.Ok
                });

            mCannedResponses.Add(
                "DSH",
                new Series1SerialCommandResponse
                {
                    ResponseString = "",
                    CommandResult = CommunicationResult.Ok
                });

            mCannedResponses.Add(
                "STS",
                new Series1SerialCommandResponse
                {
                    ResponseString = "",
                    CommandResult = CommunicationResult.NotOk
                });

            mCannedResponses.Add(
                "TMP",
                new Series1SerialCommandResponse
                {
                    ResponseString = "",
                    CommandResult = CommunicationResult.NotOk
                });

            mCannedResponses.Add(
                "RDT", 
                new Series1SerialCommandResponse
                {
                    ResponseString = "",
                    CommandResult = CommunicationResult.NotOk    // won't find active cache file to read
                });

            mCannedResponses.Add(
                "RDS", 
                new Series1SerialCommandResponse
                {
                    ResponseString = "",
                    CommandResult = CommunicationResult.NotOk    // won't find active cache file to read
                });

            mCannedResponses.Add(
                "CON",
                new Series1SerialCommandResponse
                {
                    ResponseString = "",
                    CommandResult = CommunicationResult.NotOk
                });

            mCannedResponses.Add(
                "CFF",
                new Series1SerialCommandResponse
                {
                    ResponseString = "",
                    CommandResult = CommunicationResult.NotOk
                });

            mCannedResponses.Add(
                "SKO3",
                new Series1SerialCommandResponse
                {
                    ResponseString = "",
                    CommandResult = CommunicationResult.Ok
                });

            mCannedResponses.Add(
                "VER",
                new Series1SerialCommandResponse
                {
                    ResponseString = "VE23\r\n",   // Mimic a response with a terminator.
                    CommandResult = CommunicationResult.NotOk
                });

            // This reply deliberately reports Error with a failed echo and carries four reset
            // bytes.
            mCannedResponses.Add(
                "!",
                new Series1SerialCommandResponse
                {
                    ResponseString = "23\r\n",   // Mimic a response with a terminator.
                    CommandResult = CommunicationResult.NotOk,
                    ResponseBytes = new byte[] { 0x01, 0x02, 0x03, 0x04 },  // Mimic a reader reset.
                    IsCommandEchoSuccessful = false
                });

            // Keys are compared with the uppercased command string, so every key must be stored in
            // uppercase to be reachable.
            mCannedResponses.Add(
                "\r\r\r",
                new Series1SerialCommandResponse
                {
                    ResponseString = "",
                    CommandResult = CommunicationResult.Ok
                });

            mCannedResponses.Add(
                "\r",
                new Series1SerialCommandResponse
                {
                    ResponseString = "\r",
                    CommandResult = CommunicationResult.Ok,
                    ResponseBytes = new byte[] { 0x0d }
                });
        }
    }
}
