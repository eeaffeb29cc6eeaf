/*
 * Picks the dialog class for a device from its port and protocol, testing in a fixed order where
 * the first match wins. First comes a system-name marker for network dialogs, then simplified
 * ASTM, then the port named USB. After those come ASTM, STX/ETX, and finally plain ASCII.
 */
using Nordanix;
using DalsaDex.Common.Akka.Interfaces;

namespace Apex.Remoting
{
    public class CommunicationDialogFactory
    {
        public static CommunicationDialog GenerateCommunicationDialog(string name, ICommDevice dev, object actorService, object eventReceiver)
        {
            // Every branch casts to CommDevice, so any other ICommDevice implementation throws
            // InvalidCastException; the untyped services are used only for the network dialog.
            if (((CommDevice)dev).ConnectPort.SystemName.Contains("SpectraMax_iDx"))
            {
                return new NetDialog(name, (CommDevice)dev, actorService as IActorService, eventReceiver as IInstrumentEventReceiver);
            }
            if (((CommDevice)dev).Protocol == CommunicationProtocol.AstmSimplified) 
            { 
                return new UsbAstmDialog(name, (CommDevice)dev);
            }
            if (((CommDevice)dev).ConnectPort.Name == "USB")
            {
                return new USBDialog(name, (CommDevice)dev);
            }
            if (((CommDevice)dev).Protocol == CommunicationProtocol.ASTM)
            {
                return new SerialASTMDialog(name, (CommDevice)dev);
            }
            if (((CommDevice)dev).Protocol == CommunicationProtocol.StxEtx)
            {
                return SerialStxEtxDialogFactory.GenerateWithStandardReceiver(name, (CommDevice)dev);
            }
            return new SerialASCIIDialog(name, (CommDevice)dev);
        }
    }
}
