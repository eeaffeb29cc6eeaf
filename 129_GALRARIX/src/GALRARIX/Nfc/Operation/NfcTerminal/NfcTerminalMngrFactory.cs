/*
 * Creates NFC terminal managers through NfcTerminalMngr.Generate, either with fixed defaults or
 * with a caller-given touch-reading flag, reading time and pausing time.
 */
using GALRARIX.Nfc.Common.StrTagManipulation;


namespace GALRARIX.Nfc.Operation.NfcTerminal
{
    public class NfcTerminalMngrFactory
    {
        public static INfcTerminalMngr GenerateNfcTerminalMngr(IStrTagManipulator strTagManipulator)
        {
            // Defaults are touch reading on, reading time 1000 and pausing time 3000.
            return NfcTerminalMngr.Generate(strTagManipulator, true, 1000, 3000);
        }

        public static INfcTerminalMngr GenerateNfcTerminalMngr(IStrTagManipulator strTagManipulator, bool isTouchNfcReadingToBeOn, int readingTime, int pausingTime)
        {
            return NfcTerminalMngr.Generate(strTagManipulator, isTouchNfcReadingToBeOn, readingTime, pausingTime);
        }
    }
}
