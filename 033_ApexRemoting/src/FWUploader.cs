/*
 * Runs a firmware download over an IConnectionBase. UpdateProc resets the instrument and repeats
 * DOWNLOAD until the reply carries the boot-loader marker "_BOOT_V_". It then switches the baud
 * rate, selects PROGRAM, waits for the flash to be prepared and streams the DNL file line by line,
 * with each line acknowledged. Progress and failures both go out through OnUpdateInProgress, and a
 * failure is reported as 100 percent with the exception attached. The _stop event and
 * _contentToUpload come from UploaderBase.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Diagnostics;
using Gimli.JsonObjects;

using Apex.Remoting.Properties;

namespace Apex.Remoting
{
	internal class FWUploader:UploaderBase
	{
		private readonly IConnectionBase mUsbSink;

		internal FWUploader(IConnectionBase usbSink)
		{
			mUsbSink = usbSink;
		}

		/// <summary>
		/// Returns the first usable DOWNLOAD reply of one cycle, or an empty string when the
		/// connection is locked. Each of up to 100 attempts waits 100 ms for an ETX-terminated
		/// reply. An empty reply, or an E144 reply without the injector-mode text, tries again.
		/// After the last attempt whatever came back last is returned, which is either empty or an
		/// E144 text.
		/// </summary>
		private string SendDownload(int count)
		{
		    LetFWMakeReset();
            Thread.Sleep(100);

			var resp = string.Empty;
            mUsbSink.OnUpdateInProgress(string.Format("Connecting to loader - {0}", count), 0, null);

		    const int retriesOnTimeOut = 100;
		    for (int i = 0; i < retriesOnTimeOut; i++)
		    {
                mUsbSink.FormatAndSend("DOWNLOAD");

                resp = mUsbSink.GetMessage(100, Proto.ETX);
                if (resp.Length > 0)
                {
                    Trace.WriteLine(string.Format("DOWNLOAD response (retries: {0}, Cycle: {1}): {2}", i, count, resp));

                    if (resp.Contains("E140") || resp.Contains("REJECTED"))
                    {   //SoftwareUpdateStatus rejected because connection is locked
                        Thread.Sleep(500);
                        return string.Empty;
                    }
                    if (resp.Contains("E144"))      //Leave for another round i.e. retry
                    {
                        Thread.Sleep(100);
                        // An E144 reply that reports injector mode ends the cycle, so UpdateProc
                        // can raise its text instead of retrying.
                        if (!resp.ToUpperInvariant().Contains("DEVICE IN INJECTOR MODE"))
                            continue;
                    }
                    return resp;
                }
		    }
		    Trace.WriteLine("Sending DOWNLOAD not successful!");
		    return resp;
		}

	    /// <summary>
	    /// Asks the firmware to reset and waits up to 10 s for a framed "+". Every failure,
	    /// time-outs included, is caught and only traced, so a failed reset never stops the upload.
	    /// The exceptions thrown inside only carry their message into the trace.
	    /// </summary>
	    private void LetFWMakeReset()
	    {
	        try
	        {
                mUsbSink.OnUpdateInProgress("Sending RESET", 0, null);
                mUsbSink.FormatAndSend("RES");
                var resp = mUsbSink.GetMessage(10000, Proto.ETX);

                if (resp != mUsbSink.FormatMessage("+"))
                {
                    Trace.WriteLine("Error on RES: " + resp);
                    if (resp.StartsWith("-E144") && resp.Length > 5)
                    {
                        //for exception: E144 we need to remove characters '-',' ' i.e. remove 5
                        throw new Exception(resp.Remove(0, 5));
                    }
                    throw new Exception(Nordanix.ResourceReader.Resources.Text.GetText("SerialConnection_wrongResponseonRES"));
                }
	        }
	        catch (TimeoutException te)
	        {
	            Trace.WriteLine(string.Format("Sending RES failed with TimeOutError: {0}", te.Message));
	        }
	        catch (Exception ex)
	        {
	            Trace.WriteLine(string.Format("Sending RES failed with Error: {0}", ex.Message));
	        }
	    }

        /// <summary>
        /// Sends each text line framed and waits 500 ms for an ACK. Progress counts line
        /// characters: a 50,000-byte file gives lenPerPercent 500, so every 500 characters sent
        /// raise the percentage by one. The last line reports 100.
        /// </summary>
        private void ParseDNLFile(Stream file)
		{
			Trace.WriteLine("#Parsing file started#");
            mUsbSink.OnUpdateInProgress("Download to instrument in progress", 0, null);
			int lenPerPercent = (int)file.Length / 100;
			using (var sr = new StreamReader(file))
			{
				string line;

                int percent = 1;
				int donePercentBytes = 0;
				while ((line = sr.ReadLine()) != null)
				{
                    if (_stop.WaitOne(0, false))
                        throw new Exception("FWUpload Error: Aborted by user");

                    int iTry = 0;
                    while(true)
                    {
                        try
                        {
                            mUsbSink.FormatAndSend(line);
                            mUsbSink.GetAck(500);
                            break;
                        }
                        catch (Exception)
                        {
                            // iTry reaches 4 on the fourth failed attempt, and that failure is
                            // rethrown, so each line is sent at most four times.
                            if (++iTry > 3)
                                throw;
                            Trace.WriteLine("NO ACK - repeating");
                        }
                    }

                    donePercentBytes += line.Length;
					if (donePercentBytes >= lenPerPercent)
					{
						mUsbSink.OnUpdateInProgress("", percent++, null);
						donePercentBytes = 0;
					}
					if (sr.EndOfStream)
						mUsbSink.OnUpdateInProgress("", 100, null);

				}
                Trace.WriteLine("#Parsing file ended#");
			}
		}

		protected override void UpdateProc()
		{
            Trace.WriteLine("FWUpdateProc started!");
            try
			{
			    string resp;
                // Retry download
                int iTry = 1;
                // SendDownload is called with counts 1 to 5 at most, and the loop stops as soon as
                // a cycle returns a non-empty reply.
                do
                {
                    resp = SendDownload(iTry++);
                } while (iTry < 6 && resp.Length == 0);

                if (resp.Length == 0 || !resp.Contains("_BOOT_V_"))
                {
                    // For an injector-mode reply the first eight characters are dropped and the
                    // rest becomes the error message.
                    if (resp.ToUpperInvariant().Contains("DEVICE IN INJECTOR MODE") && resp.Length > 8)
                    {
                        throw new Exception(resp.Remove(0, 8));
                    }
                    throw new Exception(Nordanix.ResourceReader.Resources.Text.GetText("SerialConnection_wrongResponse"));
                }

				Thread.Sleep (250);
                mUsbSink.OnUpdateInProgress("Setting baud rate", 0, null);
                mUsbSink.FormatAndSend("4");   //set baudrate to 9600

                Thread.Sleep(250);
                mUsbSink.OnUpdateInProgress("Selecting program", 0, null);
                Trace.WriteLine("Sending PROGRAM");
                mUsbSink.FormatAndSend("PROGRAM");

                mUsbSink.OnUpdateInProgress("Preparing Flash", 0, null);
                Thread.Sleep (250);
                // Up to two minutes are allowed, since the ACK only comes after the instrument has
                // prepared its flash.
                mUsbSink.GetAck (120000);
                ParseDNLFile(_contentToUpload);
            }
			catch (Exception ex)
			{
                Trace.WriteLine("FWUpdateProc exception USBConnection: " + ex.Message);
                // Reporting 100 percent with the error ends the upload for the listener; in
                // UsbConnection it also restarts the receive thread.
                mUsbSink.OnUpdateInProgress("", 100, ex);
			}
            Trace.WriteLine("FWUpdateProc exiting!");
		}
	}
}
