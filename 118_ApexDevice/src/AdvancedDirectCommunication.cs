/*
 * Wraps a command connector so callers can send raw text commands without blocking and get each
 * reply through an event. Generate checks the connector and builds the instance. SendCommand hands
 * the connector an InstrCmd that carries ResponseEventHandler, and that handler turns each reply
 * message into a ResponseReceived event.
 */
using System;
using Apex.Device.Communication;

namespace Apex.Device {
	public class ResponseReceivedArgs : EventArgs {
		public ResponseReceivedArgs(string response) {
			ResponseMessage = response;
		}

		public string ResponseMessage { get; private set; }
	}

	internal class AdvancedDirectCommunication : IAdvancedDirectCommunication {
		private readonly ICmdConnector mCmdConnector;

        public static IAdvancedDirectCommunication Generate(ICmdConnector commandConnector) {
            if (commandConnector == null) {
				throw new ArgumentNullException("commandConnector");
			}
			return new AdvancedDirectCommunication(commandConnector);
		}

		private AdvancedDirectCommunication(ICmdConnector commandConnector) {
			mCmdConnector = commandConnector;
		}

		public event EventHandler<ResponseReceivedArgs> ResponseReceived;

		public void SendCommand(string command, int nrOfResponses, int timeout) {
			// Any return value of Send is discarded here, so replies reach callers only through
			// ResponseReceived.
			mCmdConnector.Send(new InstrCmd(command, nrOfResponses, timeout, ResponseEventHandler), false);
		}

		public void Cancel() {
			mCmdConnector.Stop();
		}


		public string UndeliveredResponse { get { return mCmdConnector.UndeliveredResponse; } }

		private void ResponseEventHandler(CmdResponseEventArgs args) {
			OnResponseReceived(args.Message);
		}

		protected void OnResponseReceived(string message) {
			if (ResponseReceived != null) {
				ResponseReceived(this, new ResponseReceivedArgs(message));
			}
		}

		public ICmdConnector GetCommandConnector()
		{
			return mCmdConnector;
		}
	}
}
