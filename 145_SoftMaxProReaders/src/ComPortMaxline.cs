/*
 * Sends Maxline commands over a serial port and gathers the reply text. ReadDataIntoBuffer appends
 * each incoming chunk to a buffer and adds up the terminator characters it contains.
 * TerminatingConditionsMet compares that count with the current command's
 * NumberOfTerminatingCharacters. The response builders hand back the buffered text only once that
 * target is reached, and otherwise return empty text. ClearResponseDataBuffer resets the buffer
 * and the count together before the next exchange.
 */
using System;
using System.Text;
using System.IO.Ports;
using GALRARIX.DeviceInterface;

namespace SoftMaxPro.Readers
{
    /// <summary>
    /// Extends the ComPortBase class to add additional capabilities needed for Maxline
    /// </summary>
    public class ComPortMaxline : ComPortBase
    {
        #region Constructor
        /// <summary>
        /// Terminator characters seen since the last clear, summed across reads.
        /// </summary>
        private int mTerminatorsReceived;
        private StringBuilder mDataBuffer;

        /// <inheritdoc />
        public ComPortMaxline(string portName)
            : base(portName)
        {
            this.mDataBuffer = new StringBuilder();
        }

        #endregion

        #region Overloads from Base class

        /// <inheritdoc />
        protected override Object BufferDataLockObject
        {
            get { return this.mDataBuffer; }
        }

       /// <inheritdoc />
        protected override bool SendCommandToPort(string commandString)
        {
            // WriteLine adds the port's NewLine to the command, and the method returns true
            // whenever the write does not throw.
            this.SerialPort.WriteLine(commandString);
            return true;
        }
        /// <inheritdoc />
        protected override void ReadDataIntoBuffer()
        {
            lock (this.BufferDataLockObject)
            {
                // ReadExisting returns whatever has arrived so far without waiting, so one chunk
                // may hold part of a reply or several terminators; this is why the count is added
                // to rather than replaced.
                string input = this.SerialPort.ReadExisting();

                //Add to internal data storage
                this.mDataBuffer.Append(input);

                //Increment the number of data elements
                this.mTerminatorsReceived += CountNumberOfInstancesOfCharacters(input, CommandToSend.TerminatingCharacter());
            }
       }

        /// <inheritdoc />
        protected override bool TerminatingConditionsMet()
        {
            lock (this.BufferDataLockObject)
            {
                // The condition is met once the count reaches or passes the target, so extra
                // terminators still count as done.
                return this.mTerminatorsReceived >= this.CommandToSend.NumberOfTerminatingCharacters;
            }
        }

        /// <inheritdoc />
        protected override SerialCommandResponse CreateDataReceivedResponse()
        {
            var response = new SerialCommandResponse { ResponseString = this.GetResponse() };
            response.CommandResult = CommunicationResult.Ok;
            return response;
        }

        /// <inheritdoc />
        protected override SerialCommandResponse CreateTimeoutCommandResponse()
        {
            // On timeout GetResponse still returns empty text unless every expected terminator
            // arrived, so a partial reply is not passed on.
            var response = new SerialCommandResponse { ResponseString = this.GetResponse() };
            response.CommandResult = CommunicationResult.Timeout;
            return response;
        }

        /// <inheritdoc />
        protected override SerialCommandResponse CreateLastSendResponse()
        {
            // After the last send no reply text is carried, but the result is still Ok.
            var response = new SerialCommandResponse { ResponseString = string.Empty };
            response.CommandResult = CommunicationResult.Ok;
            return response;
        }

        /// <inheritdoc />
        protected override void ClearResponseDataBuffer()
        {
            lock (this.BufferDataLockObject)
            {
                // The count and the buffer are reset together so the count always matches what the
                // buffer holds.
                this.mTerminatorsReceived = 0;
                this.mDataBuffer = new StringBuilder();
            }
        }
        
        #endregion

        #region private supporting methods

        /// <summary>
        /// Get a response based on the current reporting type
        /// </summary>
        private string GetResponse()
        {
            var response = string.Empty;

            // Without a current command there is no terminator target, so the reply is empty.
            if (this.CommandToSend == null)
            {
                return response;
            }

            // For example, if two terminators are expected and only one has arrived, the result is
            // an empty string.
            if (this.mTerminatorsReceived >= this.CommandToSend.NumberOfTerminatingCharacters)
            {
                response = this.mDataBuffer.ToString();
            }

            return response;
        }

        /// <summary>
        /// Counts all instances in the string of occurrences of all characters 
        /// </summary>
        /// <param name="str">The string to search</param>
        /// <param name="characters">The characters to count instances for</param>
        /// <returns>The number of instances found</returns>
        private static int CountNumberOfInstancesOfCharacters(string str, char[] characters)
        {
            var retVal = 0;

            // Each character is checked against every entry in characters, so a character listed
            // twice counts twice; for example, "a;b;" with { ';' } gives 2.
            foreach (var currChar in str)
            {
                foreach (var instance in characters)
                {
                    if (currChar == instance)
                    {
                        retVal++;
                    }
                }
            }

            return retVal;
        }
        #endregion
    }
}
