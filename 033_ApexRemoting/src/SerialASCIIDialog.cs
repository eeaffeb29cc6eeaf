using System;
using System.Diagnostics;
using System.IO.Ports;
using System.Text;

namespace Apex.Remoting
{
    /// <summary>
    /// Dialog with an instrument that speaks plain ASCII on a serial port: a command is its text
    /// and a CR, and each response is a line ended by CR. The port runs at the rate found by
    /// detection, 8 data bits, no parity, one stop bit.
    /// </summary>
    internal class SerialASCIIDialog : CommunicationDialog
    {
        private const string MessageEnd = "\r";

        private readonly ICommunicationPort mPort;
        private readonly ICommunicationReceiver mCommunicationReceiver;

        public SerialASCIIDialog(string attendeeId, CommDevice dev)
            : base(attendeeId, dev, DeviceStates.Online)
        {
            mPort = SerialCommunicationPort.Generate(dev.ConnectPort.Name, dev.ConnectPort.BaudRate);
            mPort.Open();

            mCommunicationReceiver = CommunicationReceiver.Generate(mPort, MessageEnd);
            mCommunicationReceiver.MessageReceived += CommunicationReceiverOnMessageReceived;
        }

        private void CommunicationReceiverOnMessageReceived(object sender, MessageReceivedEventArgs e)
        {
            OnMessageReceived(
                e.IsError ? string.Empty : e.Message,
                e.IsError ? -1 : 0,
                e.IsError ? e.Message : string.Empty,
                string.Empty);
        }

        public override bool IsActive
        {
            get { return mCommunicationReceiver.IsReceiving; }
        }

        public override void SendCommand(string sender, string cmd, int nrResp, int timeOut)
        {
            base.SendCommand(sender, cmd, nrResp, timeOut);

            OnActivityChanged(true);

            mPort.Write(cmd + MessageEnd);
            mCommunicationReceiver.StartReceiving(nrResp, timeOut * 1000);
        }

        /// <summary>
        /// Sends "?" and a CR at the port's rate and returns the lines that come back, each with
        /// its CR, until none follows within 300 ms; empty when nothing answers.
        /// </summary>
        public static string CheckForListener(ConnectablePort port)
        {
            var sPort = new SerialPort(port.Name, port.BaudRate, Parity.None, 8, StopBits.One);
            try
            {
                sPort.Open();
                sPort.WriteTimeout = 100;
                sPort.ReadTimeout = 300;
                OnPollingMessage(NotificationTypes.NotificationCommand, "? @" + port.BaudRate);
                sPort.Write("?" + MessageEnd);

                var response = new StringBuilder();
                try
                {
                    while (true)
                    {
                        response.Append(sPort.ReadTo(MessageEnd)).Append(MessageEnd);
                    }
                }
                catch (TimeoutException)
                {
                }
                OnPollingMessage(NotificationTypes.NotificationMessage, response.ToString());
                return response.ToString();
            }
            catch (Exception exception)
            {
                Trace.WriteLine("SerialASCIIDialog:CheckForListener() failed due to: " + exception.Message);
                return string.Empty;
            }
            finally
            {
                sPort.Close();
            }
        }

        protected override void OnEnded(bool doUnlock)
        {
            mCommunicationReceiver.Close();
            mPort.Close();
        }

        protected override void Reset()
        {
            mCommunicationReceiver.StopReceiving();
        }
    }
}
