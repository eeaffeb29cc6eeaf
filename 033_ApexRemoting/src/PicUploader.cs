/*
 * Uploads a hex file to the PIC boot loader, one line per round trip. UpdateProc first tries
 * PICUP2; if that is refused, it sends PICUP and has every line rewritten by FWUtils.ConvertLine
 * before sending. Each line must get a non-negative reply within 15 s. Either a "+ end" reply or
 * the end of the file closes the session. Any exception is reported through OnUpdateInProgress as
 * 100 percent with the error.
 */
using System;
using System.IO;
using System.Diagnostics;

namespace Apex.Remoting
{
	internal class PicUploader:UploaderBase
	{
        private readonly IConnectionBase mUsbSink;

        internal PicUploader(IConnectionBase usbSink)
		{
            mUsbSink = usbSink;
		}

        //------------------------------------------------------------------------
        /// <summary>
        ///	Try a new Pic command (introduced in the PIC-Boot-version 2.0)
        /// </summary>
        //------------------------------------------------------------------------
        private bool TryNewPicCommand()
        {
            // Any failure counts as no support for the multi-line protocol: a negative reply, an
            // empty reply or a send error.
            try
            {
                SendLineAndWaitForResponse("PICUP2");
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        //------------------------------------------------------------------------
        /// <summary>
        ///	Send line and wait for response
        /// </summary>
        //------------------------------------------------------------------------
        private string SendLineAndWaitForResponse(string line)
		{
            string resp = "";
            resp = SendCommandAndGetResponse(line, 15000);
            
            // Rejects a framed negative reply, a send failure and an empty reply. Send failures arrive here as "-
            // ..." text, not as exceptions.
            if (resp.StartsWith("\x02-") || resp.StartsWith("- ") || resp == string.Empty)
			    throw new InvalidOperationException("Error in download. Reason: " + resp);
			Trace.WriteLine(resp);
            return resp;
        }

        //------------------------------------------------------------------------
        /// <summary>
        ///	Send command and wait for response
        /// </summary>
        //------------------------------------------------------------------------
        private string SendCommandAndGetResponse(string command, int msToWait)
        {
            // Turns any exception from sending or reading into a reply prefixed with "- ", which
            // SendLineAndWaitForResponse then rejects.
            try
            {
                mUsbSink.FormatAndSend(command);
                return mUsbSink.GetMessage(msToWait);
            }
            catch (Exception e)
            {
                return "- " + e.Message;
            }
        }

        //------------------------------------------------------------------------
        /// <summary>
        ///	Parse Hex file
        /// </summary>
        //------------------------------------------------------------------------
        private void ParseHEXFile(Stream loc, bool convertLines)
		{
			Trace.WriteLine("#Parsing file started#");
			// Progress moves in 10 percent steps. For a 20,000-byte file lenPerPercent is 2000, so
			// every 2000 line characters sent report 10, 20, 30 and so on.
			int lenPerPercent = (int)loc.Length / 10;
			using (var sr = new StreamReader(loc))
			{

				string line;

				int percent = 1;
				int donePercentBytes = 0;
                while ((line = sr.ReadLine()) != null)
				{
					if (_stop.WaitOne(0, false))
						throw new Exception("PicUpload Error: Aborted by user");

                    // When ConvertLine returns false, the session is closed with end and the
                    // remaining lines are not sent.
                    if(convertLines && !FWUtils.ConvertLine(ref line))
                    {
                        FinishSession();
                        break;
                    }

				    // Lines left empty, after conversion or in the file, are skipped without a
				    // round trip.
				    if (line.Length == 0)
				        continue;

					string resp = SendLineAndWaitForResponse (line);
					// The loader can finish before the file does; this reply ends the upload
					// without sending end.
					if (resp.StartsWith("\x02+ end"))
					{
						mUsbSink.OnUpdateInProgress ("", 100, null);
						return;
					}

					Trace.WriteLine(line);
					donePercentBytes += line.Length;
					if (donePercentBytes >= lenPerPercent)
					{
						mUsbSink.OnUpdateInProgress("", percent * 10, null);
			            Trace.WriteLine(percent);
						percent++;
						donePercentBytes = 0;
					}
					if (sr.EndOfStream)
					{
					    // Sends the end command when the file runs out.
					    FinishSession();
					}
				}
            }

			Trace.WriteLine("#Parsing file ended#");
		}

	    private void FinishSession()
	    {
	        // The end command goes out with a leading carriage return. The 100 percent report that
	        // follows also restarts receiving in UsbConnection.
	        SendLineAndWaitForResponse("\rend");
	        mUsbSink.OnUpdateInProgress("", 100, null);
	    }

	    protected override void UpdateProc()
		{
            Trace.WriteLine("PicUpdateProc started!");
			try
			{
			    bool multiLineSupported = TryNewPicCommand();
			    if (!multiLineSupported)
			    {
			        SendLineAndWaitForResponse("PICUP");
			    }
                // Lines are converted only for the older PICUP protocol.
                ParseHEXFile(_contentToUpload, !multiLineSupported);
		    }
			catch (Exception ex)
			{
                Trace.WriteLine("PicUpdateProc exception: " + ex.Message);
			    mUsbSink.OnUpdateInProgress("", 100, ex);
			}
            Trace.WriteLine("PicUpdateProc exiting!");
		}
	}
}
