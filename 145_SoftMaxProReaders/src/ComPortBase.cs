using System;
using System.Diagnostics;
using System.IO.Ports;
using System.Threading;
using GALRARIX.DeviceInterface;

namespace SoftMaxPro.Readers
{
    /// <summary>
    /// A reader connection over a serial port: the port is opened on construction, a command is
    /// written by the derived class, and the reply is gathered from the port's DataReceived event
    /// until the derived class finds it complete or the command's timeout passes.
    /// </summary>
    public abstract class ComPortBase : Communication
    {
        /// <summary>
        /// Set by the port's event thread after each chunk has been read into the buffer.
        /// </summary>
        private readonly AutoResetEvent mDataReceivedEvent = new AutoResetEvent(false);

        /// <summary>
        /// Opens the port; throws IOException or UnauthorizedAccessException when the port is
        /// missing or in use.
        /// </summary>
        protected ComPortBase(string portName)
        {
            SerialPort = new SerialPort(portName);
            SerialPort.DataReceived += SerialPort_DataReceived;
            SerialPort.Open();
        }

        public override string Name
        {
            get { return SerialPort.PortName; }
        }

        public int BaudRate
        {
            get { return SerialPort.BaudRate; }
        }

        protected SerialPort SerialPort { get; private set; }

        /// <summary>
        /// The command being sent; its reply is being gathered.
        /// </summary>
        protected SerialCommandBase CommandToSend { get; private set; }

        protected int SerialPortBytesToRead
        {
            get { return SerialPort.BytesToRead; }
        }

        #region Members of the derived port

        protected abstract object BufferDataLockObject { get; }

        /// <summary>
        /// Writes the command; returns true when a reply is to be read.
        /// </summary>
        protected abstract bool SendCommandToPort(string commandString);

        protected abstract void ReadDataIntoBuffer();

        protected abstract bool TerminatingConditionsMet();

        protected abstract SerialCommandResponse CreateDataReceivedResponse();

        protected abstract SerialCommandResponse CreateTimeoutCommandResponse();

        protected abstract SerialCommandResponse CreateLastSendResponse();

        protected abstract void ClearResponseDataBuffer();

        #endregion

        /// <summary>
        /// A port is valid when it can be opened now.
        /// </summary>
        public static bool IsComPortValid(string portName)
        {
            using (var port = new SerialPort(portName))
            {
                try
                {
                    port.Open();
                }
                catch (UnauthorizedAccessException)
                {
                    return false;
                }
                return port.IsOpen;
            }
        }

        public bool SetBaudRate(int baudRate)
        {
            SerialPort.BaudRate = baudRate;
            return SerialPort.BaudRate == baudRate;
        }

        protected void FlushSerialPortBuffer()
        {
            SerialPort.DiscardInBuffer();
            SerialPort.DiscardOutBuffer();
        }

        /// <summary>
        /// Sends a SerialCommandBase and waits for its reply. A CommandTimeout below zero sets no
        /// limit on the whole reply; with ReadUntilEndOfData each chunk must follow the one before
        /// within EndOfDataTimeout.
        /// </summary>
        public override CommunicationResponse SendCommand(object command)
        {
            CommandToSend = (SerialCommandBase)command;
            FlushSerialPortBuffer();
            ClearResponseDataBuffer();
            mDataReceivedEvent.Reset();

            if (!SendCommandToPort(CommandToSend.CommandString))
            {
                return CreateLastSendResponse();
            }

            var elapsed = Stopwatch.StartNew();
            while (!TerminatingConditionsMet())
            {
                int wait;
                if (CommandToSend.ReadUntilEndOfData)
                {
                    wait = CommandToSend.EndOfDataTimeout;
                }
                else if (CommandToSend.CommandTimeout < 0)
                {
                    wait = Timeout.Infinite;
                }
                else
                {
                    wait = Math.Max(0, CommandToSend.CommandTimeout - (int)elapsed.ElapsedMilliseconds);
                }

                if (!mDataReceivedEvent.WaitOne(wait) && !TerminatingConditionsMet())
                {
                    return CreateTimeoutCommandResponse();
                }
            }

            return CreateDataReceivedResponse();
        }

        private void SerialPort_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            ReadDataIntoBuffer();
            mDataReceivedEvent.Set();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                SerialPort.DataReceived -= SerialPort_DataReceived;
                SerialPort.Dispose();
                mDataReceivedEvent.Close();
            }
        }
    }
}
