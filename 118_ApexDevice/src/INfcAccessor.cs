/*
 * Groups settable references to the NFC tag manipulator, terminal manager, filter-position manager
 * and FluoroGimli reader in one object.
 */
using GALRARIX.Nfc.Common.StrTagManipulation;
using GALRARIX.Nfc.Operation.FilterPosMngmnt;
using GALRARIX.Nfc.Operation.NfcTerminal;

namespace Apex.Device
{
   public interface INfcAccessor
   {
      IStrTagManipulator StrTagManipulator { get; set; }

      INfcTerminalMngr NfcTerminalMngr { get; set; }

      IFilterPosMngr FilterPosMngr { get; set; }

      FluoroGimli GimliReader { get; set; }

   }

}
