/*
 * Contract for reading, erasing, writing and locking string tag data through a chosen NFC antenna,
 * with each reply reported as an NfcResponseStatus, plus a busy flag and a terminal-stop callback.
 */
using GALRARIX.Nfc.Common.TagConnecting;
using System;

namespace GALRARIX.Nfc.Common.StrTagManipulation
{
	public interface IStrTagManipulator
	{
		bool IsActive { get; set; }

		string ReadTagData(NfcAntenna antenna, out  NfcResponseStatus statusCode, out string uid);
		void EraseTagData(NfcAntenna antenna, out NfcResponseStatus statusCode);
		void WriteTagData(NfcAntenna antenna, string tag, out NfcResponseStatus statusCode);
		void LockTagData(NfcAntenna antenna, out NfcResponseStatus statusCode);

        Action StopNfcTerminal { get; set; }
    }
}
