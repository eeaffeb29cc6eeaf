/*
 * Holds the NFC tag manipulator, terminal manager, filter position manager and FluoroGimli reader
 * together as settable properties, storing only the references it is given.
 */
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Security.Permissions;
using GALRARIX.Nfc.Common.StrTagManipulation;
using GALRARIX.Nfc.Operation.FilterPosMngmnt;
using GALRARIX.Nfc.Operation.NfcTerminal;

namespace Apex.Device
{
    public class NfcAccessor: INfcAccessor
    {
        public IStrTagManipulator StrTagManipulator { get; set; }
        public INfcTerminalMngr NfcTerminalMngr { get; set; }
        public IFilterPosMngr FilterPosMngr { get; set; }
        public FluoroGimli GimliReader { get; set; }
    }
}
