/*
 * Simulates an instrument dialog for devices that are not online by replaying a prepared DataSet.
 * Each command sent must match the next scripted Send row, and each expected response is taken
 * from the next Receive row and raised as a received message through a delegate invoked
 * asynchronously. Rows are deleted as they are used. A firmware update only parses the stream and
 * reports progress, without touching any device.
 */
using System;
using System.Data;
using System.IO;
using System.Threading;
using Nordanix;
using ResourceReader = Nordanix.ResourceReader;
using Apex.Remoting;

namespace Apex.Remoting
{
	public class SimulationDialog : CommunicationDialog
	{
		public SimulationDialog(string attendeeId, CommDevice dev) : base(attendeeId, dev, DeviceStates.Offline)
		{
            // SendCommand invokes this handler for responses; OnEnded clears it.
            _recHnd = SendResponses;
		}

		#region properties

		public override bool IsActive
		{
			get { return false; }
		}

		#endregion

		#region implementation of CommunicationDialog base class

		public override void FWUpdate(FWUpdatePackage fup)
		{
			base.FWUpdate(fup);
            // Parsing runs on a thread-pool thread, so FWUpdate returns at once and progress
            // arrives through OnFWUpdateInProgress.
            ThreadPool.QueueUserWorkItem(UploadFWHlp, fup.UpdateStream);
		}

		/// <summary>
		/// Set/Get the DataSet built by SetSessionMessages
		/// </summary>
		public DataSet SetSessionMessages
		{
			get { return _ds; }		// for debugging a test file
			set { _ds = value; }	// normally the SetSessionMessages is used
		}

		protected override void OnEnded(bool doUnlock)
		{
            // Ending drops the response handler and clears and releases the DataSet, so
            // GetNextString afterwards throws the no-session error.
            _recHnd = null;
            if (_ds != null)
            {
                _ds.Clear();
            }
			_ds = null;
		}

		protected override void Reset()
		{ }

		#endregion

		#region private stuff

		private DataSet _ds;
		private readonly object _tableLock = new object();
        private MessageReceiverHandler _recHnd;
        /// <summary>
        /// Neither counter is changed, so every row with index -1 or more qualifies and rows are
        /// consumed in table order.
        /// </summary>
        private int _sendCount = -1;
        private int _receiveCount = -1;
		#endregion

		#region Job Helper Functions
		private string GetNextString(int count, MessageType type)
		{
			// A DataSet and a started session are required; a DataSet with fewer than two tables
			// yields an empty string instead.
			if (_ds == null || SessionID < 0)
				throw new Exception(ResourceReader.Resources.Text.GetText("SimulatorDialog_NoSessionstarted"));	//No Session started

            if (_ds.Tables.Count < 2)
                return string.Empty;

			lock (_tableLock)
			{
				// Table 1 holds the script: column 0 is an integer index, column 1 a MessageType,
				// column 2 the text. The first matching row is returned, deleted and committed
				// with AcceptChanges under the lock, so the next call gets the following row.
				foreach (DataRow row in _ds.Tables[1].Rows)
				{
					if ((int)row[0] >= count && (MessageType) row[1] == type)
					{
						count++;
						string retString = row[2].ToString();
						row.Delete();
						_ds.Tables[1].AcceptChanges();
						return retString;
					}
				}
			}
			return string.Empty;
		}
		#endregion

		#region Message Functions
		public override void SendCommand(string sender, string cmd, int nrResp, int timeOut)
		{
			// A mismatch with the next scripted Send text throws. When no Send row is left, the
			// empty string is compared, so any non-empty command throws.
			if (GetNextString(_sendCount, MessageType.Send) != cmd)
				throw new Exception(ResourceReader.Resources.Text.GetText("SimulatorDialog_SendCommandnotEqual"));	//SimulatorDialog.SendCommand(): cmd not equal

			// BeginInvoke raises responses asynchronously, so SendCommand returns before they
			// arrive.
			_recHnd.BeginInvoke(nrResp, null, null);
		}
    
		public override void SendSequence(string sender, string[] cmd, int nrResp, int timeOut)
		{
			foreach (string t in cmd)
			{
				// Integer division spreads the response count, so 5 responses over 2 commands
				// gives 2 each; an empty array sends nothing.
				SendCommand(sender, t, nrResp / cmd.Length, timeOut);
			}
		}

		public override void Stop()
		{
			// A Stop while the stop timer is already running is ignored.
			if (stopTimer.Enabled)
			{
				return;
			}
			base.Stop();
		}
        private void SendResponses(int responses)
        {
            System.Diagnostics.Trace.WriteLine("Simulated_SendResponses");
            for (int i = 0;i < responses;i++)
            {
                // Each response takes the next Receive row; when none is left, an empty message is
                // raised.
                OnMessageReceived(GetNextString(_receiveCount, MessageType.Receive), 0, "", "");
            }
        }
		#endregion

		#region Upload Firmware
     
        private void UploadFWHlp(object info)
        {
            Stream stream = info as Stream;
            if (stream == null) 
            { return; }
            System.Diagnostics.Trace.WriteLine("#Parsing file started#");

            // Progress is reported in tenths. For example, 1000 bytes gives fileSteps 100, and
            // each time the summed line lengths reach it the percentage grows by 10. Line breaks
            // are not counted, so the final 100 at end of stream may follow a lower value.
            int fileSteps = (int)stream.Length / 10;

            using (StreamReader readFile = new StreamReader(stream))
            {
                string line;
                int nrLines = 1;
                int progress = 0;
                while ((line=readFile.ReadLine()) != null)
                {
                    // PIC images are converted line by line. A failed conversion reports 100 and
                    // ends parsing, and empty converted lines are skipped without counting.
                    if (_fwType == FWTypes.PIC)
                    {
                        if (!FWUtils.ConvertLine(ref line))
                        {
                            OnFWUpdateInProgress(this, "", 100, null);
                            break;
                        }
                        if (line.Length == 0) //normal
                        {
                            continue;
                        }
                        System.Diagnostics.Trace.WriteLine(line);
                    }
                    progress += line.Length;
                    if (progress >= fileSteps)
                    {
                        Thread.Sleep(100);
                        OnFWUpdateInProgress(this, "", nrLines * 10, null);
                        System.Diagnostics.Trace.WriteLine(nrLines.ToString());
                        nrLines++;
                        progress = 0;
                    }
                    if (readFile.EndOfStream)
                    {
                        OnFWUpdateInProgress(this, "", 100, null);
                    }
                }
            }
            System.Diagnostics.Trace.WriteLine("#Parsing file ended#");

        }
		#endregion
	}
}
