/*
 * Helpers for firmware download and USB logging. ConvertLine rewrites one Intel HEX record in
 * place into a word-addressed record of offset, length, checksum and byte-swapped data, and its
 * return value tells the caller whether to keep reading lines. USBTrace writes a debug message
 * prefixed with the current thread's name and id.
 */
using System;
using GALRARIX.CommonComponents.Logging;

namespace Apex.Remoting
{
	public class FWUtils
	{
		/// <summary>
		/// Returns false only for an end-of-file record; other non-data records and data at byte
		/// offsets 0x4000 and above become an empty line and return true. Example:
		/// ":04001000AABBCCDD.." gives offset 0x0008, count 04, data BBAADDCC and checksum
		/// (0xBB+0xAA+0xDD+0xCC) mod 256 = 0x0E, so the line becomes "0008040EBBAADDCC".
		/// </summary>
		public static bool ConvertLine(ref String line)
		{
			String sNrBytes = line.Substring(1,2);
			
			String rest = line.Substring(3);
			String sOffset = rest.Substring(0, 4);
			
			String sTag = rest.Substring(4,2);

			if (sTag == "01") //end of file tag
				return false;

			if (sTag != "00") //not data tag then skip
			{
				line = "";
				return true;
			}

			int nrBytes = Int32.Parse(sNrBytes, System.Globalization.NumberStyles.HexNumber);
			int offset = Int32.Parse(sOffset, System.Globalization.NumberStyles.HexNumber);

			//must be within flash range other than skip
			if (offset >= 0x4000)
			{
				System.Diagnostics.Trace.WriteLine( "Ignoring data: " + line);
				line = "";
				return true;
			}

			offset = offset/2; //AVR writes bytes as words. Though we work with .hex format, the usual format is for words.

			//Data
			byte[] dataBuffer = new byte[nrBytes];
			// Only the data field is read; the record's own trailing checksum is not checked.
			string stringData = rest.Substring(6, nrBytes*2);
			int j = 0;
			byte checksum = 0;
			String newFileData = "";

			// Each pass takes four hex digits and stores the second byte before the first,
			// swapping every pair; checksum wraps at 256 because it is a byte.
			for (int i = 0; i < nrBytes*2; i+=4)
			{
				String tempstring = stringData.Substring(i, 2);
				String tempstring2 = stringData.Substring(i + 2, 2);						
				
				checksum += dataBuffer[j] = Byte.Parse(tempstring2, System.Globalization.NumberStyles.HexNumber);
				newFileData += dataBuffer[j++].ToString("X2");

				checksum += dataBuffer[j] = Byte.Parse(tempstring, System.Globalization.NumberStyles.HexNumber);
				newFileData += dataBuffer[j++].ToString("X2");
			}

			line = String.Format("{0}{1}{2}{3}", offset.ToString("X4"), nrBytes.ToString("X2"), checksum.ToString("X2"), newFileData);

			return true;
		}

		public static void USBTrace (string message)
		{
			var threadName = System.Threading.Thread.CurrentThread.Name ?? "";
			threadName = threadName.Length > 0 ? threadName + "-" : "";
			// Produces e.g. "USB Rx-7: text" for a thread named Rx with id 7, or "USB 7: text"
			// when the thread has no name.
			LoggerFactory.Logger.Debug(String.Format("USB {0}{1}: {2}", threadName, System.Threading.Thread.CurrentThread.ManagedThreadId, message));
		}
	}
}
