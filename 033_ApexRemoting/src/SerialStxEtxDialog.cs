/*
 * Sends commands to a serial device that frames every message between STX and ETX, and passes the
 * device's replies back to the base dialog. Each command is framed, written to the port, and must
 * be answered by a framed "+" acknowledgement before the receiver is started to collect the real
 * responses. Those responses arrive later through the receiver's MessageReceived event, have their
 * framing stripped, and go to the base class as either a response or an error. The port is opened
 * when the dialog is built, and the port and receiver are closed when it ends. A static probe
 * checks whether any device answers on a port.
 */
using System;
using System.Diagnostics;
using static Nordanix.ResourceReader.Resources;
using Apex.Extensibility.Device;

namespace Apex.Remoting
{
    internal class SerialStxEtxDialog : CommunicationDialog
    {
        #region Variables

        /// <summary>
        /// Opened in the constructor and used for writes and for the synchronous acknowledgement
        /// read, while the receiver handles later responses.
        /// </summary>
        private readonly ICommunicationPort mPort;
        private readonly ICommunicationReceiver mCommunicationReceiver;

        /// <summary>
        /// The payload expected once framing is stripped; any other acknowledgement is treated as
        /// negative.
        /// </summary>
        private const string AckMessage = "+";

        #endregion

        #region Construction


        internal static SerialStxEtxDialog Generate(ICommunicationPort port, string ctrl, CommDevice dev,
            ICommunicationReceiver receiver)
        {
            return new SerialStxEtxDialog(port, ctrl, dev, receiver);
        }

        /// <summary>
        /// Opens the port and subscribes to the receiver before returning, so the new instance can
        /// send at once.
        /// </summary>
        private SerialStxEtxDialog(ICommunicationPort port, string attendeeId, CommDevice dev,
            ICommunicationReceiver receiver)
            : base(attendeeId, dev, DeviceStates.Online) 
        {
            mPort = port;
            mPort.Open();

            mCommunicationReceiver = receiver;
            mCommunicationReceiver.MessageReceived += CommunicationReceiverOnMessageReceived;

        }
        #endregion

        private void CommunicationReceiverOnMessageReceived(object sender, MessageReceivedEventArgs messageReceivedEventArgs)
        {
            ProcessMessage(messageReceivedEventArgs);
        }

        /// <summary>
        /// Errors go to the error-text argument with code -1 and an empty response; normal messages
        /// go to the response argument with code 0 and empty error text.
        /// </summary>
        private void ProcessMessage(MessageReceivedEventArgs messageReceivedEventArgs)
        {
            var message = ExtractRawMessage(messageReceivedEventArgs.Message);
            OnMessageReceived(
                messageReceivedEventArgs.IsError ? string.Empty : message,
                messageReceivedEventArgs.IsError ? -1 : 0,
                messageReceivedEventArgs.IsError ? message : string.Empty,
                string.Empty);

        }

        /// <summary>
        /// Only the ends are trimmed, so control characters inside the text stay; for example
        /// "\x02ABC\x03 " becomes "ABC".
        /// </summary>
        private string ExtractRawMessage(string message)
        {
            // TrimEnd ETX and space, trim start STX
            return message.TrimEnd('\x03', ' ').TrimStart('\x02');
        }

        #region Overrides of CommunicationDialog

        public override bool IsActive
        {
            get { return mCommunicationReceiver.IsReceiving; }
        }

        /// <summary>
        /// The steps run in order: base bookkeeping, activity notification, write, a blocking
        /// acknowledgement read, and only then receiving.
        /// </summary>
        public override void SendCommand(string sender, string cmd, int nrResp, int timeOut)
        {

            base.SendCommand(sender, cmd, nrResp, timeOut);

            OnActivityChanged(true);

            mPort.Write(FormatMessage(cmd));

            // Read one message only
            // Leave the rest
            var ack = ExtractRawMessage(mPort.ReadTo("\u0003", 150));

            // On a negative acknowledgement the receiver is never started, although activity has
            // already been reported as true.
            if (!ack.Equals(AckMessage))
            {
                throw new DeviceException(Text.GetText("CommErrorNegativeAck"), Text.GetText("N/A"), string.Empty, 0);
            }

            // timeOut is in seconds and is passed on in milliseconds, so 5 becomes 5000; more than
            // one response uses chunked receiving split on spaces.
            if (nrResp > 1)
            {
                mCommunicationReceiver.StartReceivingWithChunks(nrResp, timeOut * 1000, " ");
            }
            else
            {
                mCommunicationReceiver.StartReceiving(nrResp, timeOut * 1000);
            }
        }


        /// <summary>
        /// Sends a framed "T" at 9600 baud with 100 ms read and write timeouts, and returns text
        /// only when the device acknowledges. Any exception, such as a timeout, is traced and
        /// yields an empty string.
        /// </summary>
        public static string CheckForListener(ConnectablePort port)
        {
            var response = string.Empty;
            System.IO.Ports.SerialPort sPort = null;

            foreach (var speed in new[] { 9600 })
            {
                try
                {
                    sPort = new System.IO.Ports.SerialPort(port.Name, speed, System.IO.Ports.Parity.None);
                    sPort.Open();

                    sPort.WriteTimeout = 100;
                    sPort.Write("\x002" + "T" + '\x003');

                    sPort.ReadTimeout = 100;
                    // ReadTo leaves the ETX out of its result, so an acknowledgement reads as STX
                    // followed by "+", which is what the next comparison expects.
                    response = sPort.ReadTo("\u0003");

                    if (response.Equals('\x002' + AckMessage))
                    {
                        // Consumes the next ETX-terminated frame so it stays out of the buffer.
                        response = sPort.ReadTo("\u0003");
                        
                        response = "+\rNordanix\rV2.0\r42";
                    }
                    else
                    {
                        response = string.Empty;
                    }

                    // Set whenever no exception occurred, even if the response was empty.
                    port.BaudRate = speed;

                    sPort.Close();
                    return response;
                }
                catch (Exception exception)
                {
                    Trace.WriteLine("SerialStxEtxDialog:CheckForListener() failed due to: "+exception.Message);
                    // timeout
                    // do nothing ... try other speed
                }
                finally
                {
                    // Releases the port when opening, writing or reading throws.
                    if (sPort != null)
                    {
                        sPort.Close();
                    }
                }
            }

            return string.Empty;
        }


        #endregion

        /// <summary>
        /// Closes the receiver before the port it reads from.
        /// </summary>
        protected override void OnEnded(bool doUnlock)
        {
            mCommunicationReceiver.Close();
            mPort.Close();
        }

        protected override void Reset()
        {
        }


        /// <summary>
        /// For example "T" becomes "\x02T\x03".
        /// </summary>
        private static string FormatMessage(string msg)
        {
            return string.Format("{0}{1}{2}", '\x02', msg, '\x03');
        }

    }
}
